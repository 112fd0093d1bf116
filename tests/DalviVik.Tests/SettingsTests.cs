using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalviVik;
using Xunit;

// The settings and configuration jobs of the form (issue 5), each started from its handler
// behind the licence check: H.Licensed, then the handler, then the grids, boxes and files.
public class SettingsTests
{
    // A second unit (two data items) added to both files of the shipped pair.
    internal static void TwoUnits()
    {
        string s = File.ReadAllText("DalviVik.xml");
        int a = s.IndexOf("    <Uc ID"), b = s.IndexOf("</Uc>") + 6;
        string u = s.Substring(a, b - a).Replace("Unit A", "Unit B").Replace("unita", "unitb").Replace("\"1\"", "\"2\"")
            .Replace(">01<", ">02<");
        u = u.Remove(u.IndexOf("      <Veri ID=\"V3\""), u.IndexOf("</Uc>") - u.IndexOf("      <Veri ID=\"V3\"") - 4);
        File.WriteAllText("DalviVik.xml", s.Insert(b, u));
        LoggerUnitB();
    }

    internal static void LoggerUnitB()
    {
        Edit("MAESTROlogger.xml", "  </Uc>", "  </Uc>\n  <Uc><UcName>Unit B</UcName><VeriSayisi>2</VeriSayisi><UniqueID>2</UniqueID></Uc>");
        Edit("MAESTROlogger.xml", "</VeriListesi>", "<Veri>B_GUC|Guc|MW|1|0|AI|0|0|0|1|0|0|9|0|1|0</Veri><Veri>B_HZ|Hz|Hz|1|0|AI|0|0|0|4|0|0|9|0|1|0</Veri></VeriListesi>");
    }

    internal static void Edit(string file, string from, string to)
    {
        string s = File.ReadAllText(file);
        Assert.Contains(from, s);
        File.WriteAllText(file, s.Replace(from, to));
    }

    internal static object Click(MainForm f, string handler) => H.Call(f, handler, null, EventArgs.Empty);
    internal static DataGridView G(MainForm f, string name) => H.Get<DataGridView>(f, name);
    internal static T C<T>(MainForm f, string name) => H.Get<T>(f, name);

    // Every value the settings file carries, as the form shows it after a load.
    static string Dump(MainForm f)
    {
        var sb = new StringBuilder();
        foreach (var g in new[] { "dgv_Uc", "dgv_VeriTuru", "dgv_FK", "dgv_EPosta", "dgv_DosyaListesi" })
            foreach (DataGridViewRow r in G(f, g).Rows)
                sb.AppendLine(g + ": " + string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)));
        var v = H.Get<string[,,]>(f, "VeriDeposu");
        for (int u = 0; u < G(f, "dgv_Uc").RowCount; u++)
            for (int i = 0; i < H.Get<int[]>(f, "GelenVeriSayisi")[u]; i++)
                sb.AppendLine("Veri: " + string.Join("|", Enumerable.Range(16, 7).Select(k => v[u, i, k])));
        foreach (var c in f.Controls.Find("tab_FC", false)[0].Controls.Cast<Control>().SelectMany(p => p.Controls.Cast<Control>())
            .Where(c => c is GroupBox).SelectMany(g => g.Controls.Cast<Control>()).Where(c => c is TextBoxBase || c is CheckBox || c is ComboBox))
            sb.AppendLine(c.Name + "=" + (c is CheckBox cb ? cb.Checked.ToString() : c is ComboBox co ? co.SelectedItem : c is TextBoxBase ? c.Text : ""));
        return sb.ToString();
    }

    [Fact]
    public void SaveRewritesTheFileAndAFreshFormReadsBackTheSameSettings()
    {
        H.WorkDir();
        TwoUnits();
        var f = H.Licensed();
        var uc = G(f, "dgv_Uc");
        uc.Rows[1].Cells["DataMode"].Value = "ftp";
        uc.Rows[1].Cells["FtpUser"].Value = "ftpkullanici";
        uc.Rows[1].Cells["FTPPass"].Value = "ftpsifre1";
        H.Get<string[,,]>(f, "VeriDeposu")[1, 1, 19] = "linear";
        foreach (var b in new[] { "bt_VeriTuruEkle_Click", "bt_FKEkle_Click", "bt_EPostaEkle_Click", "bt_DLEkle_Click" }) Click(f, b);
        var dl = G(f, "dgv_DosyaListesi").Rows[1];
        dl.Cells["DLVeriTuru"].Value = "pri";
        dl.Cells["DLBlokTuru"].Value = "unitb";
        dl.Cells["VeriListesi"].Value = "AAAA;AAAB|2;2";
        var secret = new[] { "tb_SMTPKullanici", "tb_SMTPSifre", "tb_uname", "tb_sifre", "tb_user2", "tb_password2" };
        foreach (var t in secret) C<TextBox>(f, t).Text = "gizli_" + t;
        C<TextBox>(f, "tb_SunucuDelayTime").Text = "750";
        // The added data type is named "kıs"; without a Turkish C locale Mono's Default is ASCII.
        C<ComboBox>(f, "cb_IOEncoding").SelectedItem = "UTF8";
        C<CheckBox>(f, "cb_MinAktif").Checked = true;
        C<ComboBox>(f, "cb_TekZip").SelectedItem = "toplu grup zip";
        C<ComboBox>(f, "cb_DoldurmaYontemi").SelectedIndex = 1;
        C<MaskedTextBox>(f, "mtb_IKNormalIslemBaslangic").Text = "02:15";
        string before = Dump(f);
        Click(f, "bt_sakla_Click");
        f.Dispose();

        string xml = File.ReadAllText("DalviVik.xml");
        foreach (var plain in secret.Select(t => "gizli_" + t).Concat(new[] { "ftpkullanici", "ftpsifre1" }))
            Assert.DoesNotContain(plain, xml);
        Assert.Contains("<SunucuDelayTime>750</SunucuDelayTime>", xml);
        var g = H.Licensed();
        Assert.Equal(before, Dump(g));
        Assert.Contains("gizli_tb_password2", before);
        g.Dispose();
    }

    [Fact]
    public void TrialSaveWritesNothing()
    {
        H.WorkDir();
        var f = H.Start();
        C<TextBox>(f, "tb_SunucuDelayTime").Text = "750";
        Click(f, "bt_sakla_Click");
        Assert.Equal(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalviVik.xml")), File.ReadAllText("DalviVik.xml"));
        f.Dispose();
    }

    static System.Xml.XmlDocument Xml(string file = "DalviVik.xml")
    {
        var d = new System.Xml.XmlDocument();
        d.Load(file);
        return d;
    }

    static string Tag(System.Xml.XmlDocument d, string tag, int i = 0) => d.GetElementsByTagName(tag)[i].InnerText;

    [Fact]
    public void MakeAutoInputWritesAFreshFileFromTheLoggersUnitsAndCounts()
    {
        H.WorkDir();
        var f = H.Licensed();
        LoggerUnitB();
        Edit("MAESTROlogger.xml", "<UcName>Unit B</UcName>", "<UcName>Çağ Ünite 2</UcName>");
        File.Delete("DalviVik.xml");
        f.MakeAutoInput();
        f.Dispose();
        var d = Xml();
        Assert.Equal(new[] { "Unit A", "Cag Unite 2" }, d.GetElementsByTagName("UcAdi").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
        Assert.Equal("cagun", Tag(d, "UcKisaAdi", 1));
        Assert.Equal(new[] { "3", "2" }, new[] { Tag(d, "VeriSayisi"), Tag(d, "VeriSayisi", 1) });
        Assert.Equal(5, d.GetElementsByTagName("Veri").Count);
        Assert.Equal(new[] { "True", "false", "false", "True" }, new[] { Tag(d, "InitPack"), Tag(d, "InitPack", 1), Tag(d, "EMailActive"), Tag(d, "EMailActive", 1) });
        Assert.Equal("02", Tag(d, "Uc1Label", 1));
        var g = H.Licensed();
        Assert.Equal(2, G(g, "dgv_Uc").RowCount);
        Assert.Equal("db", G(g, "dgv_Uc").Rows[1].Cells["DataMode"].Value);
        g.Dispose();
    }

    // READ_GENERAL_XML's rebuild, step by step, once the logger's file has a second unit: the
    // old file kept as ESKI, a fresh one from the logger's file as TEMP, then the merge.
    static System.Xml.XmlDocument Rebuild(bool csvList)
    {
        H.WorkDir();
        Edit("DalviVik.xml", "<KG1>10</KG1>", "<KG1>77</KG1>");
        Edit("DalviVik.xml", "<Veri ID=\"V2\">|false|false|none", "<Veri ID=\"V2\">FRE_HZ|true|false|linear");
        Edit("DalviVik.xml", "<FK>GEN_MOD|rea|</FK>", "<FK>GEN_MOD|rea|</FK><FK>OZEL_FK|sek|</FK>");
        Edit("DalviVik.xml", "support@vendor.example|", "ops@plant.example|1");
        var f = H.Licensed();
        LoggerUnitB();
        MainForm.MoveWithReplace("DalviVik.xml", "DalviVikESKI.xml");
        f.MakeAutoInput();
        MainForm.MoveWithReplace("DalviVik.xml", "DalviVikTEMP.xml");
        f.CorrectAutoInput(csvList);
        f.Dispose();
        Assert.False(File.Exists("DalviVikTEMP.xml"));
        return Xml();
    }

    [Fact]
    public void CorrectAutoInputKeepsTheOldValuesOfUnitsThatStillExist()
    {
        var d = Rebuild(false);
        Assert.Equal(new[] { "csv", "db" }, new[] { Tag(d, "DataMode"), Tag(d, "DataMode", 1) });
        Assert.Equal(new[] { "77", "10" }, new[] { Tag(d, "KG1"), Tag(d, "KG1", 1) });
        Assert.Equal("FRE_HZ|true|false|linear|4|true|0,3", Tag(d, "Veri", 1));
        Assert.Equal(5, d.GetElementsByTagName("Veri").Count);
        Assert.Equal("OZEL_FK|sek|", Tag(d, "FK", 29));
        Assert.Equal("ops@plant.example|1", Tag(d, "EPosta"));
        Assert.Equal("127.0.0.1", Tag(d, "SMTPServer"));
        var g = H.Licensed();
        Assert.Equal(2, G(g, "dgv_Uc").RowCount);
        Assert.Equal("linear", H.Get<string[,,]>(g, "VeriDeposu")[0, 1, 19]);
        g.Dispose();
    }

    [Fact]
    public void CorrectAutoInputWithTheCsvListTakesFreshDataLinks()
    {
        var d = Rebuild(true);
        Assert.Equal("csv", Tag(d, "DataMode"));
        Assert.Equal("|false|false|none|4|true|0,3", Tag(d, "Veri", 1));
        Assert.Equal(29, d.GetElementsByTagName("FK").Count);
        Assert.Equal("ops@plant.example|1", Tag(d, "EPosta"));
    }

    [Fact]
    public void RepairInputReplacesTurkishLettersSoTheFileLoads()
    {
        H.WorkDir();
        var f = H.Licensed();
        // The Default encoding of the program's home platform (Turkish Windows), in which it
        // writes its files; an XML file without a declaration is read as UTF-8.
        var tr = Encoding.GetEncoding(1254);
        H.Set(f, "IOEnc", tr);
        File.WriteAllText("DalviVik.xml", File.ReadAllText("DalviVik.xml").Replace("Unit A", "Çağ Ünitesi Şöğ"), tr);
        Assert.Contains("Invalid character", Assert.ThrowsAny<System.Xml.XmlException>(() => Xml()).Message);
        f.RepairInput();
        Assert.Equal("Cag Unitesi Sog", Tag(Xml(), "UcAdi"));
        Assert.False(File.Exists("DalviVikTEMP.xml"));
        f.Dispose();
    }
}
