// Stand-in for SharePoint Online, which can't be reached here: a small HTTP server on
// http://localhost:PORT/ whose site is a folder on disk. It answers 401 (asking for Basic
// credentials) without the one user name and password it accepts, 404 for a folder that the site
// folder doesn't hold, and 200 for one that it does.
// Usage: mono SharePointOnlineStub.exe PORT SITE_FOLDER USER_NAME PASSWORD
using System;
using System.IO;
using System.Net;
using System.Text;

namespace SharePointOnlineStub
{
    public static class Program
    {
        static void Main(string[] args)
        {
            HttpListener listener = Listen(int.Parse(args[0]));
            Console.WriteLine("Serving " + args[1] + " on http://localhost:" + args[0] + "/");
            Serve(listener, args[1], args[2], args[3]);
        }

        public static HttpListener Listen(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            return listener;
        }

        /// <summary>
        /// Answers each request until the listener is stopped.
        /// </summary>
        public static void Serve(HttpListener listener, string site, string userName, string password)
        {
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerResponse response = context.Response;
                string folder = Path.Combine(site, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                if (context.Request.Headers["Authorization"] != expected)
                {
                    response.StatusCode = (int)HttpStatusCode.Unauthorized;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"SharePoint\"");
                }
                else if (!Directory.Exists(folder))
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                }
                response.Close();
            }
        }
    }
}
