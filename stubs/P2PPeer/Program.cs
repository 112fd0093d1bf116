// Stand-in for the data logger's TCP peer that src/P2PClient.cs downloads from in DataMode "p2p";
// not the logger's own program. Usage: mono P2PPeer.exe <port> <root folder>
// Listens on 127.0.0.1:<port>. A request is "yyyy|MM|dd|<zip name>" in ASCII with no terminator
// (the client never half-closes). The peer sends <root>/CSV/yyyy/MM/dd/<zip name> and closes, or
// just closes when that file is missing.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace P2PPeer
{
    class Program
    {
        static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, Convert.ToInt32(args[0]));
            listener.Start();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        NetworkStream st = client.GetStream();
                        Byte[] buf = new Byte[1024];
                        String req = "";
                        int n;
                        // The request comes in one write: read until it has four fields and nothing more waits.
                        while ((req.Split('|').Length < 4 || st.DataAvailable) && (n = st.Read(buf, 0, buf.Length)) > 0)
                            req += Encoding.ASCII.GetString(buf, 0, n);
                        String[] f = req.Split('|');
                        String file = Path.Combine(args[1], "CSV", f[0], f[1], f[2], f[3]);
                        bool found = File.Exists(file);
                        Console.WriteLine(req + (found ? " sent" : " missing"));
                        if (found)
                        {
                            Byte[] data = File.ReadAllBytes(file);
                            st.Write(data, 0, data.Length);
                        }
                    }
                    catch (Exception e) { Console.WriteLine(e.Message); }
                }
            }
        }
    }
}
