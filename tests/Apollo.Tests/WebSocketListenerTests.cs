using System;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Apollo.Model;
using Apollo.Windows.Main;
using Xunit;

namespace Apollo.Tests
{
    /// <summary>
    /// The pending-receipt listener against a small hub on HttpListener that speaks the SignalR
    /// JSON protocol: records end with 0x1E.
    /// </summary>
    public class WebSocketListenerTests
    {
        private static Task Send(WebSocket socket, string record) =>
            socket.SendAsync(Encoding.UTF8.GetBytes(record + '\u001e'), WebSocketMessageType.Text, true, CancellationToken.None);

        private static async Task<string> Read(WebSocket socket)
        {
            var buffer = new byte[1024];
            // The 10-second limit makes a missing reply fail the test instead of hanging it. One
            // receive is read as one whole message.
            var result = await socket.ReceiveAsync(buffer, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(10));
            return Encoding.UTF8.GetString(buffer, 0, result.Count);
        }

        [Fact]
        public async Task ItShakesHandsAnswersPingsAndRaisesEachInvocation()
        {
            // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
            // HttpListener can claim that port.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            using var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();

            // TrySetResult keeps a later invocation from throwing once the first has completed the
            // task.
            var received = new TaskCompletionSource<SignalRResponse>();
            var listener = new WebSocketListener($"ws://127.0.0.1:{port}/PendingReceiptInvokeHub?access_token=M1");
            listener.MessageReceived += (s, e) => received.TrySetResult(e);

            var context = await http.GetContextAsync();
            Assert.Equal("/PendingReceiptInvokeHub?access_token=M1", context.Request.RawUrl);
            var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
            Assert.Equal("{\"protocol\":\"json\",\"version\":1}\u001e", await Read(socket));

            // The handshake answer and a ping arrive in one message; the ping is answered.
            await Send(socket, "{}\u001e{\"type\":6}");
            Assert.Equal("{\"type\":6}\u001e", await Read(socket));

            // One record split over two messages.
            var invocation = "{\"type\":1,\"target\":\"NewPendingReceipt\",\"arguments\":[\"7\"]}";
            // The first 20 characters go out as a complete WebSocket message with no 0x1E, so the
            // listener must buffer them until the terminator arrives in the next message.
            await socket.SendAsync(Encoding.UTF8.GetBytes(invocation.Substring(0, 20)), WebSocketMessageType.Text, true, CancellationToken.None);
            await Send(socket, invocation.Substring(20));

            var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal((1L, "NewPendingReceipt", "7"), (message.Type, message.Target, message.Arguments[0]));
        }
    }
}
