/*
 * Stands in for the game's server: an HttpListener on 127.0.0.1 that answers the client's
 * commands (<base URL><Name>.hl) from its own state (ServerCommands), plus the A/B test file and
 * the asset bundles it names at login. Replies are plain UTF-8 JSON with a "status" entry; a
 * command without a valid session token gets HTTP 401. Start returns the base URL to set as the
 * client's CTNet.BaseURL.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
    private readonly HttpListener m_listener = new HttpListener();
    private readonly Thread m_thread;

    private GameServer(int port, string saveFile)
    {
        BaseUrl = "http://127.0.0.1:" + port + "/";
        Commands = new ServerCommands(BaseUrl, saveFile);
        m_listener.Prefixes.Add(BaseUrl);
        m_listener.Start();
        m_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
        m_thread.Start();
    }

    public static GameServer Current { get; private set; }

    public string BaseUrl { get; private set; }
    public ServerCommands Commands { get; private set; }

    // Starts a server on the port (0: a free one) and returns its base URL. With a save file the
    // server keeps its players and events there across restarts.
    public static string Start(int port, string saveFile = null)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Current = new GameServer(port, saveFile);
        return Current.BaseUrl;
    }

    // Waits for a command being answered, so that a server started next reads a whole save file.
    public static void Stop()
    {
        if (Current != null)
        {
            lock (Current.Commands)
            {
                Current.m_listener.Close();
            }
            Current = null;
        }
    }

    private void Serve()
    {
        while (m_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = m_listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Answer(context);
                context.Response.Close();
            }
            catch (Exception e)
            {
                // A failed command, or a client or listener gone mid-answer: the connection is dropped.
                Console.WriteLine("GameServer: " + context.Request.Url.AbsolutePath + " failed: " + e.Message);
                context.Response.Abort();
            }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath.TrimStart('/');
        byte[] body;
        lock (Commands)
        {
            if (path.StartsWith(ServerCommands.BundlePath))
            {
                body = new byte[0];
            }
            else if (path == ServerCommands.ABTestPath)
            {
                body = Commands.ABTestFile(request.QueryString["cohort"]);
            }
            else if (!path.EndsWith(".hl"))
            {
                context.Response.StatusCode = 404;
                return;
            }
            else
            {
                string json;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    json = reader.ReadToEnd();
                }
                JsonObject data = json.Length > 0 ? (JsonObject)JsonNode.Parse(json) : new JsonObject();
                foreach (string key in request.QueryString.AllKeys)
                {
                    data[key] = request.QueryString[key];
                }
                JsonObject reply = Commands.Run(path.Substring(0, path.Length - 3), request.Headers["AuthenticationToken"], data);
                if (m_listener.IsListening)
                {
                    Commands.Save();
                }
                if (reply == null)
                {
                    context.Response.StatusCode = 401;
                    return;
                }
                body = Encoding.UTF8.GetBytes(reply.ToJsonString());
                context.Response.ContentType = "application/json";
            }
        }
        context.Response.StatusCode = 200;
        context.Response.OutputStream.Write(body, 0, body.Length);
    }
}
