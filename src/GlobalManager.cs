/*
 * Holds static state that survives scene loads: the language, the chosen level, the target scene
 * for the Loading scene and a cached UserData. Currency changes go through getUserData and
 * saveUserData, which write the file and keep the cache, then refresh the main UI labels when an
 * object named UI with a MainUIController exists. recordData sends a few user totals on a
 * background call.
 */
using UnityEngine;
using System;
using LitJson;
using UnityEngine.SceneManagement;

public class GlobalManager
{
    public static string loadingSceneName = "Main";

    public static int selectLevel = 1;

    public static Language language;

    public static void loadScene(string sceneName)
    {
        // The target is set before the load so the name is still in the static field once the
        // Loading scene starts.
        loadingSceneName = sceneName;
        SceneManager.LoadScene("Loading");
    }

    public static void loadLevel(int levelID)
    {
        selectLevel = levelID;
        loadScene("Level");
    }

    public static UserData userData;

    public static UserData getUserData()
    {
        if (userData == null)
        {
            // Reads UserData.json from disk once, so the file must already exist; see
            // GameData.initUserData.
            userData = GameData.getData<UserData>();
        }
        return userData;
    }

    public static void saveUserData(UserData userData)
    {
        GameData.saveData<UserData>(userData);
        GlobalManager.userData = userData;
    }

    public delegate void AsyncEventHandler(string deviceID, int level, int mazeLength, int gold, int damage);

    /// <summary>
    /// the data record for service
    /// </summary>
    public static void recordData()
    {
        var userData = getUserData();
        var ah = new AsyncEventHandler(updateData);
        // BeginInvoke runs updateData asynchronously. The arguments are read at this point, so
        // later changes to userData are not sent.
        ah.BeginInvoke(userData.DeviceID, userData.Level, userData.MazeLength, userData.Gold, userData.Damage, null, null);
    }
    
    /// <summary>
    /// async the data for record
    /// </summary>
    static void updateData(string deviceID, int level, int mazeLength, int gold, int damage)
    {
        try
        {
            // A null or empty device ID skips the upload, and any exception thrown by it is
            // dropped.
            if (!string.IsNullOrEmpty(deviceID))
            {
                ApiManager.Update(deviceID, level, mazeLength, gold, damage);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Add the value of currency gem
    /// </summary>
    public static void AddCurrencyGem(int count)
    {
        var userData = GlobalManager.getUserData();
        // count may be negative: 50 gems plus -20 saves 30.
        userData.CurrencyGem += count;
        GlobalManager.saveUserData(userData);

        // update ui
        var ui = GameObject.Find("UI");
        if (ui != null)
        {
            var main = ui.GetComponent<MainUIController>();
            if (main != null)
            {
                main.labGemValue.text = userData.CurrencyGem.ToString();
            }
        }
    }

    /// <summary>
    /// Add the value of gold
    /// </summary>
    public static void AddGold(int count)
    {
        var userData = GlobalManager.getUserData();
        userData.Gold += count;
        GlobalManager.saveUserData(userData);

        // update ui
        var ui = GameObject.Find("UI");
        if (ui != null)
        {
            var main = ui.GetComponent<MainUIController>();
            if (main != null)
            {
                main.labGoldValue.text = userData.Gold.ToString();
            }
        }
    }
}
