using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Apollo.Model;
using Newtonsoft.Json;

namespace Apollo.Windows.Main
{
    /// <summary>
    /// Listens to a SignalR hub over a web socket in the JSON hub protocol: every record is JSON
    /// ended by the record separator 0x1E. It connects as soon as it is made and connects again
    /// after a drop; after 100 failed tries in a row it gives up and raises ConnectionFailed.
    /// Both events are raised off the UI thread.
    /// </summary>
    public class WebSocketListener
    {
        private const byte RecordSeparator = 0x1E;
        private const int MaxTries = 100;
        private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(5);

        private readonly Uri _uri;
        private int _failures;

        /// <summary>
        /// Raised for each invocation (type 1) the hub sends.
        /// </summary>
        public event EventHandler<SignalRResponse> MessageReceived;

        public event EventHandler ConnectionFailed;

        public WebSocketListener(string url)
        {
            _uri = new Uri(url);
            Task.Run(Listen);
        }

        private async Task Listen()
        {
            while (_failures < MaxTries)
            {
                try
                {
                    using var socket = new ClientWebSocket();
                    await socket.ConnectAsync(_uri, CancellationToken.None);
                    await Send(socket, "{\"protocol\":\"json\",\"version\":1}");
                    await Receive(socket);
                }
                catch (Exception)
                {
                    // A failed or dropped connection counts as one try.
                }

                if (++_failures < MaxTries)
                    await Task.Delay(RetryDelay);
            }

            ConnectionFailed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads records until the hub closes the socket. A message may hold several records, and a
        /// record may span several messages.
        /// </summary>
        private async Task Receive(ClientWebSocket socket)
        {
            var buffer = new byte[4096];
            using var record = new MemoryStream();
            while (socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                    return;

                for (var i = 0; i < result.Count; i++)
                {
                    if (buffer[i] != RecordSeparator)
                    {
                        record.WriteByte(buffer[i]);
                        continue;
                    }

                    await OnRecord(socket, Encoding.UTF8.GetString(record.ToArray()));
                    record.SetLength(0);
                }
            }
        }

        /// <summary>
        /// The handshake answer ({} or an error) has no type and is passed over. An invocation or a
        /// ping shows the connection is alive, so the tries count from zero again; a ping is answered
        /// with a ping, which keeps the hub from timing the client out.
        /// </summary>
        private async Task OnRecord(ClientWebSocket socket, string json)
        {
            var message = JsonConvert.DeserializeObject<SignalRResponse>(json);
            if (message.Type == 1 || message.Type == 6)
                _failures = 0;

            if (message.Type == 1)
                MessageReceived?.Invoke(this, message);
            else if (message.Type == 6)
                await Send(socket, "{\"type\":6}");
        }

        private static Task Send(ClientWebSocket socket, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json + (char)RecordSeparator);
            return socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
        }
    }
}
