/*
 * Tests the main form's settings and configuration handlers, driving them by name through the H
 * helpers and reading the results from grids, boxes, the VeriDeposu store and the files on disk.
 * Every test starts with H.WorkDir, either directly or through a helper. The settings and logger
 * XML files are then edited before Lic builds a licensed form, because the form reads them when it
 * starts. Grid edits go through Type so the form sees a typed change, and dialog answers are
 * queued with H.Answer before the click that asks for them. Dump turns everything a load fills
 * into one string, so a save and reload can be compared in one step.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalviVik;
using Xunit;

// The settings and configuration jobs of the form (issue 5), each started from its handler
// behind the licence check (Lic: H.Licensed's state), then read from the grids, boxes and files.
public class SettingsTests
{
    // A second unit (two data items) added to both files of the shipped pair.
    internal static void TwoUnits()
    {
        // The first unit is copied as text: a is the start of its indented Uc element and b is
        // just past "</Uc>", which is five characters, plus one more character.
        string s = File.ReadAllText("DalviVik.xml");
        int a = s.IndexOf("    <Uc ID"), b = s.IndexOf("</Uc>") + 6;
        // Every "1" in quotes becomes "2" and every >01< becomes >02<, so IDs and labels in the
        // copy point to the second unit.
        string u = s.Substring(a, b - a).Replace("Unit A", "Unit B").Replace("unita", "unitb").Replace("\"1\"", "\"2\"")
            .Replace(">01<", ">02<");
        // Cuts from the start of the V3 entry to four characters short of "</Uc>". The copy keeps
        // only the items before V3, which gives the two data items that LoggerUnitB declares.
        u = u.Remove(u.IndexOf("      <Veri ID=\"V3\""), u.IndexOf("</Uc>") - u.IndexOf("      <Veri ID=\"V3\"") - 4);
        // The copy goes in at b, right after the first unit. The logger file is then updated so
        // both files agree on two units.
        File.WriteAllText("DalviVik.xml", s.Insert(b, u));
        LoggerUnitB();
    }

    internal static void LoggerUnitB()
    {
        // Unit B declares VeriSayisi 2, which matches the two Veri entries that the next line adds
        // to the end of the logger's list.
        Edit("MAESTROlogger.xml", "  </Uc>", "  </Uc>\n  <Uc><UcName>Unit B</UcName><VeriSayisi>2</VeriSayisi><UniqueID>2</UniqueID></Uc>");
        Edit("MAESTROlogger.xml", "</VeriListesi>", "<Veri>B_GUC|Guc|MW|1|0|AI|0|0|0|1|0|0|9|0|1|0</Veri><Veri>B_HZ|Hz|Hz|1|0|AI|0|0|0|4|0|0|9|0|1|0</Veri></VeriListesi>");
    }

    /// <summary>
    /// Asserts that the search text is present before replacing it. A change to the shipped file
    /// then fails here instead of leaving the file unedited without notice.
    /// </summary>
    internal static void Edit(string file, string from, string to)
    {
        string s = File.ReadAllText(file);
        Assert.Contains(from, s);
        File.WriteAllText(file, s.Replace(from, to));
    }

    // H.Licensed's state, with the lists that the trial read filled emptied first: a licensed
    // start reads the settings once.
    internal static MainForm Lic() => H.Licensed();

    /// <summary>
    /// Runs a handler by name with a null sender and empty event arguments, the same way a button
    /// click reaches it.
    /// </summary>
    internal static object Click(MainForm f, string handler) => H.Call(f, handler, null, EventArgs.Empty);
    internal static DataGridView G(MainForm f, string name) => H.Get<DataGridView>(f, name);
    /// <summary>
    /// Joins a row's cell values with '|'. string.Join writes a null value as empty, so a blank
    /// cell shows as "||", as in "-|30|False||".
    /// </summary>
    internal static string Row(DataGridView g, int r) => string.Join("|", g.Rows[r].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
    /// <summary>
    /// Returns the choices offered by a combo column, which is not the same as the values held in
    /// its cells.
    /// </summary>
    internal static string[] Items(DataGridView g, string col) => ((DataGridViewComboBoxColumn)g.Columns[col]).Items.Cast<string>().ToArray();

    // A user's edit of a text cell: the cell made current, typed into and left.
    internal static void Type(DataGridView g, int r, int c, string v)
    {
        // The target cell is made current first, because BeginEdit and EditingControl act on the
        // current cell.
        g.CurrentCell = g.Rows[r].Cells[c];
        g.BeginEdit(true);
        g.EditingControl.Text = v;
        // Marks the cell dirty so that EndEdit commits the typed text as a user's edit would.
        g.NotifyCurrentCellDirty(true);
        g.EndEdit();
    }

    internal static T C<T>(MainForm f, string name) => H.Get<T>(f, name);

    // Every value the settings file carries, as the form shows it after a load.
    static string Dump(MainForm f)
    {
        // Captures the five list grids row by row, each line prefixed with the grid's name so that
        // rows of different grids cannot be mistaken for one another.
        var sb = new StringBuilder();
        foreach (var g in new[] { "dgv_Uc", "dgv_VeriTuru", "dgv_FK", "dgv_EPosta", "dgv_DosyaListesi" })
            foreach (DataGridViewRow r in G(f, g).Rows)
                sb.AppendLine(g + ": " + string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)));
        // Store positions 16 to 22, seven values, are written for each data item the unit reports
        // in GelenVeriSayisi. These are the positions the data grid's cells 8 to 14 edit.
        var v = H.Get<string[,,]>(f, "VeriDeposu");
        for (int u = 0; u < G(f, "dgv_Uc").RowCount; u++)
            for (int i = 0; i < H.Get<int[]>(f, "GelenVeriSayisi")[u]; i++)
                sb.AppendLine("Veri: " + string.Join("|", Enumerable.Range(16, 7).Select(k => v[u, i, k])));
        // Searches only the form's direct children for tab_FC, then takes the tab pages, then the
        // group boxes placed directly on them. Text, check and combo boxes outside a group box are
        // not captured.
        foreach (var c in f.Controls.Find("tab_FC", false)[0].Controls.Cast<Control>().SelectMany(p => p.Controls.Cast<Control>())
            .Where(c => c is GroupBox).SelectMany(g => g.Controls.Cast<Control>()).Where(c => c is TextBoxBase || c is CheckBox || c is ComboBox))
            sb.AppendLine(c.Name + "=" + (c is CheckBox cb ? cb.Checked.ToString() : c is ComboBox co ? co.SelectedItem : c.Text));
        return sb.ToString();
    }

    [Fact]
    public void SaveRewritesTheFileAndAFreshFormReadsBackTheSameSettings()
    {
        // The unit, data-item and list changes below each touch a different part of the file, so a
        // round trip that loses any one of them makes the dumps differ.
        H.WorkDir();
        TwoUnits();
        var f = Lic();
        var uc = G(f, "dgv_Uc");
        uc.Rows[1].Cells["DataMode"].Value = "ftp";
        uc.Rows[1].Cells["FtpUser"].Value = "ftpkullanici";
        uc.Rows[1].Cells["FTPPass"].Value = "ftpsifre1";
        // Unit 2, item 2, position 19 lies inside the 16 to 22 range that Dump records, so this
        // store value must survive the save as well.
        H.Get<string[,,]>(f, "VeriDeposu")[1, 1, 19] = "linear";
        // Each add button appends one row to its grid. In the file list that new row is index 1,
        // after the single shipped row.
        foreach (var b in new[] { "bt_VeriTuruEkle_Click", "bt_FKEkle_Click", "bt_EPostaEkle_Click", "bt_DLEkle_Click" }) Click(f, b);
        var dl = G(f, "dgv_DosyaListesi").Rows[1];
        dl.Cells["DLVeriTuru"].Value = "pri";
        dl.Cells["DLBlokTuru"].Value = "unitb";
        // The list format is items, a bar, then one decimal count per item: two items with 2
        // decimals each.
        dl.Cells["VeriListesi"].Value = "AAAA;AAAB|2;2";
        var secret = new[] { "tb_SMTPKullanici", "tb_SMTPSifre", "tb_uname", "tb_sifre", "tb_user2", "tb_password2" };
        foreach (var t in secret) C<TextBox>(f, t).Text = "gizli_" + t;
        C<TextBox>(f, "tb_SunucuDelayTime").Text = "750";
        C<CheckBox>(f, "cb_MinAktif").Checked = true;
        C<ComboBox>(f, "cb_TekZip").SelectedItem = "toplu grup zip";
        C<ComboBox>(f, "cb_DoldurmaYontemi").SelectedIndex = 1;
        C<MaskedTextBox>(f, "mtb_IKNormalIslemBaslangic").Text = "02:15";
        string before = Dump(f);
        Click(f, "bt_sakla_Click");
        f.Dispose();

        string xml = File.ReadAllText("DalviVik.xml");
        // None of the six box secrets nor the FTP user name or password may appear in clear text
        // in the saved file.
        foreach (var plain in secret.Select(t => "gizli_" + t).Concat(new[] { "ftpkullanici", "ftpsifre1" }))
            Assert.DoesNotContain(plain, xml);
        Assert.Contains("<SunucuDelayTime>750</SunucuDelayTime>", xml);
        var g = Lic();
        // A fresh licensed form reads the saved file back. Equal dumps mean every captured value,
        // secrets included, came back unchanged.
        Assert.Equal(before, Dump(g));
        // Without this check, two dumps that both lost the secrets would still be equal.
        Assert.Contains("gizli_tb_password2", before);
        g.Dispose();
    }

    [Fact]
    public void ANeverFilledFtpUserOrPasswordIsSavedEmpty()
    {
        H.WorkDir();
        var f = Lic();
        // Null cells stand for values that were never filled in. The save must write them as empty
        // elements and must not fail on them.
        G(f, "dgv_Uc").Rows[0].Cells["FtpUser"].Value = null;
        G(f, "dgv_Uc").Rows[0].Cells["FTPPass"].Value = null;
        Click(f, "bt_sakla_Click");
        f.Dispose();
        // Tag returns the first element's InnerText, so the check reads the first unit's FTP
        // fields.
        Assert.Equal(new[] { "", "" }, new[] { Tag(Xml(), "FTPUser"), Tag(Xml(), "FTPPass") });
    }

    [Fact]
    public void TextWithAnAmpersandOrABracketIsSavedAsReadableXml()
    {
        H.WorkDir();
        var f = Lic();
        // Both values contain characters that are special in XML.
        G(f, "dgv_Uc").Rows[0].Cells["UcAdi"].Value = "Unit A & <B>";
        C<TextBox>(f, "tb_FrekansAdresi").Text = "http://127.0.0.1/f?a=1&b=2";
        Click(f, "bt_sakla_Click");
        f.Dispose();
        // XmlDocument.Load throws on a raw & or <, and InnerText returns the unescaped text.
        // Getting the values back therefore shows the file was written with escapes and can still
        // be parsed.
        Assert.Equal(new[] { "Unit A & <B>", "http://127.0.0.1/f?a=1&b=2" }, new[] { Tag(Xml(), "UcAdi"), Tag(Xml(), "FrekansAdresi") });
    }

    [Fact]
    public void AnEmptyFkEntryLoadsAsARowWithoutAType()
    {
        H.WorkDir();
        // An empty FK element is added after the last shipped FK entry. It becomes the 30th row,
        // index 29.
        Edit("DalviVik.xml", "<FK>GEN_MOD|rea|</FK>", "<FK>GEN_MOD|rea|</FK><FK></FK>");
        var f = Lic();
        // Expected: name "-", number 30, not linked, and empty type and last column.
        Assert.Equal("-|30|False||", Row(G(f, "dgv_FK"), 29));
        f.Dispose();
    }

    [Fact]
    public void TrialSaveWritesNothing()
    {
        H.WorkDir();
        // H.Start returns the unlicensed form. Its save must leave the file's text equal to the
        // shipped copy beside the test binaries.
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

    /// <summary>
    /// Takes the i-th element with that name anywhere in the document, in document order. It throws
    /// if there are fewer than i+1.
    /// </summary>
    static string Tag(System.Xml.XmlDocument d, string tag, int i = 0) => d.GetElementsByTagName(tag)[i].InnerText;

    [Fact]
    public void MakeAutoInputWritesAFreshFileFromTheLoggersUnitsAndCounts()
    {
        H.WorkDir();
        var f = Lic();
        // The form has already read the one-unit files. Unit B is added only to the logger file,
        // which MakeAutoInput reads next.
        LoggerUnitB();
        Edit("MAESTROlogger.xml", "<UcName>Unit B</UcName>", "<UcName>Çağ Ünite İki</UcName>");
        // With the settings file deleted, the result can only come from the logger file.
        File.Delete("DalviVik.xml");
        f.MakeAutoInput();
        f.Dispose();
        var d = Xml();
        // Turkish letters in unit names are replaced: Ç→C, ğ→g, Ü→U, İ→I.
        Assert.Equal(new[] { "Unit A", "Cag Unite Iki" }, d.GetElementsByTagName("UcAdi").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
        // The expected short name is the converted name lower-cased, spaces dropped, and cut to
        // five letters: "Cag Unite Iki" becomes "cagunite", then "cagun".
        Assert.Equal("cagun", Tag(d, "UcKisaAdi", 1));
        Assert.Equal(new[] { "3", "2" }, new[] { Tag(d, "VeriSayisi"), Tag(d, "VeriSayisi", 1) });
        // 5 Veri entries are the first unit's 3 items plus unit B's 2.
        Assert.Equal(5, d.GetElementsByTagName("Veri").Count);
        Assert.Equal(new[] { "True", "false", "false", "True" }, new[] { Tag(d, "InitPack"), Tag(d, "InitPack", 1), Tag(d, "EMailActive"), Tag(d, "EMailActive", 1) });
        Assert.Equal("02", Tag(d, "Uc1Label", 1));
        var g = Lic();
        Assert.Equal(2, G(g, "dgv_Uc").RowCount);
        // A unit built from the logger file alone starts in data mode "db".
        Assert.Equal("db", G(g, "dgv_Uc").Rows[1].Cells["DataMode"].Value);
        g.Dispose();
    }

    // READ_GENERAL_XML's rebuild, step by step, once the logger's file has a second unit: the
    // old file kept as ESKI, a fresh one from the logger's file as TEMP, then the merge.
    static System.Xml.XmlDocument Rebuild(bool csvList)
    {
        H.WorkDir();
        // Each of the four edits changes a value the fresh file would not have: KG1 77, a relinked
        // V2, an extra FK entry and an e-mail target of "1". This shows which old values the merge
        // keeps.
        Edit("DalviVik.xml", "<KG1>10</KG1>", "<KG1>77</KG1>");
        Edit("DalviVik.xml", "<Veri ID=\"V2\">BRM_GUC_REF_DEG_MW|false|false|none", "<Veri ID=\"V2\">FRE_HZ|true|false|linear");
        Edit("DalviVik.xml", "<FK>GEN_MOD|rea|</FK>", "<FK>GEN_MOD|rea|</FK><FK>OZEL_FK|sek|</FK>");
        Edit("DalviVik.xml", "support@vendor.example|", "ops@plant.example|1");
        var f = Lic();
        // Unit B is added to the logger file only after the form has read the old files.
        LoggerUnitB();
        // These are the steps the rebuild takes. The old file is kept as ESKI, MakeAutoInput
        // writes a new DalviVik.xml from the logger file, and that file is renamed TEMP.
        // CorrectAutoInput then merges the two into DalviVik.xml.
        MainForm.MoveWithReplace("DalviVik.xml", "DalviVikESKI.xml");
        f.MakeAutoInput();
        MainForm.MoveWithReplace("DalviVik.xml", "DalviVikTEMP.xml");
        f.CorrectAutoInput(csvList);
        f.Dispose();
        // The merge removes TEMP once it has written the result.
        Assert.False(File.Exists("DalviVikTEMP.xml"));
        return Xml();
    }

    [Fact]
    public void CorrectAutoInputKeepsTheOldValuesOfUnitsThatStillExist()
    {
        var d = Rebuild(false);
        // The surviving unit keeps its csv mode, and the new unit gets the fresh file's db.
        Assert.Equal(new[] { "csv", "db" }, new[] { Tag(d, "DataMode"), Tag(d, "DataMode", 1) });
        // KG1 is 77 for the old unit and 10 for the new one, so old values follow the unit and are
        // not applied to every unit.
        Assert.Equal(new[] { "77", "10" }, new[] { Tag(d, "KG1"), Tag(d, "KG1", 1) });
        Assert.Equal("FRE_HZ|true|false|linear|4|true|0,3", Tag(d, "Veri", 1));
        Assert.Equal(5, d.GetElementsByTagName("Veri").Count);
        // The extra FK entry added to the old file is kept as the 30th entry, index 29.
        Assert.Equal("OZEL_FK|sek|", Tag(d, "FK", 29));
        Assert.Equal("ops@plant.example|1", Tag(d, "EPosta"));
        Assert.Equal("127.0.0.1", Tag(d, "SMTPServer"));
        var g = Lic();
        Assert.Equal(2, G(g, "dgv_Uc").RowCount);
        // The reloaded store shows the kept "linear" at unit 1, item 2, position 19.
        Assert.Equal("linear", H.Get<string[,,]>(g, "VeriDeposu")[0, 1, 19]);
        g.Dispose();
    }

    [Fact]
    public void CorrectAutoInputWithTheCsvListTakesFreshDataLinks()
    {
        var d = Rebuild(true);
        Assert.Equal("csv", Tag(d, "DataMode"));
        // With the CSV list, V2's link and its edited flags and method go back to the fresh
        // defaults. The trailing fields stay the same as in the case without the list.
        Assert.Equal("|false|false|none|4|true|0,3", Tag(d, "Veri", 1));
        // Only the 29 shipped FK entries remain, so the old extra entry is dropped in this mode.
        Assert.Equal(29, d.GetElementsByTagName("FK").Count);
        // The e-mail row and its target are kept in both modes.
        Assert.Equal("ops@plant.example|1", Tag(d, "EPosta"));
    }

    [Fact]
    public void RepairInputReplacesTurkishLettersSoTheFileLoads()
    {
        H.WorkDir();
        var f = Lic();
        // The Default encoding of the program's home platform (Turkish Windows), in which it
        // writes its files; an XML file without a declaration is read as UTF-8.
        var tr = Encoding.GetEncoding(1254);
        // The form reads and writes its files with IOEnc, so RepairInput decodes the file with the
        // same code page it was written in.
        H.Set(f, "IOEnc", tr);
        File.WriteAllText("DalviVik.xml", File.ReadAllText("DalviVik.xml").Replace("Unit A", "İkitelli Çağ Ünitesi Şöğ"), tr);
        // Bytes of the Turkish letters under code page 1254 are not valid UTF-8, so loading
        // without a declaration fails.
        Assert.Contains("Invalid character", Assert.ThrowsAny<System.Xml.XmlException>(() => Xml()).Message);
        f.RepairInput();
        // Each Turkish letter becomes its plain Latin letter: İ→I, Ç→C, ğ→g, Ü→U, Ş→S, ö→o.
        Assert.Equal("Ikitelli Cag Unitesi Sog", Tag(Xml(), "UcAdi"));
        Assert.False(File.Exists("DalviVikTEMP.xml"));
        f.Dispose();
    }

    [Fact]
    public void ChoosingAUnitFillsItsDataItemsAndEditsGoBackToTheStore()
    {
        H.WorkDir();
        TwoUnits();
        var f = Lic();
        var veri = G(f, "dgv_Veri");
        // List index 1 is unit B, the second unit, so the data grid shows its two items.
        C<ListBox>(f, "lb_Veri").SelectedIndex = 1;
        Assert.Equal(new[] { "B_GUC", "B_HZ" }, veri.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
        // "4" is the tenth field of B_HZ's logger entry, as LoggerUnitB wrote it.
        Assert.Equal("4", veri.Rows[1].Cells[3].Value);
        string[] vals = { "FRE_HZ", "true", "true", "cubicspline", "6", "false", "0,7" };
        // Cell 8 is set directly. Cells 9 to 14 are typed, and each cell c writes to store
        // position c+8: cell 11 writes position 19, for example.
        veri.Rows[1].Cells[8].Value = vals[0];
        for (int c = 9; c < 15; c++) Type(veri, 1, c, vals[c - 8]);
        var store = H.Get<string[,,]>(f, "VeriDeposu");
        Assert.Equal(vals, Enumerable.Range(16, 7).Select(k => store[1, 1, k]));
        Assert.Equal("none", store[1, 0, 19]);
        // The store is changed directly, behind the grid's back.
        store[1, 0, 19] = "newton";
        // Switching to tab 2 reloads the grid from the store, so the direct change shows up in
        // cell 11.
        C<TabControl>(f, "tab_FC").SelectedIndex = 2;
        Assert.Equal("newton", veri.Rows[0].Cells[11].Value);
        C<TabControl>(f, "tab_FC").SelectedIndex = 0;
        // Going back to tab 0 selects the unit row that matches the chosen list entry.
        Assert.True(G(f, "dgv_Uc").Rows[1].Cells[0].Selected);
        f.Dispose();
    }

    [Fact]
    public void EditingAShortNameRefreshesTheBlockChoicesAndClearsStaleBlocks()
    {
        H.WorkDir();
        TwoUnits();
        var f = Lic();
        var uc = G(f, "dgv_Uc");
        // Column 2 holds the short name. Changing it renames unit A's block choice.
        Type(uc, 0, 2, "blok1");
        var dl = G(f, "dgv_DosyaListesi");
        // Block choices are an empty entry followed by each unit's short name.
        Assert.Equal(new[] { "", "blok1", "unitb" }, ((DataGridViewComboBoxColumn)dl.Columns["DLBlokTuru"]).Items.Cast<string>());
        // The file row's block is no longer among the choices, so it ends up empty.
        Assert.Equal("", dl.Rows[0].Cells["DLBlokTuru"].Value);
        f.Dispose();
    }

    [Fact]
    public void EditingEMailActiveRefreshesTheTargetChoicesAndClearsStaleTargets()
    {
        H.WorkDir();
        TwoUnits();
        // Targets are unit numbers joined with ';'. "1;2" sends to both units.
        Edit("DalviVik.xml", "support@vendor.example|", "support@vendor.example|1;2");
        var f = Lic();
        var ep = G(f, "dgv_EPosta");
        var col = (DataGridViewComboBoxColumn)ep.Columns["HedefUc"];
        // With e-mail active on both units, the choices are empty, each unit, and both together.
        Assert.Equal(new[] { "", "2", "1", "1;2" }, col.Items.Cast<string>());
        Assert.Equal("1;2", ep.Rows[0].Cells["HedefUc"].Value);
        var uc = G(f, "dgv_Uc");
        // Column 22 of unit 2 is set to false, which leaves only unit 1 as a target. The row's
        // "1;2" is then no longer offered and is cleared.
        Type(uc, 1, 22, "false");
        Assert.Equal(new[] { "", "1" }, col.Items.Cast<string>());
        Assert.Equal("", ep.Rows[0].Cells["HedefUc"].Value);
        f.Dispose();
    }

    [Fact]
    public void DeletingAUnitTakesTwoConfirmations()
    {
        H.WorkDir();
        TwoUnits();
        var f = Lic();
        var uc = G(f, "dgv_Uc");
        uc.Rows[0].Selected = true;
        // The two queued answers serve the two dialogs in order. A No to the second cancels the
        // delete.
        H.Answer(DialogResult.Yes, DialogResult.No);
        Click(f, "bt_sil_Click");
        Assert.Equal(2, uc.RowCount);
        H.Answer(DialogResult.Yes, DialogResult.Yes);
        Click(f, "bt_sil_Click");
        Assert.Equal("Unit B", uc.Rows.Cast<DataGridViewRow>().Single().Cells[0].Value);
        f.Dispose();
    }

    [Fact]
    public void AddingADataTypeOffersItInEveryChoice()
    {
        H.WorkDir();
        var f = Lic();
        Click(f, "bt_VeriTuruEkle_Click");
        // A new data type row gets a placeholder name, short name kıs, unit saniye and false.
        Assert.Equal("Yeni_FK_Verisi|kıs|saniye|false|", Row(G(f, "dgv_VeriTuru"), 3));
        var tur = Items(G(f, "dgv_FK"), "Tur");
        Assert.Equal(16, tur.Length);
        Assert.Contains("pri;sek;rea;kıs", tur);
        Assert.Equal(new[] { "", "pri", "sek", "rea", "kıs" }, Items(G(f, "dgv_DosyaListesi"), "DLVeriTuru"));
        Assert.Equal(new object[] { "Primer", "Sekonder", "Reaktif", "Yeni_FK_Verisi" }, C<ComboBox>(f, "cb_BaslikVeriTuru").Items.Cast<object>());
        f.Dispose();
    }

    [Fact]
    public void ADataTypeIsDeletedOnlyWhileNoFkRowUsesIt()
    {
        H.WorkDir();
        var f = Lic();
        var vt = G(f, "dgv_VeriTuru");
        vt.CurrentCell = vt.Rows[0].Cells[0];
        // Data type row 0 is pri, which FK rows use. Only an OK notice appears, and the unchanged
        // row count below shows nothing was deleted.
        H.Answer(DialogResult.OK);
        Click(f, "bt_VeriTuruSil_Click");
        Assert.Equal(3, vt.RowCount);
        // Row 1 is sek, which no FK row uses, so it is deleted after two Yes answers.
        vt.CurrentCell = vt.Rows[1].Cells[0];
        H.Answer(DialogResult.Yes, DialogResult.Yes);
        Click(f, "bt_VeriTuruSil_Click");
        Assert.Equal(new[] { "pri", "rea" }, vt.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Kis"].Value));
        Assert.Equal(new[] { "", "rea", "pri", "pri;rea" }, Items(G(f, "dgv_FK"), "Tur"));
        f.Dispose();
    }

    [Fact]
    public void RenamingAShortNameCarriesIntoFkMergeAndFileRows()
    {
        H.WorkDir();
        var f = Lic();
        // Row 2's short name rea is typed over as rkt.
        Type(G(f, "dgv_VeriTuru"), 2, 1, "rkt");
        // FK row 20, merge row 20 and file row 0 held rea, and each now shows rkt.
        Assert.Equal("rkt", G(f, "dgv_FK").Rows[20].Cells["Tur"].Value);
        Assert.Equal("rkt", G(f, "dgv_Butunlestirme").Rows[20].Cells["BTTur"].Value);
        Assert.Equal("rkt", G(f, "dgv_DosyaListesi").Rows[0].Cells["DLVeriTuru"].Value);
        Assert.Contains("pri;rkt", Items(G(f, "dgv_FK"), "Tur"));
        Assert.Contains("rkt", Items(G(f, "dgv_DosyaListesi"), "DLVeriTuru"));
        f.Dispose();
    }

    // The shipped pair links its three data items to the first three FK variables.
    static MainForm LinkedFk()
    {
        H.WorkDir();
        return Lic();
    }

    /// <summary>
    /// Reads one column of the merge grid as strings for every row.
    /// </summary>
    static string[] Merge(MainForm f, int col) => G(f, "dgv_Butunlestirme").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[col].Value).ToArray();

    [Fact]
    public void AddingAnFkVariableNumbersItAndRebuildsTheMergeRows()
    {
        H.WorkDir();
        var f = Lic();
        Click(f, "bt_FKEkle_Click");
        var fk = G(f, "dgv_FK");
        // The new FK variable takes the next number, 30, is not linked, and has no type.
        Assert.Equal("Yeni_FK_Verisi|30|False||", Row(fk, 29));
        // FKID offers one more choice than the 30 FK variables.
        Assert.Equal(31, Items(G(f, "dgv_Veri"), "FKID").Length);
        Assert.Equal(30, Merge(f, 0).Length);
        // Merge names are the FK name with _UC1 added for the single unit.
        Assert.Equal(new[] { "Yeni_FK_Verisi_UC1", "AACJ" }, new[] { Merge(f, 0)[29], Merge(f, 1)[29] });
        f.Dispose();
    }

    [Fact]
    public void DeletingAnFkVariableUnlinksItsDataItems()
    {
        var f = LinkedFk();
        var fk = G(f, "dgv_FK");
        // FRE_HZ, FK row 0, is linked by the first data item, which holds it at store position 16.
        Assert.Equal("True", fk.Rows[0].Cells["Bag"].Value.ToString());
        fk.CurrentCell = fk.Rows[0].Cells[0];
        H.Answer(DialogResult.Yes, DialogResult.Yes);
        Click(f, "button5_Click_1");
        // After the delete, the former row 1 moves up and is renumbered 1.
        Assert.Equal("BRM_GUC_REF_DEG_MW|1|True|pri|PSET_MW", Row(fk, 0));
        Assert.Equal(28, fk.RowCount);
        // The data item that linked the deleted variable now holds an empty link.
        Assert.Equal("", H.Get<string[,,]>(f, "VeriDeposu")[0, 0, 16]);
        Assert.Equal(new[] { "BRM_GUC_REF_DEG_MW_UC1", "AAAA" }, new[] { Merge(f, 0)[0], Merge(f, 1)[0] });
        // The merge grid is rebuilt with one row per remaining FK variable, 28.
        Assert.Equal(28, Merge(f, 0).Length);
        f.Dispose();
    }

    [Fact]
    public void CancellingAnFkDeleteKeepsItsLinks()
    {
        var f = LinkedFk();
        var fk = G(f, "dgv_FK");
        fk.CurrentCell = fk.Rows[0].Cells[0];
        // A No to the second confirmation leaves all 29 rows, the store link and the Bag flag
        // unchanged.
        H.Answer(DialogResult.Yes, DialogResult.No);
        Click(f, "button5_Click_1");
        Assert.Equal(29, fk.RowCount);
        Assert.Equal("FRE_HZ", H.Get<string[,,]>(f, "VeriDeposu")[0, 0, 16]);
        Assert.Equal("True", fk.Rows[0].Cells["Bag"].Value.ToString());
        f.Dispose();
    }

    [Fact]
    public void AnFkVariableLinkedOnlyByTheFirstOfTwoUnitsIsLinked()
    {
        H.WorkDir();
        TwoUnits();
        var f = Lic();
        // Row 2 is marked linked even though only unit 1's items use it, because the unit B copy
        // stopped before V3.
        Assert.Equal("BRM_AKT_CIK_GUCU_BRUTMW|3|True|pri|AKTIF_MW", Row(G(f, "dgv_FK"), 2));
        f.Dispose();
    }

    [Fact]
    public void MovingAnFkVariableUpAndDownRenumbersAndRebuilds()
    {
        var f = LinkedFk();
        var fk = G(f, "dgv_FK");
        fk.CurrentCell = fk.Rows[1].Cells[0];
        // Moving row 1 up swaps it with row 0, renumbers both, and rebuilds the merge rows in the
        // new order.
        Click(f, "bt_FKYukari_Click");
        Assert.Equal(new[] { "BRM_GUC_REF_DEG_MW|1|True|pri|PSET_MW", "FRE_HZ|2|True|pri|FREKANS" }, new[] { Row(fk, 0), Row(fk, 1) });
        Assert.Equal(new[] { "BRM_GUC_REF_DEG_MW_UC1", "FRE_HZ_UC1" }, Merge(f, 0).Take(2));
        // The linked flag, column 3 of the merge grid, moves with FRE_HZ to merge row 1.
        Assert.Equal("True", Merge(f, 3)[1]);
        fk.CurrentCell = fk.Rows[1].Cells[0];
        // Moving row 1 down puts FRE_HZ third. The names are compared without the _UC1 suffix.
        Click(f, "bt_FKAsagi_Click");
        Assert.Equal(new[] { "BRM_GUC_REF_DEG_MW", "BRM_AKT_CIK_GUCU_BRUTMW", "FRE_HZ" }, Merge(f, 0).Take(3).Select(n => n.Replace("_UC1", "")));
        Assert.Equal("FRE_HZ|3|True|pri|FREKANS", Row(fk, 2));
        f.Dispose();
    }

    [Fact]
    public void RenamingAnFkVariableStripsSpacesAndRenamesItsLinks()
    {
        var f = LinkedFk();
        var fk = G(f, "dgv_FK");
        // Spaces are removed from a typed name: "FRE HZ 2" becomes "FREHZ2". The new name is also
        // written to the linked store entry, the merge name and the FKID choices.
        Type(fk, 0, 0, "FRE HZ 2");
        Assert.Equal("FREHZ2", fk.Rows[0].Cells[0].Value);
        Assert.Equal("FREHZ2", H.Get<string[,,]>(f, "VeriDeposu")[0, 0, 16]);
        Assert.Equal("True", fk.Rows[0].Cells["Bag"].Value.ToString());
        Assert.Equal("FREHZ2_UC1", Merge(f, 0)[0]);
        Assert.Contains("FREHZ2", Items(G(f, "dgv_Veri"), "FKID"));
        // A name that is only a space would be empty once stripped, so the old name stays.
        Type(fk, 0, 0, " ");
        Assert.Equal("FREHZ2", fk.Rows[0].Cells[0].Value);
        f.Dispose();
    }

    [Fact]
    public void AnFkTypeTheListDoesNotOfferIsBlanked()
    {
        H.WorkDir();
        // xyz is not among the FK type choices.
        Edit("DalviVik.xml", "<FK>FRE_HZ|pri|FREKANS</FK>", "<FK>FRE_HZ|xyz|FREKANS</FK>");
        var f = Lic();
        var fk = G(f, "dgv_FK");
        // Mono's grid raises no DataError for a combo value outside its list; the handler runs as the grid would call it.
        H.Call(f, "dgv_FK_DataError", fk, new DataGridViewDataErrorEventArgs(new FormatException(), 3, 0, DataGridViewDataErrorContexts.Formatting));
        // The handler blanks the invalid type so the row can still be shown.
        Assert.Equal("", fk.Rows[0].Cells["Tur"].Value);
        f.Dispose();
    }

    [Fact]
    public void EMailRowsAreAddedMovedAndDeleted()
    {
        H.WorkDir();
        var f = Lic();
        var ep = G(f, "dgv_EPosta");
        Click(f, "bt_EPostaEkle_Click");
        // A new e-mail row has a placeholder address and no target.
        Assert.Equal("yenieposta@adres.com.tr|", Row(ep, 1));
        ep.CurrentCell = ep.Rows[1].Cells[0];
        // The up and down buttons act on the e-mail grid's current row.
        Click(f, "bt_VeriYukari_Click");
        Assert.Equal("yenieposta@adres.com.tr", ep.Rows[0].Cells[0].Value);
        ep.CurrentCell = ep.Rows[0].Cells[0];
        Click(f, "bt_VeriAsagi_Click");
        Assert.Equal("yenieposta@adres.com.tr", ep.Rows[1].Cells[0].Value);
        ep.CurrentCell = ep.Rows[1].Cells[0];
        H.Answer(DialogResult.Yes, DialogResult.Yes);
        Click(f, "bt_EPostaSil_Click");
        Assert.Equal("support@vendor.example|", Row(ep, 0));
        // With one row left, deleting shows only an OK notice and the row stays.
        H.Answer(DialogResult.OK);
        Click(f, "bt_EPostaSil_Click");
        Assert.Equal(1, ep.RowCount);
        f.Dispose();
    }

    [Fact]
    public void AnInvalidAddressTurnsRed()
    {
        H.WorkDir();
        var f = Lic();
        var ep = G(f, "dgv_EPosta");
        // An address without a dot after the @ is marked red in the grid.
        Type(ep, 0, 0, "destek@vendor");
        Assert.Equal(System.Drawing.Color.Red, ep.Rows[0].Cells[0].Style.BackColor);
        Type(ep, 0, 0, "destek@santral.com.tr");
        Assert.Equal(System.Drawing.Color.White, ep.Rows[0].Cells[0].Style.BackColor);
        foreach (var t in new[] { "tb_IKYoneticiAdresi1", "tb_IKYoneticiAdresi2", "tb_SMTPEPostaAdresi" })
        {
            var box = C<TextBox>(f, t);
            box.Text = "yonetici@@santral.example";
            // Each of these boxes checks its text on change, turning red on an invalid address and
            // AliceBlue on a valid one.
            Assert.Equal(System.Drawing.Color.Red, box.BackColor);
            box.Text = "yonetici@santral.com.tr";
            Assert.Equal(System.Drawing.Color.AliceBlue, box.BackColor);
        }
        f.Dispose();
    }

    [Fact]
    public void FileListRowsAreAddedAndDeleted()
    {
        H.WorkDir();
        var f = Lic();
        var dl = G(f, "dgv_DosyaListesi");
        Click(f, "bt_DLEkle_Click");
        // A new file row has a placeholder name, empty type and block, the list AAAA;AAAB and
        // false.
        Assert.Equal("Yeni_Dosya_Adı|||AAAA;AAAB|false", Row(dl, 1));
        dl.CurrentCell = dl.Rows[0].Cells[0];
        H.Answer(DialogResult.Yes, DialogResult.Yes);
        Click(f, "bt_DLSil_Click");
        Assert.Equal("Yeni_Dosya_Adı", dl.Rows.Cast<DataGridViewRow>().Single().Cells[0].Value);
        // The header unit choices list unit names followed by file-row names, so the deleted row's
        // name is gone.
        Assert.Equal(new object[] { "Unit A", "Yeni_Dosya_Adı" }, C<ComboBox>(f, "cb_BaslikUc").Items.Cast<object>());
        H.Answer(DialogResult.OK);
        // Deleting the last file row only shows an OK notice.
        Click(f, "bt_DLSil_Click");
        Assert.Equal(1, dl.RowCount);
        f.Dispose();
    }

    [Fact]
    public void ChoosingAFileRowShowsItsListAndEditsAreWrittenBack()
    {
        H.WorkDir();
        var f = Lic();
        Click(f, "bt_DLEkle_Click");
        var dl = G(f, "dgv_DosyaListesi");
        dl.CurrentCell = dl.Rows[0].Cells[0];
        var satir = C<RichTextBox>(f, "rtb_VeriSatiri");
        var hane = C<RichTextBox>(f, "rtb_OndalikHaneDuzeni");
        // The stored list is split at '|' into the item box and the decimals box. Three items get
        // three decimals: "3;3;3".
        Assert.Equal(new[] { "AAAA;AAAB;AAAC+AAAD", "3;3;3" }, new[] { satir.Text, hane.Text });
        satir.Text = "AAAA;AAAB";
        hane.Text = "2";
        // Each change to either box is written back at once as list|decimals.
        Assert.Equal("AAAA;AAAB|2", dl.Rows[0].Cells["VeriListesi"].Value);
        // Two items with one decimal count do not match, so a warning starting DİKKAT is shown.
        Assert.StartsWith("DİKKAT", C<RichTextBox>(f, "rtb_ButunlestirmeMesaj").Text);
        hane.Text = "2;4";
        Assert.Equal("AAAA;AAAB|2;4", dl.Rows[0].Cells["VeriListesi"].Value);
        // "2;4" gives one count per item, so the warning is cleared.
        Assert.Equal("", C<RichTextBox>(f, "rtb_ButunlestirmeMesaj").Text);
        dl.CurrentCell = dl.Rows[1].Cells[0];
        // Selecting row 1 shows that row's own list, while row 0 keeps the edit it received.
        Assert.Equal(new[] { "AAAA;AAAB", "3;3" }, new[] { satir.Text, hane.Text });
        Assert.Equal("AAAA;AAAB|2;4", dl.Rows[0].Cells["VeriListesi"].Value);
        f.Dispose();
    }

    [Fact]
    public void RenamingAFileRowMovesItsHeader()
    {
        H.WorkDir();
        var f = Lic();
        Directory.CreateDirectory("data/HEADERS");
        File.WriteAllText("data/HEADERS/head_ORNEK.txt", "BASLIK");
        // Renaming the file row renames its header file from head_ORNEK to head_YENI, keeping the
        // contents.
        Type(G(f, "dgv_DosyaListesi"), 0, 0, "YENI");
        Assert.Equal("BASLIK", File.ReadAllText("data/HEADERS/head_YENI.txt"));
        Assert.False(File.Exists("data/HEADERS/head_ORNEK.txt"));
        Assert.Contains("YENI", C<ComboBox>(f, "cb_BaslikUc").Items.Cast<string>());
        f.Dispose();
    }

    // The check button on a file row of the primary type in block unita.
    static string Check(string formula)
    {
        H.WorkDir();
        // The shipped file row is rewritten as type pri, block unita, list AAAA and 3 decimals, so
        // the check runs on a primary row.
        Edit("DalviVik.xml", "ORNEK|rea|AAAA;AAAB;AAAC+AAAD|false", "ORNEK|pri|unita|AAAA|3|false");
        var f = Lic();
        G(f, "dgv_DosyaListesi").CurrentCell = G(f, "dgv_DosyaListesi").Rows[0].Cells[0];
        C<RichTextBox>(f, "rtb_VeriSatiri").Text = formula;
        Click(f, "button1_Click_1");
        // Both the message and the list written back are returned, joined by '#'.
        string r = C<RichTextBox>(f, "rtb_ButunlestirmeMesaj").Text + "#" + G(f, "dgv_DosyaListesi").Rows[0].Cells["VeriListesi"].Value;
        f.Dispose();
        return r;
    }

    [Fact]
    public void TheFormulaCheckPassesAGoodList()
    {
        // A doubled '+' is collapsed and the trailing ';' is dropped. Each of the two items gets
        // the row's 3 decimals: "3;3".
        Assert.Equal("HATA MEJASI:   Hata Bulunamadı... Veri Listesi Düzgün...#(AAAA+AAAB)*2;AAAC|3;3", Check("(AAAA++AAAB)*2;AAAC;"));
    }

    [Fact]
    public void TheFormulaCheckFindsAnUnbalancedParenthesis()
    {
        // The unmatched '(' is reported by its character position, 1.
        Assert.StartsWith("HATA MEJASI:   1 Nolu Karakterde Bulunan Parantez Örtüşmüyor", Check("(AAAA+AAAB;AAAC"));
    }

    [Fact]
    public void TheFormulaCheckDropsAnItemOfAnotherType()
    {
        // AACA is of type rea and not pri, so it is removed. Only AAAA is left, with its 3
        // decimals.
        Assert.Equal("HATA MEJASI:   AACA rea veri türü olduğundan kaldırıldı;   #AAAA|3", Check("AAAA;AACA"));
    }

    // The header page with unit index u of cb_BaslikUc and data type index t chosen.
    static MainForm Headers(int u, int t)
    {
        H.WorkDir();
        var f = Lic();
        // Tab index 5 is the header page. A negative t leaves the data type combo as it is.
        C<TabControl>(f, "tab_FC").SelectedIndex = 5;
        C<ComboBox>(f, "cb_BaslikUc").SelectedIndex = u;
        if (t >= 0) C<ComboBox>(f, "cb_BaslikVeriTuru").SelectedIndex = t;
        return f;
    }

    [Fact]
    public void AUnitsHeaderIsSavedUnderHeadersAndLoadedWhenChosen()
    {
        var f = Headers(0, 0);
        var rtb = C<RichTextBox>(f, "rtb_Baslik");
        var lamp = C<Button>(f, "bt_BaslikExists");
        // The button is red while the chosen header has no file.
        Assert.Equal(System.Drawing.Color.Red, lamp.BackColor);
        Assert.True(C<Button>(f, "bt_BaslikSakla").Enabled);
        rtb.Text = "TARIH;FREKANS";
        Assert.True(C<Label>(f, "lb_BaslikSakla").Visible);
        Click(f, "bt_BaslikSakla_Click");
        // A unit's header is named after the type's short name and the unit number:
        // head_pri_1.txt.
        Assert.Equal("TARIH;FREKANS", File.ReadAllText("data/HEADERS/head_pri_1.txt").TrimEnd());
        Assert.Equal(System.Drawing.Color.LimeGreen, lamp.BackColor);
        // Saving turns the button green and hides the unsaved-changes label that typing had shown.
        Assert.False(C<Label>(f, "lb_BaslikSakla").Visible);
        C<ComboBox>(f, "cb_BaslikVeriTuru").SelectedIndex = 1;
        // Choosing sek, which has no header file, empties the box and turns the button red again.
        Assert.Equal(new[] { "", "Red" }, new[] { rtb.Text, lamp.BackColor.Name });
        C<ComboBox>(f, "cb_BaslikVeriTuru").SelectedIndex = 0;
        Assert.Equal("TARIH;FREKANS", rtb.Text.TrimEnd());
        f.Dispose();
    }

    [Fact]
    public void AFileEntrysHeaderIsNamedAfterTheFile()
    {
        // Unit index 1 is the file row ORNEK. Its header is named after the file, so the type
        // combo is disabled.
        var f = Headers(1, -1);
        Assert.False(C<ComboBox>(f, "cb_BaslikVeriTuru").Enabled);
        C<RichTextBox>(f, "rtb_Baslik").Text = "DOSYA";
        Click(f, "bt_BaslikSakla_Click");
        Assert.Equal("DOSYA", File.ReadAllText("data/HEADERS/head_ORNEK.txt").TrimEnd());
        f.Dispose();
    }

    [Fact]
    public void TheTemplateButtonLoadsSablonFromHeadersElseFromTheWorkingFolder()
    {
        var f = Headers(0, 0);
        Directory.CreateDirectory("data/HEADERS");
        File.WriteAllText("data/HEADERS/sablon_pri.txt", "SABLON PRI");
        File.WriteAllText("sablon_sek.txt", "SABLON SEK");
        // The pri template exists under data/HEADERS and is loaded from there.
        Click(f, "bt_BaslikSablonYukle_Click");
        Assert.Equal("SABLON PRI", C<RichTextBox>(f, "rtb_Baslik").Text.TrimEnd());
        C<ComboBox>(f, "cb_BaslikVeriTuru").SelectedIndex = 1;
        // The sek template exists only in the working folder, which is where the button looks
        // next.
        Click(f, "bt_BaslikSablonYukle_Click");
        Assert.Equal("SABLON SEK", C<RichTextBox>(f, "rtb_Baslik").Text.TrimEnd());
        f.Dispose();
    }

    [Fact]
    public void TheHeaderBoxMenuCutsCopiesAndPastes()
    {
        var f = Headers(0, 0);
        var rtb = C<RichTextBox>(f, "rtb_Baslik");
        var menu = rtb.ContextMenu.MenuItems;
        Assert.Equal(new[] { "Kes", "Kopyala", "Yapıştır" }, menu.Cast<MenuItem>().Select(m => m.Text));
        rtb.Text = "TARIH;FREKANS";
        rtb.Select(0, 6);
        // Kes removes the six selected characters "TARIH;" and puts them on the clipboard.
        menu[0].PerformClick();
        Assert.Equal("FREKANS", rtb.Text);
        Assert.Equal("TARIH;", Clipboard.GetText());
        rtb.Select(0, 3);
        menu[1].PerformClick();
        Assert.Equal("FRE", Clipboard.GetText());
        // Pasting takes RTF data from the clipboard and inserts only its text, "MW;", at the
        // caret.
        Clipboard.SetData(DataFormats.Rtf, @"{\rtf1\ansi MW;}");
        rtb.Select(0, 0);
        menu[2].PerformClick();
        Assert.Equal("MW;FREKANS", rtb.Text);
        f.Dispose();
    }

    [Fact]
    public void ClearingADayDeletesItsFolderAndResetsTheStatus()
    {
        H.WorkDir();
        var f = Lic();
        // Frequency integration is turned off, so the date change touches only the day's folders.
        C<CheckBox>(f, "cb_FrekansEntegrasyon").Checked = false;
        C<DateTimePicker>(f, "dateTimePicker1").Value = new DateTime(2026, 3, 11);
        // The file name shows the day before the picker's date: 11 March gives 10_03_2026.
        Assert.Equal("10_03_2026", C<TextBox>(f, "tb_FileName").Text);
        string day = "data/2026/03_Mart/10", status = "data/2026/03_Mart/STATUS/s_2026_03_10.xml";
        File.WriteAllText(day + "/unita/cikti.txt", "x");
        H.Get<string[]>(f, "STATUSINFO")[0] = "5";
        // Writes status 5 to the day's STATUS file so the reset to 0 can be seen there.
        f.WriteStatusInfo("2026", "03", "10");
        // A No keeps the folder and its output file.
        H.Answer(DialogResult.No);
        Click(f, "bt_Temizle_Click");
        Assert.True(File.Exists(day + "/unita/cikti.txt"));
        // Yes confirms and OK closes the notice. The day's folder is deleted and the status is set
        // to 0 both in memory and in the file.
        H.Answer(DialogResult.Yes, DialogResult.OK);
        Click(f, "bt_Temizle_Click");
        Assert.False(Directory.Exists(day));
        Assert.Equal("0", H.Get<string[]>(f, "STATUSINFO")[0]);
        Assert.Equal("0", Tag(Xml(status), "UC"));
        f.Dispose();
    }

    [Fact]
    public void TheTrayButtonHidesTheWindowAndADoubleClickRestoresIt()
    {
        H.WorkDir();
        var f = Lic();
        // button4 hides the form to the tray and shows the tray icon.
        Click(f, "button4_Click");
        // Mono reads a hidden window's state as Normal, so only the hiding is checked here.
        Assert.Equal(new object[] { false, true, false }, new object[] { f.Visible, C<NotifyIcon>(f, "notifyIcon1").Visible, f.ShowInTaskbar });
        // A double click on the tray icon shows the form in the taskbar again as a normal window.
        H.Call(f, "notifyIcon1_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
        Assert.Equal(new object[] { true, false, true, FormWindowState.Normal }, new object[] { f.Visible, C<NotifyIcon>(f, "notifyIcon1").Visible, f.ShowInTaskbar, f.WindowState });
        f.Dispose();
    }

    [Fact]
    public void InfoShowsTheVersionAndTheDoubleClicksToggleTheDeveloperText()
    {
        H.WorkDir();
        var f = Lic();
        Click(f, "bt_Info_Click");
        // The message box ends with the version text.
        Assert.EndsWith("Sürüm 6.1a", C<TextBox>(f, "tb_Message").Text);
        C<TabControl>(f, "tab_FC").SelectedIndex = 10;
        var dev = C<TextBox>(f, "tb_Gelistiren");
        // Each of the three double-click handlers toggles the developer text: shown, hidden, then
        // shown again.
        Click(f, "panel10_DoubleClick");
        Assert.True(dev.Visible);
        Click(f, "lb_HHS_DoubleClick");
        Assert.False(dev.Visible);
        Click(f, "lb_Surum_DoubleClick");
        Assert.True(dev.Visible);
        f.Dispose();
    }

    [Fact]
    public void TheSmtpPresetButtonFillsTheChosenProvider()
    {
        H.WorkDir();
        var f = Lic();
        // A user name without an @ shows how each preset treats the user name.
        C<TextBox>(f, "tb_SMTPKullanici").Text = "santral";
        string Preset(string rb)
        {
            C<RadioButton>(f, rb).Checked = true;
            Click(f, "button2_Click_1");
            return C<TextBox>(f, "tb_SMTPSunucu").Text + " " + C<TextBox>(f, "tb_SMTPPort").Text + " " + C<CheckBox>(f, "cb_SMTPSSLKullan").Checked + " " + C<TextBox>(f, "tb_SMTPKullanici").Text;
        }
        // The yahoo preset keeps SSL off and leaves the user name unchanged.
        Assert.Equal("smtp.mail.yahoo.com 587 False santral", Preset("rb_yahoo"));
        // The hotmail preset turns SSL on and appends @hotmail.com to the user name.
        Assert.Equal("smtp.live.com 587 True santral@hotmail.com", Preset("rb_hotmail"));
        C<CheckBox>(f, "cb_SMTPSSLKullan").Checked = false;
        // SSL was cleared by hand, but the gmail preset turns it on again. The user name, which
        // already contains an @, is kept.
        Assert.Equal("smtp.gmail.com 587 True santral@hotmail.com", Preset("rb_gmail"));
        f.Dispose();
    }

    [Fact]
    public void TheEncodingChoiceSetsTheFilesEncoding()
    {
        H.WorkDir();
        var f = Lic();
        C<ComboBox>(f, "cb_IOEncoding").SelectedItem = "BigEndianUnicode";
        // Choosing an encoding sets IOEnc at once, without waiting for a save.
        Assert.Equal(Encoding.BigEndianUnicode, H.Get<Encoding>(f, "IOEnc"));
        Click(f, "bt_sakla_Click");
        f.Dispose();
        // BigEndianUnicode writes the byte order mark FE FF first.
        Assert.Equal(new byte[] { 0xFE, 0xFF }, File.ReadAllBytes("DalviVik.xml").Take(2));
        var g = Lic();
        // A fresh form picks the encoding from the saved file and shows it in the combo.
        Assert.Equal("BigEndianUnicode", C<ComboBox>(g, "cb_IOEncoding").SelectedItem);
        Assert.Equal(Encoding.BigEndianUnicode, H.Get<Encoding>(g, "IOEnc"));
        g.Dispose();
    }

    [Fact]
    public void TheVendorComesFromTheSettingsElseFromVendorInfoElseTheDefault()
    {
        H.WorkDir();
        var f = Lic();
        // Without vendor.info or a VendorInfo element, the default vendor is used and the web
        // button is disabled.
        Assert.Equal(new object[] { "destek@vendor.example", false }, new object[] { C<TextBox>(f, "tb_VendorEMAIL").Text, C<Button>(f, "bt_GotoHTTP").Enabled });
        f.Dispose();
        // A vendor.info file selects another vendor's address, web page and icon bounds, and
        // enables the button.
        File.WriteAllText("vendor.info", "belsalix\n");
        f = Lic();
        Assert.Equal("support@partner.example www.partner.example {X=603,Y=169,Width=203,Height=35} True", Vendor(f));
        f.Dispose();
        File.Delete("vendor.info");
        // A VendorInfo element in the settings selects the vendor even with no vendor.info file.
        Edit("DalviVik.xml", "</General>", "<VendorInfo>Kurum</VendorInfo></General>");
        f = Lic();
        Assert.Equal("support@vendor.example www.vendor.example {X=630,Y=166,Width=150,Height=84} True", Vendor(f));
        // The stored VendorInfo is lower-cased: Kurum becomes kurum.
        Assert.Equal("kurum", H.Get<string>(f, "VendorInfo"));
        f.Dispose();
    }

    static string Vendor(MainForm f) => C<TextBox>(f, "tb_VendorEMAIL").Text + " " + C<TextBox>(f, "tb_VendorHTTP").Text + " " + C<PictureBox>(f, "pb_VendorIcon").Bounds + " " + C<Button>(f, "bt_GotoHTTP").Enabled;

    [Fact]
    public void TheNetworkBoxesTakeTheFallbackWhenWmiFails()
    {
        H.WorkDir();
        var f = Lic();
        // The network settings query throws here, and the boxes keep their fallback values.
        Assert.ThrowsAny<Exception>(() => f.RETURNIPSETTINGS());
        Assert.Equal("127.0.0.1 255.255.255.0 0.0.0.0", C<TextBox>(f, "tb_IP").Text + " " + C<TextBox>(f, "tb_AgMaskesi").Text + " " + C<TextBox>(f, "tb_VarsayilanAgGecidi").Text);
        f.Dispose();
    }

    [Fact]
    public void CloseEndsTheProgramsMessageLoop()
    {
        H.WorkDir();
        var f = Lic();
        // This is a Windows Forms timer, so Tick runs on the message loop's own thread after
        // Application.Run starts. It is stopped first so the close runs only once.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) => { t.Stop(); Click(f, "bt_kapat_Click"); };
        t.Start();
        // Run returns only after the close ends the message loop, and the form is disposed by
        // then.
        Application.Run(f);
        Assert.True(f.IsDisposed);
    }
}
