/*
 * Loads and caches game data. Text lines and per-type JSON lists come from Resources under a
 * folder named after GlobalManager.language. getAllData parses a type's list once into a static
 * cache keyed by type name, and getSingleData scans that list. User data is kept as JSON files
 * under getSystemPath, so initUserData must seed UserData.json from the Resources default before
 * getData<UserData> reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Reflection;
using System.IO;
using System;

public class GameData
{
    public static Dictionary<string, string> dicTextData;

    public static string getText(string key)
    {
        string value = string.Empty;

        // The table is built once, on the first call, so later changes to GlobalManager.language
        // do not reload it.
        if (dicTextData == null)
        {
            dicTextData = new Dictionary<string, string>();

            string language = GlobalManager.language.ToString();
            TextAsset asset = Resources.Load<TextAsset>("GameData/" + language + "/TextData");

            string[] lines = asset.text.Split(new char[] { '\r', '\n' });
            foreach (string line in lines)
            {
                // Only the first two '|' fields are used. Blank lines, such as those between \r
                // and \n, are skipped, and a repeated key makes Add throw.
                string[] contents = line.Split(new char[] { '|' });
                if (contents.Length > 1)
                {
                    dicTextData.Add(contents[0],contents[1]);
                }
            }
        }

        // For a missing key, TryGetValue sets value to null, so null is returned.
        dicTextData.TryGetValue(key, out value);

        return value;
    }

    public static Dictionary<string, object> dataCache = new Dictionary<string, object>();

    public static List<T> getAllData<T>()
    {
        Type type = typeof(T); 

        object data = null;
        dataCache.TryGetValue(type.ToString(), out data);
        // The cache key is the type name alone, so a list loaded in one language is reused after
        // the language changes until clearCache runs.
        if (data == null)
        {
            string language = GlobalManager.language.ToString();
            string json = Resources.Load<TextAsset>("GameData/" + language + "/" + type.ToString()).text;
            data = JsonMapper.ToObject<List<T>>(json);

            dataCache[type.ToString()] = data;
        }

        return data as List<T>;
    }

    /// <summary>
    /// clear the data of cache
    /// </summary>
    public static void clearCache<T>()
    {
        var type = typeof(T);

        dataCache.Remove(type.ToString());
    }

    public static T getSingleData<T>(int ID)
    {
        Type type = typeof(T);
        // T needs an int ID property. The list is scanned in order and the first match is
        // returned, or default (null for classes) if none matches.
        PropertyInfo p = type.GetProperty("ID");


        List<T> datas = getAllData<T>();
        foreach (T one in datas)
        {
            int id = (int)p.GetValue(one, null);
            if (id == ID)
            {
                return one;
            }
        }

        return default(T);
    }

    public static T getData<T>()
    {
        Type type = typeof(T);

        string path = getSystemPath() + type.ToString() + ".json";
        string json = File.ReadAllText(path);

        return JsonMapper.ToObject<T>(json);
    }

    public static T getResourcesData<T>()
    {
        Type type = typeof(T);

        var path = "GameData/" + type.ToString();
        var json = Resources.Load<TextAsset>(path).text;

        return JsonMapper.ToObject<T>(json);
    }

    public static void initUserData()
    {
        var path = GameData.getSystemPath() + "UserData.json";
        if (!File.Exists(path))
        {
            var userData = GameData.getResourcesData<UserData>();
            GameData.saveData<UserData>(userData);
        }
    }

    public static void saveData<T>(T data)
    {
        Type type = typeof(T);
        string json = JsonMapper.ToJson(data);
        string path = getSystemPath() + type.ToString() + ".json";
        FileUtils.writeFile(path, json);
    }

    public static string getSystemPath()
    {
        // Desktop editor and player builds use the data folder, and every other platform uses the
        // persistent data folder.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            return Application.dataPath + "/";
        }
        else
        {
            return Application.persistentDataPath + "/";
        }
    }        
}
