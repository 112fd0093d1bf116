using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DalviVik;
using Xunit;

// The daily run from the manual-run button with the unit's data fetched as the day's zip from the
// data logger's TCP peer (DataMode p2p, stubs/P2PPeer) or over FTP (DataMode ftp, pyftpdlib reached
// through the wininet stand-in). The frequency files come from a local HTTP server.
public class PeerAndFtpTests
{
    static readonly DateTime Day = new DateTime(2026, 12, 12);
    const string Out = "data/2026/12_Aralik/12/unita/uc_01/";

    /// Two distinct free ports on 127.0.0.1 (both held until each is known).
    static int[] FreePorts()
    {
        var ls = new[] { new TcpListener(IPAddress.Loopback, 0), new TcpListener(IPAddress.Loopback, 0) };
        foreach (var l in ls) l.Start();
        var ports = ls.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();
        foreach (var l in ls) l.Stop();
        return ports;
    }

    static Process Server(string exe, string args)
    {
        var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false });
        Thread.Sleep(1500);
        return p;
    }

    /// Serves root/CSV/2026/12/12/UC1_12122026.zip (ten minutes of the day) when zip is set, else
    /// an empty root; starts the data server on a free port, runs the button with the unit in
    /// that mode and returns the unit's status. Every server is stopped.
    static string Run(string mode, bool zip, Func<int, string, Process> server)
    {
        string dir = H.WorkDir(), root = Path.Combine(dir, "peer");
        Directory.CreateDirectory("freq");
        File.WriteAllLines("freq/20261212.txt", Enumerable.Range(1, 86400).Select(i => "x\t" + i + "\t50,00"));
        File.WriteAllLines("freq/S20261212.txt", new[] { "a", "b", "c" });
        string day = Path.Combine(root, "CSV/2026/12/12");
        Directory.CreateDirectory(zip ? day : root);
        if (zip)
            using (var z = new Ionic.Zip.ZipFile())
            {
                z.AddEntry("UC1_12122026.csv", string.Join("\r\n", Enumerable.Range(36000, 600).Select(i => Day.AddSeconds(i).ToString("dd.MM.yyyy HH:mm:ss") + ";50,00;100;" + (100 + i % 3))));
                z.Save(Path.Combine(day, "UC1_12122026.zip"));
            }
        int[] ports = FreePorts();
        int hport = ports[0], port = ports[1];
        var http = Server("/usr/bin/python3", "-m http.server " + hport + " --bind 127.0.0.1 -d freq");
        var data = server(port, root);
        try
        {
            File.WriteAllText("DalviVik.xml", File.ReadAllText("DalviVik.xml").Replace("127.0.0.1:8000", "127.0.0.1:" + hport)
                .Replace("<DataMode>csv<", "<DataMode>" + mode + "<").Replace("<FTPPort1>21<", "<FTPPort1>" + port + "<"));
            var f = H.Licensed();
            H.Get<DateTimePicker>(f, "dateTimePicker1").Value = Day.AddDays(1);
            // Mono does not reliably deliver Thread.Abort here: a run still going after 4 minutes
            // ends the test process with its servers, so a hang cannot stall CI.
            using (new System.Threading.Timer(_ =>
            {
                Console.Error.WriteLine("PeerAndFtpTests: " + mode + " run hung, stopping the tests");
                http.Kill();
                data.Kill();
                Process.GetCurrentProcess().Kill();
            }, null, 240000, Timeout.Infinite))
                H.Call(f, "button1_Click", null, EventArgs.Empty);
            string status = H.Get<string[]>(f, "STATUSINFO")[0];
            f.Dispose();
            return status;
        }
        finally { http.Kill(); data.Kill(); }
    }

    static Process Peer(int port, string root) =>
        Server("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "P2PPeer/P2PPeer.exe") + " " + port + " " + root);

    static Process Ftp(int port, string root) =>
        Server("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d " + root + " -u unita -P " + new EncDec().Encrypt("unita", "ENCRYPTION_KEY_PLACEHOLDER"));

    /// A peer that sends the first 100 bytes of the file, then resets the connection.
    static Process ResettingPeer(int port, string root)
    {
        File.WriteAllText("reset.py", "import socket, struct, sys, time\ns = socket.create_server(('127.0.0.1', int(sys.argv[1])))\n" +
            "c = s.accept()[0]\nc.recv(1024)\nc.sendall(bytes(100))\ntime.sleep(1)\n" +
            "c.setsockopt(socket.SOL_SOCKET, socket.SO_LINGER, struct.pack('ii', 1, 0))\nc.close()\ntime.sleep(300)\n");
        return Server("/usr/bin/python3", "reset.py " + port);
    }

    [Fact]
    public void PeerZipBecomesTheMergedDay()
    {
        Assert.Equal("3", Run("p2p", true, Peer));
        Assert.Contains("12.12.2026;10:00:01;36002;50,00;100;101", File.ReadAllLines(Out + "pri_20261212U01.csv"));
    }

    [Fact]
    public void PeerZipAndTheCsvUnpackedFromItAreDeleted()
    {
        Assert.Equal("3", Run("p2p", true, Peer));
        // A csv left behind would be read on the next run instead of the new download.
        Assert.Empty(Directory.GetFiles(Out, "UC1_12122026.*"));
    }

    [Fact]
    public void FtpZipBecomesTheMergedDay()
    {
        Assert.Equal("3", Run("ftp", true, Ftp));
        Assert.Contains("12.12.2026;10:00:02;36003;50,00;100;102", File.ReadAllLines(Out + "pri_20261212U01.csv"));
    }

    [Fact]
    public void PeerWithoutTheFileLeavesStatusOne()
    {
        Assert.Equal("1", Run("p2p", false, Peer));
        Assert.False(File.Exists(Out + "pri_20261212U01.csv"));
    }

    [Fact]
    public void PeerResetMidFileLeavesStatusOneAndThePartClosed()
    {
        Assert.Equal("1", Run("p2p", false, ResettingPeer));
        // The bytes received before the reset are written out, and the file is not held open.
        Assert.Equal(100, new FileInfo(Out + "UC1_12122026.zip").Length);
        var ls = Process.Start(new ProcessStartInfo("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd") { UseShellExecute = false, RedirectStandardOutput = true });
        Assert.DoesNotContain("UC1_12122026.zip", ls.StandardOutput.ReadToEnd());
    }

    [Fact]
    public void MissingFtpFolderLeavesStatusOne()
    {
        Assert.Equal("1", Run("ftp", false, Ftp));
        Assert.False(File.Exists(Out + "pri_20261212U01.csv"));
    }
}
