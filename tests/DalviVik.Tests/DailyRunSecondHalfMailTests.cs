/*
 * Tests the second half of the daily run: mailing the day's data, the Outlook outbox, alerts,
 * usage and status reports, pending days and attachment packing. SmtpSink accepts connections on a
 * background thread and stores each DATA block with its envelope recipients on the first line.
 * SmtpMail parses one stored block into headers, an HTML body and attachments, and can open zip
 * attachments. Tests configure mail with Mail, run the day through DayRun and H, then fetch
 * messages by subject with With, which demands exactly one match. Again copies the shared
 * fixture's finished day, and Dispose removes each test's own working directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DalviVik;
using Xunit;

/// An SMTP server on 127.0.0.1 that keeps each message it receives.
sealed class SmtpSink : IDisposable
{
    /// <summary>
    /// Bound to loopback only. Dispose stops it, so the blocked AcceptTcpClient throws and the
    /// accept thread ends through its catch.
    /// </summary>
    readonly System.Net.Sockets.TcpListener l;
    public readonly int Port;
    readonly List<string> raw = new List<string>();
    /// <summary>
    /// Code page 28591 maps each byte to one char and back, so message bytes, UTF-8 included,
    /// survive the string round trip and Decode can restore them.
    /// </summary>
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

    /// On `port`, else on a free port below 32768 (the program reads it as Int16).
    public SmtpSink(int port = 0)
    {
        var rnd = new Random();
        // Each failed bind sleeps 100 ms, and after about 300 failures (roughly 30 s) the
        // SocketException propagates. With port 0 each attempt draws a new random port in
        // 20000–31999, while a fixed port is retried until it is free.
        for (int n = 0; ; n++, Thread.Sleep(100))
            try { l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port > 0 ? port : rnd.Next(20000, 32000)); l.Start(); break; }
            catch (System.Net.Sockets.SocketException) { if (n > 300) throw; }
        // Read back the bound port so tests connect to the real one, whether it was given or drawn
        // at random.
        Port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        // Clients are served one at a time on this thread, so a second connection waits until the
        // first sends QUIT or closes. The thread is a background thread, so it cannot keep the
        // test process alive.
        new Thread(() => { try { while (true) using (var c = l.AcceptTcpClient()) Serve(c.GetStream()); } catch { } }) { IsBackground = true }.Start();
    }

    void Serve(Stream s)
    {
        var r = new StreamReader(s, Latin1);
        var w = new StreamWriter(s, Latin1) { NewLine = "\r\n", AutoFlush = true };
        w.WriteLine("220 test");
        string line, rcpt = "";
        while ((line = r.ReadLine()) != null)
        {
            // Commands compare case-insensitively, while the original line is kept for the address
            // text.
            string c = line.ToUpperInvariant();
            // The 354 reply is followed by lines up to a lone "." that form the message. The
            // recipient list is stored first and then reset, so the next message on the same
            // connection gets its own list.
            if (c.StartsWith("DATA"))
            {
                w.WriteLine("354 go");
                var sb = new StringBuilder(rcpt + "\n");
                while ((line = r.ReadLine()) != null && line != ".") sb.Append(line).Append('\n');
                lock (raw) raw.Add(sb.ToString());
                rcpt = "";
            }
            else if (c.StartsWith("QUIT")) { w.WriteLine("221 bye"); return; }
            else if (c.StartsWith("RCPT TO:")) rcpt += line.Substring(8).Trim('<', '>', ' ') + ";";
            // Reached after every command except QUIT, including the end of DATA, where it
            // acknowledges the message.
            w.WriteLine("250 ok");
        }
    }

    /// <summary>
    /// The list is copied under the lock because the server thread adds to it concurrently, and
    /// every call parses the messages afresh.
    /// </summary>
    public List<SmtpMail> Mails { get { lock (raw) return raw.Select(m => new SmtpMail(m)).ToList(); } }
    /// <summary>
    /// Single throws when no message, or more than one, has this subject, so a call also asserts
    /// that exactly one was sent.
    /// </summary>
    public SmtpMail With(string subject) => Mails.Single(m => m.Head["Subject"] == subject);
    public void Dispose() => l.Stop();
}

/// A received message: envelope recipients, decoded headers, the HTML body and the attachments.
sealed class SmtpMail
{
    public readonly string Rcpt, Html;
    /// <summary>
    /// Header names match case-insensitively. Files is keyed by attachment file name, so a later
    /// part with the same name replaces an earlier one.
    /// </summary>
    public readonly Dictionary<string, string> Head = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

    public SmtpMail(string raw)
    {
        // The raw text is the recipients line followed by the message as received, with its lines
        // joined by '\n'.
        int e = raw.IndexOf('\n');
        Rcpt = raw.Substring(0, e);
        var parts = new List<string>();
        string body = Part(raw.Substring(e + 1), Head);
        // The boundary may be quoted or not. Without one the message is single-part and its whole
        // body is the HTML.
        var b = Regex.Match(Head["Content-Type"], "boundary=\"?([^\";]+)");
        if (!b.Success) { Html = Encoding.UTF8.GetString(Decode(body, Head)); return; }
        // Splitting on "--boundary" leaves the preamble first, which is skipped. The closing
        // "--boundary--" leaves a piece starting with "--", which stops the loop.
        foreach (string p in body.Split(new[] { "--" + b.Groups[1].Value }, StringSplitOptions.None).Skip(1))
        {
            if (p.StartsWith("--")) break;
            var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // TrimStart drops the newline after the delimiter line so the part's headers start at
            // index 0.
            string c = Part(p.TrimStart('\n'), h);
            // A part with a filename is an attachment. Otherwise a text/html part becomes Html,
            // with the last one winning, and other parts are ignored.
            var name = Regex.Match(h.ContainsKey("Content-Disposition") ? h["Content-Disposition"] : "", "filename=\"?([^\";]+)");
            if (name.Success) Files[name.Groups[1].Value] = Decode(c, h);
            else if (h["Content-Type"].StartsWith("text/html")) Html = Encoding.UTF8.GetString(Decode(c, h));
        }
    }

    /// Reads the headers (unfolded, encoded words decoded) and returns the rest.
    static string Part(string s, Dictionary<string, string> head)
    {
        // Headers end at the first empty line, which shows as "\n\n" because lines were joined by
        // '\n'. Unfolding turns "Subject: a\n b" into "Subject: a b". The name is the text before
        // the first colon, and a repeated header keeps its last value.
        int i = s.IndexOf("\n\n");
        foreach (string line in Regex.Replace(s.Substring(0, i), "\n[ \t]+", " ").Split('\n'))
            head[line.Substring(0, line.IndexOf(':'))] = Words(line.Substring(line.IndexOf(':') + 1).Trim());
        // The +2 skips the blank line.
        return s.Substring(i + 2);
    }

    /// <summary>
    /// Whitespace between adjacent encoded words is removed first, then each UTF-8 word is decoded
    /// as B (base64) or Q, in which '_' means a space. For example, "=?utf-8?Q?G=C3=BCnl=C3=BCk?="
    /// gives "Günlük". Words in other charsets stay as they are.
    /// </summary>
    static string Words(string s) => Regex.Replace(Regex.Replace(s, @"\?=\s+=\?", "?==?"), @"=\?utf-8\?([BQ])\?([^?]*)\?=", m =>
        Encoding.UTF8.GetString(m.Groups[1].Value.ToUpper() == "B" ? Convert.FromBase64String(m.Groups[2].Value) : Qp(m.Groups[2].Value.Replace('_', ' '))), RegexOptions.IgnoreCase);

    static byte[] Qp(string s)
    {
        var o = new List<byte>();
        // "=XX" becomes byte XX, "=" before a newline is a soft break that is dropped with the
        // newline, and any other char is taken as its byte. Trace: "a=3Db=\nc" gives "a=bc".
        for (int i = 0; i < s.Length; i++)
            if (s[i] == '=' && i + 2 < s.Length + 0 && Uri.IsHexDigit(s[i + 1])) { o.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
            else if (s[i] == '=' && i + 1 < s.Length && s[i + 1] == '\n') i++;
            else o.Add((byte)s[i]);
        return o.ToArray();
    }

    static byte[] Decode(string c, Dictionary<string, string> h)
    {
        // A missing or other transfer encoding falls through to Latin1 bytes, which undoes Serve's
        // decoding and restores the original UTF-8 bytes.
        string cte = h.ContainsKey("Content-Transfer-Encoding") ? h["Content-Transfer-Encoding"].ToLower() : "";
        // Base64 lines were joined with '\n', so whitespace is stripped before decoding.
        if (cte == "base64") return Convert.FromBase64String(Regex.Replace(c, @"\s", ""));
        return cte == "quoted-printable" ? Qp(c) : Encoding.GetEncoding(28591).GetBytes(c);
    }

    /// Entry names of an attached zip.
    public string[] Zip(string name)
    {
        // Entry names are sorted so that assertions do not depend on the order inside the archive.
        using (var z = Ionic.Zip.ZipFile.Read(new MemoryStream(Files[name]))) return z.EntryFileNames.OrderBy(n => n).ToArray();
    }
}

/// <summary>
/// Tests in one xUnit collection do not run in parallel. These tests share the process's working
/// directory and environment variables.
/// </summary>
[Collection("daily run second half")]
public class DailyRunSecondHalfMailTests : IDisposable
{
    /// <summary>
    /// The subject of the unit's day mail, used by With to find that message.
    /// </summary>
    const string Subject = "unita 12.12.2026 Günlük Verileri";
    readonly DayRunFixture day;
    public DailyRunSecondHalfMailTests(DayRunFixture day) { this.day = day; }
    /// <summary>
    /// Runs after each test.
    /// </summary>
    public void Dispose() { if (Directory.GetCurrentDirectory() != day.Dir) DayRun.Remove(Directory.GetCurrentDirectory()); }

    /// Mail on through the given method and port; two of three addresses target unit 1. The
    /// proxy points at a closed port here, so the usage report never leaves the machine.
    static void Mail(string method, int port, params string[] tv)
    {
        DayRun.Settings("SMTPChecked", "true", "SMTPYontem", method, "SMTPPort", port.ToString(), "SMTPAddress", "dv@plant.test",
            "ProxyChecked", "true", "ProxyAddress", "http://127.0.0.1:9/", "IKYoneticiAdresi1", "boss@plant.test", "IKYoneticiAdresi2", "deputy@plant.test");
        // The test's own pairs are applied after the defaults above, so they override them.
        DayRun.Settings(tv);
        // The single default address is replaced by three. Those marked "|1" (ops and cc) are the
        // unit-1 recipients the tests expect, and "other" must not receive the mail.
        File.WriteAllText("DalviVik.xml", File.ReadAllText("DalviVik.xml").Replace("<EPosta>support@vendor.example|</EPosta>",
            "<EPosta>ops@plant.test|1</EPosta><EPosta>other@plant.test|</EPosta><EPosta>cc@plant.test|1</EPosta>"));
    }

    [Fact]
    public void NetSmtpMailsTheUnitZipToTheUnitsRecipients()
    {
        using (var smtp = new SmtpSink())
        {
            DayRun.Prepare();
            Mail("NETsmtp", smtp.Port);
            var f = H.Licensed();
            // Press returns the status codes the run passed through, and ending in 3456 means the
            // run reached 6.
            Assert.EndsWith("3456", DayRun.Press(f));
            Assert.Equal(System.Drawing.Color.Lime, H.Get<DataGridView>(f, "dgv_Uc").Rows[0].Cells["DownloadStatus1"].Style.BackColor);
            f.Dispose();
            var m = smtp.With(Subject);
            // The envelope recipients, in RCPT order.
            Assert.Equal("ops@plant.test;cc@plant.test;", m.Rcpt);
            Assert.Equal("dv@plant.test", m.Head["From"]);
            Assert.Contains("unita 12.12.2026 Günü Primer ,Reaktif  Verileri Ektedir. 12.12.2026 Tarihinde Gerçekleşen Toplam Bant-Dışı Sayısı 1 Olmuştur.", m.Html);
            Assert.Equal(new[] { "unita_2026_12_12.zip" }, m.Files.Keys);
            Assert.Equal(new[] { "pri_20261212U01.csv", DayRun.Report + ".pdf" }, m.Zip("unita_2026_12_12.zip"));
            // The unit's entry in the day's status file has moved to 6.
            Assert.Contains("<UC>6</UC>", File.ReadAllText("data/2026/12_Aralik/STATUS/s_2026_12_12.xml"));
        }
    }

    /// A copy of the finished day (status 5) with mail on; returns the status codes of the run.
    static string Again(DayRunFixture day, string method, int port, params string[] tv)
    {
        // A fresh copy for each call, so runs do not see each other's status changes.
        DayRun.Copy(day.Dir);
        Mail(method, port, tv);
        // Outlook sends land in this folder for the Outlook test. The variable is cleared in
        // finally so no later test inherits it.
        Environment.SetEnvironmentVariable("OUTLOOK_OUTBOX", Path.GetFullPath("outbox"));
        var f = H.Licensed();
        try { return DayRun.Press(f); }
        finally { f.Dispose(); Environment.SetEnvironmentVariable("OUTLOOK_OUTBOX", null); }
    }

    [Fact]
    public void SystemNetSendsOneZipPerFileToTheFirstRecipientWithTheOthersInCopy()
    {
        // SystemNet sets no port: the SMTP default, 25.
        using (var smtp = new SmtpSink(25))
        {
            // "56" means the copied day went from 5 to 6, and the "ayri ayri zip" layout makes one
            // zip per file.
            Assert.Equal("56", Again(day, "SystemNet", 1, "TekZip", "ayri ayri zip"));
            var m = smtp.With(Subject);
            Assert.Equal("ops@plant.test", m.Head["To"]);
            Assert.Equal("cc@plant.test", m.Head["Cc"]);
            Assert.Equal(new[] { "pri_20261212U01.zip", DayRun.Report + ".zip" }, m.Files.Keys.OrderBy(n => n));
            Assert.Equal(new[] { DayRun.Report + ".pdf" }, m.Zip(DayRun.Report + ".zip"));
            // The temporary ZIPDATA folder is gone after sending.
            Assert.False(Directory.Exists("ZIPDATA"));
        }
    }

    [Fact]
    public void OutlookSendsOneZipPerDataTypeWithTheReportInThePrimaryOne()
    {
        Assert.Equal("56", Again(day, "MSOutlook", 1, "TekZip", "toplu grup zip"));
        // Each message gets its own subdirectory with a message.txt, and Single requires exactly
        // one of them to carry the subject.
        string sent = Directory.GetDirectories("outbox").Single(d => File.ReadAllText(d + "/message.txt").Contains(Subject));
        // All recipients share one To line, and the single attachment is the per-type zip that
        // also holds the report.
        Assert.StartsWith("To: ops@plant.test; cc@plant.test\r\nSubject: " + Subject + "\r\nAttachments: unita_pri_20261212.zip\r\n", File.ReadAllText(sent + "/message.txt"));
        Assert.Equal(new[] { "pri_20261212U01.csv", DayRun.Report + ".pdf" }, DayRun.Entries(sent + "/unita_pri_20261212.zip"));
    }

    [Fact]
    public void GroupZipAndReportKeepsTheReportInAZipOfItsOwn()
    {
        using (var smtp = new SmtpSink())
        {
            // "grup zip ve rapor" gives one zip per data type, with the report packed into the dgr
            // zip.
            Assert.Equal("56", Again(day, "NETsmtp", smtp.Port, "TekZip", "grup zip ve rapor"));
            var m = smtp.With(Subject);
            Assert.Equal(new[] { "unita_dgr_20261212.zip", "unita_pri_20261212.zip" }, m.Files.Keys.OrderBy(n => n));
            // The analysis ran in an earlier run: its out-of-band count is not known here.
            Assert.DoesNotContain("Bant-Dışı", m.Html);
            Assert.Equal(new[] { "pri_20261212U01.csv" }, m.Zip("unita_pri_20261212.zip"));
            Assert.Equal(new[] { DayRun.Report + ".pdf" }, m.Zip("unita_dgr_20261212.zip"));
        }
    }

    [Fact]
    public void AUnitWithoutMailGoesToSixUnsent()
    {
        using (var smtp = new SmtpSink())
        {
            // With email off, the status still goes from 5 to 6, but no day mail is sent.
            Assert.Equal("56", Again(day, "NETsmtp", smtp.Port, "EMailActive", "False"));
            Assert.DoesNotContain(smtp.Mails, m => m.Head["Subject"] == Subject);
        }
    }

    [Fact]
    public void AFailedSendLeavesFiveAndIsLogged()
    {
        int port;
        // The sink binds a free port and releases it on dispose, so nothing is listening there
        // when the run connects.
        using (var closed = new SmtpSink()) port = closed.Port;
        // The failed send keeps the status at 5.
        Assert.Equal("5", Again(day, "NETsmtp", port));
        Assert.Contains("E-Mail Exception Yakalandı!...", File.ReadAllText("DalviVikHR.txt"));
        Assert.Contains("<UC>5</UC>", File.ReadAllText("data/2026/12_Aralik/STATUS/s_2026_12_12.xml"));
    }

    /// A day without logger data (its download fails) and without frequency integration.
    static MainForm Empty(int port, params string[] tv)
    {
        // A fresh work directory with no logger data, so the download fails.
        H.WorkDir();
        Mail("NETsmtp", port, "FrekansEntegrasyon", "false");
        DayRun.Settings(tv);
        return H.Licensed();
    }

    [Fact]
    public void AfterMoreThanTenDownloadFailuresTheManagersAreAlerted()
    {
        using (var smtp = new SmtpSink())
        {
            var f = Empty(smtp.Port);
            // The hook sets the counter to 9 before the run. The failed download raises it to 10,
            // which is not more than ten, so no alert is sent.
            DayRun.Press(f, before: () => H.Get<int[]>(f, "FAILCOUNT")[0] = 9);
            Assert.Equal(10, H.Get<int[]>(f, "FAILCOUNT")[0]);
            Assert.DoesNotContain(smtp.Mails, m => m.Head["Subject"].StartsWith("ÖNEMLİ"));
            // The next failure gives 11, which is above ten, so the managers are alerted and the
            // counter resets to 0, as asserted below.
            DayRun.Press(f);
            f.Dispose();
            var a = smtp.With("ÖNEMLİ: Veri İndirme Hatası...Lütfen Okuyunuz...");
            Assert.Equal("boss@plant.test;deputy@plant.test;", a.Rcpt);
            Assert.Contains(" İtibariyle 127.0.0.1 Adresinden Veri İndirme Problemi Yaşanmaktadır.", a.Html);
            Assert.Equal(0, H.Get<int[]>(f, "FAILCOUNT")[0]);
        }
    }

    [Fact]
    public void TheUsageReportFallsBackToTheLocalAddressAndWaitsThirtyDays()
    {
        using (var smtp = new SmtpSink())
        {
            var f = Empty(smtp.Port);
            DayRun.Press(f);
            var u = smtp.With("MAESTRO Kullanım Periyodik Denetim Raporu");
            // These fixed recipients are not the configured manager addresses.
            Assert.Equal("admin@mail.example;backup@mail.example;", u.Rcpt);
            Assert.Contains("<b>IP ADRESİ:</b> " + H.Get<TextBox>(f, "tb_IP").Text + " (İç IP)<br><b>UÇ BİLGİLERİ:</b> Unit A;3;10---", u.Html);
            Assert.Equal(new[] { "DalviVik.xml", "MAESTROlogger.xml" }, u.Zip("MAESTROpack.zip"));
            // Returns the date of the last send. Because it is today, the second run below sends
            // no usage report.
            Assert.Equal(DateTime.Today, H.Call(f, "ReadKullanimUyariInfo"));
            DayRun.Press(f);
            f.Dispose();
            Assert.Single(smtp.Mails, m => m.Head["Subject"] == "MAESTRO Kullanım Periyodik Denetim Raporu");
        }
    }

    [Fact]
    public void TheDailyStatusReportCarriesTheLoggerAndProgramStatusLines()
    {
        using (var smtp = new SmtpSink())
        {
            // The relative root folder points the program at the report files created below, which
            // are written after the form exists but before Press reads them.
            var f = Empty(smtp.Port, "IKGunlukStatuRaporu", "true", "KurulumKokDizini", "root");
            Directory.CreateDirectory("root/MAESTROsystems/MAESTROlogger");
            Directory.CreateDirectory("root/MAESTROsystems/DalviVik");
            File.WriteAllText("root/MAESTROsystems/MAESTROlogger/loggerstatusreport.txt", "LOGGER REPORT (x):  *****UC1; OK\n");
            File.WriteAllText("root/MAESTROsystems/DalviVik/fcmasterstatusreport.txt", "FCMASTER REPORT (y):  *****UC1;  ST:Mail Basarili\n");
            DayRun.Press(f);
            Assert.True(H.Get<bool>(f, "GunlukStatuRaporuTamam"));
            f.Dispose();
            var r = smtp.With("MAESTRO Günlük Durum Raporu...Lütfen İnceleyiniz...");
            Assert.Equal("boss@plant.test;deputy@plant.test;", r.Rcpt);
            // Each report title comes out red and bold, "*****" becomes "<br>* ", and each report
            // ends with three <br>.
            Assert.StartsWith("<html><body><font color=\"red\"><b>LOGGER REPORT</b></font> (x):  <br>* UC1; OK<br><br><br><font color=\"red\"><b>FCMASTER REPORT</b></font> (y):  <br>* UC1;  ST:Mail Basarili<br><br><br>", r.Html);
        }
    }

    [Fact]
    public void AnUnfinishedDayIsAddedToThePendingDays()
    {
        var f = Empty(1, "SMTPChecked", "false");
        // With SMTP off and the system set active before the run, the unfinished day is stored as
        // dd.MM.yyyy.
        DayRun.Press(f, before: () => H.Set(f, "SYSTEMACTIVE", true));
        f.Dispose();
        Assert.Equal(new[] { "12.12.2026" }, File.ReadAllLines("APPDATA/tatilgunleri.txt"));
    }

    [Fact]
    public void AFinishedDayLeavesThePendingDays()
    {
        DayRun.Copy(day.Dir);
        Directory.CreateDirectory("APPDATA");
        // The pending list holds another day plus the day that this copy finishes.
        File.WriteAllLines("APPDATA/tatilgunleri.txt", new[] { "01.12.2026", "12.12.2026" });
        var f = H.Licensed();
        DayRun.Press(f);
        // Both the grid and the file drop 12.12.2026 and keep 01.12.2026.
        Assert.Equal(new[] { "01.12.2026" }, H.Get<DataGridView>(f, "dgv_TatilGunleri").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
        f.Dispose();
        Assert.Equal(new[] { "01.12.2026" }, File.ReadAllLines("APPDATA/tatilgunleri.txt"));
    }

    /// The attachments that zip layout `type` makes for unit 1 from a day zip of the given files.
    static string[] Attach(int type, params string[] files)
    {
        var f = H.Licensed();
        Directory.CreateDirectory("day");
        using (var z = new Ionic.Zip.ZipFile { CompressionLevel = Ionic.Zlib.CompressionLevel.None })
        {
            // Uncompressed entries of 1000 'x' each, so only their names matter.
            foreach (string n in files) z.AddEntry(n, new string('x', 1000));
            z.Save("day/unita_2026_12_12.zip");
        }
        // Returns the paths of the attachment zips that the method builds from the day zip.
        try { return (string[])H.Call(f, "AttachmentMachine", type, 0, "day/", "unita_2026_12_12.zip", "20261212", "unita"); }
        finally { f.Dispose(); }
    }

    [Fact]
    public void OneZipPerFileKeepsFilesThatDifferOnlyInExtension()
    {
        H.WorkDir();
        string[] a = Attach(1, "pri_20261212U01.csv", "pri_20261212U01.txt");
        // SelectMany looks across all attachments, so it does not matter which zip holds each
        // file.
        Assert.Equal(new[] { "pri_20261212U01.csv", "pri_20261212U01.txt" }, a.SelectMany(DayRun.Entries).OrderBy(n => n));
    }

    [Fact]
    public void AFileOfTwoFileListRowsIsPackedOnceInItsTypesZip()
    {
        H.WorkDir();
        // The regex replaces every Butunlestirme element on that line, because "." skips newlines
        // and ".*" runs greedily to the last closing tag. The two new pri rows, GENEL and
        // GENEL_OZ, both begin the file name GENEL_OZ_20261212.csv.
        File.WriteAllText("DalviVik.xml", Regex.Replace(File.ReadAllText("DalviVik.xml"), "<Butunlestirme>.*</Butunlestirme>",
            "<Butunlestirme>GENEL|pri|unita|AAAA|1|true</Butunlestirme><Butunlestirme>GENEL_OZ|pri|unita|AAAA|1|true</Butunlestirme>"));
        string[] a = Attach(2, "GENEL_OZ_20261212.csv");
        // The file matches both rows but appears only once in the pri zip.
        Assert.Equal(new[] { "GENEL_OZ_20261212.csv" }, DayRun.Entries(a.Single(p => p.EndsWith("unita_pri_20261212.zip"))));
    }
}
