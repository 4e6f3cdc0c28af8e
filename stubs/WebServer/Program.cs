// Stand-in for the game's web server: serves the latest version and the news, and takes posted course results and statistics.
// Usage: dotnet run --project stubs/WebServer -- [port]   (default 5080; the game reads its address from GAME_SERVER_URL)
//   GET  /version          version.json of this folder
//   GET  /news             news.json of this folder
//   GET  /images/<file>    a file of the images folder
//   POST /results          a course result (JSON), kept in memory
//   POST /statistics       a statistics entry (JSON), kept in memory
//   GET  /results, GET /statistics   what was posted so far, as a JSON array
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

public static class Program
{
    private static readonly string Root = AppContext.BaseDirectory;
    private static readonly List<string> Results = new List<string>();
    private static readonly List<string> Statistics = new List<string>();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Prefixes.Add($"http://localhost:{port}/");
        listener.Start();
        Console.WriteLine($"Listening on http://127.0.0.1:{port}/");

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            Handle(context.Request, context.Response);
        }
    }

    private static void Handle(HttpListenerRequest request, HttpListenerResponse response)
    {
        string path = request.Url.AbsolutePath.TrimEnd('/');
        Console.WriteLine($"{request.HttpMethod} {path}");

        if (request.HttpMethod == "POST" && (path == "/results" || path == "/statistics"))
        {
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            Console.WriteLine(body);
            (path == "/results" ? Results : Statistics).Add(body);
            Send(response, 200, "application/json", Encoding.UTF8.GetBytes("{}"));
        }
        else if (request.HttpMethod == "GET" && (path == "/results" || path == "/statistics"))
        {
            string list = "[" + string.Join(",", path == "/results" ? Results : Statistics) + "]";
            Send(response, 200, "application/json", Encoding.UTF8.GetBytes(list));
        }
        else if (request.HttpMethod == "GET" && path == "/version")
        {
            Send(response, 200, "application/json", File.ReadAllBytes(Path.Combine(Root, "version.json")));
        }
        else if (request.HttpMethod == "GET" && path == "/news")
        {
            Send(response, 200, "application/json", File.ReadAllBytes(Path.Combine(Root, "news.json")));
        }
        else if (request.HttpMethod == "GET" && path.StartsWith("/images/")
            && File.Exists(Path.Combine(Root, "images", Path.GetFileName(path))))
        {
            Send(response, 200, "image/png", File.ReadAllBytes(Path.Combine(Root, "images", Path.GetFileName(path))));
        }
        else
        {
            Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
        }
    }

    private static void Send(HttpListenerResponse response, int status, string contentType, byte[] body)
    {
        response.StatusCode = status;
        response.ContentType = contentType;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }
}
