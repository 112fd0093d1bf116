using System;
using System.Net;

namespace DalviVik
{
    public class InternetCl
    {
        private const string EchoUrl = "http://checkip.amazonaws.com/";

        /// <summary>
        /// The public address as the echo service reports it, through the given proxy
        /// ("host:port") when useProxy is set. Throws when there is no answer.
        /// </summary>
        public string GetRealIPAddress(bool useProxy, string proxy, string user, string password)
        {
            using (WebClient wc = new WebClient())
            {
                wc.Proxy = null;
                if (useProxy)
                {
                    WebProxy wp = new WebProxy(proxy);
                    if (user != "") wp.Credentials = new NetworkCredential(user, password);
                    wc.Proxy = wp;
                }
                string ip = wc.DownloadString(EchoUrl).Trim();
                if (ip == "") throw new WebException("IP adresi alınamadı");
                return ip;
            }
        }
    }
}
