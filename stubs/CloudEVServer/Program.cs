// Stand-in for the suite's server, for trying CloudEVCmd and CloudEVCmdPlus on one machine.
// Usage: CloudEVServer PORT. It listens on 127.0.0.1:PORT; GET /xb/pp/unregist.html answers
// with a page, and a POST to any other path answers with that path and the body it received.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CloudEVServer
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = context.Request.Url.AbsolutePath;
                string reply;
                if (context.Request.HttpMethod == "GET" && path == "/xb/pp/unregist.html")
                {
                    reply = "<html><body>unregist</body></html>";
                }
                else if (context.Request.HttpMethod == "POST")
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        reply = "POST " + path + "\n" + reader.ReadToEnd();
                    }
                }
                else
                {
                    context.Response.StatusCode = 404;
                    reply = "not found";
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
