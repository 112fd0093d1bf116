/*
 * Fetches one file over TCP. It sends the requested name as ASCII bytes, then writes every byte
 * the server returns into a newly created local file until the server closes the connection. No
 * length prefix or terminator is sent, so the end of the file is known only from the server
 * closing the stream.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace DalviVik
{
   public class P2PClient
    {
   

         /// <summary>
         /// portno is ignored here; each download passes its own port.
         /// </summary>
         public P2PClient(Int32 portno)
         {

         }
         public void DownloadToClient(String server, String remotefilename, String localfilename, Int32 portno)
         {
             TcpClient tclient = null;
             FileStream outputfile = null;
             try
             {
                 tclient = new TcpClient();
                 Byte[] read = new Byte[1024];
                 Int32 sport = 0;
                 // A zero or negative port falls back to 8081.
                 if (portno > 0)
                 {
                     sport = portno;
                 }
                 else
                 {
                     sport = 8081;
                 }
                 // Only the first resolved address is tried, and an empty result throws when it is
                 // indexed.
                 IPAddress[] IPs = Dns.GetHostAddresses(server);
                 IPEndPoint isa = new IPEndPoint(IPs[0], sport);
                 tclient.Connect(isa);
                 Stream st = tclient.GetStream();
                 Byte[] sent = System.Text.Encoding.ASCII.GetBytes(remotefilename.ToCharArray());
                 st.Write(sent, 0, sent.Length);

                 Int32 rLength;

                 // FileMode.Create replaces any existing file. The file is opened only after the
                 // request is sent, so a failed connect leaves no file behind.
                 outputfile = new FileStream(localfilename, FileMode.Create);




                 BinaryWriter writer = new BinaryWriter(outputfile);
                 // Read returns 0 only when the server has closed the stream; each chunk writes
                 // just the rLength bytes actually received.
                 while ((rLength = st.Read(read, 0, read.Length)) != 0)
                 {
                    
                     writer.Write(read, 0, rLength);
                     read = new Byte[1024];
                 }

                 tclient.Close();
                 writer.Close();
                 outputfile.Close();
             }
             catch (Exception a)
             {
                 // The error is rethrown as a plain Exception carrying the original's text, so
                 // callers cannot catch it by its original type.
                 throw new Exception(a.ToString());
             }
             finally
             {
                 // A failed read or a reset closes the local file (its data written) and the
                 // socket too.
                 if (outputfile != null) { outputfile.Close(); }
                 if (tclient != null) { tclient.Close(); }
             }
         }

    }
}
