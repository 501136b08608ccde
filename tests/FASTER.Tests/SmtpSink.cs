/*
 * Gives tests an SMTP server to send mail to. The constructor starts a listener on a loopback port
 * the system picks, along with an accept thread, and each connection is then served on its own
 * background thread. Every message finished by DATA lands in Received. A test reads Port to point
 * its mail client at the sink, takes messages in arrival order with Next, and calls Dispose to
 * stop the listener.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FASTER.Tests
{
    /// <summary>
    /// Test helper: a small SMTP server on a free loopback port that answers every command with
    /// success and keeps each message it receives (envelope and raw DATA text).
    /// </summary>
    public sealed class SmtpSink : IDisposable
    {
        public sealed class Message
        {
            public string From;
            public readonly ConcurrentQueue<string> To = new ConcurrentQueue<string>();
            public string Data;
        }

        /// <summary>
        /// Port 0 lets the system choose a free port, which Port reads back once Start has run.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly BlockingCollection<Message> Received = new BlockingCollection<Message>();

        public SmtpSink()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    // Blocks until a client connects. After Dispose stops the listener, this call
                    // fails and the catch clauses below end the thread.
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost SMTP sink");
                var message = new Message();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Only the first four characters pick the verb, so "ehlo host" becomes EHLO.
                    // MAIL and RCPT also fall through to the final else and get 250 OK.
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    if (command == "MAIL")
                        message.From = line.Substring(line.IndexOf(':') + 1).Trim();
                    else if (command == "RCPT")
                        message.To.Enqueue(line.Substring(line.IndexOf(':') + 1).Trim());
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var data = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                            data.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                        message.Data = data.ToString();
                        Received.Add(message);
                        // A fresh envelope lets one connection carry several messages.
                        message = new Message();
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        return;
                    }
                    else
                        writer.WriteLine("250 OK");
                }
            }
        }

        /// <summary>The next message received, waiting up to ten seconds.</summary>
        public Message Next()
        {
            Message message;
            // Throws rather than returning null, so a test waiting for mail fails with a plain
            // message.
            if (!Received.TryTake(out message, TimeSpan.FromSeconds(10)))
                throw new TimeoutException("No message reached the SMTP sink.");
            return message;
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
