// Stand-in part of the game's web server (not available here): one HTTP/1.1 answer, after which the connection closes.
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    sealed class Response
    {
        public readonly int Status;
        readonly string _reason;
        readonly string _contentType;
        readonly byte[] _body;

        public Response(int status, string reason, string contentType, byte[] body)
        {
            Status = status;
            _reason = reason;
            _contentType = contentType;
            _body = body;
        }

        public static Response Text(int status, string reason, string text)
        {
            return new Response(status, reason, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        public async Task Write(Stream stream, bool headOnly)
        {
            string head = "HTTP/1.1 " + Status + " " + _reason + "\r\n"
                + "Content-Type: " + _contentType + "\r\n"
                + "Content-Length: " + _body.Length + "\r\n"
                + "Cache-Control: no-cache\r\n"
                + "Connection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            await stream.WriteAsync(headBytes, 0, headBytes.Length);
            if (!headOnly)
                await stream.WriteAsync(_body, 0, _body.Length);
            await stream.FlushAsync();
        }
    }
}
