// Stand-in for the web site the login probe opens (new WebClient().OpenRead("http://www.google.com")).
// Runs set http_proxy=http://127.0.0.1:PORT, so requests arrive in proxy form ("GET http://www.google.com/ HTTP/1.1").
// Answers 200 with a small body to any request, then closes the connection. Usage: Probe [port] (default 10080).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Probe
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 10080;
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Probe listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Serve(client));
            }
        }

        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    stream.ReadTimeout = 5000;
                    // Read the request head (up to the blank line); any body is ignored.
                    var head = new StringBuilder();
                    var buffer = new byte[4096];
                    while (head.ToString().IndexOf("\r\n\r\n", StringComparison.Ordinal) < 0 && head.Length < 65536)
                    {
                        int n = stream.Read(buffer, 0, buffer.Length);
                        if (n <= 0) break;
                        head.Append(Encoding.ASCII.GetString(buffer, 0, n));
                    }
                    byte[] body = Encoding.ASCII.GetBytes("<html><body>OK</body></html>\n");
                    string header = "HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length +
                                    "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(header);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                    stream.Flush();
                    client.Client.Shutdown(SocketShutdown.Send);
                }
            }
            catch (Exception)
            {
                // A client that goes away mid-request is of no concern to the probe.
            }
        }
    }
}
