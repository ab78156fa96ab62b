/*
 * Gives each test a throwaway HTTP endpoint. The constructor picks a free loopback port, starts an
 * HttpListener on it, and starts a task that serves exactly one request. Dispose closes the
 * listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Services.Tests
{
    // 127.0.0.1 에서 요청 하나에 답하고 그 요청을 남기는 HttpListener
    public sealed class LocalServer : IDisposable
    {
        public string Url { get; }
        public string Method { get; private set; }
        public string Query { get; private set; }
        public string Body { get; private set; }
        public Task Served { get; }
        private readonly HttpListener listener;

        public LocalServer(int status, byte[] response)
        {
            // Port 0 lets the system choose a free port; the probe only learns the number and is
            // stopped so the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            Served = Task.Run(() =>
            {
                var context = listener.GetContext();
                Method = context.Request.HttpMethod;
                Query = context.Request.Url.Query;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    Body = reader.ReadToEnd();
                }
                context.Response.StatusCode = status;
                // Close sends the bytes as the whole body with the status set above, and false
                // means it does not wait for the send to finish.
                context.Response.Close(response, false);
            });
        }

        /// <summary>
        /// Text responses are sent as UTF-8 bytes.
        /// </summary>
        public LocalServer(int status, string response) : this(status, Encoding.UTF8.GetBytes(response))
        {
        }

        // 응답 직후에 멈추면 Mono 의 HttpListener 가 빈 응답을 한 번 더 써서, 호출한 쪽이 다 읽은 뒤에 멈춘다
        public void Dispose()
        {
            listener.Close();
        }
    }
}
