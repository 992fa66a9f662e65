/*
 * Tests the Http client against a loopback HttpListener on a free port, which a background thread
 * serves one request at a time. For each request the thread records the method, the content type
 * and the body into fields, then answers with the current answer bytes. Each test makes a call
 * through Http and then checks those fields against what the call should have sent. The fields are
 * set before the response is written, so they are in place by the time a call returns. Closing or
 * stopping the listener makes GetContext throw, and the empty catch then ends the thread.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Galnelix.Framework.NetWork;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// Http against a loopback HttpListener that records each request and answers with a body.
    /// </summary>
    public class HttpTests : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string url;
        /// <summary>
        /// Read again on every request, so a test can change the reply between calls, as the
        /// download checks do.
        /// </summary>
        byte[] answer = Encoding.UTF8.GetBytes("hello 你好");
        string method, contentType;
        byte[] received;

        public HttpTests()
        {
            // Binding to port 0 lets the OS pick a free port; the probe is stopped so the
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    // Blocks until a request arrives; once the listener is stopped or closed this
                    // throws, and the loop ends.
                    HttpListenerContext context = listener.GetContext();
                    method = context.Request.HttpMethod;
                    contentType = context.Request.ContentType;
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    received = body.ToArray();
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        [Fact]
        public void GetPostAndDownload_ReturnTheBody()
        {
            var http = new Http();
            Assert.Equal("hello 你好", http.Get(url + "a?x=1", "", Encoding.UTF8));
            Assert.Equal("GET", method);

            Assert.Equal("hello 你好", http.Post(url + "Home/Receive", "a=1&b=2&"));
            Assert.Equal("POST", method);
            Assert.Equal("a=1&b=2&", Encoding.UTF8.GetString(received));

            // Includes bytes 250 and 255, which are not valid UTF-8 on their own, so Download must
            // return the raw bytes undecoded.
            answer = new byte[] { 0, 1, 2, 250, 255 };
            Assert.Equal(answer, http.Download(url + "f.rar", ""));
            CookieContainer cookies = new CookieContainer();
            Assert.Equal(answer, http.Download(url + "f.rar", "", ref cookies, Encoding.UTF8, ""));

            // With the listener stopped the request cannot succeed, and the cookie overload is
            // expected to return null rather than throw.
            listener.Stop();
            Assert.Null(http.Download(url + "f.rar", "", ref cookies, Encoding.UTF8, ""));
        }

        [Fact]
        public void Upload_SendsAProperMultipartForm()
        {
            var http = new Http();
            byte[] file = Encoding.UTF8.GetBytes("file body\r\nline 2");
            http.Upload(url + "up", "img", "a.jpg", new MemoryStream(file), new NameValueCollection { { "k", "v" } });
            AssertMultipart(file, "img", "k", "v");

            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, file);
            CookieContainer cookies = new CookieContainer();
            http.Upload(url + "up", "text/plain", "doc", path, new NameValueCollection { { "n", "m" } }, ref cookies, Encoding.UTF8);
            File.Delete(path);
            AssertMultipart(file, "doc", "n", "m");
        }

        void AssertMultipart(byte[] file, string fileField, string key, string value)
        {
            Assert.StartsWith("multipart/form-data; boundary=", contentType);
            // The part delimiter is "--" followed by the boundary taken from the content type.
            string delimiter = "--" + contentType.Substring(contentType.IndexOf('=') + 1);
            string body = Encoding.UTF8.GetString(received);
            Assert.EndsWith("\r\n" + delimiter + "--", body);
            string[] parts = body.Substring(0, body.Length - delimiter.Length - 4).Split(new[] { delimiter + "\r\n" }, StringSplitOptions.None);
            Assert.Equal(3, parts.Length);
            Assert.Equal("", parts[0]);
            Assert.Contains("name=\"" + fileField + "\"; filename=", parts[1]);
            Assert.EndsWith("\r\n\r\n" + Encoding.UTF8.GetString(file) + "\r\n", parts[1]);
            Assert.Equal("Content-Disposition: form-data; name=\"" + key + "\"\r\n\r\n" + value, parts[2]);
        }
    }
}
