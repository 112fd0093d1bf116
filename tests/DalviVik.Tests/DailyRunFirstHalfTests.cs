using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DalviVik;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

// Issue 6: the daily run's first half (frequency files, unit data download, gap filling,
// filters, split), each from the manual-run button for the day 12.12.2026, with input made here.
public class DailyRunFirstHalfTests : IDisposable
{
    static readonly DateTime Day = new DateTime(2026, 12, 12);
    const string DayDir = "data/2026/12_Aralik/12/", UnitDir = DayDir + "unita/uc_01/", Merged = UnitDir + "unita-u01-12_12_2026.csv";
    const string StatusFile = "data/2026/12_Aralik/STATUS/s_2026_12_12.xml", CsvDir = "logger/CSV/2026/12/12/";
    readonly List<Action> stops = new List<Action>();
    readonly List<string> trail = new List<string>();
    readonly Dictionary<string, Color> lampAt = new Dictionary<string, Color>();
    readonly List<Color> ar1 = new List<Color>();
    readonly string dir = H.WorkDir();
    MainForm f;

    public DailyRunFirstHalfTests()
    {
        // Fewer FK rows than shipped (only the three bound ones): the split reads every FK row
        // for every line, and this keeps a full day at a few seconds.
        File.WriteAllText("DalviVik.xml", Regex.Replace(File.ReadAllText("DalviVik.xml"), @"\s*<FK>(?!FRE_HZ\||BRM_GUC_REF_DEG_MW\||BRM_AKT_CIK_GUCU_BRUTMW\|)[^<]*</FK>", ""));
        // The frequency address at a closed port and no analysis: a run stops after the download
        // (status 2) for want of frequency files unless a test serves them.
        Edit("DalviVik.xml", "http://127.0.0.1:8000/", "http://127.0.0.1:9/", "<DetayliAnaliz>2gen", "<DetayliAnaliz>none");
    }

    public void Dispose()
    {
        foreach (var stop in stops) { try { stop(); } catch { } }
        f?.Dispose();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        try { Directory.Delete(dir, true); } catch { }
    }

    /// Replaces text in a settings file of the working folder.
    static void Edit(string file, params string[] pairs)
    {
        string s = File.ReadAllText(file);
        for (int i = 0; i < pairs.Length; i += 2) { Assert.Contains(pairs[i], s); s = s.Replace(pairs[i], pairs[i + 1]); }
        File.WriteAllText(file, s);
    }

    /// Logger rows "dd.MM.yyyy HH:mm:ss;values" for the given seconds of the day.
    static IEnumerable<string> Rows(IEnumerable<int> seconds, Func<int, string> values) =>
        seconds.Select(i => Day.AddSeconds(i).ToString("dd.MM.yyyy HH:mm:ss") + ";" + values(i));
    static void Source(IEnumerable<string> rows, string name = "UC1_12122026.csv") { Directory.CreateDirectory(CsvDir); File.WriteAllLines(CsvDir + name, rows); }

    /// A frequency value per slot of the day, "50,00" to "50,99".
    static string Hz(int slot) => "50," + (slot % 100).ToString("00");

    /// The day's frequency files as the operator publishes them: "date TAB second TAB value"
    /// for the given seconds (1-based), and three control points.
    static void FrequencyFiles(string folder, IEnumerable<int> seconds)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllLines(folder + "/20261212.txt", seconds.Select(i => "12.12.2026\t" + i + "\t" + Hz(i - 1)));
        File.WriteAllLines(folder + "/S20261212.txt", new[] { "49,8 50,2 50,0", "49,9   50,1 50,0", "49,95 50,05 50,0" });
    }

    /// python's static HTTP server on a free port serving `folder`; returns its base URL.
    string Serve(string folder, List<string> log = null)
    {
        var p = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-u -m http.server 0 --bind 127.0.0.1 -d " + folder) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        stops.Add(p.Kill);
        p.ErrorDataReceived += (s, e) => { if (e.Data != null && log != null) lock (log) log.Add(e.Data); };
        p.BeginErrorReadLine();
        return "http://127.0.0.1:" + Regex.Match(p.StandardOutput.ReadLine(), @"port (\d+)").Groups[1].Value + "/";
    }

    /// A forwarding HTTP proxy on a free port: logs each request line and fetches the path from `origin`.
    string Proxy(string origin, List<string> log)
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        stops.Add(l.Stop);
        new Thread(() =>
        {
            try
            {
                while (true)
                    using (var c = l.AcceptTcpClient())
                    using (var s = c.GetStream())
                    using (var o = new TcpClient())
                    {
                        var r = new StreamReader(s, Encoding.ASCII);
                        string first = r.ReadLine();
                        while (r.ReadLine() != "") { }
                        lock (log) log.Add(first);
                        o.Connect("127.0.0.1", new Uri(origin).Port);
                        var b = Encoding.ASCII.GetBytes("GET " + new Uri(first.Split(' ')[1]).PathAndQuery + " HTTP/1.0\r\n\r\n");
                        o.GetStream().Write(b, 0, b.Length);
                        o.GetStream().CopyTo(s);
                    }
            }
            catch (Exception) { } // stopped
        }) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port;
    }

    /// The licensed form with the day picked (first call), then the manual-run button, waited for
    /// as a user would. Each status the unit takes during the run is added to `trail`, with a copy
    /// of the unit folder and status file as they are then (folder at<status>/); the archive
    /// lamp's colours go to `ar1`.
    void Press(Action<MainForm> before = null, int seconds = 900)
    {
        if (f == null)
        {
            f = H.Licensed();
            H.Get<DateTimePicker>(f, "dateTimePicker1").Value = Day.AddDays(1);
            H.Get<Panel>(f, "pn_ar1").BackColorChanged += (s, e) => ar1.Add(H.Get<Panel>(f, "pn_ar1").BackColor);
            H.Get<TextBox>(f, "tb_Message").TextChanged += (s, e) =>
            {
                string st = Status;
                if (trail.LastOrDefault() == st) return;
                trail.Add(st);
                lampAt[st] = Lamp;
                Directory.CreateDirectory("at" + st);
                foreach (var p in (Directory.Exists(UnitDir) ? Directory.GetFiles(UnitDir) : new string[0]).Append(StatusFile).Where(File.Exists)) File.Copy(p, "at" + st + "/" + Path.GetFileName(p), true);
            };
        }
        before?.Invoke(f);
        trail.Clear();
        // A busy machine only makes the run slower. Aborting it is no time limit: ProcessStart's
        // catch takes the abort (Mono does not raise it again) and the run ends with status 1. So
        // only a run still going after `seconds` ends the test process, so that a hang cannot stall CI.
        var done = new ManualResetEvent(false);
        new Thread(() => { if (!done.WaitOne(seconds * 1000)) Environment.FailFast("manual run did not end within " + seconds + " s"); }) { IsBackground = true }.Start();
        try { H.Call(f, "button1_Click", null, EventArgs.Empty); }
        finally { done.Set(); }
    }

    string Status => H.Get<string[]>(f, "STATUSINFO")[0];
    Color Lamp => H.Get<DataGridView>(f, "dgv_Uc").Rows[0].Cells["DownloadStatus1"].Style.BackColor;
    Color Panel(string name) => H.Get<Panel>(f, name).BackColor;

    /// After a download: the merged file, status 2 with the orange lamp, the day's status file.
    string[] AssertDownloaded()
    {
        Assert.Equal("2", Status);
        Assert.Equal(Color.Orange, Lamp);
        Assert.Contains("<UC>2</UC>", File.ReadAllText(StatusFile));
        return File.ReadAllLines(Merged);
    }

    /// After a download that found no source: status 1 with the dark red lamp, one failure counted.
    void AssertFailed()
    {
        Assert.Equal("1", Status);
        Assert.Equal(Color.DarkRed, Lamp);
        Assert.Equal(1, H.Get<int[]>(f, "FAILCOUNT")[0]);
        Assert.Contains("<UC>1</UC>", File.ReadAllText(StatusFile));
        Assert.False(File.Exists(Merged));
    }

    // ---- 1. frequency files over HTTP -------------------------------------------------------

    [Fact]
    public void FrequencyFilesOverHttpFeedTheSplitsFrekansColumn()
    {
        FrequencyFiles("freq", Enumerable.Range(1, 86400));
        Source(Rows(Enumerable.Range(0, 86400), i => "49,00;100;" + (i / 60)));
        var log = new List<string>();
        Press(x =>
        {
            Assert.Equal(Color.Red, Panel("pl_Frekans")); // picking the day found no server yet
            H.Get<TextBox>(x, "tb_FrekansAdresi").Text = Serve("freq", log);
        });
        Assert.Equal(2, log.Count(l => l.Contains("\"GET /20261212.txt ") || l.Contains("\"GET /S20261212.txt ")));
        Assert.Equal(File.ReadAllLines("freq/20261212.txt"), File.ReadAllLines(DayDir + "20261212.txt").Where(l => l != ""));
        Assert.Equal(File.ReadAllLines("freq/S20261212.txt"), File.ReadAllLines(DayDir + "S20261212.txt").Where(l => l != ""));
        Assert.Equal(Color.Lime, Panel("pl_Frekans"));
        Assert.Equal(Color.Lime, Panel("pl_Frekans2"));
        Assert.Equal(new[] { "0", "2", "3" }, trail.Take(3));
        Assert.Equal(Color.Yellow, lampAt["3"]);
        var pri = File.ReadAllLines("at3/pri_20261212U01.csv");
        Assert.Equal(new[] { "UC ADI: Unit A", "UC ETIKETI: 01", "UC KURULU GUCU: 10", "TARIH;SAAT;SIRA_NO;FRE_HZ;BRM_GUC_REF_DEG_MW;BRM_AKT_CIK_GUCU_BRUTMW" }, pri.Take(4));
        Assert.Equal(86404, pri.Length);
        Assert.Equal("12.12.2026;00:00:00;1;50,00;100;0", pri[4]);
        Assert.Equal("12.12.2026;01:00:01;3602;50,01;100;60", pri[3605]);
        Assert.Contains("<UC>3</UC>", File.ReadAllText("at3/s_2026_12_12.xml"));
        Assert.False(File.Exists("at3/unita-u01-12_12_2026.csv"));
    }

    [Fact]
    public void FrequencyRequestsGoThroughTheProxySetting()
    {
        Edit("DalviVik.xml", "<UcAktif>true", "<UcAktif>false");
        FrequencyFiles("freq", Enumerable.Range(1, 86400));
        var log = new List<string>();
        string proxy = Proxy(Serve("freq"), log);
        // freq.example is never looked up: the request goes to the proxy on 127.0.0.1 (a
        // 127.0.0.1 address itself would bypass a proxy set up for local addresses).
        Press(x =>
        {
            H.Get<TextBox>(x, "tb_FrekansAdresi").Text = "http://freq.example/";
            H.Get<CheckBox>(x, "cb_Proxy").Checked = true;
            H.Get<TextBox>(x, "tb_proxy").Text = proxy;
        });
        Assert.Equal(new[] { "GET http://freq.example/20261212.txt", "GET http://freq.example/S20261212.txt" }, log.Select(l => l.Substring(0, l.LastIndexOf(' '))));
        Assert.Equal(86400, File.ReadAllLines(DayDir + "20261212.txt").Count(l => l != ""));
        Assert.Equal(Color.Lime, Panel("pl_Frekans"));
        Assert.Equal(Color.Lime, Panel("pl_Frekans2"));
    }

    [Theory]
    [InlineData(20000)] // under 500000 bytes: deleted where it is fetched
    [InlineData(86000)] // big enough but not 86400 lines: deleted where the run reads it
    public void ShortFrequencyFileIsDeletedAndThePanelTurnsRed(int lines)
    {
        Edit("DalviVik.xml", "<UcAktif>true", "<UcAktif>false", "<EksikVeri>true", "<EksikVeri>false");
        FrequencyFiles("freq", Enumerable.Range(1, lines));
        Press(x => H.Get<TextBox>(x, "tb_FrekansAdresi").Text = Serve("freq"));
        Assert.False(File.Exists(DayDir + "20261212.txt"));
        Assert.Equal(Color.Red, Panel("pl_Frekans"));
        Assert.False(H.Get<bool>(f, "FREKANSBASARI"));
        Assert.Equal(Color.Lime, Panel("pl_Frekans2"));
    }

    [Fact]
    public void NonNumericTimeoutFailsBothDownloadsAndTheRunGoesOn()
    {
        Edit("DalviVik.xml", "<UcAktif>true", "<UcAktif>false");
        FrequencyFiles("freq", Enumerable.Range(1, 86400));
        Press(x => { H.Get<TextBox>(x, "tb_FrekansAdresi").Text = Serve("freq"); H.Get<TextBox>(x, "tb_FrekansOkumaZamanAsimi").Text = "x"; });
        Assert.False(H.Get<bool>(f, "FREKANSREADACTIVE"));
        Assert.Equal(Color.Red, Panel("pl_Frekans"));
        Assert.Equal(Color.Red, Panel("pl_Frekans2"));
        Assert.False(File.Exists(DayDir + "20261212.txt"));
    }

    [Fact]
    public void FrequencyFileWithGapsIsPatchedForwardAndBackWithEksikVeri()
    {
        // Seconds 151..85999 without every 1000th: slots 0..149 take slot 150's value, slot 999
        // slot 998's, and slots 85999..86399 slot 85998's.
        FrequencyFiles("freq", Enumerable.Range(151, 85850).Where(i => i % 1000 != 0));
        Source(Rows(Enumerable.Range(0, 86400), i => "49,00;100;0"));
        Press(x => H.Get<TextBox>(x, "tb_FrekansAdresi").Text = Serve("freq"));
        Assert.Equal(Color.Lime, Panel("pl_Frekans"));
        var hz = File.ReadAllLines("at3/pri_20261212U01.csv").Skip(4).Select(l => l.Split(';')[3]).ToArray();
        Assert.Equal(86400, hz.Length);
        Assert.Equal(new[] { "50,50", "50,50", "50,50", "50,51", "50,98", "50,98", "50,00", "50,98", "50,98" },
            new[] { 0, 149, 150, 151, 998, 999, 1000, 85999, 86399 }.Select(i => hz[i]));
    }

    // ---- 2. unit data from csv files ------------------------------------------------------

    [Fact]
    public void CsvModeMergesTheDayIntoOneLinePerSecond()
    {
        Press();
        AssertFailed();
        Source(new[] { "TARIH;V1;V2;V3" }.Concat(Rows(Enumerable.Range(0, 8640).Select(i => i * 10 + 5), i => "50,0" + i % 3 + ";100;" + i / 1000)));
        Press();
        var lines = AssertDownloaded();
        Assert.Equal(86400, lines.Length);
        Assert.Equal("12.12.2026;00:00:05;6;50,02;100;0", lines[5]);
        Assert.Equal("12.12.2026;00:00:04;5*;50,02;100;0", lines[4]);
        Assert.Equal("12.12.2026;23:59:59;86400*;50,01;100;86", lines[86399]);
    }

    [Fact]
    public void CsvModeUnpacksTheZipWhenOnlyTheZipIsThere()
    {
        Source(Rows(new[] { 0, 86399 }, i => "50,00;100;" + i));
        using (var z = new Ionic.Zip.ZipFile()) { z.AddFile(CsvDir + "UC1_12122026.csv", ""); z.Save(CsvDir + "UC1_12122026.zip"); }
        File.Delete(CsvDir + "UC1_12122026.csv");
        Press();
        var lines = AssertDownloaded();
        Assert.Equal("12.12.2026;23:59:59;86400;50,00;100;86399", lines[86399]);
        Assert.Equal("12.12.2026;00:00:01;2*;50,00;100;86399", lines[1]);
        Assert.Equal(new[] { "UC1_12122026.zip" }, Directory.GetFiles(CsvDir).Select(Path.GetFileName));
    }

    // ---- 3. unit data from the archive databases ------------------------------------------

    static readonly int[] DbSeconds = Enumerable.Range(1, 96).Select(i => i * 900 - 1).ToArray();

    /// The unit's table: V1, V2, V3 and TARIH last, one row every 15 minutes.
    static void FillTable(Func<string, bool> exec, string table, string dateType)
    {
        Assert.True(exec("CREATE TABLE " + table + " (V1 DOUBLE PRECISION, V2 DOUBLE PRECISION, V3 DOUBLE PRECISION, TARIH " + dateType + ")"));
        foreach (int s in DbSeconds)
            Assert.True(exec("INSERT INTO " + table + " VALUES (50.25, 100, " + s + ", '" + Day.AddSeconds(s).ToString("yyyy-MM-dd HH:mm:ss") + "')"));
    }

    void DbMode(string type, string uniqueId, string port, string user, string password, string sid = "DataLogger")
    {
        Edit("DalviVik.xml", "<DataMode>csv", "<DataMode>db", "<LOG2Type>FIREBIRD", "<LOG2Type>" + type, "<LOG2Port>3050", "<LOG2Port>" + port,
            "<LOG2DBName>logdb", "<LOG2DBName>" + (type == "MYSQL" ? "dvtest" : "logdb"), "<LOG2SID>DataLogger", "<LOG2SID>" + sid);
        Edit("MAESTROlogger.xml", "<UniqueID>1<", "<UniqueID>" + uniqueId + "<");
        Press(x => { H.Get<TextBox>(x, "tb_user2").Text = user; H.Get<TextBox>(x, "tb_password2").Text = password; });
    }

    /// The day read from the table; `lamps`: pn_ar1's colours over both runs (green while
    /// connected, grey once closed; a failed read skips the close).
    void AssertDbDay(params Color[] lamps)
    {
        Assert.Equal(lamps, ar1);
        var lines = AssertDownloaded();
        Assert.Equal(86400, lines.Length);
        Assert.Equal("12.12.2026;00:00:00;1*;50,25;100;899", lines[0]);
        Assert.Equal("12.12.2026;00:14:59;900;50,25;100;899", lines[899]);
        Assert.Equal("12.12.2026;23:59:59;86400;50,25;100;86399", lines[86399]);
    }

    [Fact]
    public void DbModeReadsTheUnitsTableFromMysql()
    {
        var m = new MYSQLManager("dvtest");
        m.OpenDatabase("127.0.0.1", "3306", "dv", "dvpass", "10");
        m.ExecuteNonQueryRun("DROP TABLE IF EXISTS UC61_12122026");
        DbMode("MYSQL", "61", "3306", "dv", "dvpass");
        AssertFailed();
        FillTable(m.ExecuteNonQueryRun, "UC61_12122026", "DATETIME");
        Press();
        AssertDbDay(Color.LawnGreen, Color.LightGray);
        m.ExecuteNonQueryRun("DROP TABLE UC61_12122026");
        m.DbManagarClose();
    }

    [Fact]
    public void DbModeReadsTheUnitsTableFromTheOracleStandIn()
    {
        var m = new ORACLEManager();
        m.OpenDatabase("127.0.0.1", "5432", "dvtest", "dv", "dvpass");
        m.ExecuteNonQueryRun("DROP TABLE IF EXISTS UC62_12122026");
        DbMode("ORACLE", "62", "5432", "dv", "dvpass", "dvtest");
        AssertFailed();
        FillTable(m.ExecuteNonQueryRun, "UC62_12122026", "TIMESTAMP");
        Press();
        AssertDbDay(Color.LawnGreen, Color.LightGray);
        m.ExecuteNonQueryRun("DROP TABLE UC62_12122026");
        m.DbManagarClose();
    }

    [Fact]
    public void DbModeReadsTheUnitsTableFromTheDaysFirebirdFile()
    {
        // The server (user firebird, no path mapping) gets the path exactly as the code builds it:
        // <LOGBASE>\FDB\yyyy\MM\dd\<LOG2DBName>_ddMMyyyy.FDB, so a folder it may write in is the base.
        Directory.CreateDirectory("fb");
        Process.Start("chmod", "777 fb").WaitForExit();
        Edit("MAESTROlogger.xml", "<LOGBASE>logger<", "<LOGBASE>" + dir + "/fb/logger<");
        string pw = Regex.Match(File.ReadAllText("/etc/firebird/3.0/SYSDBA.password"), "ISC_PASSWORD=\"?([^\"\\n]*)").Groups[1].Value;
        DbMode("FIREBIRD", "63", "3050", "SYSDBA", pw);
        AssertFailed();
        string cs = "database=127.0.0.1:" + dir + "/fb/logger\\FDB\\2026\\12\\12\\logdb_12122026.FDB;user=SYSDBA;password=" + pw + ";port=3050";
        FbConnection.CreateDatabase(cs);
        using (var c = new FbConnection(cs))
        {
            c.Open();
            FillTable(q => { using (var cmd = new FbCommand(q, c)) cmd.ExecuteNonQuery(); return true; }, "UC63_12122026", "TIMESTAMP");
        }
        FbConnection.ClearAllPools();
        Press();
        AssertDbDay(Color.Red, Color.LawnGreen, Color.LightGray);
        Assert.Equal(new[] { "fb/logger\\FDB\\2026\\12\\12\\logdb_12122026.FDB" }, Directory.GetFiles("fb"));
        // The probe table is found absent (Firebird counts in 64 bits), made, and takes dd.MM.yyyy.
        Assert.Equal(1, H.Get<int>(f, "datetimeformatARC"));
    }

    // ---- 4. gap filling, spike filters, interpolations --------------------------------------

    // Samples at seconds 3, 5 and 9. Methods: 0 forward, 1 backward, 2 mean of single gaps,
    // 3 both ends then backward, 4 both ends, single-gap means, then backward; "*" marks filled rows.
    [Theory]
    [InlineData(0, true, 86397, "00:00:03;4;50,03;100;3", "00:00:04;5*;50,03;100;3", "23:59:59;86400*;50,09;100;9")]
    [InlineData(1, true, 10, "00:00:00;1*;50,03;100;3", "00:00:04;5*;50,05;100;5", "00:00:09;10;50,09;100;9")]
    [InlineData(2, true, 4, "00:00:03;4;50,03;100;3", "00:00:04;5*;50,04;100;4", "00:00:09;10;50,09;100;9")]
    [InlineData(3, true, 86400, "00:00:00;1*;50,03;100;3", "00:00:04;5*;50,05;100;5", "23:59:59;86400*;50,09;100;9")]
    [InlineData(3, false, 86400, "00:00:00;1;50,03;100;3", "00:00:04;5;50,05;100;5", "23:59:59;86400;50,09;100;9")]
    [InlineData(4, true, 86400, "00:00:00;1*;50,03;100;3", "00:00:04;5*;50,04;100;4", "23:59:59;86400*;50,09;100;9")]
    public void GapFillingMethodFillsTheMergedFile(int method, bool uyari, int count, string first, string fourth, string last)
    {
        Edit("DalviVik.xml", "<DoldurmaYontemi>3", "<DoldurmaYontemi>" + method, "<UYARIChecked>true", "<UYARIChecked>" + uyari);
        Source(Rows(new[] { 3, 5, 9 }, i => "50,0" + i + ";100;" + i));
        Press();
        var lines = AssertDownloaded();
        Assert.Equal(count, lines.Length);
        Assert.Equal("12.12.2026;" + first, lines[0]);
        Assert.Equal("12.12.2026;" + fourth, lines.First(l => l.StartsWith("12.12.2026;00:00:04;")));
        Assert.Equal("12.12.2026;" + last, lines.Last());
    }

    [Fact]
    public void TheSecondUnitFillsWithItsOwnDecimalDigits()
    {
        // Unit B (two items of 1 and 4 digits) runs after unit A (3, 2 and 2 digits).
        SettingsTests.TwoUnits();
        Edit("DalviVik.xml", "<DoldurmaYontemi>3", "<DoldurmaYontemi>2");
        Source(Rows(new[] { 3, 5 }, i => "50,00;100;" + i));
        Source(Rows(new[] { 3, 5 }, i => i == 3 ? "100,10;50,00010" : "100,42;50,00042"), "UC2_12122026.csv");
        Press();
        Assert.Equal("12.12.2026;00:00:04;5*;100,3;50,0003", File.ReadAllLines(DayDir + "unitb/uc_02/unitb-u02-12_12_2026.csv")[1]);
    }

    [Fact]
    public void SpikeFiltersAndInterpolationsActPerDataItem()
    {
        // Six data items: 1 broad and narrow spike filters; 2 to 5 linear, lagrange, newton and
        // cubic spline interpolation of a staircase; 6 linear in MW mode with threshold 0,3.
        string[] modes = { "true|true|none", "false|false|linear", "false|false|lagrange", "false|false|newton", "false|false|cubicspline", "false|false|linear" };
        var s = File.ReadAllText("DalviVik.xml");
        File.WriteAllText("DalviVik.xml", Regex.Replace(s.Replace("<VeriSayisi>3<", "<VeriSayisi>6<"), @"<Veri ID=""V1"">.*</Veri>", string.Join("\n", modes.Select((m, k) =>
            "<Veri ID=\"V" + (k + 1) + "\">" + (k < 3 ? new[] { "FRE_HZ", "BRM_GUC_REF_DEG_MW", "BRM_AKT_CIK_GUCU_BRUTMW" }[k] : "X" + (k + 1)) + "|" + m + "|4|" + (k == 5) + "|0,3</Veri>")), RegexOptions.Singleline));
        s = File.ReadAllText("MAESTROlogger.xml").Replace("<VeriSayisi>3<", "<VeriSayisi>6<");
        File.WriteAllText("MAESTROlogger.xml", s.Replace("</VeriListesi>", string.Concat(new[] { 4, 5, 6 }.Select(k => "<Veri>X" + k + "|x|MW|1|0|AI|0|0|0|2|0|0|500|0|1|0</Veri>")) + "</VeriListesi>"));
        Source(Rows(Enumerable.Range(0, 86400), i =>
        {
            string hz = i >= 100 && i <= 102 ? "50,05" : i == 200 ? "49,99" : "50,00";
            string step = (100 + i / 10).ToString();
            return hz + ";" + step + ";" + step + ";" + step + ";" + step + ";" + (i < 1000 ? "0,2" : step);
        }));
        Press();
        var lines = AssertDownloaded();
        string[] At(int i) => lines[i].Split(';').Skip(3).ToArray();
        Assert.Equal("50", At(101)[0]);
        Assert.Equal("50", At(200)[0]);
        Assert.Equal(new[] { "101,5", "101,5", "101,5", "101,5" }, At(15).Skip(1).Take(4));
        Assert.Equal(new[] { "0", "201,5" }, new[] { At(500)[5], At(1015)[5] });
    }

    [Fact]
    public void BroadSpikeFilterDrawsALineFromTheLevelBeforeADipToTheLevelAfterIt()
    {
        // FRE_HZ (3 digits), broad filter only: 50,00 up to 99 s, 49,95 from 100 to 102 s, then 50,02.
        Edit("DalviVik.xml", "FRE_HZ|false|false|none", "FRE_HZ|true|false|none");
        Source(Rows(Enumerable.Range(0, 86400), i => (i < 100 ? "50,00" : i <= 102 ? "49,95" : "50,02") + ";100;100"));
        Press();
        var lines = AssertDownloaded();
        Assert.Equal(new[] { "50,01", "50,02", "50,02" }, new[] { 50, 103, 104 }.Select(i => lines[i].Split(';')[3]));
    }

    // ---- 5. split per data type ------------------------------------------------------------

    [Fact]
    public void SplitWritesOneRowPerPeriodForEachDataType()
    {
        // Without frequency integration (it works per second) and gap filling: the merged file
        // holds just the 33 samples, from 0,5 s to 1 h, split into 100ms, saniye, dakika and saat types.
        Edit("DalviVik.xml", "<FrekansEntegrasyon>true", "<FrekansEntegrasyon>false", "<DoldurChecked>true", "<DoldurChecked>false",
            "Sekonder|sek|saniye|false|", "Milisaniye|ms|100ms|true|", "Reaktif|rea|dakika|false|", "Reaktif|rea|dakika|true|</VeriTuru><VeriTuru>Saatlik|st|saat|true|",
            "BRM_AKT_CIK_GUCU_BRUTMW|pri|", "BRM_AKT_CIK_GUCU_BRUTMW|pri;ms;rea;st|");
        var ms = Enumerable.Range(5, 30).Select(i => i * 100).Concat(new[] { 61500, 3600000, 3600100 }).ToArray();
        Source(ms.Select(t => Day.AddMilliseconds(t).ToString("dd.MM.yyyy HH:mm:ss.fff") + ";50,00;100;" + t));
        Press();
        Assert.Equal(new[] { "0", "2", "3" }, trail.Take(3));
        Assert.Equal(new[] { Color.Orange, Color.Yellow }, new[] { lampAt["2"], lampAt["3"] });
        Assert.Equal(33, File.ReadAllLines("at2/unita-u01-12_12_2026.csv").Length);
        Assert.Contains("<UC>3</UC>", File.ReadAllText("at3/s_2026_12_12.xml"));
        string[] Split(string kis) => File.ReadAllLines("at3/" + kis + "_20261212U01.csv");
        Assert.Equal(new[] { "UC ADI: Unit A", "UC ETIKETI: 01", "UC KURULU GUCU: 10", "TARIH;SAAT;SIRA_NO;BRM_AKT_CIK_GUCU_BRUTMW", "12.12.2026;00:00:00.50;1;500" }, Split("rea").Take(5));
        Assert.Equal("TARIH;SAAT;SIRA_NO;FRE_HZ;BRM_GUC_REF_DEG_MW;BRM_AKT_CIK_GUCU_BRUTMW", Split("pri")[3]);
        string[] Rows(string kis) => Split(kis).Skip(4).Select(l => l.Split(';')[2] + ";" + l.Split(';').Last()).ToArray();
        Assert.Equal(ms.Select(t => (t / 100 + 1) + ";" + t), Rows("ms"));
        Assert.Equal(new[] { "1;500", "2;1000", "3;2000", "4;3000", "62;61500", "3601;3600000" }, Rows("pri"));
        Assert.Equal(new[] { "1;500", "2;61500", "61;3600000" }, Rows("rea"));
        Assert.Equal(new[] { "1;500", "2;3600000" }, Rows("st"));
    }

    [Fact]
    public void SplitHeaderFileTakesItsPlaceholdersFromTheLastDbRow()
    {
        var m = new MYSQLManager("dvtest");
        m.OpenDatabase("127.0.0.1", "3306", "dv", "dvpass", "10");
        m.ExecuteNonQueryRun("DROP TABLE IF EXISTS UC64_12122026");
        FillTable(m.ExecuteNonQueryRun, "UC64_12122026", "DATETIME");
        Edit("DalviVik.xml", "<FrekansEntegrasyon>true", "<FrekansEntegrasyon>false", "<DoldurChecked>true", "<DoldurChecked>false");
        // The primary type's header file for UNIQUEID 64: "&<FK name>" takes that item's value in
        // the table's last row, and its own TARIH line stands for the generated one.
        Directory.CreateDirectory("data/HEADERS");
        File.WriteAllLines("data/HEADERS/head_pri_64.txt", new[] { "SANTRAL A;SON GUC &BRM_AKT_CIK_GUCU_BRUTMW;SON SET &BRM_GUC_REF_DEG_MW", "TARIH;SAAT;NO;F;SET;GUC" });
        DbMode("MYSQL", "64", "3306", "dv", "dvpass");
        m.ExecuteNonQueryRun("DROP TABLE UC64_12122026");
        m.DbManagarClose();
        var pri = File.ReadAllLines("at3/pri_20261212U01.csv");
        Assert.Equal(new[] { "SANTRAL A;SON GUC 86399;SON SET 100", "TARIH;SAAT;NO;F;SET;GUC", "12.12.2026;00:14:59;900;50,25;100;899" }, pri.Take(3));
        Assert.Equal(98, pri.Length);
    }

    [Fact]
    public void AnAddressThatIsNoUrlLeavesNoReadActive()
    {
        // The button's own read throws, as before; the next press must not wait on it for ever.
        Assert.Throws<UriFormatException>(() => Press(x => H.Get<TextBox>(x, "tb_FrekansAdresi").Text = "freq/"));
        Assert.False(H.Get<bool>(f, "FREKANSREADACTIVE"));
    }

    [Fact]
    public void AFailingRunEndsTheButtonWithoutARetry()
    {
        // A unit whose dilution is not a number breaks the run off inside its unit loop.
        Press(x => H.Get<DataGridView>(x, "dgv_Uc").Rows[0].Cells["DataDilute"].Value = "x", 120);
        Assert.True(H.Get<Button>(f, "bt_Manual").Enabled);
    }

    [Fact]
    public void DataItemBoundToAMissingColumnGivesStatusZero()
    {
        Edit("DalviVik.xml", "<FrekansEntegrasyon>true", "<FrekansEntegrasyon>false", "<DoldurChecked>true", "<DoldurChecked>false");
        // Rows with two values while the third data item is bound: the split reads past the line.
        Source(Rows(new[] { 0, 1, 2 }, i => "50,00;100"));
        Press();
        Assert.Equal(new[] { "0", "2", "0" }, trail);
        Assert.Equal(Color.LightGray, Lamp);
        Assert.Contains("<UC>0</UC>", File.ReadAllText(StatusFile));
        Assert.Empty(Directory.GetFiles(UnitDir));
    }
}
