// Stand-in for the IP-location web service that the setting IPSTACKURL names, which can't be had
// here: a small HTTP server on this machine that answers a POST to a path ending in an address
// with {"ip": that address, "success": true} and knows no locations.
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace IpLocation
{
    public static class IpLocationService
    {
        /// <summary>
        /// Serves on the prefix, e.g. http://127.0.0.1:8089/, until the listener is stopped.
        /// </summary>
        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }

                    var ip = WebUtility.UrlDecode(context.Request.Url.Segments.Last());
                    if (context.Request.HttpMethod != "POST" || !IPAddress.TryParse(ip, out _))
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        var body = Encoding.UTF8.GetBytes(string.Format("{{\"ip\": \"{0}\", \"success\": true}}", ip));
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }

                    context.Response.Close();
                }
            });
            return listener;
        }
    }
}
