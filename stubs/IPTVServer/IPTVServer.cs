// Stand-in for the IPTV provider's Xtream-style server: a small working replacement on 127.0.0.1 at the port
// given on its command line. Every reply is built from data.json beside it, for the asking account.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Xml.Linq;

public static class IPTVServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine("IPTV server stand-in listening on port " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext(), data);
                }
                catch (Exception)
                {
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void Answer(HttpListenerContext context, JsonNode data)
    {
        NameValueCollection query = context.Request.QueryString;
        string path = context.Request.Url.AbsolutePath;
        JsonNode account = data["accounts"].AsArray().FirstOrDefault(a => (string)a["username"] == query["username"]);
        byte[] body;
        if (path.StartsWith("/covers/"))
        {
            body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));
        }
        else if (account == null || (string)account["password"] != query["password"])
        {
            body = Encoding.UTF8.GetBytes("{\"user_info\":{\"auth\":0}}");
        }
        else if (path.EndsWith("/xmltv.php"))
        {
            body = Encoding.UTF8.GetBytes(new XElement("tv", data["epg"].AsArray().Select(p => new XElement("programme",
                new XAttribute("channel", (string)p["channel"]), new XAttribute("start", (string)p["start"]), new XAttribute("stop", (string)p["stop"]),
                new XElement("title", (string)p["title"]), new XElement("desc", (string)p["desc"])))).ToString());
        }
        else
        {
            body = Encoding.UTF8.GetBytes(Action(data, account, query, context.Request.Url).ToJsonString());
        }
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    private static JsonNode Action(JsonNode data, JsonNode account, NameValueCollection query, Uri self)
    {
        switch (query["action"])
        {
            case null:
                JsonNode user = account.DeepClone();
                user["auth"] = 1;
                return new JsonObject { ["user_info"] = user, ["server_info"] = new JsonObject { ["url"] = self.Host, ["port"] = self.Port.ToString(), ["server_protocol"] = self.Scheme } };
            case "get_live_categories":
            case "get_vod_categories":
            case "get_series_categories":
                return data[query["action"].Substring(4)].DeepClone();
            case "get_series":
                return new JsonArray(data["series"].AsArray().Select(series => Series(series, self)).ToArray());
            case "get_series_info":
                JsonNode found = data["series"].AsArray().First(series => series["series_id"].ToString() == query["series_id"]);
                return new JsonObject { ["info"] = Series(found, self), ["episodes"] = found["episodes"].DeepClone() };
        }
        return new JsonArray();
    }

    // A series as the list shows it: no episodes, and its cover at this server.
    private static JsonNode Series(JsonNode series, Uri self)
    {
        JsonObject shown = series.DeepClone().AsObject();
        shown.Remove("episodes");
        if (!string.IsNullOrEmpty((string)shown["cover"]))
        {
            shown["cover"] = self.Scheme + "://" + self.Authority + "/" + shown["cover"];
        }
        return shown;
    }
}
