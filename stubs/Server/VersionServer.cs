// Stand-in for the game's version-check server: an HTTP listener on a free loopback port that answers
// every request with {"android_versoin": "N"}, N the version it is set to (the player's
// --server-version option, or a test).
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class VersionServer
{
    public static string Version = "1";

    // Starts the listener and returns the URL to point Constants.VersionCheckUrl at.
    public static string Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        string url = "http://127.0.0.1:" + port + "/version/";
        server.Prefixes.Add(url);
        server.Start();
        new Thread(() => Serve(server)) { IsBackground = true }.Start();
        return url;
    }

    static void Serve(HttpListener server)
    {
        while (true)
        {
            HttpListenerContext context = server.GetContext();
            byte[] body = Encoding.UTF8.GetBytes("{\"android_versoin\": \"" + Version + "\"}");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
