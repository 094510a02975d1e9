/*
 * Sends a JSON POST with any extra headers and writes the whole body before asking for the reply.
 * The reply body goes into the caller's ref string on success, and also on an error status that
 * comes back inside a WebException.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace SyvoRa.Classes
{
    public static class MakeWebRequest
    {
        /// <summary>
        /// Posts the JSON and puts the body that comes back into response; the response is
        /// returned for an error status too.
        /// </summary>
        public static HttpWebResponse DoJsonPost(string url, string json, Dictionary<string, string> headers, string caller, ref string response)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
            }

            // Disposing the writer flushes and closes the request stream, so the whole JSON is
            // written before GetResponse runs.
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(json);
            }

            HttpWebResponse webResponse;
            try
            {
                webResponse = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // Only a WebException that carries a response is caught. The error is logged, then
                // that response is read like a success, so a 4xx or 5xx body still reaches the
                // caller; any other failure propagates.
                TextLog.Error("", caller, ex.Message);
                webResponse = (HttpWebResponse)ex.Response;
            }

            using (var reader = new StreamReader(webResponse.GetResponseStream()))
            {
                response = reader.ReadToEnd();
            }

            return webResponse;
        }
    }
}
