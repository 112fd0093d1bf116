using System;
using System.CodeDom.Compiler;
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
using Xunit;

// The jobs that start the daily run by themselves and those that keep the program alive:
// automatic mode (bt_otomatik/bt_durdur, timer2, timer4), start with the program (timer3), resume
// of an interrupted run, pending days, the time check (timer1, NTP) and the crash and restart paths.
// The daily run is ProcessStart for a day without unit data, which leaves status 1.
public class AutomaticTests
{
    /// <summary>
    /// This is the folder holding DalviVik.exe and its assemblies, which Child and Ns copy or link
    /// into each test folder.
    /// </summary>
    static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
    /// <summary>
    /// A fixed past day for the resume and pending-day runs, kept apart from Yesterday, the day the
    /// automatic and direct runs process.
    /// </summary>
    static readonly DateTime D = new DateTime(2020, 1, 15);
    static DateTime Yesterday => DateTime.Today.AddDays(-1);

    /// Sets tags of DalviVik.xml in the working folder (adding missing ones to General).
    static void Settings(params string[] kv)
    {
        // For each name-value pair, the tag's text is replaced when the tag exists with plain text
        // only; otherwise the tag is inserted before </General>. For example, ("AutoStart","true")
        // turns <AutoStart>false</AutoStart> into <AutoStart>true</AutoStart>. Call this before
        // Lic so the form reads the new values.
        string s = File.ReadAllText("DalviVik.xml");
        for (int i = 0; i < kv.Length; i += 2)
        {
            string tag = "<" + kv[i] + ">" + kv[i + 1] + "</" + kv[i] + ">";
            var re = new Regex("<" + kv[i] + ">[^<]*</" + kv[i] + ">");
            s = re.IsMatch(s) ? re.Replace(s, tag) : s.Replace("</General>", tag + "</General>");
        }
        File.WriteAllText("DalviVik.xml", s);
    }

    /// A licensed start: H.Licensed plus what its Load sets behind the licence file (time limit, timer4).
    static MainForm Lic()
    {
        var f = H.Licensed();
        // A past TIMELIMITDATE makes timer2_Tick attempt a restart (see the restart tests), so
        // licensed forms get "nolimit" instead.
        H.Set(f, "TIMELIMITDATE", "nolimit");
        // Each tick is made explicitly with Click, so this interval only sets the starting value
        // that the first test sees change to 10 minutes.
        T(f, "timer4").Interval = 2 * 60 * 1000;
        return f;
    }

    static System.Windows.Forms.Timer T(MainForm f, string n) => H.Get<System.Windows.Forms.Timer>(f, n);
    /// <summary>
    /// Handlers are called with a null sender, so they must not depend on it.
    /// </summary>
    static void Click(MainForm f, string handler) => H.Call(f, handler, null, EventArgs.Empty);
    static string Text(MainForm f, string box) => H.Get<TextBox>(f, box).Text;
    /// The program's own path strings (backslashes are part of the file name on this runtime).
    static string Month(MainForm f, DateTime d) => string.Format(@"data\{0:yyyy}\{0:MM}_{1}\", d, H.Get<string[]>(f, "aylar")[d.Month - 1]);
    /// <summary>
    /// For 15 Jan 2020 this gives data\2020\01_&lt;aylar[0]&gt;\STATUS\s_2020_01_15.xml.
    /// </summary>
    static string StatusFile(MainForm f, DateTime d) => Month(f, d) + string.Format(@"STATUS\s_{0:yyyy}_{0:MM}_{0:dd}.xml", d);
    /// The unit's status code in the day's status file ("" while no unit is written, null without file).
    static string Status(MainForm f, DateTime d) =>
        File.Exists(StatusFile(f, d)) ? Regex.Match(File.ReadAllText(StatusFile(f, d)), "<UC>(\\d)</UC>").Groups[1].Value : null;
    /// <summary>
    /// The pending-day list is the file named by the field tatilgunleri, one short date per line;
    /// an empty array means no file.
    /// </summary>
    static string[] Pending(MainForm f) =>
        File.Exists(H.Get<string>(f, "tatilgunleri")) ? File.ReadAllLines(H.Get<string>(f, "tatilgunleri")) : new string[0];
    /// <summary>
    /// The marker exists while a run is unfinished: it remains after a failed ProcessStart and is
    /// gone after a successful run.
    /// </summary>
    static string Marker(MainForm f) => H.Get<string>(f, "CurrentDir") + "\\currentprocessdate.txt";

    [Fact]
    public void AutomaticModeStartsRunsTheDayAndStops()
    {
        H.WorkDir();
        // Windows of 00:00–23:59 keep timer2 inside both the normal and the dense window at any
        // hour.
        Settings("IKNormalIslemBaslangic", "00:00", "IKNormalIslemBitis", "23:59", "IKYogunIslemBaslangic", "00:00", "IKYogunIslemBitis", "23:59");
        var f = Lic();
        // button5_Click starts automatic mode: it sets SYSTEMACTIVE, swaps which of the two
        // buttons is enabled, and locks the settings group.
        Click(f, "button5_Click");
        Assert.True(H.Get<bool>(f, "SYSTEMACTIVE"));
        Assert.False(H.Get<Button>(f, "bt_otomatik").Enabled);
        Assert.True(H.Get<Button>(f, "bt_durdur").Enabled);
        Assert.False(H.Get<GroupBox>(f, "gb_ProgramAyarlari").Enabled);

        H.Get<CheckBox>(f, "cb_IKYogunIslemModu").Checked = false;
        Click(f, "timer2_Tick");
        Assert.Equal("NORMAL", Text(f, "tb_IslemModu"));
        Assert.InRange(DateTime.Parse(H.Get<Label>(f, "lb_TimeNow").Text), DateTime.Now.AddMinutes(-1), DateTime.Now);
        Assert.StartsWith("Otomatik Mod Aktif... Bir Sonraki İşlem Saati: ", Text(f, "tb_Message"));
        Assert.True(T(f, "timer4").Enabled);
        // timer2 uses a clock 9 hours ahead, so CurrentDay is the day of now plus 9 hours.
        Assert.Equal(DateTime.Now.AddHours(9).Day, H.Get<int>(f, "CurrentDay"));
        H.Get<CheckBox>(f, "cb_IKYogunIslemModu").Checked = true;
        Click(f, "timer2_Tick");
        Assert.Equal("YOĞUN", Text(f, "tb_IslemModu"));

        // A single timer4 tick runs yesterday (status 1, since there is no unit data), adds it to
        // the pending list, clears the marker, and moves the interval from 2 to 10 minutes.
        Click(f, "timer4_Tick");
        Assert.Equal("1", Status(f, Yesterday));
        Assert.Equal(new[] { Yesterday.ToShortDateString() }, Pending(f));
        Assert.False(File.Exists(Marker(f)));
        Assert.Equal(10 * 60 * 1000, T(f, "timer4").Interval);
        Assert.True(T(f, "timer4").Enabled);

        // button2_Click undoes everything button5_Click set and stops timer4; timer2 then shows
        // KAPALI.
        Click(f, "button2_Click");
        Assert.False(H.Get<bool>(f, "SYSTEMACTIVE"));
        Assert.False(T(f, "timer4").Enabled);
        Assert.True(H.Get<Button>(f, "bt_otomatik").Enabled);
        Assert.False(H.Get<Button>(f, "bt_durdur").Enabled);
        Assert.True(H.Get<GroupBox>(f, "gb_ProgramAyarlari").Enabled);
        Click(f, "timer2_Tick");
        Assert.Equal("KAPALI", Text(f, "tb_IslemModu"));
        f.Dispose();
    }

    [Fact]
    public void OutsideTheNormalWindowAutomaticModeSleeps()
    {
        H.WorkDir();
        // A window that the clock timer2 uses (now + 9 h) stays out of for the next hours.
        bool pm = DateTime.Now.AddHours(9).Hour >= 12;
        // The window is chosen to exclude the shifted hour. For example, if now plus 9 hours is
        // 15:00, pm is true, the window is 02:00–11:00, and the wake time shown is 02:00.
        Settings("IKNormalIslemBaslangic", pm ? "02:00" : "13:00", "IKNormalIslemBitis", pm ? "11:00" : "23:00");
        var f = Lic();
        Click(f, "button5_Click");
        Click(f, "timer2_Tick");
        Assert.Equal("UYKUDA", Text(f, "tb_IslemModu"));
        Assert.Equal("Sistem Uykuda... Uyanma Zamanı: " + (pm ? "02:00" : "13:00"), Text(f, "tb_Message"));
        // While asleep, timer2 never starts timer4.
        Assert.False(T(f, "timer4").Enabled);
        f.Dispose();
    }

    [Fact]
    public void TimerFourFetchesTheFrequencyFilesBeforeTheRunOnWeekdaysInWeekdayMode()
    {
        H.WorkDir();
        using (var http = new Http())
        {
            Settings("FrekansEntegrasyon", "true", "FrekansAdresi", "http://127.0.0.1:" + http.Port + "/");
            var f = Lic();
            Click(f, "button5_Click"); // its date change asks while the server has nothing yet
            // For a yesterday of 14 Jan 2020, y is "20200114" and the day folder is the month
            // folder followed by "14"; the fetched files land there.
            string y = Yesterday.ToString("yyyyMMdd"), day = Month(f, Yesterday) + Yesterday.ToString("dd");
            // The first file has one line per second of a day (86400 lines); the second,
            // S-prefixed file has three identical rows.
            var files = new Dictionary<string, string>
            {
                [y + ".txt"] = string.Join("\n", Enumerable.Range(1, 86400).Select(i => "x\t" + i + "\t50.000")),
                ["S" + y + ".txt"] = "1\t2\t3\n1\t2\t3\n1\t2\t3",
            };
            // Unknown paths get null, which the server answers with 404.
            http.Files = p => files.TryGetValue(p.TrimStart('/'), out string s) ? s : null;
            // Each served file is tagged with whether ISLEMBASLADI was already set, that is,
            // whether the day's run had begun.
            http.Running = () => H.Get<bool>(f, "ISLEMBASLADI");
            bool weekday = DateTime.Now.DayOfWeek != DayOfWeek.Saturday && DateTime.Now.DayOfWeek != DayOfWeek.Sunday;
            foreach (bool weekdaysOnly in new[] { false, true })
            {
                H.Get<CheckBox>(f, "cb_IKTatilModu").Checked = weekdaysOnly;
                // Deleting the files and resetting FREKANSBASARI and Served makes each pass fetch
                // from scratch.
                foreach (var n in files.Keys) File.Delete(day + "\\" + n);
                H.Set(f, "FREKANSBASARI", false);
                lock (http.Served) http.Served.Clear();
                Click(f, "timer4_Tick");
                // Both files must be fetched before the run starts, except in weekday-only mode on
                // a Saturday or Sunday, where none are fetched ahead. Even then the day's file
                // exists and both panels are lime afterwards.
                lock (http.Served) Assert.Equal(weekday || !weekdaysOnly ? 2 : 0, http.Served.Count(running => !running));
                Assert.True(File.Exists(day + "\\" + y + ".txt"));
                Assert.Equal(Color.Lime, H.Get<Panel>(f, "pl_Frekans").BackColor);
                Assert.Equal(Color.Lime, H.Get<Panel>(f, "pl_Frekans2").BackColor);
            }
            Assert.Equal("1", Status(f, Yesterday));
            f.Dispose();
        }
    }

    [Fact]
    public void StartWithTheProgramRunsTheDayWhenDirectRunIsSet()
    {
        H.WorkDir();
        Settings("AutoStart", "true", "DogrudanIslem", "true");
        var f = Lic();
        Assert.True(H.Get<CheckBox>(f, "cb_AutoStart").Checked);
        var direct = H.Get<CheckBox>(f, "cb_DogrudanIslem");
        Assert.True(direct.Checked);
        // Load's cb_AutoStart block runs only behind the licence file; its first four lines are
        // button5_Click's, then it starts timer3 (5 s).
        Click(f, "button5_Click");
        T(f, "timer3").Interval = 5 * 1000;
        T(f, "timer3").Start();
        // With direct run off, the tick stops timer3 and runs nothing, so the pending list stays
        // empty.
        direct.Checked = false;
        Click(f, "timer3_Tick");
        Assert.False(T(f, "timer3").Enabled);
        Assert.Empty(Pending(f));
        direct.Checked = true;
        // With direct run on, the tick runs yesterday.
        Click(f, "timer3_Tick");
        Assert.Equal("1", Status(f, Yesterday));
        Assert.Equal(new[] { Yesterday.ToShortDateString() }, Pending(f));
        Assert.False(File.Exists(Marker(f)));
        f.Dispose();
    }

    [Fact]
    public void ResumeRunsTheInterruptedDayAgain()
    {
        H.WorkDir();
        var f = Lic();
        // The run processes the day before the picker's date, which is D here (tb_FileName later
        // shows 15_01_2020).
        H.Get<DateTimePicker>(f, "dateTimePicker1").Value = D.AddDays(1);
        var unit = H.Get<DataGridView>(f, "dgv_Uc").Rows[0].Cells["DataDilute"];
        unit.Value = "x"; // the run breaks off inside its unit loop
        // The failed run leaves the marker behind.
        Assert.False((bool)H.Call(f, "ProcessStart", false));
        Assert.True(File.Exists(Marker(f)));
        unit.Value = "20";
        // The picker moves on, so a rerun of D can only come from the marker.
        H.Get<DateTimePicker>(f, "dateTimePicker1").Value = DateTime.Now; // the next start
        Assert.True((bool)H.Call(f, "CheckCurrentProcess"));
        Assert.Equal("15_01_2020", Text(f, "tb_FileName"));
        Assert.Equal("1", Status(f, D));
        Assert.False(File.Exists(Marker(f)));
        f.Dispose();
    }

    [Fact]
    public void ResumeOrPendingDayThatKeepsFailingRunsItOnceAndKeepsIt()
    {
        H.WorkDir();
        var f = WithPendingDays(D);
        H.Get<DateTimePicker>(f, "dateTimePicker1").Value = D.AddDays(1);
        H.Get<DataGridView>(f, "dgv_Uc").Rows[0].Cells["DataDilute"].Value = "x"; // every run breaks off
        Assert.False((bool)H.Call(f, "ProcessStart", false));
        // A resume or pending-day run that loops on the failing run never returns: end the test
        // process instead.
        var done = new ManualResetEvent(false);
        // This watchdog ends the process if both calls together take longer than 180 seconds.
        new Thread(() => { if (!done.WaitOne(180 * 1000)) Environment.FailFast("a failing run was retried without end"); }) { IsBackground = true }.Start();
        try
        {
            // Both the resume and the pending-day run fail once and return. The marker and the
            // pending entry for D both stay.
            Assert.False((bool)H.Call(f, "CheckCurrentProcess"));
            H.Call(f, "TATILGUNLERIPROCEED");
        }
        finally { done.Set(); }
        Assert.True(File.Exists(Marker(f)));
        Assert.Equal(new[] { D.ToShortDateString() }, Pending(f));
        f.Dispose();
    }

    static MainForm WithPendingDays(params DateTime[] days)
    {
        var f = Lic();
        // Dates are written in the same short-date form the program reads; TATILGUNLERIOKU loads
        // them into dgv_TatilGunleri.
        File.WriteAllLines(H.Get<string>(f, "tatilgunleri"), days.Select(d => d.ToShortDateString()));
        H.Call(f, "TATILGUNLERIOKU");
        Assert.Equal(days.Length, H.Get<DataGridView>(f, "dgv_TatilGunleri").RowCount);
        return f;
    }

    [Fact]
    public void PendingDaysRunEachDayAndDropTheCompletedOnes()
    {
        H.WorkDir();
        var done = D.AddDays(-1);
        var f = WithPendingDays(done, D);
        Directory.CreateDirectory(Path.GetDirectoryName(StatusFile(f, done).Replace('\\', '/')));
        // Status 6 marks the first day as complete.
        File.WriteAllText(StatusFile(f, done), "<?xml version=\"1.0\"?><DalviVik><StatusData><Uc ID=\"1\"><UC>6</UC></Uc></StatusData></DalviVik>");
        Click(f, "button5_Click");
        // With pending days present, bt_Islem_Click runs them, ends automatic mode, and shows tab
        // 3. The day with status 6 is dropped and keeps its status; D runs to status 1 and stays
        // in the list.
        Click(f, "bt_Islem_Click");
        Assert.Equal(new[] { D.ToShortDateString() }, Pending(f));
        Assert.Equal("6", Status(f, done));
        Assert.Equal("1", Status(f, D));
        Assert.False(H.Get<bool>(f, "SYSTEMACTIVE"));
        Assert.Equal(3, H.Get<TabControl>(f, "tab_FC").SelectedIndex);
        f.Dispose();
    }

    [Fact]
    public void DeletingAPendingDayNeedsBothConfirmations()
    {
        H.WorkDir();
        var f = WithPendingDays(D.AddDays(-1), D);
        var g = H.Get<DataGridView>(f, "dgv_TatilGunleri");
        g.CurrentCell = g.Rows[1].Cells[0];
        // Answers are used in order for the two dialogs. Yes then No keeps the row; Yes twice
        // removes it from both the grid and the file.
        H.Answer(DialogResult.Yes, DialogResult.No);
        Click(f, "bt_gunsil_Click");
        Assert.Equal(2, g.RowCount);
        H.Answer(DialogResult.Yes, DialogResult.Yes);
        Click(f, "bt_gunsil_Click");
        Assert.Equal(new[] { D.AddDays(-1).ToShortDateString() }, Pending(f));
        Assert.Equal(1, g.RowCount);
        f.Dispose();
    }

    [Fact]
    public void SavingThePendingDaysLeavesOutARowThatIsNotADate()
    {
        H.WorkDir();
        var f = Lic();
        File.WriteAllLines(H.Get<string>(f, "tatilgunleri"), new[] { "30.02.2026", "01.12.2026", "31.11.2026", "02.12.2026" });
        H.Call(f, "TATILGUNLERIOKU");
        // 30.02 and 31.11 are not dates. Once 02.12.2026 is deleted and the list saved, only
        // 01.12.2026 remains.
        H.Call(f, "TATILGUNLERISIL", "02.12.2026");
        Assert.Equal(new[] { "01.12.2026" }, Pending(f));
        f.Dispose();
    }

    [Fact]
    public void AnEmptyPendingListIsHarmless()
    {
        H.WorkDir();
        var f = Lic();
        // With no pending days, bt_Islem_Click neither ends automatic mode nor switches tabs, and
        // deleting does nothing.
        Click(f, "button5_Click");
        Click(f, "bt_Islem_Click");
        Click(f, "bt_gunsil_Click");
        Assert.True(H.Get<bool>(f, "SYSTEMACTIVE"));
        Assert.NotEqual(3, H.Get<TabControl>(f, "tab_FC").SelectedIndex);
        Assert.Empty(Pending(f));
        f.Dispose();
    }

    [Fact]
    public void TimeCheckTurnsGreenWhenTheServerAnswers()
    {
        H.WorkDir();
        var f = Lic();
        // Binding port 123 needs the root rights these tests run with.
        using (var ntp = new Ntp(true))
        {
            Assert.Equal("localhost", H.Get<ComboBox>(f, "cb_NPTServer").SelectedItem);
            H.Get<CheckBox>(f, "cb_AtomSaati").Checked = true;
            var lb = H.Get<Label>(f, "lb_NTP");
            // The check answers asynchronously, so messages are pumped for up to 50 × 100 ms = 5
            // seconds until the label turns lime.
            for (int i = 0; i < 50 && lb.ForeColor != Color.Lime; i++) { Application.DoEvents(); Thread.Sleep(100); }
            Assert.Equal(Color.Lime, lb.ForeColor);
            Assert.Equal("localhost", H.Get<Label>(f, "lb_NTP2").Text);
            Assert.Equal(Color.Lime, H.Get<Label>(f, "lb_NTP2").ForeColor);
            // After a success, timer1 checks every 300 seconds.
            Assert.Equal(300 * 1000, T(f, "timer1").Interval);
            Assert.True(ntp.Asked > 0);
        }
        f.Dispose();
    }

    [Fact]
    public void TimeCheckTurnsRedAndMovesOnAfterFiveFailures()
    {
        H.WorkDir();
        var f = Lic();
        var cb = H.Get<ComboBox>(f, "cb_NPTServer");
        using (new Ntp(false))
        {
            H.Get<CheckBox>(f, "cb_AtomSaati").Checked = true;
            // Each tick waits for the NTP timeout on the silent server. After four failures the
            // label is red but the server choice has not moved.
            for (int i = 0; i < 4; i++) Click(f, "timer1_Tick");
            Assert.Equal(Color.Red, H.Get<Label>(f, "lb_NTP").ForeColor);
            Assert.Equal(1, cb.SelectedIndex);
            Click(f, "timer1_Tick");
            Assert.Equal(0, cb.SelectedIndex); // the next server, wrapping to the first
        }
        f.Dispose(); // before timer1 could ask that server, which is not on this machine
    }

    [Fact]
    public void CrashOnTheUiThreadIsLoggedAndTheProgramRestarts()
    {
        string dir = H.WorkDir();
        // host:0 means the host exited with code 0. A DalviVik.exe command line means a restarted
        // instance was still running in the folder.
        string o = Child(dir, "ui");
        Assert.Contains("host:0", o);
        Assert.Contains("DalviVik.exe", o);
        string log = File.ReadAllText(Path.Combine(dir, "DalviVikHR.txt"));
        Assert.Contains("ThreadExceptionEventArgs Yakalandı!...", log);
        Assert.Contains("ui-boom", log);
        Assert.Contains("Program Kapanacak Ve Yeniden Başlatılacak!...", log);
    }

    [Fact]
    public void CrashOnAWorkerThreadIsLoggedAndTheProgramRestarts()
    {
        string dir = H.WorkDir();
        // Only the restart and the log are checked here; the host's exit code is not.
        string o = Child(dir, "thread");
        Assert.Contains("DalviVik.exe", o);
        string log = File.ReadAllText(Path.Combine(dir, "DalviVikHR.txt"));
        Assert.Contains("UnhandledExceptionEventArgs Yakalandı!...", log);
        Assert.Contains("thread-boom", log);
    }

    [Fact]
    public void DayChangeWithAnExpiredTimeLimitRestartsTheProgram()
    {
        string dir = H.WorkDir();
        string o = Child(dir, "day");
        Assert.Contains("host:0", o);
        Assert.Contains("DalviVik.exe", o);
        // A day change with an expired limit restarts without writing to the log.
        Assert.False(File.Exists(Path.Combine(dir, "DalviVikHR.txt")));
    }

    [Fact]
    public void RestartWithoutTheProgramFileIsLoggedAndTheProgramGoesOn()
    {
        string dir = H.WorkDir();
        var f = Lic();
        // The working folder has no DalviVik.exe for this in-process form, so starting it again
        // fails with a Win32Exception. The failure is logged and the form stays up.
        H.Set(f, "TIMELIMITDATE", "01.01.2020");
        Click(f, "timer2_Tick");
        Assert.StartsWith("Win32Exception Yakaland", File.ReadAllText(Path.Combine(dir, "DalviVikHR.txt")));
        Assert.True(f.Visible);
        f.Dispose();
    }

    [Fact]
    public void StartingTheProgramEndsAnOlderInstance()
    {
        string dir = H.WorkDir();
        // Mono names another process after its runtime file, so the older instance runs through a
        // copy of the runtime named DalviVik; the new one is started as usual.
        string o = Ns(dir, "m=$(readlink -f $(command -v mono)); cp -l $m DalviVik || cp $m DalviVik\n" +
            "./DalviVik DalviVik.exe & a=$!\nwhile [ ! -d APPDATA ]; do sleep 0.2; done\n" +
            "mono DalviVik.exe & b=$!\nwait $a; echo a:$?\nsleep 1; kill -0 $b && echo b:alive\n");
        // 137 is 128 + 9, meaning the older instance was killed with SIGKILL. It is started first,
        // and the script waits for the APPDATA folder before starting the new one.
        Assert.Contains("a:137", o); // SIGKILL
        Assert.Contains("b:alive", o);
    }

    [Fact]
    public void LockWatchEndsQuietlyWhenTheStepFinishes()
    {
        H.WorkDir();
        var f = Lic();
        H.Set(f, "LOCKCHECKSTART", true);
        // GoLockCheck keeps looping while LOCKCHECKSTART is true. It must still be running after
        // 1.5 seconds and must end within 3 seconds once the flag is cleared.
        var t = new Thread(o => H.Call(f, "GoLockCheck", o));
        t.Start(f);
        Thread.Sleep(1500);
        Assert.True(t.IsAlive);
        H.Set(f, "LOCKCHECKSTART", false);
        Assert.True(t.Join(3000));
        f.Dispose();
    }

    [Fact]
    public void AStartWithoutTheLoggersFileEndsWithTheSettingsErrorNotACrash()
    {
        string dir = H.WorkDir();
        File.Delete("MAESTROlogger.xml");
        string settings = File.ReadAllText("DalviVik.xml");
        // "answer" clicks OK on every modal dialog, so the settings error can close the program
        // without anyone there. DalviVik.xml must come out unchanged.
        Child(dir, "answer");
        // The settings read shows the missing file and exits; Mono's exit may log a crash of its own.
        string log = Path.Combine(dir, "DalviVikHR.txt");
        Assert.DoesNotContain("MAESTROlogger.xml", File.Exists(log) ? File.ReadAllText(log) : "");
        Assert.Equal(settings, File.ReadAllText(Path.Combine(dir, "DalviVik.xml")));
    }

    // The program's Main without SetBackgroundForRunning, then one way to end: a crash on the UI
    // thread (raised in a paint: on Mono a timer tick's exception reaches the AppDomain handler), a
    // crash on a worker thread, or timer2's day change with a time limit that has run out; or, with
    // "answer", its message boxes answered OK.
    const string HostCode = @"using System; using System.Reflection; using System.Threading; using System.Windows.Forms;
static class Host {
    [STAThread] static void Main(string[] a) {
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);
        var k = new System.Windows.Forms.Timer { Interval = 200 };
        k.Tick += (s, e) => { foreach (Form m in Application.OpenForms) if (a[0] == ""answer"" && m.Modal) { m.DialogResult = DialogResult.OK; break; } };
        k.Start();
        var f = new DalviVik.MainForm();
        var t = new System.Windows.Forms.Timer { Interval = 300 };
        t.Tick += (s, e) => { t.Stop();
            if (a[0] == ""ui"") { f.Paint += (x, y) => { throw new Exception(""ui-boom""); }; f.Invalidate(); }
            if (a[0] == ""thread"") new Thread(() => { throw new Exception(""thread-boom""); }).Start();
            if (a[0] == ""day"") { var b = BindingFlags.Instance | BindingFlags.NonPublic;
                typeof(DalviVik.MainForm).GetField(""TIMELIMITDATE"", b).SetValue(f, ""01.01.2020"");
                typeof(DalviVik.MainForm).GetMethod(""timer2_Tick"", b).Invoke(f, new object[] { null, EventArgs.Empty }); } };
        f.Load += (s, e) => t.Start();
        Application.Run(f);
    } }";

    /// Runs the host in mode, then lists the command lines of the processes left in its folder.
    static string Child(string dir, string mode)
    {
        // HostCode is compiled into host.exe in the test folder, against the DalviVik.exe in Bin.
        var cp = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll", Bin + "/DalviVik.exe" }, dir + "/host.exe") { GenerateExecutable = true };
        Assert.False(new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(cp, HostCode).Errors.HasErrors);
        // The host's exit code is echoed first. Then each process whose working folder is this
        // folder prints its command line, with NULs turned into spaces.
        return Ns(dir, "timeout 120 mono host.exe " + mode + "; echo host:$?\n" +
            "for p in /proc/[0-9]*; do [ \"$(readlink $p/cwd)\" = \"$PWD\" ] && tr \"\\0\" \" \" < $p/cmdline && echo; done\n");
    }

    /// Runs a script as the first process of a new PID namespace (unshare; the tests run as root) in
    /// dir, next to DalviVik.exe and its assemblies. SetBackgroundForRunning and the restarted
    /// DalviVik see only this namespace's processes, and all of them end with the script.
    static string Ns(string dir, string script)
    {
        // stderr is silenced. The dlls and DalviVik.exe are hard-linked, or copied when linking
        // fails, so the program runs from the test folder.
        File.WriteAllText(dir + "/run.sh", "exec 2>/dev/null\ncp -l " + Bin + "/*.dll " + Bin + "/DalviVik.exe* . || cp " + Bin + "/*.dll " + Bin + "/DalviVik.exe* .\n" + script);
        // -p and -f start sh as the first process of a new PID namespace; --mount-proc gives it
        // its own /proc; --kill-child ends the namespace when sh ends.
        var psi = new ProcessStartInfo("unshare", "-pf --kill-child --mount-proc sh run.sh") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
        using (var p = Process.Start(psi))
        {
            var o = p.StandardOutput.ReadToEndAsync();
            if (!p.WaitForExit(180 * 1000)) p.Kill();
            // Output that does not arrive within 10 seconds of exit or kill counts as empty.
            return o.Wait(10 * 1000) ? o.Result : "";
        }
    }

    /// An NTP responder on 127.0.0.1:123 that answers as a server, or stays silent.
    sealed class Ntp : IDisposable
    {
        readonly UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123));
        public int Asked;
        public Ntp(bool answer)
        {
            var reply = new byte[48];
            // 0x24 & 7 is 4, the server mode that NTPClient.Connect accepts.
            reply[0] = 0x24; // version 4, server mode
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        // Closing the socket in Dispose makes Receive throw; the empty catch then
                        // ends the thread.
                        u.Receive(ref from);
                        Asked++;
                        if (answer) u.Send(reply, 48, from);
                    }
                }
                catch { }
            }) { IsBackground = true }.Start();
        }
        public void Dispose() => u.Close();
    }

    /// A static HTTP server on a free 127.0.0.1 port; Served records, per file served, whether a
    /// daily run had begun (Running) when it was asked for.
    sealed class Http : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; Port reads it back after Start.
        /// </summary>
        readonly TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        public Func<string, string> Files = p => null;
        public Func<bool> Running = () => false;
        public readonly List<bool> Served = new List<bool>();
        public int Port => ((IPEndPoint)l.LocalEndpoint).Port;
        public Http()
        {
            l.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (var c = l.AcceptTcpClient())
                        {
                            var s = c.GetStream();
                            var r = new StreamReader(s);
                            // The path is the second field of a request line such as "GET
                            // /20200114.txt HTTP/1.1".
                            string path = r.ReadLine().Split(' ')[1];
                            // Header lines are skipped up to the blank line that ends them.
                            while (!string.IsNullOrEmpty(r.ReadLine())) { }
                            string body = Files(path);
                            // Only files that are actually served are recorded in Served.
                            if (body != null) lock (Served) Served.Add(Running());
                            byte[] b = Encoding.ASCII.GetBytes(body ?? "");
                            // The HTTP/1.0 response with Content-Length is followed by the body,
                            // and disposing the client then closes the connection.
                            byte[] h = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.0 404 Not Found" : "HTTP/1.0 200 OK") + "\r\nContent-Length: " + b.Length + "\r\n\r\n");
                            s.Write(h, 0, h.Length);
                            s.Write(b, 0, b.Length);
                        }
                }
                catch { }
            }) { IsBackground = true }.Start();
        }
        public void Dispose() => l.Stop();
    }
}
