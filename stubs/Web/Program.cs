// Stand-in for the web APIs the app calls: a small local web server that serves files from a
// folder, where a request's original host is the first path segment
// (GET /api.example/v2/x.json reads <folder>/api.example/v2/x.json); 404 where no file is.
// Usage: WebStandIn [folder] [port]   (defaults: the www folder beside this project, 8765)
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public static class WebStandIn
{
    public static void Main(string[] args)
    {
        string folder = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "../../../www"));
        string port = args.Length > 1 ? args[1] : "8765";
        var listener = Start(port);
        Console.WriteLine("Web stand-in serving " + folder + " on http://127.0.0.1:" + port + "/");
        Loop(listener, folder);
    }

    public static HttpListener Start(string port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        return listener;
    }

    public static void Loop(HttpListener listener, string folder)
    {
        while (true)
        {
            var context = listener.GetContext();
            Task.Run(() => Serve(context, folder));
        }
    }

    static void Serve(HttpListenerContext context, string folder)
    {
        var response = context.Response;
        try
        {
            string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string path = Path.GetFullPath(Path.Combine(folder, relative));
            if (path.StartsWith(folder) && File.Exists(path))
            {
                byte[] body = File.ReadAllBytes(path);
                response.ContentType = path.EndsWith(".png") ? "image/png" : path.EndsWith(".json") ? "application/json" : "text/plain";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            else response.StatusCode = 404;
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + response.StatusCode);
        }
        catch (Exception e) { Console.WriteLine(e.Message); response.StatusCode = 500; }
        finally { response.Close(); }
    }
}
