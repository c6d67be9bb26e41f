// Stand-in for the game's stats and ranking server (not rebuilt): keeps the last report of each
// device in memory and returns the reports ordered by damage. Runs on this machine only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

public class GameServer
{
    public class Report
    {
        public string DeviceID { get; set; }
        public int Level { get; set; }
        public int MazeLength { get; set; }
        public int Gold { get; set; }
        public int Damage { get; set; }
    }

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, Report> reports = new Dictionary<string, Report>();

    /// <summary>
    /// Listens on http://localhost:port/ : POST /report stores a report, GET /rank/damage lists them.
    /// </summary>
    public GameServer(int port)
    {
        listener.Prefixes.Add("http://localhost:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string reply = "";
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (context.Request.HttpMethod == "POST" && path == "/report")
            {
                var body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var report = JsonMapper.ToObject<Report>(body);
                lock (reports)
                {
                    reports[report.DeviceID ?? ""] = report;
                }
            }
            else if (path == "/rank/damage")
            {
                lock (reports)
                {
                    reply = JsonMapper.ToJson(reports.Values.OrderByDescending(r => r.Damage).ToList());
                }
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        var server = new GameServer(port);
        server.Start();
        Console.WriteLine("Game server stand-in on http://localhost:" + port + "/ (Enter stops it)");
        Console.ReadLine();
        server.Stop();
    }
}
