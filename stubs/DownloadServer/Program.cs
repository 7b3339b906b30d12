// Stand-in for the download server that the updater's DownloadUrl names, which can't be reached
// from here. It serves the bytes of one file at /program/AlneVan.exe and answers 404 elsewhere.
// Usage: dotnet run --project stubs/DownloadServer -- <file> [<prefix>]
using System;
using System.IO;
using System.Net;

namespace DownloadServer
{
    class Program
    {
        static void Main(string[] args)
        {
            string prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8080/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Serving " + args[0] + " as /program/AlneVan.exe on " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerResponse response = context.Response;
                if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/program/AlneVan.exe")
                {
                    byte[] bytes = File.ReadAllBytes(args[0]);
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
                response.Close();
            }
        }
    }
}
