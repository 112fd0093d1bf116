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

// Issue 8: the second half of the daily run (analysis report, merged files, packing, mail,
// archiving, usage and status reports, status bookkeeping), started from the manual-run button.
static class DayRun
{
    public static readonly DateTime Date = new DateTime(2026, 12, 12);
    public const string DayDir = "data/2026/12_Aralik/12/", UnitDir = DayDir + "unita/", UcDir = UnitDir + "uc_01/";
    public const string Report = "unita-u01-12_12_2026", UnitZip = UnitDir + "unita_2026_12_12.zip";
    // The six analysis items the shipped pair lacks, each named as its FK row.
    static readonly string[] Extra = { "BRM_PFK_REZ_MIK_MW", "PFCO_DURUM", "KESICI_DURUM", "ISL_MOD", "HIZ_EGIMI", "OLU_BANT" };

    /// DalviVik.xml with the given tags set (tag, value, tag, value, ...); a missing tag is added
    /// to General.
    public static void Settings(params string[] tv)
    {
        string d = File.ReadAllText("DalviVik.xml");
        for (int i = 0; i < tv.Length; i += 2)
        {
            string t = "<" + tv[i] + ">" + tv[i + 1] + "</" + tv[i] + ">";
            d = d.Contains("<" + tv[i] + ">") ? new Regex("<" + tv[i] + ">[^<]*</" + tv[i] + ">").Replace(d, t, 1) : d.Replace("</General>", t + "</General>");
        }
        File.WriteAllText("DalviVik.xml", d);
    }

    /// A working folder for the day: nine data items in both settings files, the logger's csv with
    /// a frequency dip from 40000 to 40300 s, and the day's frequency and control-point files
    /// already in the day folder (so no download is needed).
    public static string Prepare(params string[] tv) => Prepare(i => true, tv);

    public static string Prepare(Func<int, bool> rows, params string[] tv)
    {
        string dir = H.WorkDir();
        string d = File.ReadAllText("DalviVik.xml").Replace("<VeriSayisi>3<", "<VeriSayisi>9<");
        File.WriteAllText("DalviVik.xml", d.Replace("</Uc>", string.Concat(Extra.Select((n, i) => "<Veri ID=\"V" + (i + 4) + "\">" + n + "|false|false|none|4|true|0,3</Veri>")) + "</Uc>"));
        Settings(tv);
        string l = File.ReadAllText("MAESTROlogger.xml").Replace("<VeriSayisi>3<", "<VeriSayisi>9<");
        File.WriteAllText("MAESTROlogger.xml", l.Replace("</VeriListesi>", string.Concat(Extra.Select(n => "<Veri>" + n + "|x|MW|1|0|AI|0|0|0|2|0|0|500|0|1|0</Veri>")) + "</VeriListesi>"));
        Directory.CreateDirectory(DayDir);
        Func<int, bool> dip = i => i > 40000 && i < 40300;
        File.WriteAllLines(DayDir + "20261212.txt", Enumerable.Range(1, 86400).Select(i => "x\t" + i + "\t" + (dip(i) ? "49,75" : "50,00")));
        File.WriteAllLines(DayDir + "S20261212.txt", new[] { "11:06:40 11:11:40 0", "12:00:00 12:05:00 0", "13:00:00 13:05:00 0" });
        string csv = "logger/CSV/2026/12/12";
        Directory.CreateDirectory(csv);
        File.WriteAllLines(csv + "/UC1_12122026.csv", Enumerable.Range(0, 86400).Where(rows).Select(i => Date.AddSeconds(i).ToString("dd.MM.yyyy HH:mm:ss")
            + ";" + (dip(i) ? "49,75" : "50,00") + ";100;" + (dip(i) ? "105" : "100") + ";10;1;1;1;4;0"));
        return dir;
    }

    /// A new working folder holding a copy of folder `from` (a finished day).
    public static string Copy(string from)
    {
        string dir = H.WorkDir();
        foreach (var p in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string t = dir + p.Substring(from.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(t));
            File.Copy(p, t, true);
        }
        return dir;
    }

    /// Presses the manual-run button for the day and returns the unit's status codes as they
    /// changed during the run ("3456"). A watchdog aborts button1_Click after `seconds`; where
    /// Mono does not deliver the abort (it can stay pending in ProcessStart's catch), it ends the
    /// test process rather than let CI hang.
    public static string Press(MainForm f, int seconds = 900, Action before = null)
    {
        H.Get<DateTimePicker>(f, "dateTimePicker1").Value = Date.AddDays(1);
        before?.Invoke();
        var st = H.Get<string[]>(f, "STATUSINFO");
        var trace = new StringBuilder(st[0]);
        var me = Thread.CurrentThread;
        object gate = new object();
        bool done = false;
        var watch = new Thread(() =>
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!Volatile.Read(ref done))
            {
                if (st[0] != trace[trace.Length - 1].ToString()) trace.Append(st[0]);
                if (DateTime.Now > end)
                {
                    lock (gate) if (!done) me.Abort();
                    for (int i = 0; i < 100 && !Volatile.Read(ref done); i++) Thread.Sleep(100);
                    if (!Volatile.Read(ref done)) Environment.FailFast("button1_Click did not return within " + seconds + " s");
                    return;
                }
                Thread.Sleep(2);
            }
        }) { IsBackground = true };
        watch.Start();
        try { H.Call(f, "button1_Click", null, EventArgs.Empty); lock (gate) done = true; }
        catch (ThreadAbortException) { Volatile.Write(ref done, true); Thread.ResetAbort(); throw new TimeoutException("button1_Click did not return"); }
        watch.Join();
        if (st[0] != trace[trace.Length - 1].ToString()) trace.Append(st[0]);
        return trace.ToString();
    }

    /// Deletes a working folder of these tests (not the finished day while others copy it).
    public static void Remove(string dir)
    {
        if (!Path.GetFileName(dir).StartsWith("dvtest-")) return;
        Directory.SetCurrentDirectory(Path.GetTempPath());
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    /// Entry names of a zip file.
    public static string[] Entries(string zip)
    {
        using (var z = Ionic.Zip.ZipFile.Read(zip)) return z.EntryFileNames.OrderBy(n => n).ToArray();
    }

    /// One entry of a zip file as text.
    public static string Text(string zip, string entry)
    {
        using (var z = Ionic.Zip.ZipFile.Read(zip))
        using (var r = new StreamReader(z[entry].OpenReader(), Encoding.Default)) return r.ReadToEnd();
    }
}

/// The day run once to status 5 with the shipped settings (PDF report, "2gen", InitPack, no
/// mail), on nine data items; an older unit zip holding old.txt lies in the unit folder.
public class DayRunFixture : IDisposable
{
    public readonly string Dir, Trace, Bds, Xml, FcMaster;
    public readonly System.Drawing.Color Colour;

    public DayRunFixture()
    {
        Dir = DayRun.Prepare();
        Directory.CreateDirectory(DayRun.UnitDir);
        using (var z = new Ionic.Zip.ZipFile()) { z.AddEntry("old.txt", "old"); z.Save(DayRun.UnitZip); }
        var f = H.Licensed();
        Trace = DayRun.Press(f);
        Bds = H.Get<Label>(f, "label_bds").Text;
        Colour = H.Get<DataGridView>(f, "dgv_Uc").Rows[0].Cells["DownloadStatus1"].Style.BackColor;
        f.Dispose();
    }

    public void Dispose() => DayRun.Remove(Dir);
}

[CollectionDefinition("daily run second half")]
public class DayRunCollection : ICollectionFixture<DayRunFixture> { }

[Collection("daily run second half")]
public class DailyRunSecondHalfTests : IDisposable
{
    readonly DayRunFixture day;
    public DailyRunSecondHalfTests(DayRunFixture day) { this.day = day; }
    public void Dispose() { if (Directory.GetCurrentDirectory() != day.Dir) DayRun.Remove(Directory.GetCurrentDirectory()); }

    string P(string rel) => Path.Combine(day.Dir, rel);

    [Fact]
    public void AnalysisWritesThePdfReportAndCountsTheBand()
    {
        Assert.Contains("345", day.Trace);
        Assert.Equal("0001", day.Bds);
        Assert.Equal("2026.12.13.nor.cra", File.ReadAllText(P("data/datetoprocess.txt")).Trim());
        // "2gen": three control-point windows, two on the first page and one on the last, so the
        // report merges two parts, each marked by its name; the parts are gone.
        Assert.Equal(new[] { DayRun.Report + ".pdf" }, DayRun.Entries(P(DayRun.UcDir + DayRun.Report + ".zip")));
        using (var z = Ionic.Zip.ZipFile.Read(P(DayRun.UcDir + DayRun.Report + ".zip")))
        using (var m = new MemoryStream())
        {
            z[0].Extract(m);
            var names = iTextSharp.text.pdf.SimpleNamedDestination.GetNamedDestination(new iTextSharp.text.pdf.PdfReader(m.ToArray()), false).Keys;
            Assert.Equal(new[] { "1_" + DayRun.Report + ".pdf", "2_" + DayRun.Report + ".pdf" }, names.OrderBy(n => n));
        }
        Assert.Empty(Directory.GetFiles(P(DayRun.UcDir), "?_*"));
    }

    [Fact]
    public void PackingZipsTheSplitFileAndTheReportAfresh()
    {
        // InitPack: the older zip (old.txt) is replaced.
        Assert.Equal(new[] { "pri_20261212U01.csv", DayRun.Report + ".pdf" }, DayRun.Entries(P(DayRun.UnitZip)));
        Assert.StartsWith("UC ADI: Unit A", DayRun.Text(P(DayRun.UnitZip), "pri_20261212U01.csv"));
        Assert.EndsWith("5", day.Trace);
    }

    [Fact]
    public void EndOfDayArchivingZipsTheSplitFileAndTheReport()
    {
        Assert.Equal(new[] { "pri_20261212U01.zip", "rea_20261212U01.zip", DayRun.Report + ".zip" }, Directory.GetFiles(P(DayRun.UcDir)).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal(new[] { "pri_20261212U01.csv" }, DayRun.Entries(P(DayRun.UcDir + "pri_20261212U01.zip")));
    }

    [Fact]
    public void StatusIsWrittenToTheReportLineTheDayFileAndTheGrid()
    {
        string line = File.ReadAllText(P("fcmasterstatusreport.txt"));
        Assert.Matches(@"^FCMASTER REPORT \(.*\):   \*\*\*\*\*PROC DATE:13 Aralik 2026 Pazar  \*\*\*\*\*ISLEM MODU:.*  \*\*\*\*\*UC1;  ST:Arsivleme Basarili  \*\*\*\*\*FREQ DATA:  FR:Indirme Basarili  CP:Indirme Basarili  \*\*\*\*\*VER:", line);
        Assert.Contains("<UC>5</UC>", File.ReadAllText(P("data/2026/12_Aralik/STATUS/s_2026_12_12.xml")));
        Assert.Equal(System.Drawing.Color.Magenta, day.Colour);
    }

    static string Report(string ext)
    {
        string zip = DayRun.UcDir + DayRun.Report + ".zip";
        Assert.Equal(new[] { DayRun.Report + ext }, DayRun.Entries(zip));
        Assert.Empty(Directory.GetFiles(DayRun.UcDir, "?_*"));
        string to = Path.GetFullPath("out" + ext);
        using (var z = Ionic.Zip.ZipFile.Read(zip)) using (var o = File.Create(to)) z[0].Extract(o);
        return to;
    }

    [Fact]
    public void ExcelReportOf1genWith24HourPageHasOneSheetAPart()
    {
        DayRun.Prepare("DetayliAnaliz", "1gen", "Rapor24Ekle", "true", "RaporFormati", "Excel");
        var f = H.Licensed();
        Assert.Contains("345", DayRun.Press(f));
        Assert.Equal("0001", H.Get<Label>(f, "label_bds").Text);
        f.Dispose();
        // The 24-hour page first, then the one event "1gen" found in the data.
        using (var s = File.OpenRead(Report(".xls")))
        {
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook(s);
            Assert.Equal(new[] { "1_" + DayRun.Report, "2_" + DayRun.Report }, Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetName));
            Func<int, string> text = n => string.Join(" ", Enumerable.Range(0, book.GetSheetAt(n).LastRowNum + 1).Select(r => book.GetSheetAt(n).GetRow(r)?.GetCell(0)?.StringCellValue));
            Assert.Contains("24 saat 0 dakika", text(0));
            Assert.DoesNotContain("24 saat 0 dakika", text(1));
        }
    }

    [Fact]
    public void WordReportJoinsThePartsWithAPageBreak()
    {
        DayRun.Prepare("RaporFormati", "Word");
        var f = H.Licensed();
        Assert.Contains("345", DayRun.Press(f));
        f.Dispose();
        string doc = File.ReadAllText(Report(".doc"));
        Assert.Equal(2, doc.Split('\f').Length);
        Assert.All(doc.Split('\f'), part => Assert.StartsWith("BralevexDataTable0\r\nUcAdi\tUniteNo", part));
    }

    [Fact]
    public void SpeedDroopOfThe24HourPageIsTheLargestLoggedValue()
    {
        DayRun.Prepare("SDEmul", "False", "Rapor24Ekle", "true", "RaporFormati", "Word");
        // The logged droop is 6 from 05:00 to 06:00 and 5 elsewhere, so the last row holds 5.
        string csv = "logger/CSV/2026/12/12/UC1_12122026.csv";
        File.WriteAllLines(csv, File.ReadAllLines(csv).Select((l, i) => l.Replace(";4;0", i / 3600 == 5 ? ";6;0" : ";5;0")));
        var f = H.Licensed();
        Assert.Contains("345", DayRun.Press(f));
        f.Dispose();
        string[] doc = File.ReadAllText(Report(".doc")).Split(new[] { "\r\n" }, StringSplitOptions.None);
        int head = Array.FindIndex(doc, l => l.StartsWith("ToplamCalismaSuresi\tSetMedianY\tSetX\tSetUpperY\tSetLowerY\tSpeedDroop\t"));
        Assert.Equal("6", doc[head + 1].Split('\t')[5]);
    }

    [Fact]
    public void ImageReportOf2genHasTwoPages()
    {
        DayRun.Prepare("RaporFormati", "Image");
        var f = H.Licensed();
        Assert.Contains("345", DayRun.Press(f));
        f.Dispose();
        using (var img = System.Drawing.Image.FromFile(Report(".tiff")))
            Assert.Equal(2, img.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page));
    }

    [Fact]
    public void WithoutFrequencyIntegrationTheUnitGoesStraightToPacking()
    {
        DayRun.Prepare("FrekansEntegrasyon", "false");
        var f = H.Licensed();
        Assert.EndsWith("345", DayRun.Press(f));
        f.Dispose();
        Assert.Equal(new[] { "pri_20261212U01.csv" }, DayRun.Entries(DayRun.UnitZip));
        Assert.False(File.Exists("data/datetoprocess.txt"));
        Assert.Empty(Directory.GetFiles(DayRun.UcDir, DayRun.Report + "*"));
    }

    [Fact]
    public void WhenDotNetZipCannotOpenTheOldZipSharpZipLibPacks()
    {
        DayRun.Prepare("InitPack", "False");
        Directory.CreateDirectory(DayRun.UnitDir);
        File.WriteAllText(DayRun.UnitZip, "not a zip");
        var f = H.Licensed();
        Assert.EndsWith("345", DayRun.Press(f));
        f.Dispose();
        Assert.Equal(new[] { "pri_20261212U01.csv", DayRun.Report + ".pdf" }, DayRun.Entries(DayRun.UnitZip));
    }

    [Fact]
    public void MergedFilesAreBuiltFromTheSplitFileWithFormulasAndDecimals()
    {
        // The merge is slow per line, so the day has only 20 seconds of data, left unfilled,
        // and no analysis.
        DayRun.Prepare(i => i > 39990 && i <= 40010, "ButunlestirmeAktif", "true", "DoldurChecked", "false", "FrekansEntegrasyon", "false");
        string d = File.ReadAllText("DalviVik.xml");
        // AAAA FRE_HZ, AAAC BRM_AKT_CIK_GUCU_BRUTMW, AABC BRM_PFK_REZ_MIK_MW. "49,75*2" is beyond
        // SimpleParser (decimal comma) and is evaluated by MathObj with a decimal point.
        File.WriteAllText("DalviVik.xml", Regex.Replace(d, "<Butunlestirme>.*</Butunlestirme>",
            "<Butunlestirme>GENEL|pri|unita|AAAA*2;AAAC/3;AAAC+AABC|1;2;0|true</Butunlestirme><Butunlestirme>OZEL|pri|unita|AAAC/AABC|1|true</Butunlestirme>"));
        Directory.CreateDirectory("data/HEADERS");
        File.WriteAllLines("data/HEADERS/head_OZEL.txt", new[] { "OZEL BASLIK", "TARIH;SAAT;SIRA_NO;ORAN", "", "not copied" });
        var f = H.Licensed();
        Assert.EndsWith("345", DayRun.Press(f));
        f.Dispose();
        Assert.Equal(new[] { "GENEL_20261212.csv", "OZEL_20261212.csv", "pri_20261212U01.csv" }, DayRun.Entries(DayRun.UnitZip));
        string[] g = DayRun.Text(DayRun.UnitDir + "GENEL_20261212.zip", "GENEL_20261212.csv").Split('\n');
        Assert.Equal(new[] { "TESIS TANIMI: unita", "TESIS ETIKETI: GENEL" }, g.Take(2));
        Assert.Equal("TARIH;SAAT;SIRA_NO;FRE_HZ_UC1*2;BRM_AKT_CIK_GUCU_BRUTMW_UC1/3;BRM_AKT_CIK_GUCU_BRUTMW_UC1+BRM_PFK_REZ_MIK_MW_UC1", g[3]);
        Assert.Equal("12.12.2026;11:06:40;40001;100;33,33;110", g[4 + 9]);
        Assert.Equal("12.12.2026;11:06:41;40002;99,5;35;115", g[4 + 10]);
        string[] o = DayRun.Text(DayRun.UnitDir + "OZEL_20261212.zip", "OZEL_20261212.csv").Split('\n');
        Assert.Equal(new[] { "OZEL BASLIK", "TARIH;SAAT;SIRA_NO;ORAN", "12.12.2026;11:06:31;39992;10" }, o.Take(3));
        Assert.False(File.Exists(DayRun.UnitDir + "TEMP_GENEL_20261212.csv"));
    }

    [Fact]
    public void MergedFileOfATypeWithAnUnlistedPeriodIsBuilt()
    {
        // "sn" is none of 100ms, saniye, dakika and saat: the split takes the day's slots.
        DayRun.Prepare(i => i > 39990 && i <= 40010, "ButunlestirmeAktif", "true", "DoldurChecked", "false", "FrekansEntegrasyon", "false");
        string d = File.ReadAllText("DalviVik.xml").Replace("Primer|pri|saniye|", "Primer|pri|sn|");
        File.WriteAllText("DalviVik.xml", Regex.Replace(d, "<Butunlestirme>.*</Butunlestirme>", "<Butunlestirme>OZEL|pri|unita|AAAC/AABC|1|true</Butunlestirme>"));
        var f = H.Licensed();
        Assert.EndsWith("345", DayRun.Press(f, 300));
        f.Dispose();
        Assert.Equal(new[] { "OZEL_20261212.csv", "pri_20261212U01.csv" }, DayRun.Entries(DayRun.UnitZip));
        Assert.Equal("12.12.2026;11:06:31;39992;10", DayRun.Text(DayRun.UnitDir + "OZEL_20261212.zip", "OZEL_20261212.csv").Split('\n')[4]);
    }

    [Fact]
    public void UnitZipThatCannotBeSavedLeavesTheUnitToBePacked()
    {
        DayRun.Prepare(i => i > 39990 && i <= 40010, "DoldurChecked", "false", "FrekansEntegrasyon", "false");
        Directory.CreateDirectory(DayRun.UnitZip); // a folder in the zip's place: neither packer can write it
        var f = H.Licensed();
        Assert.EndsWith("34", DayRun.Press(f, 300));
        f.Dispose();
    }
}
