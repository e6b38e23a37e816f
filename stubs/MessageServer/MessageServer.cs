// Stands in for the program's message server, which is not to be had: it serves over HTTP on
// 127.0.0.1 the system messages and recommendations of an XML file it is given, e.g.
//   <Server><Message Id="1" Text="..." Href="..."/><WebPage Text="..." Href="..." Image="..."/><Keyword Text="..."/></Server>
// A GET with ?after=N answers the messages whose Id is above N and every recommendation.
// The file is read at each request, so messages added to it are served from then on.
// Run: mono MessageServer.exe <port> <file.xml>; point Config.ServerUrl at http://127.0.0.1:<port>/
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Stubs
{
    public class MessageServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string file;

        public MessageServer(int port, string file)
        {
            this.file = file;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(Serve, null);
            }
            catch (Exception)
            {
                return;
            }
            int after;
            int.TryParse(context.Request.QueryString["after"], out after);
            XElement all = XElement.Load(file);
            all.Elements("Message").Where(m => (int)m.Attribute("Id") <= after).Remove();
            byte[] body = Encoding.UTF8.GetBytes(all.ToString());
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }

        static void Main(string[] args)
        {
            using (new MessageServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Serving " + args[1] + " on http://127.0.0.1:" + args[0] + "/ - Enter stops.");
                Console.ReadLine();
            }
        }
    }
}
