/*
 * Checks the form after a trial start: the trial flag is false, program settings are locked, and a
 * single unit with its items is loaded, even when the settings list two units.
 */
using System.IO;
using System.Windows.Forms;
using DalviVik;
using Xunit;

// The start job: the form loads the shipped settings as a trial user.
public class StartTests
{
    [Fact]
    public void TrialStartLoadsTheShippedUnitAndItsItems()
    {
        H.WorkDir();
        var f = H.Start();
        Assert.False(H.Get<bool>(f, "NOTDEMOUSER"));
        Assert.Equal("Deneme Kullanıcısı", H.Get<TextBox>(f, "tb_YetkiliKurulus").Text);
        Assert.False(H.Get<GroupBox>(f, "gb_ProgramAyarlari").Enabled);
        Assert.Equal(new[] { "DalviVik", "DalviVik", "DalviVik" }, new[] { f.Text, H.Get<NotifyIcon>(f, "notifyIcon1").Text, H.Get<Label>(f, "lb_HHS").Text });
        var uc = H.Get<DataGridView>(f, "dgv_Uc");
        Assert.Equal(1, uc.RowCount);
        Assert.Equal("unita", uc.Rows[0].Cells["UcKisaAdi"].Value);
        Assert.Single(H.Get<ListBox>(f, "lb_Veri").Items);
        var veri = H.Get<string[,,]>(f, "VeriDeposu");
        Assert.Equal("FRE_HZ", veri[0, 0, 0]);
        Assert.Equal("BRM_AKT_CIK_GUCU_BRUTMW", veri[0, 2, 0]);
        Assert.Equal(3, H.Get<int[]>(f, "GelenVeriSayisi")[0]);
        f.Dispose();
    }

    [Fact]
    public void TrialStartKeepsOneUnitOfTwo()
    {
        string dir = H.WorkDir();
        foreach (var name in new[] { "DalviVik.xml", "MAESTROlogger.xml" })
        {
            string s = File.ReadAllText(name);
            // a is where the first unit element opens, with an ID attribute only in DalviVik.xml,
            // and b is just past its "</Uc>", which is 5 characters long.
            int a = s.IndexOf(name == "DalviVik.xml" ? "<Uc ID" : "<Uc>"), b = s.IndexOf("</Uc>") + 5;
            // Here everything from the first Veri element to the end of the list is repeated once,
            // which doubles the item list.
            if (name == "MAESTROlogger.xml") s = s.Replace("</VeriListesi>", s.Substring(s.IndexOf("<Veri>"), s.IndexOf("</VeriListesi>") - s.IndexOf("<Veri>")) + "</VeriListesi>");
            // The copied unit goes right after the original, renamed to Unit B and unitb, with
            // ">1<" turned into ">2<".
            File.WriteAllText(name, s.Insert(b, s.Substring(a, b - a).Replace("Unit A", "Unit B").Replace("unita", "unitb").Replace(">1<", ">2<")));
        }
        var f = H.Start();
        // Two units in the files still give only one grid row.
        Assert.Equal(1, H.Get<DataGridView>(f, "dgv_Uc").RowCount);
        f.Dispose();
    }
}
