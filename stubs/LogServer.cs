// 桩：代替唯品会日志上传接口，本机 127.0.0.1 上的 HttpListener 服务，供示例与测试启动和停止
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

namespace Stubs
{
    public class LogServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// 服务地址
        /// </summary>
        public string Url { get; }

        public LogServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    body = reader.ReadToEnd();
                }
                bool accepted = context.Request.HttpMethod == "POST" && IsLog(body);
                if (accepted)
                {
                    Console.WriteLine(body);
                }
                context.Response.StatusCode = accepted ? 200 : 400;
                context.Response.Close();
            }
        }

        private static bool IsLog(string body)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(body))
                {
                    JsonElement root = document.RootElement;
                    string dataType = root.GetProperty("data_type").GetString();
                    JsonElement data = root.GetProperty("data");
                    return (dataType == "login" || dataType == "order") && data.ValueKind == JsonValueKind.Array && data.GetArrayLength() > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
