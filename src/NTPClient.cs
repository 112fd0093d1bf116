using System;
using System.Net.Sockets;

namespace DalviVik
{
    /// <summary>
    /// Checks that an NTP server answers. It never changes this machine's clock.
    /// </summary>
    public class NTPClient
    {
        private string host;

        public NTPClient(string host)
        {
            this.host = host;
        }

        /// <summary>
        /// Sends one SNTP (version 3, client mode) request to UDP port 123 and waits up to
        /// timeoutMs for the answer. Throws on timeout or on an answer that is not a server
        /// reply. The two flags are accepted for the callers and not used.
        /// </summary>
        public void Connect(bool updateClock, bool trace, int timeoutMs)
        {
            using (UdpClient udp = new UdpClient())
            {
                udp.Client.ReceiveTimeout = timeoutMs;
                udp.Connect(host, 123);
                byte[] req = new byte[48];
                req[0] = 0x1B;
                udp.Send(req, req.Length);
                System.Net.IPEndPoint from = null;
                byte[] ans = udp.Receive(ref from);
                if (ans.Length < 48 || (ans[0] & 7) != 4)
                {
                    throw new Exception("NTP: geçersiz cevap");
                }
            }
        }
    }
}
