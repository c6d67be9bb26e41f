using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using LitJson;

/// <summary>
/// Talks to the game server: stats reports and the damage ranking. The server's address comes from
/// the GAME_SERVER_URL setting and defaults to this machine.
/// </summary>
public class ApiManager
{
    private static string serverUrl
    {
        get
        {
            var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            return string.IsNullOrEmpty(url) ? "http://localhost:5080/" : url.TrimEnd('/') + "/";
        }
    }

    public static void Update(string deviceID, int level, int mazeLength, int gold, int damage)
    {
        var json = JsonMapper.ToJson(new UserData() { DeviceID = deviceID, Level = level, MazeLength = mazeLength, Gold = gold, Damage = damage });
        using (var client = new WebClient())
        {
            client.Encoding = Encoding.UTF8;
            client.UploadString(serverUrl + "report", json);
        }
    }

    /// <summary>
    /// Reports of every device, highest damage first; throws when the server can't be reached.
    /// </summary>
    public static List<UserData> GetDamageRank()
    {
        using (var client = new WebClient())
        {
            client.Encoding = Encoding.UTF8;
            return JsonMapper.ToObject<List<UserData>>(client.DownloadString(serverUrl + "rank/damage"));
        }
    }
}
