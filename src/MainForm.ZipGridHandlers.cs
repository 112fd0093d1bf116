/*
 * Zips one file and unzips an archive into a folder, runs the timed and one-shot processing
 * cycles, and keeps several grids in step with each other and with the VeriDeposu store. Each
 * RowEnter handler records the row the user entered in a shared index field (SELECTEDIND,
 * SELECTEDDATAIND, SELECTEDDATAIND2, SELECTEDDATAIND3), and the button handlers act on that row
 * later, so a row must have been entered before a button is used. Edits in dgv_Veri are written
 * back to VeriDeposu at the slice SELECTEDIND. Changes to dgv_FK and dgv_VeriTuru rebuild the
 * combo box item lists of the dependent grids. Some of those lists hold every non-empty
 * combination of names, built by counting in binary.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using System.Resources;
using System.Security.Cryptography;
using FirebirdSql.Data.FirebirdClient;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;

namespace DalviVik
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Writes filnam + "." + filext into filnam + ".zip" as a single entry at level 9, named by
        /// the file name alone without its folder. For example, filnam "C:\d\rapor" and filext
        /// "txt" read C:\d\rapor.txt and produce C:\d\rapor.zip holding "rapor.txt". Any exception
        /// gives false rather than propagating.
        /// </summary>
        public bool DosyayiZiple(string filnam, string filext)
        {
            string filna = filnam + "." + filext;
            try
            {
                // File.Create overwrites a zip that already exists with the same base name.
                using (ZipOutputStream zipOutput = new ZipOutputStream(File.Create(filnam + ".zip")))
                {
                    zipOutput.SetLevel(9);
                    byte[] buffer = new byte[4096];
                    ZipEntry entry = new ZipEntry(Path.GetFileName(filna));
                    entry.DateTime = DateTime.Now;
                    zipOutput.PutNextEntry(entry);
                    using (FileStream fs = File.OpenRead(filna))
                    {
                        int sourceBytes;
                        // The final pass reads 0 bytes and writes 0 bytes, which adds nothing
                        // before the loop ends.
                        do
                        {
                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                            zipOutput.Write(buffer, 0, sourceBytes);
                        } while (sourceBytes > 0);
                    }
                    // Finish completes the archive's closing records before the stream is closed.
                    zipOutput.Finish();
                    zipOutput.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Extracts every entry to filepath + entry name, joined by plain string concatenation, so
        /// filepath needs its trailing separator. The archive is deleted only after all entries are
        /// processed. Any exception returns false and leaves the archive on disk.
        /// </summary>
        public bool DosyayiUnZiple(string filnam, string filepath)
        {
            try
            {
                ZipInputStream inputStream = new ZipInputStream(File.OpenRead(filnam));
                ZipEntry theEntry;
                while ((theEntry = inputStream.GetNextEntry()) != null)
                {
                    String fileName = theEntry.Name;
                    // Entries with an empty name are skipped rather than written.
                    if (fileName != String.Empty)
                    {
                        // Entries whose resolved path falls outside filepath are skipped silently,
                        // and extraction continues with the next entry.
                        if (!IsInsideTarget(filepath, fileName)) { continue; }
                        // File.Create overwrites an existing file of the same name. If the entry
                        // names a subfolder that does not exist yet, it throws, and the whole call
                        // returns false.
                        FileStream streamWriter = File.Create(filepath + fileName);
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            // Read returns 0 at the end of the current entry, which ends this
                            // entry's copy loop.
                            size = inputStream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }
                }
                inputStream.Close();
                // Reached only when every entry was read without an exception.
                File.Delete(filnam);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Resolves both paths with GetFullPath, which folds ".." segments, then requires the
        /// target to start with the base (ignoring case) and to be longer than it. Example:
        /// filepath "C:\out\" and fileName "..\x.txt" resolve to "C:\x.txt", which does not start
        /// with "C:\out\", so the result is false. An empty filepath resolves against the current
        /// directory plus a separator, because the target is then relative to it.
        /// </summary>
        private static bool IsInsideTarget(string filepath, string fileName)
        {
            string baseFull = string.IsNullOrEmpty(filepath) ? Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar : Path.GetFullPath(filepath);
            string targetFull = Path.GetFullPath(filepath + fileName);
            // The length test rejects a name that resolves to the base folder itself.
            return targetFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) && targetFull.Length > baseFull.Length;
        }
        /// <summary>
        /// The whole tick is skipped while ISLEMBASLADI is true. Otherwise the timer is stopped so
        /// that ticks cannot pile up during the work, and it is restarted with a freshly read
        /// interval after ProcessStart.
        /// </summary>
        private void timer4_Tick(object sender, EventArgs e)
        {
            if (!ISLEMBASLADI)
            {
                timer4.Stop();
                // Empty busy-wait on the UI thread. It continues only once FREKANSREADACTIVE reads
                // false.
                while (FREKANSREADACTIVE) { }
                // With cb_IKTatilModu unchecked, a forced read runs whenever either success flag
                // is false. With it checked, the forced read runs only on weekdays. On Saturday or
                // Sunday no forced read happens, but ProcessStart still runs.
                if (!cb_IKTatilModu.Checked)
                {
                    if (!FREKANSBASARI || !FREKANSBASARI2) { FrekansForcedRead(dtActive); }
                    while (FREKANSREADACTIVE) { }
                }
                else if (cb_IKTatilModu.Checked && ((DateTime.Now.DayOfWeek != DayOfWeek.Saturday) && (DateTime.Now.DayOfWeek != DayOfWeek.Sunday)))
                {
                    if (!FREKANSBASARI || !FREKANSBASARI2) { FrekansForcedRead(dtActive); }
                    while (FREKANSREADACTIVE) { }
                }
                // ProcessStart runs once a tick, whether or not it succeeds.
                ProcessStart(true);
                // The text boxes hold minutes. For example, "5" gives 5 * 60 * 1000 = 300000 ms.
                // Non-numeric text makes Convert.ToInt32 throw before Start is reached, and a
                // value below 1 is rejected by the Interval setter, so in both cases the timer
                // stays stopped.
                if (YOGUNTIMERINIT) { timer4.Interval = (Convert.ToInt32(tb_IKYogunIslemAraligi.Text) * 60 * 1000); } else { timer4.Interval = (Convert.ToInt32(tb_IKNormalIslemAraligi.Text) * 60 * 1000); }
                timer4.Start();
                // The shown time is chosen by YOGUNISLEMACTIVE and NORMALISLEMACTIVE, which are
                // separate flags from YOGUNTIMERINIT, the flag that set the interval. Each part is
                // zero-padded, so 14:58:30 plus 5 minutes shows "15:03:30".
                if (YOGUNISLEMACTIVE)
                {
                    DateTime DTAdded = DateTime.Now.AddMinutes(Convert.ToInt32(tb_IKYogunIslemAraligi.Text));
                    string Houradd = string.Format("{0:00}", DTAdded.Hour);
                    string Minuteadd = string.Format("{0:00}", DTAdded.Minute);
                    string Secondadd = string.Format("{0:00}", DTAdded.Second);
                    tb_Message.Text = "Otomatik Mod Aktif... Bir Sonraki İşlem Saati: " + Houradd + ":" + Minuteadd + ":" + Secondadd;
                    tb_Message.Refresh();
                }
                else if (NORMALISLEMACTIVE)
                {
                    DateTime DTAdded = DateTime.Now.AddMinutes(Convert.ToInt32(tb_IKNormalIslemAraligi.Text));
                    string Houradd = string.Format("{0:00}", DTAdded.Hour);
                    string Minuteadd = string.Format("{0:00}", DTAdded.Minute);
                    string Secondadd = string.Format("{0:00}", DTAdded.Second);
                    tb_Message.Text = "Otomatik Mod Aktif... Bir Sonraki İşlem Saati: " + Houradd + ":" + Minuteadd + ":" + Secondadd;
                    tb_Message.Refresh();
                }
            }
        }
        /// <summary>
        /// One-shot: the timer stops on its first tick, and ProcessStart(false) runs only when
        /// cb_DogrudanIslem is checked.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            timer3.Stop();
            if (cb_DogrudanIslem.Checked)
            {
                ProcessStart(false);
            }
        }
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lb_Veri.Items.Count > 0)
            {
                // Assumes dgv_Uc rows are in the same order as lb_Veri items, since the list's
                // selected index is used as a grid row index.
                if (tab_FC.SelectedIndex == 0) { dgv_Uc.Rows[lb_Veri.SelectedIndex].Cells[0].Selected = true; }
                else if (lb_Veri.Items.Count == 0) { dgv_Veri.Rows.Clear(); }
                else if (SELECTEDIND >= 0) { DoSelection(SELECTEDIND); }
            }
            tab_FC.Refresh();
        }
        /// <summary>
        /// Read by DoSelection, the tab change handler and dgv_Veri_CellValueChanged as the
        /// VeriDeposu slice index.
        /// </summary>
        private void dgv_Uc_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            SELECTEDIND = e.RowIndex;
        }
        /// <summary>
        /// Fills dgv_Veri with the first GelenVeriSayisi[i] records of VeriDeposu slice i, then
        /// rebuilds the FKID combo items and syncs the list box. Grid columns 0 to 14 take fields
        /// 0, 5, 8, 9, 11, 12, 13, 14 and 16 to 22. Columns 8 to 14 therefore match fields 16 to
        /// 22, the same mapping dgv_Veri_CellValueChanged writes back.
        /// </summary>
        private void DoSelection(int eRowIndex)
        {
            int i = eRowIndex;
            int startingindex = 0;
            int theend = startingindex + GelenVeriSayisi[i];
            dgv_Veri.Rows.Clear();
            for (int j = startingindex; j < theend; j++)
            {
                bool IsOKFKVeri = CheckExistence(VeriDeposu[i, j, 16]);
                // A field-16 value that no dgv_FK FKVeri cell holds is blanked in VeriDeposu
                // itself, not only on screen. This keeps the FKID combo cell within its item list.
                if (!IsOKFKVeri) { VeriDeposu[i, j, 16] = ""; }
                string[] row = { VeriDeposu[i, j, 0], VeriDeposu[i, j, 5], VeriDeposu[i, j, 8], VeriDeposu[i, j, 9], VeriDeposu[i, j, 11], VeriDeposu[i, j, 12], VeriDeposu[i, j, 13], VeriDeposu[i, j, 14], VeriDeposu[i, j, 16], VeriDeposu[i, j, 17], VeriDeposu[i, j, 18], VeriDeposu[i, j, 19], VeriDeposu[i, j, 20], VeriDeposu[i, j, 21], VeriDeposu[i, j, 22] };
                dgv_Veri.Rows.Add(row);
            }
            // The item list is a blank entry followed by every FKVeri value in grid order.
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_Veri.Columns["FKID"];
            CB.Items.Clear();
            CB.Items.Add("");
            for (int k = 0; k < (dgv_FK.RowCount); k++)
            {
                CB.Items.Add(dgv_FK.Rows[k].Cells["FKVeri"].Value.ToString());
            }
            dgv_Veri.ScrollBars = ScrollBars.Both;
            // If this changes the list box selection, lb_Veri_SelectedIndexChanged runs and fills
            // the grid again for the same index.
            lb_Veri.SelectedIndex = i;
        }
        /// <summary>
        /// Linear scan with exact, case-sensitive string equality over every FKVeri cell. An empty
        /// VAR_in matches only if some FKVeri cell is empty.
        /// </summary>
        private bool CheckExistence(string VAR_in)
        {
            for (int i = 0; i < (dgv_FK.RowCount); i++)
            {
                if ((dgv_FK.Rows[i].Cells["FKVeri"].Value.ToString() == VAR_in)) { return true; }
            }
            return false;
        }
        private void cb_Logger1_CheckedChanged(object sender, EventArgs e)
        {
        }
        private void cb_Logger2_CheckedChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Appends a placeholder address with an empty second cell and selects the new last row's
        /// first cell.
        /// </summary>
        private void bt_EPostaEkle_Click(object sender, EventArgs e)
        {
            string[] row = { "yenieposta@adres.com.tr", "" };
            dgv_EPosta.Rows.Add(row);
            dgv_EPosta.Refresh();
            dgv_EPosta.Rows[dgv_EPosta.RowCount - 1].Cells[0].Selected = true;
        }
        private void bt_EPostaSil_Click(object sender, EventArgs e)
        {
            Int32 ind = SELECTEDDATAIND;
            // The last remaining row cannot be removed. Otherwise two Yes answers are required.
            if ((ind == 0) && (dgv_EPosta.Rows.Count == 1)) { MessageBox.Show("En Az 1 EPosta Satırı Bulunmalı. Silme İşlemi Gerçekleştirilemez!...", "DalviVik", MessageBoxButtons.OK, MessageBoxIcon.Information); }
            else
            {
                DialogResult dg1 = MessageBox.Show("Seçili Satırdaki EPosta Bilgileri Silinecektir. Bu İşlemde Geri Dönüş Yoktur. Silinen Veriler Kaybolacaktır!... Silme İşlemine Devam Etmek İstiyormusunuz?...", "DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (dg1 == DialogResult.Yes)
                {
                    DialogResult dg2 = MessageBox.Show("Lütfen Silme İşlemini Yeniden Onaylayınız...", "DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if ((dg2 == DialogResult.Yes))
                    {
                        // Selection moves to the previous row before removal. Deleting row 0
                        // leaves nothing explicitly selected.
                        dgv_EPosta.Rows[ind].Cells[0].Selected = false;
                        if (ind > 0) { dgv_EPosta.Rows[ind - 1].Cells[0].Selected = true; }
                        dgv_EPosta.Rows.RemoveAt(ind);
                    }
                }
            }
        }
        private void dgv_EPosta_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            SELECTEDDATAIND = e.RowIndex;
        }
        /// <summary>
        /// Swaps both cells of the selected row with the row above and moves the selection with it.
        /// Row 0 does nothing.
        /// </summary>
        private void bt_VeriYukari_Click(object sender, EventArgs e)
        {
            int ind = SELECTEDDATAIND;
            string tmp1, tmp2;
            if (ind != 0)
            {
                tmp1 = dgv_EPosta.Rows[ind - 1].Cells[0].Value.ToString();
                tmp2 = dgv_EPosta.Rows[ind - 1].Cells[1].Value.ToString();
                dgv_EPosta.Rows[ind - 1].Cells[0].Value = dgv_EPosta.Rows[ind].Cells[0].Value.ToString();
                dgv_EPosta.Rows[ind - 1].Cells[1].Value = dgv_EPosta.Rows[ind].Cells[1].Value.ToString();
                dgv_EPosta.Rows[ind].Cells[0].Value = tmp1;
                dgv_EPosta.Rows[ind].Cells[1].Value = tmp2;
                dgv_EPosta.Rows[ind].Cells[0].Selected = false;
                dgv_EPosta.Rows[ind - 1].Cells[0].Selected = true;
            }
        }
        private void bt_VeriAsagi_Click(object sender, EventArgs e)
        {
            int ind = SELECTEDDATAIND;
            string tmp1, tmp2;
            // Only rows above the last one can move down.
            if (ind < (dgv_EPosta.RowCount - 1))
            {
                tmp1 = dgv_EPosta.Rows[ind + 1].Cells[0].Value.ToString();
                tmp2 = dgv_EPosta.Rows[ind + 1].Cells[1].Value.ToString();
                dgv_EPosta.Rows[ind + 1].Cells[0].Value = dgv_EPosta.Rows[ind].Cells[0].Value.ToString();
                dgv_EPosta.Rows[ind + 1].Cells[1].Value = dgv_EPosta.Rows[ind].Cells[1].Value.ToString();
                dgv_EPosta.Rows[ind].Cells[0].Value = tmp1;
                dgv_EPosta.Rows[ind].Cells[1].Value = tmp2;
                dgv_EPosta.Rows[ind].Cells[0].Selected = false;
                dgv_EPosta.Rows[ind + 1].Cells[0].Selected = true;
            }
        }
        /// <summary>
        /// Read by the FK delete, up and down buttons.
        /// </summary>
        private void dgv_FK_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            SELECTEDDATAIND2 = e.RowIndex;
        }
        /// <summary>
        /// Appends a placeholder FK row, then renumbers column 1 as 1-based positions for every
        /// row. It then rebuilds the FKID combo from column 0 and runs the dependent refreshes.
        /// </summary>
        private void bt_FKEkle_Click(object sender, EventArgs e)
        {
            string[] row = { "Yeni_FK_Verisi", "1", "false", "", "" };
            dgv_FK.Rows.Add(row);
            dgv_FK.Refresh();
            dgv_FK.Rows[dgv_FK.RowCount - 1].Cells[0].Selected = true;
            for (int i = 0; i < dgv_FK.RowCount; i++)
            {
                dgv_FK.Rows[i].Cells[1].Value = (i + 1).ToString();
            }
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_Veri.Columns["FKID"];
            CB.Items.Clear();
            CB.Items.Add("");
            for (int k = 0; k < (dgv_FK.RowCount); k++)
            {
                CB.Items.Add(dgv_FK.Rows[k].Cells[0].Value.ToString());
            }
            DOBAGCHECK();
            ButunlestirmeDoldur();
        }
        /// <summary>
        /// FK references equal to the selected value are blanked in every slice of VeriDeposu
        /// once both confirmation dialogs are answered Yes.
        /// </summary>
        private void button5_Click_1(object sender, EventArgs e)
        {
            string fkveri;
            Int32 ind = SELECTEDDATAIND2;
            // The selected row's value is read before the guard, so it is available for blanking
            // the matching VeriDeposu references.
            fkveri = dgv_FK.Rows[ind].Cells[0].Value.ToString();
            if ((ind == 0) && (dgv_FK.Rows.Count == 1)) { MessageBox.Show("En Az 1 FK Veri Satırı Bulunmalı. Silme İşlemi Gerçekleştirilemez!...", "DalviVik", MessageBoxButtons.OK, MessageBoxIcon.Information); }
            else
            {
                DialogResult dg1 = MessageBox.Show("Seçili Satırdaki FK Veri Bilgileri Silinecektir. Bu İşlemde Geri Dönüş Yoktur. Silinen Veriler Kaybolacaktır!... Silme İşlemine Devam Etmek İstiyormusunuz?...", "DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (dg1 == DialogResult.Yes)
                {
                    DialogResult dg2 = MessageBox.Show("Lütfen Silme İşlemini Yeniden Onaylayınız...", "DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if ((dg2 == DialogResult.Yes))
                    {
                        // Scans numberofthreads slices, each up to its own GelenVeriSayisi count.
                        for (int icount = 0; icount < numberofthreads; icount++)
                        {
                            for (int jcount = 0; jcount < GelenVeriSayisi[icount]; jcount++)
                            {
                                if (VeriDeposu[icount, jcount, 16] == fkveri) { VeriDeposu[icount, jcount, 16] = ""; }
                            }
                        }
                        dgv_FK.Rows[ind].Cells[0].Selected = false;
                        if (ind > 0) { dgv_FK.Rows[ind - 1].Cells[0].Selected = true; }
                        dgv_FK.Rows.RemoveAt(ind);
                    }
                }
            }
            // The renumbering, combo rebuild and refreshes run even when the deletion was refused
            // or declined.
            for (int i = 0; i < dgv_FK.RowCount; i++)
            {
                dgv_FK.Rows[i].Cells[1].Value = (i + 1).ToString();
            }
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_Veri.Columns["FKID"];
            CB.Items.Clear();
            CB.Items.Add("");
            for (int k = 0; k < (dgv_FK.RowCount); k++)
            {
                CB.Items.Add(dgv_FK.Rows[k].Cells[0].Value.ToString());
            }
            DOBAGCHECK();
            ButunlestirmeDoldur();
        }
        /// <summary>
        /// Swaps the first five cells of the selected row with the row above. The number in column
        /// 1 travels with the swap, so renumbering afterwards restores the order. For example,
        /// A(1), B(2) becomes B(2), A(1), and then B(1), A(2).
        /// </summary>
        private void bt_FKYukari_Click(object sender, EventArgs e)
        {
            string[] row = new string[6];
            Int32 ind = SELECTEDDATAIND2;
            if (ind != 0)
            {
                for (int i = 0; i < 5; i++) { row[i] = dgv_FK.Rows[ind - 1].Cells[i].Value.ToString(); }
                for (int i = 0; i < 5; i++) { dgv_FK.Rows[ind - 1].Cells[i].Value = dgv_FK.Rows[ind].Cells[i].Value.ToString(); }
                for (int i = 0; i < 5; i++) { dgv_FK.Rows[ind].Cells[i].Value = row[i]; }
                dgv_FK.Rows[ind].Cells[0].Selected = false;
                dgv_FK.Rows[ind - 1].Cells[0].Selected = true;
            }
            for (int i = 0; i < dgv_FK.RowCount; i++)
            {
                dgv_FK.Rows[i].Cells[1].Value = (i + 1).ToString();
            }
            DOBAGCHECK();
            ButunlestirmeDoldur();
        }
        private void bt_FKAsagi_Click(object sender, EventArgs e)
        {
            string[] row = new string[6];
            Int32 ind = SELECTEDDATAIND2;
            // The last row cannot move down. The renumbering and refreshes below still run.
            if (ind < (dgv_FK.RowCount - 1))
            {
                for (int i = 0; i < 5; i++) { row[i] = dgv_FK.Rows[ind + 1].Cells[i].Value.ToString(); }
                for (int i = 0; i < 5; i++) { dgv_FK.Rows[ind + 1].Cells[i].Value = dgv_FK.Rows[ind].Cells[i].Value.ToString(); }
                for (int i = 0; i < 5; i++) { dgv_FK.Rows[ind].Cells[i].Value = row[i]; }
                dgv_FK.Rows[ind].Cells[0].Selected = false;
                dgv_FK.Rows[ind + 1].Cells[0].Selected = true;
            }
            for (int i = 0; i < dgv_FK.RowCount; i++)
            {
                dgv_FK.Rows[i].Cells[1].Value = (i + 1).ToString();
            }
            DOBAGCHECK();
            ButunlestirmeDoldur();
        }
        /// <summary>
        /// Runs DOBAGCHECK after every finished cell edit, whichever column was edited.
        /// </summary>
        private void dgv_Veri_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DOBAGCHECK();
        }
        private void dgv_Veri_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header row, which is ignored.
            if (e.RowIndex >= 0)
            {
                // Setting Value here raises this handler again. On that second pass the value is
                // "" rather than null, so it does not repeat.
                if (dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null) { dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = ""; }
                // Grid columns 8 to 14 write back to fields 16 to 22 of slice SELECTEDIND. For
                // example, column 10 writes field 18. Other columns are display-only.
                if (e.ColumnIndex == 8) { VeriDeposu[SELECTEDIND, e.RowIndex, 16] = dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(); }
                if (e.ColumnIndex == 9) { VeriDeposu[SELECTEDIND, e.RowIndex, 17] = dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(); }
                if (e.ColumnIndex == 10) { VeriDeposu[SELECTEDIND, e.RowIndex, 18] = dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(); }
                if (e.ColumnIndex == 11) { VeriDeposu[SELECTEDIND, e.RowIndex, 19] = dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(); }
                if (e.ColumnIndex == 12) { VeriDeposu[SELECTEDIND, e.RowIndex, 20] = dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(); }
                if (e.ColumnIndex == 13) { VeriDeposu[SELECTEDIND, e.RowIndex, 21] = dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(); }
                if (e.ColumnIndex == 14) { VeriDeposu[SELECTEDIND, e.RowIndex, 22] = dgv_Veri.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(); }
            }
        }
        /// <summary>
        /// Fills the server, port and SSL box from whichever provider radio button is checked. If
        /// none is checked, nothing changes.
        /// </summary>
        private void button2_Click_1(object sender, EventArgs e)
        {
            if (rb_yahoo.Checked)
            {
                tb_SMTPSunucu.Text = "smtp.mail.yahoo.com";
                tb_SMTPPort.Text = "587";
                cb_SMTPSSLKullan.Checked = false;
            }
            else if (rb_hotmail.Checked)
            {
                tb_SMTPSunucu.Text = "smtp.live.com";
                tb_SMTPPort.Text = "587";
                if (!tb_SMTPKullanici.Text.Contains("@")) { tb_SMTPKullanici.Text = tb_SMTPKullanici.Text + "@hotmail.com"; }
                cb_SMTPSSLKullan.Checked = true;
            }
            else if (rb_gmail.Checked)
            {
                tb_SMTPSunucu.Text = "smtp.gmail.com";
                tb_SMTPPort.Text = "587";
                cb_SMTPSSLKullan.Checked = true;
            }
        }
        /// <summary>
        /// Deletion is blocked when any dgv_FK "Tur" cell contains the short name as a substring. A
        /// short name that is part of a longer one also blocks.
        /// </summary>
        private void bt_VeriTuruSil_Click(object sender, EventArgs e)
        {
            Int32 ind = SELECTEDDATAIND3;
            string kisaad = dgv_VeriTuru.Rows[ind].Cells["Kis"].Value.ToString();
            for (int i = 0; i < (dgv_FK.RowCount); i++)
            {
                if (dgv_FK.Rows[i].Cells["Tur"].Value.ToString().Contains(kisaad)) { MessageBox.Show("Veri Türü Bağlı Bağlı Olduğu İçin Silinemez!...", "DalviVik", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            }
            // Even when the deletion is refused or declined, the three dependent combo lists are
            // rebuilt below.
            if ((ind == 0) && (dgv_VeriTuru.RowCount == 1)) { MessageBox.Show("En Az 1 FK Veri Satırı Bulunmalı. Silme İşlemi Gerçekleştirilemez!...", "DalviVik", MessageBoxButtons.OK, MessageBoxIcon.Information); }
            else
            {
                DialogResult dg1 = MessageBox.Show("Seçili Satırdaki FK Veri Bilgileri Silinecektir. Bu İşlemde Geri Dönüş Yoktur. Silinen Veriler Kaybolacaktır!... Silme İşlemine Devam Etmek İstiyormusunuz?...", "DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (dg1 == DialogResult.Yes)
                {
                    DialogResult dg2 = MessageBox.Show("Lütfen Silme İşlemini Yeniden Onaylayınız...", "DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if ((dg2 == DialogResult.Yes))
                    {
                        dgv_VeriTuru.Rows[ind].Cells[0].Selected = false;
                        if (ind > 0) { dgv_VeriTuru.Rows[ind - 1].Cells[0].Selected = true; }
                        dgv_VeriTuru.Rows.RemoveAt(ind);
                    }
                }
            }
            UpdatePKColumn();
            UpdateButunlestirmeColumn();
            UpdateBaslikTuruCB();
        }
        /// <summary>
        /// Collects remainders of repeated division by 2, lowest bit first.
        /// </summary>
        private string ToBinary(Int64 Decimal)
        {
            // Convert Decimal to Binary. String to present binary number. 
            Int64 BinaryHolder;
            char[] BinaryArray;
            string BinaryResult = "";

            // Zero or a negative value skips the loop and returns "".
            while (Decimal > 0)
            {
                BinaryHolder = (Decimal % 2);
                BinaryResult += BinaryHolder;
                Decimal = Decimal / 2;
            }
            // The algorithm generate binary array in reverse order, so we need to recovery it. 
            // Return result in inverted string.
            BinaryArray = BinaryResult.ToCharArray();
            // For 6 the remainders are 0, 1, 1, giving "011", and reversing yields "110".
            Array.Reverse(BinaryArray);
            BinaryResult = new string(BinaryArray);
            return BinaryResult;
        }
        private string BinToDecimal(string bin_in)
        {
            // Parses base-2 text as Int64 and returns it as decimal text, so "111" gives "7".
            return Convert.ToInt64(bin_in, 2).ToString();
        }
        /// <summary>
        /// Appends a placeholder data type row, then rebuilds the three combo lists that depend on
        /// the data types.
        /// </summary>
        private void bt_VeriTuruEkle_Click(object sender, EventArgs e)
        {
            string[] row = { "Yeni_FK_Verisi", "kıs", "saniye", "false", "" };
            dgv_VeriTuru.Rows.Add(row);
            dgv_VeriTuru.Refresh();
            dgv_VeriTuru.Rows[dgv_VeriTuru.RowCount - 1].Cells[0].Selected = true;
            UpdatePKColumn();
            UpdateButunlestirmeColumn();
            UpdateBaslikTuruCB();
        }
        /// <summary>
        /// Fills the "Tur" combo with every non-empty combination of data type short names, joined
        /// by ";". With n rows, n ones in binary equal 2^n - 1, so that many numbers are
        /// enumerated.
        /// </summary>
        private void UpdatePKColumn()
        {
            Int32 Total_FK = dgv_VeriTuru.RowCount;
            string Maxdec = "";
            for (int i = 0; i < Total_FK; i++) { Maxdec += "1"; }
            Maxdec = BinToDecimal(Maxdec);
            // Convert.ToInt16 caps this at 15 rows, since 2^15 - 1 = 32767 fits and 16 rows give
            // 65535, which throws OverflowException.
            int Maxdecint = Convert.ToInt16(Maxdec);
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_FK.Columns["Tur"];
            CB.Items.Clear();
            CB.Items.Add("");
            for (int i = 1; i < Maxdecint + 1; i++)
            {
                string mybin = ToBinary(i);
                int binlength = mybin.Length;
                string dellt = "";
                // Left-padding to n digits makes digit j stand for row j. For n = 3, i = 5 gives
                // "101", selecting rows 0 and 2.
                for (int jj = 0; jj < (dgv_VeriTuru.RowCount - binlength); jj++) { mybin = "0" + mybin; }
                for (int j = 0; j < Total_FK; j++)
                {
                    if (mybin.Substring(j, 1) == "1") { dellt += dgv_VeriTuru.Rows[j].Cells["Kis"].Value.ToString() + ";"; }
                }
                // Strips trailing characters in MyChar from the joined names.
                dellt = dellt.TrimEnd(MyChar);
                CB.Items.Add(dellt);
            }
        }
        /// <summary>
        /// The DLVeriTuru combo is a blank entry followed by each short name in row order.
        /// </summary>
        private void UpdateButunlestirmeColumn()
        {
            Int32 Total_BT = dgv_VeriTuru.RowCount;
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_DosyaListesi.Columns["DLVeriTuru"];
            CB.Items.Clear();
            CB.Items.Add("");
            for (int i = 0; i < Total_BT; i++)
            {
                CB.Items.Add(dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString());
            }
        }
        /// <summary>
        /// The DLBlokTuru combo is a blank entry followed by the first NumOfBloks entries of
        /// BlokDeposu.
        /// </summary>
        private void UpdateBlokColumn()
        {
            Int32 Total_BT = NumOfBloks;
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_DosyaListesi.Columns["DLBlokTuru"];
            CB.Items.Clear();
            CB.Items.Add("");
            for (int i = 0; i < Total_BT; i++)
            {
                CB.Items.Add(BlokDeposu[i]);
            }
        }
        /// <summary>
        /// Collects the UNIQUEID values of qualifying dgv_Uc rows, then fills the "HedefUc" combo
        /// with every non-empty combination of them, using the same binary counting as
        /// UpdatePKColumn.
        /// </summary>
        private void UpdateEPostaColumn()
        {
            bool ISOK = true;
            int activesum = 0;

            // Holds at most 64 members. A 65th qualifying row would index past the end.
            string[] themember = new string[64];

            for (int uc_index = 0; uc_index < dgv_Uc.RowCount; uc_index++)
            {
                ISOK = true;
                // Together these two tests exclude a row whenever EMailActive is false, whatever
                // InitPack holds.
                if ((Convert.ToBoolean(dgv_Uc.Rows[uc_index].Cells["EMailActive"].Value.ToString()) != true) && (Convert.ToBoolean(dgv_Uc.Rows[uc_index].Cells["InitPack"].Value.ToString()) == true)) { ISOK = false; }
                if ((Convert.ToBoolean(dgv_Uc.Rows[uc_index].Cells["EMailActive"].Value.ToString()) != true) && (Convert.ToBoolean(dgv_Uc.Rows[uc_index].Cells["InitPack"].Value.ToString()) != true)) { ISOK = false; }
                if (ISOK == true) { themember[activesum] = dgv_Uc.Rows[uc_index].Cells["UNIQUEID"].Value.ToString(); activesum += 1; }
            }
            Int32 Total_FK = activesum;
            string Maxdec = "";
            for (int i = 0; i < Total_FK; i++) { Maxdec += "1"; }
            // With no members, "0" stands in for the empty all-ones string, so the loop below adds
            // only the blank item.
            if (Maxdec == "") { Maxdec = "0"; } else { Maxdec = BinToDecimal(Maxdec); }
            // With n members there are 2^n - 1 items, so 3 members give 7. At 32 or more members,
            // Convert.ToInt32 overflows.
            int Maxdecint = Convert.ToInt32(Maxdec);
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_EPosta.Columns["HedefUc"];
            CB.Items.Clear();
            CB.Items.Add("");
            for (int i = 1; i < Maxdecint + 1; i++)
            {
                string mybin = ToBinary(i);
                int binlength = mybin.Length;
                string dellt = "";
                for (int jj = 0; jj < (Total_FK - binlength); jj++) { mybin = "0" + mybin; }
                for (int j = 0; j < Total_FK; j++)
                {
                    if (mybin.Substring(j, 1) == "1") { dellt += themember[j] + ";"; }
                }
                dellt = dellt.TrimEnd(MyChar);
                CB.Items.Add(dellt);
            }
        }
        /// <summary>
        /// Exact string match against every current "HedefUc" item, including the leading blank, so
        /// "" returns true.
        /// </summary>
        private bool CheckEPostaColumn(string TargetItem)
        {
            bool result = false;
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_EPosta.Columns["HedefUc"];
            for (int i = 0; i < CB.Items.Count; i++)
            {
                if (TargetItem == CB.Items[i].ToString()) { return true; }
            }
            return result;
        }
        /// <summary>
        /// A short name edit in column 1 is propagated with string Replace of FKTipiChangingValue
        /// into every Tur, BTTur and DLVeriTuru cell. FKTipiChangingValue must already hold the
        /// pre-edit name. Replace changes every substring occurrence, including inside longer
        /// names.
        /// </summary>
        private void dgv_VeriTuru_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                FKTipiNewValue = dgv_VeriTuru.Rows[e.RowIndex].Cells["kis"].Value.ToString();
                for (int i = 0; i < (dgv_FK.RowCount); i++)
                {
                    dgv_FK.Rows[i].Cells["Tur"].Value = dgv_FK.Rows[i].Cells["Tur"].Value.ToString().Replace(FKTipiChangingValue, FKTipiNewValue);
                }
                for (int i = 0; i < (dgv_Butunlestirme.RowCount); i++)
                {
                    dgv_Butunlestirme.Rows[i].Cells["BTTur"].Value = dgv_Butunlestirme.Rows[i].Cells["BTTur"].Value.ToString().Replace(FKTipiChangingValue, FKTipiNewValue);
                }
                for (int i = 0; i < (dgv_DosyaListesi.RowCount); i++)
                {
                    dgv_DosyaListesi.Rows[i].Cells["DLVeriTuru"].Value = dgv_DosyaListesi.Rows[i].Cells["DLVeriTuru"].Value.ToString().Replace(FKTipiChangingValue, FKTipiNewValue);
                }
                // Only the PK and DLVeriTuru lists are rebuilt here.
                UpdatePKColumn();
                UpdateButunlestirmeColumn();
            }
        }
        private void dgv_FK_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                // Spaces are removed, so " A B " becomes "AB". Convert.ToString turns a null value
                // into "".
                dgv_FK.Rows[e.RowIndex].Cells["FKVeri"].Value = Convert.ToString(dgv_FK.Rows[e.RowIndex].Cells["FKVeri"].Value).Replace(" ", "");
                // An emptied value restores VeriTipiChangingValue and returns early, which also
                // skips the combo rebuild below.
                if ((dgv_FK.Rows[e.RowIndex].Cells["FKVeri"].Value == null) || (dgv_FK.Rows[e.RowIndex].Cells["FKVeri"].Value.ToString() == "")) { dgv_FK.Rows[e.RowIndex].Cells["FKVeri"].Value = VeriTipiChangingValue; return; }
                VeriTipiNewValue = dgv_FK.Rows[e.RowIndex].Cells["FKVeri"].Value.ToString();
                DOBAGCHECK2();
            }
            // For every column edit, the FKID combo is rebuilt from column 0 and the refreshes
            // run.
            DataGridViewComboBoxColumn CB = (DataGridViewComboBoxColumn)dgv_Veri.Columns["FKID"];
            CB.Items.Clear();
            CB.Items.Add("");
            for (int k = 0; k < (dgv_FK.RowCount); k++)
            {
                CB.Items.Add(dgv_FK.Rows[k].Cells[0].Value.ToString());
            }
            DOBAGCHECK();
            ButunlestirmeDoldur();
        }
        private void dgv_VeriTuru_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Read by bt_VeriTuruSil_Click as the row to delete.
            SELECTEDDATAIND3 = e.RowIndex;
        }
        private void dateTimePicker1_ValueChanged_1(object sender, EventArgs e)
        {
            ResetFreqInfo();
        }
        /// <summary>
        /// Clearing both success flags makes the next timer4 tick force a frequency read, whenever
        /// the holiday mode check allows one.
        /// </summary>
        private void ResetFreqInfo()
        {
            FREKANSBASARI = false;
            FREKANSBASARI2 = false;
            ActivateDate();
            ERKENUYKUMODU = false;
        }
        private void lb_Veri_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 (no selection) skips the fill but still stores the index.
            SELECTEDIND = lb_Veri.SelectedIndex;
            if (SELECTEDIND >= 0) { DoSelection(SELECTEDIND); }
            dgv_Uc.Refresh();
        }
    }
}
