/*
 * Runs one day's processing over every row of dgv_Uc, for the date held in tb_FileName.Text.
 * ProcessStart first loads an 86400-line day file and a three-line S-prefixed file when
 * FREKANSISLEMLERICHECK is true. It then moves each unit through stages whose progress is kept as
 * a numeric string in the shared STATUSINFO array: download (2), split into per-variable files
 * (3), analysis (4), zip package (5) and e-mail (6). The download, split, packaging and mail steps
 * test that status first, so a later call with the same STATUSINFO values resumes each unit where
 * it stopped. Later steps archive outputs, send report mails and write a status line, and
 * ExtractZipEntriesInto unpacks archives.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Reflection;
using System.Runtime.InteropServices;

using ICSharpCode.SharpZipLib;

using FirebirdSql.Data.FirebirdClient;

using Oracle.DataAccess.Client;

using MySql.Data.MySqlClient;

using Ionic.Zip;
using Ionic.Zlib;



namespace DalviVik {
    public partial class MainForm : Form{

        /// <summary>
        /// Returns true only when the outer try reaches its last statement. Any exception that no
        /// inner catch handles lands in the final catch and returns false; in that case the mode
        /// box is not restored and DeleteCurrentProcess is not called. The date parsing and format
        /// selection before the try are not covered, so a malformed tb_FileName.Text throws to the
        /// caller instead of returning false.
        /// </summary>
        public bool ProcessStart(Boolean ContinuousRun)
        {
            // ds is shared with the database download below. A fresh DataSet on each call keeps
            // tables returned by RETURNSingleTable on an earlier call out of this run.
            ds = new DataSet();
            ds.Clear();

            // logru is the return value and turns true only at the end of the outer try.
            bool logru = false;

            ResetCultureeInfo();

            // encdec1 and strisl1 are fields. strisl1 supplies SplitByString and ReplaceIgnoreCase
            // for every parse in this method, so it must be created before the first split two
            // lines further down.
            encdec1 = new EncDec();
            strisl1 = new StrIsl();

            // ISLEMBASLADI stays true for the whole run and is cleared only in the restore block
            // near the end of the outer try.
            ISLEMBASLADI = true;
            // maxsize is the number of time slots in the day. It stays 0 until FINDMAXSIZE runs
            // inside the try, so the array sized from it a few lines below starts empty.
            int maxsize = 0;
            // FreqSuccesfull gates the split stage for every unit. Once the day-file read or the
            // 1gen/2gen checks in the unit loop set it true, nothing in this method clears it
            // again, so it carries over to later units.
            bool FreqSuccesfull = false;
            bool Curve2Succesfull = false;
            String Labels = "";
            String IPAdr = "";
            String KG = "";
            bool UcAktif = false;
            // The three leading zero fields line up with the date, time and sequence fields of
            // each timeline line. Per-column values are appended after each download.
            string Sdetotalinformation = "0;0;0;";
            String Units = "";
            string StatusMessage = "";
            string MailSendTo = "";
            int FTPtimeoutcount = Convert.ToInt16(Seviye1SifreValue);

            // ts, tm and th are the first three "_"-separated fields of tb_FileName.Text. Fewer
            // than three fields throws here, outside the try, so the exception reaches the caller.
            string[] SplittedDateString = strisl1.SplitByString(tb_FileName.Text, "_");
            string ts = SplittedDateString[0];
            string tm = SplittedDateString[1];
            string th = SplittedDateString[2];
            // The fields are joined in reverse order: for tb_FileName.Text "aa_bb_cccc", tarih1 is
            // "ccccbbaa.txt", which is the day file looked up under datepath.
            string tarih1 = th + tm + ts + ".txt";
            // The same name with an S in front, e.g. "Sccccbbaa.txt", is the file expected to hold
            // exactly three data lines.
            string FreqtarihCurve = "S" + tarih1;
            string myUcKisaAdi = "";
            DateTime currentdatetime;

            String UcKisaAdi;
            String DataMode;
            String UcAdi;

            // The array has zero length here because maxsize is still 0. The try block reallocates
            // it with 86400 slots before anything is written to it.
            String[] allTEIASDatas = new String[maxsize];

            // tarih is "ts.tm.th", e.g. "aa.bb.cccc". It is parsed into dateonly below and is also
            // the first field of every timeline line written for each unit.
            string[] patharray1 = new string[5];
            patharray1[0] = ts;
            patharray1[1] = ".";
            patharray1[2] = tm;
            patharray1[3] = ".";
            patharray1[4] = th;
            string tarih = String.Concat(patharray1);

            // The method name is lower-cased so it can match "systemnet", "msoutlook" or "netsmtp"
            // in each mail block. Any other value makes the alert and unit mail blocks send
            // nothing.
            String mailsmtpmethod = Convert.ToString(cb_SMTPYontem.SelectedItem).ToLower();
            String reportingformat = Convert.ToString(cb_RaporFormati.SelectedItem);
            // rplcfilename is the report extension. PDF and any unrecognised choice both give
            // .pdf, so destfileperf and every report path built later end in .pdf, .xls, .doc or
            // .tiff.
            string rplcfilename = ".pdf";
            if (reportingformat == "PDF") { rplcfilename = ".pdf"; }
            else if (reportingformat == "Excel") { rplcfilename = ".xls"; }
            else if (reportingformat == "Word") { rplcfilename = ".doc"; }
            else if (reportingformat == "Image") { rplcfilename = ".tiff"; }
            else { rplcfilename = ".pdf"; }

            // currentdate is ts+tm+th with no separators. It is used in the table and archive
            // names UC<UNIQUEID>_<currentdate>.
            String currentdate = ts + tm + th;
            // dateonly is parsed from tarih under the current culture, so the field order in
            // tb_FileName.Text must match that culture's date order. A failure throws to the
            // caller because this line is outside the try.
            DateTime dateonly = Convert.ToDateTime(tarih);
            String sqlfilterdate = dateonly.ToString();
            // The end bound is one second before the next midnight, so the range from
            // sqlfilterdate to endfilterdate covers 00:00:00 to 23:59:59 of dateonly. Both bounds
            // are passed to RETURNSingleTable as culture-formatted strings.
            DateTime exceedsdate = dateonly.AddDays(1);
            exceedsdate = exceedsdate.AddSeconds(-1);
            String endfilterdate = exceedsdate.ToString();

            // DayOfWeek.ToString gives the English enum name under any culture, which is why the
            // switch inside the try compares lower-cased English names.
            String daynumber = Convert.ToString(dateonly.DayOfWeek);
            String islemmodusutext = tb_IslemModu.Text;

            // The mode box's current text and colours are kept so the restore block at the end of
            // the try can put them back.
            Color bckiee = tb_IslemModu.BackColor;
            Color forcee = tb_IslemModu.ForeColor;

            tb_IslemModu.Text = "AKTİF";
            tb_IslemModu.BackColor = Color.Yellow;
            tb_IslemModu.ForeColor = Color.Black;
            tb_IslemModu.Refresh();

            try
            {
                // WriteCurrentProcess is paired with DeleteCurrentProcess, and that call is
                // reached only when the whole try completes.
                WriteCurrentProcess();

                // The English day name is mapped to the label later passed to DoPrimerAnaliz as
                // daynumber. An unexpected name gives an empty string.
                switch (daynumber.ToLower())
                {
                    case "friday":
                        daynumber = "Cuma";
                        break;
                    case "saturday":
                        daynumber = "Cumartesi";
                        break;
                    case "sunday":
                        daynumber = "Pazar";
                        break;
                    case "monday":
                        daynumber = "Pazartesi";
                        break;
                    case "tuesday":
                        daynumber = "Salı";
                        break;
                    case "wednesday":
                        daynumber = "Çarşamba";
                        break;
                    case "thursday":
                        daynumber = "Perşembe";
                        break;
                    default:
                        daynumber = "";
                        break;
                }

                // datepath is <tb_HamVeri>\th\tm_<aylar[tm-1]>\ts\. tm is used as a one-based
                // index into aylar, so it must parse as a number from 1 up to the length of aylar.
                // The same folder layout is rebuilt for every unit below.
                string[] pathsplitted12 = new string[10];
                pathsplitted12[0] = tb_HamVeri.Text;
                pathsplitted12[1] = "\\";
                pathsplitted12[2] = th;
                pathsplitted12[3] = "\\";
                pathsplitted12[4] = tm;
                pathsplitted12[5] = "_";
                pathsplitted12[6] = aylar[Convert.ToInt16(tm) - 1];
                pathsplitted12[7] = "\\";
                pathsplitted12[8] = ts;
                pathsplitted12[9] = "\\";
                String datepath = String.Concat(pathsplitted12);

                // One slot per second of the day. The day file fills these slots either by line
                // order or by its sequence column, and the split stage hands the entries out one
                // per data line.
                allTEIASDatas = new String[86400];

                // Each array has three entries, one per data line of the S-prefixed file. Columns
                // 0, 1 and 2 of each line go to these three arrays in that order.
                String[] teiasstr = new String[3];
                String[] teiaskontroluphstr = new String[3];
                String[] teiaskontroldphstr = new String[3];
                // One flag pair per dgv_VeriTuru row. frekanslistLOCAL marks variables that get an
                // output file; frekanslistTEIAS marks variables whose static header already
                // supplies the column header line.
                bool[] frekanslistTEIAS = new bool[dgv_VeriTuru.RowCount];
                bool[] frekanslistLOCAL = new bool[dgv_VeriTuru.RowCount];

                // FINDMAXSIZE gives the slot count per day. The code below handles 864000, 86400,
                // 1440 and 24 slots, which correspond to tenths of a second, seconds, minutes and
                // hours; 0 falls back to seconds.
                maxsize = FINDMAXSIZE();
                if (maxsize == 0) { maxsize = 86400; }


                tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                tb_Message.Refresh();

                ResetCultureeInfo();


                // The two files are read only when FREKANSISLEMLERICHECK is true. Otherwise
                // allTEIASDatas stays empty and, in the unit loop, FreqSuccesfull is forced true
                // before the split stage.
                if (FREKANSISLEMLERICHECK())
                {

                    // When the day file is missing, ActivateDate is called and the existence check
                    // is repeated straight after. Anything ActivateDate writes to that path is
                    // therefore read in this same run.
                    if (File.Exists(datepath + tarih1) == false)
                    {
                        ActivateDate();
                    }

                    if (File.Exists(datepath + tarih1) == true)
                    {

                        // A complete day file has exactly 86400 lines. Any other count goes to
                        // either the gap-fill branch or the delete branch below.
                        int c = (int)CountLinesInFile(datepath + tarih1);
                        if (c != 86400)
                        {

                            // With cb_EksikVeri checked, a file that is too short or too long is
                            // still accepted, and each value is placed by the file's sequence
                            // column rather than by line order.
                            if (cb_EksikVeri.Checked == true)
                            {

                                StreamReader mytestreader = null;
                                String wlt = null;
                                allTEIASDatas.Initialize();
                                tb_Message.Text = tarih1 + " Dosyasından TEİAŞ Frekans Verileri Okunuyor...";
                                tb_Message.Refresh();
                                mytestreader = new StreamReader(datepath + tarih1, IOEnc);
                                while ((wlt = mytestreader.ReadLine()) != null)
                                {

                                    // Blank lines are skipped. Every other line must have at least
                                    // three tab-separated fields.
                                    if (wlt != "" && wlt != null)
                                    {
                                        String[] wltstr = strisl1.SplitByString(wlt, "\t");
                                        // Field 1 is a sequence number, rounded to an integer and
                                        // used one-based: a line "x\t3600\tv" stores "v" at index
                                        // 3599. A rounded value outside 1..86400 throws
                                        // IndexOutOfRangeException, and no catch around this read
                                        // handles it, so the run ends through the outer catch.
                                        allTEIASDatas[Convert.ToInt32(Math.Round(Convert.ToDouble(wltstr[1]), 0)) - 1] = wltstr[2];
                                    }

                                }
                                // The reader is closed before the fill passes so the file is not
                                // held open for the rest of the run.
                                mytestreader.Close();

                                // Forward pass: each empty slot that follows a filled one takes
                                // the previous value, so a gap repeats the last known entry. For
                                // example [null, A, null, null, B] becomes [null, A, A, A, B]. The
                                // bound 86399 lets b+1 reach the last slot.
                                for (int b = 0; b < 86399; b++)
                                {
                                    if (allTEIASDatas[b] != null && allTEIASDatas[b + 1] == null) { allTEIASDatas[b + 1] = allTEIASDatas[b]; }
                                }

                                // Backward pass: it fills the leading gap the forward pass cannot
                                // reach by copying the first known value down to slot 0, so [null,
                                // A, A, A, B] becomes [A, A, A, A, B]. If the file held no usable
                                // line, every slot stays null.
                                for (int b = 86399; b > 0; b--)
                                {
                                    if (allTEIASDatas[b] != null && allTEIASDatas[b - 1] == null) { allTEIASDatas[b - 1] = allTEIASDatas[b]; }
                                }

                                // The filled array counts as a success. The same format message
                                // used by the delete branch is still shown for three seconds, and
                                // then pl_Frekans turns lime. FREKANSBASARI is left unchanged in
                                // this branch.
                                FreqSuccesfull = true;

                                tb_Message.Text = tarih1 + " TEİAŞ Frekans Dosyası Format/Satır Hatası!...";
                                tb_Message.BackColor = Color.Red;
                                tb_Message.ForeColor = Color.White;
                                tb_Message.Refresh();
                                Thread.Sleep(3000);
                                tb_Message.BackColor = Color.White;
                                tb_Message.ForeColor = Color.Black;
                                tb_Message.Refresh();
                                pl_Frekans.BackColor = Color.Lime;
                                pl_Frekans.Refresh();

                            }
                            else
                            {
                                // Without cb_EksikVeri the wrong-length file is deleted and
                                // FREKANSBASARI is cleared. The existence check above then fails
                                // on a later run, so ActivateDate is called again; pl_Frekans
                                // turns red.
                                FreqSuccesfull = false;
                                File.Delete(datepath + tarih1);
                                FREKANSBASARI = false;

                                tb_Message.Text = tarih1 + " TEİAŞ Frekans Dosyası Format/Satır Hatası!...";
                                tb_Message.BackColor = Color.Red;
                                tb_Message.ForeColor = Color.White;
                                tb_Message.Refresh();
                                Thread.Sleep(3000);
                                tb_Message.BackColor = Color.White;
                                tb_Message.ForeColor = Color.Black;
                                tb_Message.Refresh();
                                pl_Frekans.BackColor = Color.Red;
                                pl_Frekans.Refresh();
                            }
                        }
                        else
                        {
                            // With exactly 86400 lines the values are taken in line order: the
                            // third tab field of the n-th non-blank line goes to slot n-1, and the
                            // sequence column is ignored.
                            StreamReader myreader = null;
                            try
                            {
                                allTEIASDatas.Initialize();
                                tb_Message.Text = tarih1 + " Dosyasından TEİAŞ Frekans Verileri Okunuyor...";
                                tb_Message.Refresh();
                                String lt = null;
                                myreader = new StreamReader(datepath + tarih1, IOEnc);
                                int dex = 0;
                                while ((lt = myreader.ReadLine()) != null)
                                {
                                    // The loop stops after 86400 stored values. Because the line
                                    // count was 86400, a single blank line leaves dex at 86399 and
                                    // the check after the loop throws.
                                    if (dex >= 86400) { break; }
                                    if (lt != "" && lt != null)
                                    {
                                        String[] ltstr = strisl1.SplitByString(lt, "\t");

                                        allTEIASDatas[dex] = ltstr[2];
                                        dex = dex + 1;

                                    }

                                }
                                myreader.Close();
                                // Fewer than 86400 non-blank lines throws into the catch below,
                                // which deletes the file and clears FREKANSBASARI.
                                if (dex < 86400) { throw new System.IO.IOException(); }
                                FreqSuccesfull = true;
                                pl_Frekans.BackColor = Color.Lime;
                                pl_Frekans.Refresh();
                            }
                            catch (Exception e1)
                            {
                                // The reader is closed before File.Delete so the file is not held
                                // open when it is removed. The exception text is shown for three
                                // seconds first.
                                if (myreader != null) { myreader.Close(); }
                                tb_Message.Text = e1.Message;
                                tb_Message.BackColor = Color.Red;
                                tb_Message.ForeColor = Color.White;
                                tb_Message.Refresh();
                                Thread.Sleep(3000);
                                tb_Message.BackColor = Color.White;
                                tb_Message.ForeColor = Color.Black;
                                tb_Message.Refresh();

                                // FreqSuccesfull is still false for any failure before its
                                // assignment, so the delete and red panel follow in those cases.
                                if (FreqSuccesfull == false)
                                {
                                    File.Delete(datepath + tarih1);
                                    FREKANSBASARI = false;
                                    tb_Message.Text = tarih1 + " Dosyasından TEİAŞ Frekans Verilerini Okuma Hatası!...";
                                    tb_Message.Refresh();
                                    pl_Frekans.BackColor = Color.Red;
                                    pl_Frekans.Refresh();
                                }
                            }

                        }
                    }


                    tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                    tb_Message.Refresh();

                    ResetCultureeInfo();


                    // The S-prefixed file follows the same pattern: ActivateDate on a miss, then a
                    // second existence check.
                    if (File.Exists(datepath + FreqtarihCurve) == false)
                    {
                        ActivateDate();
                    }

                    if (File.Exists(datepath + FreqtarihCurve) == true)
                    {
                        int c = (int)CountLinesInFile(datepath + FreqtarihCurve);
                        // Exactly three lines are required. Any other count deletes the file,
                        // clears FREKANSBASARI2 and turns pl_Frekans2 red without reading
                        // anything.
                        if (c != 3)
                        {
                            Curve2Succesfull = false;
                            File.Delete(datepath + FreqtarihCurve);
                            FREKANSBASARI2 = false;

                            tb_Message.Text = FreqtarihCurve + " TEİAŞ Frekans Kontrol Noktaları Dosyası Format/Satır Hatası!...";
                            tb_Message.Refresh();
                            pl_Frekans2.BackColor = Color.Red;
                            pl_Frekans2.Refresh();
                        }
                        else
                        {
                            StreamReader mytestreader = null;
                            try
                            {
                                teiasstr.Initialize();
                                teiaskontroluphstr.Initialize();
                                teiaskontroldphstr.Initialize();
                                tb_Message.Text = tarih1 + " Dosyasından TEİAŞ Frekans Kontrol Noktaları Okunuyor...";
                                tb_Message.Refresh();
                                String mtl = null;
                                mytestreader = new StreamReader(datepath + FreqtarihCurve, IOEnc);
                                // indexvr counts the stored lines and selects the entry of the
                                // three arrays that receives each line.
                                int indexvr = 0;

                                while ((mtl = mytestreader.ReadLine()) != null)
                                {
                                    // Only the first three non-blank lines are kept; a fourth ends
                                    // the loop.
                                    if (indexvr >= 3) { break; }
                                    if (mtl != "" && mtl != null)
                                    {
                                        // Space runs become tabs, longest pattern first, assuming
                                        // ReplaceIgnoreCase replaces every match. A run of up to
                                        // ten spaces becomes one tab, so "a   b  c" becomes
                                        // "a\tb\tc". A longer run leaves two tabs, which the
                                        // "\t\t" step merges. Leading spaces leave a leading tab,
                                        // which makes field 0 empty.
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "          ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "         ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "        ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "       ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "      ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "     ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "    ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "   ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "  ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, " ", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "\t\t", "\t");

                                        mtl = strisl1.ReplaceIgnoreCase(mtl, " \t", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "  \t", "\t");
                                        mtl = strisl1.ReplaceIgnoreCase(mtl, "   \t", "\t");


                                        // After normalisation each line must hold at least three
                                        // tab-separated fields. Fewer throws
                                        // IndexOutOfRangeException into the catch below, which
                                        // deletes the file.
                                        String[] mtlstr = strisl1.SplitByString(mtl, "\t");

                                        teiasstr[indexvr] = mtlstr[0];
                                        teiaskontroluphstr[indexvr] = mtlstr[1];
                                        teiaskontroldphstr[indexvr] = mtlstr[2];
                                        indexvr = indexvr + 1;
                                    }
                                }
                                mytestreader.Close();
                                // Fewer than three non-blank lines also counts as a failure and
                                // removes the file.
                                if (indexvr < 3) { throw new System.IO.IOException(); }
                                Curve2Succesfull = true;
                                pl_Frekans2.BackColor = Color.Lime;
                                pl_Frekans2.Refresh();
                            }
                            catch (Exception e2)
                            {
                                // The reader is closed before the file is deleted in the cleanup
                                // below.
                                if (mytestreader != null) { mytestreader.Close(); }
                                tb_Message.Text = e2.Message;
                                tb_Message.BackColor = Color.Red;
                                tb_Message.ForeColor = Color.White;
                                tb_Message.Refresh();
                                Thread.Sleep(3000);
                                tb_Message.BackColor = Color.White;
                                tb_Message.ForeColor = Color.Black;
                                tb_Message.Refresh();

                                if (Curve2Succesfull == false)
                                {
                                    File.Delete(datepath + FreqtarihCurve);
                                    FREKANSBASARI2 = false;

                                    tb_Message.Text = tarih1 + " Dosyasından TEİAŞ Frekans Kontrol Noktası Okuma Hatası!...";
                                    tb_Message.Refresh();
                                    pl_Frekans2.BackColor = Color.Red;
                                    pl_Frekans2.Refresh();
                                }
                            }
                        }
                    }
                }


                tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                tb_Message.Refresh();

                ResetCultureeInfo();

                // Each unit row is handled from start to finish before the next one: download,
                // failure alert, split, analysis, merge, packaging and e-mail. STATUSINFO[j]
                // decides which of these still run.
                for (int j = 0; j < dgv_Uc.RowCount; j++)  //For Every UNIT
                {

                    // ucGelenVeriSayisi starts as the configured column count and can shrink
                    // during a file download to the narrowest row seen. headercounterdetectedX is
                    // sized from it and receives the last database row's values, which are used
                    // for header substitution.
                    int ucGelenVeriSayisi = GelenVeriSayisi[j];
                    String[] headercounterdetectedX = new String[ucGelenVeriSayisi];
                    int headercounterXX = 0;
                    // Every named dgv_Uc cell read for the unit must hold a value, because
                    // ToString on a null Value throws and ends the whole run through the outer
                    // catch.
                    FFFDetayliAnaliz = dgv_Uc.Rows[j].Cells["DetayliAnaliz"].Value.ToString().ToLower();
                    UcAktif = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["UcAktif"].Value.ToString());


                    // FFFDetayliAnaliz decides which success flags allow detailed analysis. "1gen"
                    // needs FREKANSBASARI, and "2gen" needs FREKANSBASARI2 as well; any other
                    // value turns FFFDetayliAnalizBool off. When the flags hold, FreqSuccesfull is
                    // also forced true for this unit and every later one.
                    if (FFFDetayliAnaliz == "1gen")
                    {
                        if (FREKANSBASARI)
                        {
                            FreqSuccesfull = true;
                            FFFDetayliAnalizBool = true;
                        }
                        else
                        {
                            FFFDetayliAnalizBool = false;
                        }

                    }
                    else if (FFFDetayliAnaliz == "2gen")
                    {
                        if (FREKANSBASARI && FREKANSBASARI2)
                        {
                            FreqSuccesfull = true;
                            FFFDetayliAnalizBool = true;
                        }
                        else
                        {
                            FFFDetayliAnalizBool = false;
                        }

                    }
                    else
                    {
                        FFFDetayliAnalizBool = false;

                    }


                    // UcKisaAdi is also the FTP user name and the DLBlokTuru value that selects
                    // this unit's merge rows.
                    UcKisaAdi = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();

                    // Units collects the display names of variables that get an output file. It is
                    // reset for each unit and ends up in the e-mail body.
                    Units = "";
                    // The FFF-prefixed fields are form fields. They hold the current unit's
                    // settings until the next iteration overwrites them.
                    FFFSDEmul = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["SDEmul"].Value.ToString());
                    FFFSDEmulValue = Convert.ToDouble(dgv_Uc.Rows[j].Cells["SDEmulValue"].Value.ToString());
                    FFFRMEmul = dgv_Uc.Rows[j].Cells["RMEmul"].Value.ToString();
                    FFFRMEmulValue = Convert.ToDouble(dgv_Uc.Rows[j].Cells["RMEmulValue"].Value.ToString());
                    FFFFTPUser = dgv_Uc.Rows[j].Cells["FtpUser"].Value.ToString();
                    FFFFTPPass = dgv_Uc.Rows[j].Cells["FTPPass"].Value.ToString();
                    FFFFTPPort = dgv_Uc.Rows[j].Cells["FTPPort1"].Value.ToString();
                    DataMode = dgv_Uc.Rows[j].Cells["DataMode"].Value.ToString().ToLower();
                    UcAdi = dgv_Uc.Rows[j].Cells["UcAdi"].Value.ToString();
                    // The FTP method field is fixed here whatever the grid holds.
                    FFFFTPMethod = "WinInet";
                    FFFInitPack = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["InitPack"].Value.ToString());
                    FFFEMailActive = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["EMailActive"].Value.ToString());
                    FFFDataNormalization = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["DataNormalization"].Value.ToString());


                    // The three strings are cleared and then rebuilt from row j. FillLabels,
                    // FillIPAdresi and FillKG each receive the old value and the row index.
                    IPAdr = "";
                    Labels = "";
                    KG = "";
                    Labels = FillLabels(Labels, j);
                    IPAdr = FillIPAdresi(IPAdr, j);
                    KG = FillKG(KG, j);


                    // ttm is the unit folder under the day folder. It is built from the _UcKisaAdi
                    // node text, while exporteddatapath below uses the UcKisaAdi grid cell.
                    String[] pathsplitted1 = new string[12];
                    pathsplitted1[0] = tb_HamVeri.Text;
                    pathsplitted1[1] = "\\";
                    pathsplitted1[2] = th;
                    pathsplitted1[3] = "\\";
                    pathsplitted1[4] = tm;
                    pathsplitted1[5] = "_";
                    pathsplitted1[6] = aylar[Convert.ToInt16(tm) - 1];
                    pathsplitted1[7] = "\\";
                    pathsplitted1[8] = ts;
                    pathsplitted1[9] = "\\";
                    pathsplitted1[10] = _UcKisaAdi[j].InnerText;
                    pathsplitted1[11] = "\\";
                    String ttm = String.Concat(pathsplitted1);

                    // ttmzip is the package name <short name>_th_tm_ts.zip, created in ttm by the
                    // packaging step.
                    String[] pathsplitted2 = new string[8];
                    pathsplitted2[0] = _UcKisaAdi[j].InnerText;
                    pathsplitted2[1] = "_";
                    pathsplitted2[2] = th;
                    pathsplitted2[3] = "_";
                    pathsplitted2[4] = tm;
                    pathsplitted2[5] = "_";
                    pathsplitted2[6] = ts;
                    pathsplitted2[7] = ".zip";
                    String ttmzip = String.Concat(pathsplitted2);




                    // Row j's name cell is shown in inverted colours and scrolled into view while
                    // the unit is processed. The colours are reset at the end of the iteration.
                    dgv_Uc.Rows[j].Cells["UcAdi"].Style.BackColor = Color.Black;
                    dgv_Uc.Rows[j].Cells["UcAdi"].Style.ForeColor = Color.White;
                    dgv_Uc.FirstDisplayedScrollingRowIndex = j;
                    dgv_Uc.Rows[j].Cells["UcAdi"].Selected = true;
                    dgv_Uc.Refresh();

                    #region TEMP DEFINITIONS
                    // mailsent records whether the unit mail was sent, so the final catch of the
                    // mail step can choose between status 6 and 5.
                    bool mailsent = false;

                    // Report, dilution and Corr* settings from the row. They are passed unchanged
                    // to DoPrimerAnaliz.
                    bool Rapor24Ekle = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["Rapor24Ekle"].Value.ToString());
                    int DataDiluteValue = Convert.ToInt32(dgv_Uc.Rows[j].Cells["DataDilute"].Value.ToString());
                    bool CorrAktif = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["CorrAktif"].Value.ToString());
                    bool CorrAuto = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["CorrAuto"].Value.ToString());
                    double CorrValue = Convert.ToDouble(dgv_Uc.Rows[j].Cells["CorrValue"].Value.ToString());

                    // ConvertedTrue marks that the combined csv was written, converted that
                    // per-variable files exist, and skip that the analysis needs no further run.
                    // Packaging requires both converted and skip.
                    bool ConvertedTrue = false;
                    bool converted = false;
                    bool skip = false;

                    #endregion


                    // infotr, the Labels string for the unit, names the uc_<infotr> subfolder and
                    // appears in every output name. Two units with the same short name and Labels
                    // therefore share files.
                    String infotr = Labels;
                    tb_Message.Text = dgv_Uc.Rows[j].Cells["UcAdi"].Value.ToString() + " " + infotr + ".Ünite Verileri İndiriliyor...";
                    tb_Message.Refresh();

                    #region MAIN PROCESS


                    String[] pathsplitted3 = new string[14];
                    pathsplitted3[0] = tb_HamVeri.Text;
                    pathsplitted3[1] = "\\";
                    pathsplitted3[2] = th;
                    pathsplitted3[3] = "\\";
                    pathsplitted3[4] = tm;
                    pathsplitted3[5] = "_";
                    pathsplitted3[6] = aylar[Convert.ToInt16(tm) - 1];
                    pathsplitted3[7] = "\\";
                    pathsplitted3[8] = ts;
                    pathsplitted3[9] = "\\";
                    pathsplitted3[10] = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                    pathsplitted3[11] = "\\uc_";
                    pathsplitted3[12] = infotr;
                    pathsplitted3[13] = "\\";
                    String exporteddatapath = String.Concat(pathsplitted3);




                    // DirPathDB is <tb_LOGBASE>\CSV\th\MM\DD\ with a two-digit month and day: tm
                    // "3" and ts "7" give ...\03\07\. The csv download mode reads the unit's file
                    // from here.
                    object[] objx = new object[8];
                    objx[0] = tb_LOGBASE.Text;
                    objx[1] = "\\CSV\\";
                    objx[2] = th;
                    objx[3] = "\\";
                    objx[4] = string.Format("{0:00}", Convert.ToInt16(tm));
                    objx[5] = "\\";
                    objx[6] = string.Format("{0:00}", Convert.ToInt16(ts));
                    objx[7] = "\\";
                    String DirPathDB = String.Concat(objx);

                    // tablename is UC<UNIQUEID>_<currentdate>. The database table, the csv and the
                    // zip lookups all share this base, with .csv or .zip added below.
                    String[] pathsplitted4 = new string[4];
                    pathsplitted4[0] = "UC";
                    pathsplitted4[1] = dgv_Uc.Rows[j].Cells["UNIQUEID"].Value.ToString();
                    pathsplitted4[2] = "_";
                    pathsplitted4[3] = currentdate;
                    String tablename = String.Concat(pathsplitted4);

                    String[] pathsplitted5 = new string[5];
                    pathsplitted5[0] = "UC";
                    pathsplitted5[1] = dgv_Uc.Rows[j].Cells["UNIQUEID"].Value.ToString();
                    pathsplitted5[2] = "_";
                    pathsplitted5[3] = currentdate;
                    pathsplitted5[4] = ".csv";
                    String fulldbtablename = String.Concat(pathsplitted5);

                    String[] pathsplitted6 = new string[5];
                    pathsplitted6[0] = "UC";
                    pathsplitted6[1] = dgv_Uc.Rows[j].Cells["UNIQUEID"].Value.ToString();
                    pathsplitted6[2] = "_";
                    pathsplitted6[3] = currentdate;
                    pathsplitted6[4] = ".zip";
                    String fulldbtablezipname = String.Concat(pathsplitted6);

                    String[] pathsplitted7 = new string[6];
                    pathsplitted7[0] = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                    pathsplitted7[1] = "-u";
                    pathsplitted7[2] = infotr;
                    pathsplitted7[3] = "-";
                    pathsplitted7[4] = tb_FileName.Text;
                    pathsplitted7[5] = ".zip";
                    String destfilezip = String.Concat(pathsplitted7);

                    // destfilecsv, <short>-u<infotr>-<tb_FileName>.csv, is the combined day csv.
                    // The download stage writes it and the split stage reads it.
                    string[] pathsplitted8 = new string[6];
                    pathsplitted8[0] = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                    pathsplitted8[1] = "-u";
                    pathsplitted8[2] = infotr;
                    pathsplitted8[3] = "-";
                    pathsplitted8[4] = tb_FileName.Text;
                    pathsplitted8[5] = ".csv";
                    String destfilecsv = String.Concat(pathsplitted8);

                    // destzipfilecsv, thtmtsU<infotr>.csv, is the suffix of every per-variable
                    // file, which is named <Kis>_<suffix>.
                    String[] pathsplitted9 = new string[6];
                    pathsplitted9[0] = th;
                    pathsplitted9[1] = tm;
                    pathsplitted9[2] = ts;
                    pathsplitted9[3] = "U";
                    pathsplitted9[4] = infotr;
                    pathsplitted9[5] = ".csv";
                    String destzipfilecsv = String.Concat(pathsplitted9);

                    // destzipfilezip is the zipped form of the same suffix. The packaging step
                    // unpacks such files when only the zip is present.
                    String[] pathsplitted10 = new string[6];
                    pathsplitted10[0] = th;
                    pathsplitted10[1] = tm;
                    pathsplitted10[2] = ts;
                    pathsplitted10[3] = "U";
                    pathsplitted10[4] = infotr;
                    pathsplitted10[5] = ".zip";
                    String destzipfilezip = String.Concat(pathsplitted10);

                    // destfileperf is the report name with the extension chosen from
                    // cb_RaporFormati. Its existence is taken to mean the analysis is done.
                    String[] pathsplitted11 = new string[6];
                    pathsplitted11[0] = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                    pathsplitted11[1] = "-u";
                    pathsplitted11[2] = infotr;
                    pathsplitted11[3] = "-";
                    pathsplitted11[4] = tb_FileName.Text;
                    pathsplitted11[5] = rplcfilename;
                    String destfileperf = String.Concat(pathsplitted11);


                    // The download runs only for an active unit at status 0 or 1. STATUSINFO holds
                    // numeric strings, so a non-numeric entry throws here.
                    if (UcAktif && System.Convert.ToInt16(STATUSINFO[j]) < 2)
                    {



                        // One slot per time slot of the day. Each source row is placed at its
                        // computed slot, later rows overwrite earlier ones at the same slot, and
                        // slots that are never filled stay null.
                        String[] DataTimeline = new String[maxsize];

                        String DownloadTimeStamp = "";
                        int Linecounter = 0;

                        // Leftovers from an earlier attempt are removed so the write at the end of
                        // this stage always starts a new combined csv.
                        if (File.Exists(exporteddatapath + destzipfilecsv) == true) { File.Delete(exporteddatapath + destzipfilecsv); }
                        if (File.Exists(exporteddatapath + destfilecsv) == true) { File.Delete(exporteddatapath + destfilecsv); }
                        try
                        {
                            #region DOWNLOAD PHASE

                            // EmptyDataCount ends up as either the database value-column count or
                            // the field count of the last file line read. It is then used to build
                            // Sdetotalinformation.
                            int EmptyDataCount = 0;

                            // DataMode selects one of four sources: db, csv, p2p or ftp. Any other
                            // value leaves every DataTimeline slot null.
                            if (DataMode == "db")
                            {

                                // ar1Connect is opened for dateonly and CloseAR1 closes it right
                                // after the single table read. The engine is chosen by the text of
                                // cb_db2.
                                ar1Connect(dateonly);
                                ds.Clear();

                                // Each manager receives the two filter strings, the table name and
                                // datetimeformatARC. When cb_db2 matches none of the five names,
                                // ds is left as cleared above.
                                if (cb_db2.SelectedItem.ToString() == "ORACLE") { ds = ORACLEManagerARC.RETURNSingleTable(sqlfilterdate, endfilterdate, tablename, datetimeformatARC); }
                                else if (cb_db2.SelectedItem.ToString() == "SQLSERVER") { ds = SQLSERVERManagerARC.RETURNSingleTable(sqlfilterdate, endfilterdate, tablename, datetimeformatARC); }
                                else if (cb_db2.SelectedItem.ToString() == "FIREBIRD") { ds = FIREBIRDManagerARC.RETURNSingleTable(sqlfilterdate, endfilterdate, tablename, datetimeformatARC); }
                                else if (cb_db2.SelectedItem.ToString() == "MYSQL") { ds = MYSQLManagerARC.RETURNSingleTable(sqlfilterdate, endfilterdate, tablename, datetimeformatARC); }
                                else if (cb_db2.SelectedItem.ToString() == "OLEDB CSV") { ds = OLEDBManagerARC.RETURNSingleTable(sqlfilterdate, endfilterdate, tablename, datetimeformatARC); }

                                CloseAR1();

                                // The last column of the table is the timestamp, and the columns
                                // before it are values. When the table has fewer value columns
                                // than ucGelenVeriSayisi, each row is padded with that many "-999"
                                // entries.
                                EmptyDataCount = ds.Tables[0].Columns.Count - 1;
                                if (EmptyDataCount < ucGelenVeriSayisi) { headercounterXX = ucGelenVeriSayisi - EmptyDataCount; }

                                // Each row becomes one timeline line, placed by the time value in
                                // its last column.
                                for (int mydt = 0; mydt < ds.Tables[0].Rows.Count; mydt++)
                                {
                                    DateTime dataaa = Convert.ToDateTime(ds.Tables[0].Rows[mydt][EmptyDataCount].ToString());
                                    String lhour = String.Format("{0:00}", dataaa.Hour);
                                    String lminute = String.Format("{0:00}", dataaa.Minute);
                                    String lsecond = String.Format("{0:00}", dataaa.Second);

                                    // lsnoms keeps only the tenths digit, padded: 470 ms gives
                                    // floor(4.7) = 4, times 10 = 40, shown as "40".
                                    String lsnoms = String.Format("{0:00}", Convert.ToInt32(Math.Floor(Convert.ToDouble(dataaa.Millisecond) / 100) * 10));
                                    // Slot index and timestamp per resolution, all for
                                    // 01:02:03.470. With 864000 slots: (3723000+470)/100 = 37234
                                    // and "01:02:03.40". With 86400: 3723 and "01:02:03". With
                                    // 1440: 62 and "01:02". With 24: 1 and "01".
                                    // cb_TamZamanFormati pads the two shorter forms out to
                                    // hh:mm:ss.
                                    if (maxsize == 864000) { DownloadTimeStamp = lhour + ":" + lminute + ":" + lsecond + "." + lsnoms; Linecounter = (dataaa.Hour * 60 * 60 * 1000 + dataaa.Minute * 60 * 1000 + dataaa.Second * 1000 + dataaa.Millisecond) / 100; }
                                    else if (maxsize == 86400) { DownloadTimeStamp = lhour + ":" + lminute + ":" + lsecond; Linecounter = dataaa.Hour * 60 * 60 + dataaa.Minute * 60 + dataaa.Second; }
                                    else if (maxsize == 1440) { DownloadTimeStamp = lhour + ":" + lminute; if (cb_TamZamanFormati.Checked) { DownloadTimeStamp = DownloadTimeStamp + ":00"; } Linecounter = dataaa.Hour * 60 + dataaa.Minute; }
                                    else if (maxsize == 24) { DownloadTimeStamp = lhour; if (cb_TamZamanFormati.Checked) { DownloadTimeStamp = DownloadTimeStamp + ":00:00"; } Linecounter = dataaa.Hour; }

                                    // Each line is tarih;timestamp;slot+1;values, so the third
                                    // field is a one-based sequence: slot 3723 yields
                                    // "...;01:02:03;3724;v1;v2".
                                    String x = tarih + ";" + DownloadTimeStamp;
                                    String y = "";
                                    // The value columns are copied in table order, each followed
                                    // by a separator.
                                    for (int bmx = 0; bmx < EmptyDataCount; bmx++)
                                    {
                                        y = y + ds.Tables[0].Rows[mydt][bmx].ToString() + ";";
                                    }
                                    if (headercounterXX > 0) { for (int bmz = 0; bmz < headercounterXX; bmz++) { y = y + "-999;"; } }


                                    String linereal = x + ";" + Convert.ToString((Linecounter + 1)) + ";" + y;
                                    // TrimEnd removes every trailing semicolon, so trailing empty
                                    // values disappear together with the last separator.
                                    linereal = linereal.TrimEnd(';');
                                    DataTimeline[Linecounter] = linereal;
                                }

                                // The last row's values are kept in headercounterdetectedX for
                                // CHECKSTATICHEADERDATA. This needs at least two rows. If the
                                // table has more value columns than the configured count, the copy
                                // throws and the empty catch handles it.
                                try
                                {
                                    int lastIndex = ds.Tables[0].Rows.Count - 1;
                                    if (lastIndex > 0)
                                    {
                                        for (int vc = 0; vc < EmptyDataCount; vc++)
                                        {
                                            headercounterdetectedX[vc] = ds.Tables[0].Rows[lastIndex][vc].ToString();
                                        }
                                    }
                                }
                                catch { headercounterdetectedX.Initialize(); }


                            }
                            else if (DataMode == "csv")
                            {
                                // cont records that the csv was unpacked here. The unpacked csv is
                                // deleted after reading, so only the zip stays in DirPathDB.
                                bool cont = false;
                                // The zip is used only when its csv is missing.
                                // ExtractZipEntriesInto is tried first, and DosyayiUnZiple only if
                                // the csv still has not appeared; its result becomes cont.
                                if (File.Exists(DirPathDB + fulldbtablename) == false && File.Exists(DirPathDB + fulldbtablezipname) == true)//CASE USE OLD EXISTING ZIP FILES
                                {
                                    using (ZipFile fmt = new ZipFile(DirPathDB + fulldbtablezipname))
                                    {
                                        fmt.Encryption = EncryptionAlgorithm.None;
                                        ExtractZipEntriesInto(fmt, DirPathDB); fmt.Dispose();
                                        if (File.Exists(DirPathDB + fulldbtablename) == false) { cont = DosyayiUnZiple(DirPathDB + fulldbtablezipname, DirPathDB); } else { cont = true; }
                                    }
                                }
                                //CASE USE EXISTING CSV OR ZIP FILES
                                StreamReader scr = new StreamReader(DirPathDB + fulldbtablename, IOEnc);

                                // The reader opened just above needs the csv to exist by now. When
                                // neither file was present, that open throws FileNotFoundException
                                // into the download catch, which sets status 1 and increments
                                // FAILCOUNT[j].
                                String ts4 = null;
                                while ((ts4 = scr.ReadLine()) != null)
                                {
                                    // Fields are separated by semicolons, with the timestamp first
                                    // and the values after it, the reverse of the database row
                                    // layout.
                                    String[] sck = strisl1.SplitByString(ts4, ";");

                                    EmptyDataCount = sck.Length;
                                    // ucGelenVeriSayisi shrinks to the smallest column count seen,
                                    // minus the timestamp column, so later steps never index past
                                    // a short row.
                                    if (EmptyDataCount - 1 < ucGelenVeriSayisi) { ucGelenVeriSayisi = (EmptyDataCount - 1); }

                                    DateTime trs;
                                    // A line whose first field is not a date, such as a header, is
                                    // skipped. The narrowing above has already run for it, so a
                                    // short header line also lowers ucGelenVeriSayisi.
                                    try { trs = Convert.ToDateTime(sck[0]); } catch { continue; }
                                    String lhour = String.Format("{0:00}", trs.Hour);
                                    String lminute = String.Format("{0:00}", trs.Minute);
                                    String lsecond = String.Format("{0:00}", trs.Second);
                                    String lsnoms = String.Format("{0:00}", Convert.ToInt32(Math.Floor(Convert.ToDouble(trs.Millisecond) / 100) * 10));
                                    // Same slot and timestamp rules as in the database path.
                                    if (maxsize == 864000) { DownloadTimeStamp = lhour + ":" + lminute + ":" + lsecond + "." + lsnoms; Linecounter = (trs.Hour * 60 * 60 * 1000 + trs.Minute * 60 * 1000 + trs.Second * 1000 + trs.Millisecond) / 100; }
                                    else if (maxsize == 86400) { DownloadTimeStamp = lhour + ":" + lminute + ":" + lsecond; Linecounter = trs.Hour * 60 * 60 + trs.Minute * 60 + trs.Second; }
                                    else if (maxsize == 1440) { DownloadTimeStamp = lhour + ":" + lminute; if (cb_TamZamanFormati.Checked) { DownloadTimeStamp = DownloadTimeStamp + ":00"; } Linecounter = trs.Hour * 60 + trs.Minute; }
                                    else if (maxsize == 24) { DownloadTimeStamp = lhour; if (cb_TamZamanFormati.Checked) { DownloadTimeStamp = DownloadTimeStamp + ":00:00"; } Linecounter = trs.Hour; }

                                    String x = tarih + ";" + DownloadTimeStamp;
                                    String y = "";
                                    // Every field after the timestamp is copied as it is, with no
                                    // -999 padding, so short rows give short timeline lines.
                                    for (int w = 1; w < EmptyDataCount; w++)
                                    {
                                        y = y + sck[w] + ";";
                                    }

                                    String linereal = x + ";" + Convert.ToString((Linecounter + 1)) + ";" + y;
                                    linereal = linereal.TrimEnd(';');
                                    DataTimeline[Linecounter] = linereal;

                                }
                                // The reader is closed before the unpacked csv is deleted.
                                scr.Close();
                                if (cont) { File.Delete(DirPathDB + fulldbtablename); }


                            }
                            else if (DataMode == "p2p")
                            {

                                // P2PClient is built for the port in the FTPPort1 cell and asked
                                // for "th|tm|ts|<zip name>" from IPAdr, saving into
                                // exporteddatapath.
                                P2PClient myp2pclient = new P2PClient(Convert.ToInt32(FFFFTPPort));
                                myp2pclient.DownloadToClient(IPAdr, th + "|" + tm + "|" + ts + "|" + fulldbtablezipname, exporteddatapath + fulldbtablezipname, Convert.ToInt32(FFFFTPPort));

                                bool cont = false;
                                // From here the p2p branch treats the received zip exactly as the
                                // csv branch treats its zip, except that the folder is
                                // exporteddatapath.
                                if (File.Exists(exporteddatapath + fulldbtablename) == false && File.Exists(exporteddatapath + fulldbtablezipname) == true)
                                {
                                    using (ZipFile fmt = new ZipFile(exporteddatapath + fulldbtablezipname))
                                    {
                                        fmt.Encryption = EncryptionAlgorithm.None;
                                        ExtractZipEntriesInto(fmt, exporteddatapath); fmt.Dispose();
                                        if (File.Exists(exporteddatapath + fulldbtablename) == false) { cont = DosyayiUnZiple(exporteddatapath + fulldbtablezipname, exporteddatapath); } else { cont = true; }
                                    }
                                }

                                //CASE USE EXISTING CSV OR ZIP FILES
                                StreamReader scr = new StreamReader(exporteddatapath + fulldbtablename, IOEnc);

                                String ts4 = null;
                                while ((ts4 = scr.ReadLine()) != null)
                                {
                                    String[] sck = strisl1.SplitByString(ts4, ";");

                                    EmptyDataCount = sck.Length;
                                    // The same narrowing and line building as in the csv branch
                                    // follow.
                                    if (EmptyDataCount-1 < ucGelenVeriSayisi) { ucGelenVeriSayisi = (EmptyDataCount-1); }

                                    DateTime trs;
                                    try { trs = Convert.ToDateTime(sck[0]); } catch { continue; }
                                    String lhour = String.Format("{0:00}", trs.Hour);
                                    String lminute = String.Format("{0:00}", trs.Minute);
                                    String lsecond = String.Format("{0:00}", trs.Second);
                                    String lsnoms = String.Format("{0:00}", Convert.ToInt32(Math.Floor(Convert.ToDouble(trs.Millisecond) / 100) * 10));
                                    if (maxsize == 864000) { DownloadTimeStamp = lhour + ":" + lminute + ":" + lsecond + "." + lsnoms; Linecounter = (trs.Hour * 60 * 60 * 1000 + trs.Minute * 60 * 1000 + trs.Second * 1000 + trs.Millisecond) / 100; }
                                    else if (maxsize == 86400) { DownloadTimeStamp = lhour + ":" + lminute + ":" + lsecond; Linecounter = trs.Hour * 60 * 60 + trs.Minute * 60 + trs.Second; }
                                    else if (maxsize == 1440) { DownloadTimeStamp = lhour + ":" + lminute; if (cb_TamZamanFormati.Checked) { DownloadTimeStamp = DownloadTimeStamp + ":00"; } Linecounter = trs.Hour * 60 + trs.Minute; }
                                    else if (maxsize == 24) { DownloadTimeStamp = lhour; if (cb_TamZamanFormati.Checked) { DownloadTimeStamp = DownloadTimeStamp + ":00:00"; } Linecounter = trs.Hour; }

                                    String x = tarih + ";" + DownloadTimeStamp;
                                    String y = "";
                                    for (int w = 1; w < EmptyDataCount; w++)
                                    {
                                        y = y + sck[w] + ";";
                                    }
                                    String linereal = x + ";" + Convert.ToString((Linecounter + 1)) + ";" + y;
                                    linereal = linereal.TrimEnd(';');
                                    DataTimeline[Linecounter] = linereal;

                                }
                                scr.Close();
                                // The downloaded zip and the csv unpacked from it are deleted,
                                // so a rerun unpacks the zip it downloads afresh.
                                if (cont) { File.Delete(exporteddatapath + fulldbtablezipname); File.Delete(exporteddatapath + fulldbtablename); }
                            }
                            else if (DataMode == "ftp")
                            {

                                new TestFtpDll();
                                // The FTP branch uses the same port cell and logs in with
                                // UcKisaAdi plus a value that encdec1.Encrypt derives from it.
                                TestFtpDll.FtpDll myftpdll = new TestFtpDll.FtpDll();
                                myftpdll.setRemoteHost(Convert.ToUInt32(FFFFTPPort));
                                myftpdll.funIOpen();
                                myftpdll.funIConnect(IPAdr, UcKisaAdi, encdec1.Encrypt(UcKisaAdi, "ENCRYPTION_KEY_PLACEHOLDER"));
                                // On the server it enters CSV, th, tm and ts in turn. tm and ts
                                // are used unpadded here, unlike the two-digit folders in
                                // DirPathDB.
                                myftpdll.funFTPChangeDir("CSV");
                                myftpdll.funFTPChangeDir(th);
                                myftpdll.funFTPChangeDir(tm);
                                myftpdll.funFTPChangeDir(ts);
                                // The local zip is removed before the download so a failed
                                // transfer cannot leave an older archive to be unpacked below.
                                if (File.Exists(exporteddatapath + fulldbtablezipname) == true) { File.Delete(exporteddatapath + fulldbtablezipname); }
                                tb_Message.Text = fulldbtablezipname + " indiriliyor...";
                                tb_Message.Refresh();
                                myftpdll.funFTPGetFile(fulldbtablezipname, exporteddatapath + fulldbtablezipname);

                                bool cont = false;
                                // Unpacking, reading and cleanup match the p2p branch.
                                if (File.Exists(exporteddatapath + fulldbtablename) == false && File.Exists(exporteddatapath + fulldbtablezipname) == true)
                                {
                                    using (ZipFile fmt = new ZipFile(exporteddatapath + fulldbtablezipname))
                                    {
                                        fmt.Encryption = EncryptionAlgorithm.None;
                                        ExtractZipEntriesInto(fmt, exporteddatapath); fmt.Dispose();
                                        if (File.Exists(exporteddatapath + fulldbtablename) == false) { cont = DosyayiUnZiple(exporteddatapath + fulldbtablezipname, exporteddatapath); } else { cont = true; }
                                    }
                                }

                                //CASE USE EXISTING CSV OR ZIP FILES
                                StreamReader scr = new StreamReader(exporteddatapath + fulldbtablename, IOEnc);

                                String ts4 = null;
                                while ((ts4 = scr.ReadLine()) != null)
                                {
                                    String[] sck = strisl1.SplitByString(ts4, ";");

                                    EmptyDataCount = sck.Length;
                                    if (EmptyDataCount - 1 < ucGelenVeriSayisi) { ucGelenVeriSayisi = (EmptyDataCount - 1); }

                                    DateTime trs;
                                    try { trs = Convert.ToDateTime(sck[0]); } catch { continue; }
                                    String lhour = String.Format("{0:00}", trs.Hour);
                                    String lminute = String.Format("{0:00}", trs.Minute);
                                    String lsecond = String.Format("{0:00}", trs.Second);
                                    String lsnoms = String.Format("{0:00}", Convert.ToInt32(Math.Floor(Convert.ToDouble(trs.Millisecond) / 100) * 10));
                                    if (maxsize == 864000) { DownloadTimeStamp = lhour + ":" + lminute + ":" + lsecond + "." + lsnoms; Linecounter = (trs.Hour * 60 * 60 * 1000 + trs.Minute * 60 * 1000 + trs.Second * 1000 + trs.Millisecond) / 100; }
                                    else if (maxsize == 86400) { DownloadTimeStamp = lhour + ":" + lminute + ":" + lsecond; Linecounter = trs.Hour * 60 * 60 + trs.Minute * 60 + trs.Second; }
                                    else if (maxsize == 1440) { DownloadTimeStamp = lhour + ":" + lminute; if (cb_TamZamanFormati.Checked) { DownloadTimeStamp = DownloadTimeStamp + ":00"; } Linecounter = trs.Hour * 60 + trs.Minute; }
                                    else if (maxsize == 24) { DownloadTimeStamp = lhour; if (cb_TamZamanFormati.Checked) { DownloadTimeStamp = DownloadTimeStamp + ":00:00"; } Linecounter = trs.Hour; }

                                    String x = tarih + ";" + DownloadTimeStamp;
                                    String y = "";
                                    for (int w = 1; w < EmptyDataCount; w++)
                                    {
                                        y = y + sck[w] + ";";
                                    }
                                    String linereal = x + ";" + Convert.ToString((Linecounter + 1)) + ";" + y;
                                    linereal = linereal.TrimEnd(';');
                                    DataTimeline[Linecounter] = linereal;

                                }
                                scr.Close();
                                if (cont) { File.Delete(exporteddatapath + fulldbtablezipname); File.Delete(exporteddatapath + fulldbtablename); }

                            }

                            #endregion


                            // EmptyDataCount comes from the last source that was read. For the
                            // database it is the column count without the timestamp; for files it
                            // is the field count of the last line read. Each unit starts from
                            // the three key columns, so it carries only its own digits.
                            Sdetotalinformation = "0;0;0;";
                            // VeriDeposu[j, i, 9] is appended for each counted column i, and the
                            // trimmed string is handed to DataDoldur.
                            for (int i = 0; i < EmptyDataCount; i++)
                            {
                                Sdetotalinformation = Sdetotalinformation + VeriDeposu[j, i, 9] + ";";
                            }
                            Sdetotalinformation = Sdetotalinformation.TrimEnd(MyChar);




                            #region NOTBLANKDATAFILL
                            // With cb_Doldur checked, DataDoldur receives the fill method index,
                            // maxsize, cb_UYARI, the configured column count plus two and
                            // Sdetotalinformation. The array it returns replaces DataTimeline for
                            // every later step.
                            if (cb_Doldur.Checked)
                            {
                                DataTimeline = DataDoldur(DataTimeline, cb_DoldurmaYontemi.SelectedIndex, maxsize, cb_UYARI.Checked, GelenVeriSayisi[j] + 2, Sdetotalinformation);
                            }
                            #endregion



                            #region DATA CORRECTION
                            // AllEquations holds one row per value column and one column per slot.
                            // The correction pass reads a line from every slot.
                            double[,] AllEquations = new double[ucGelenVeriSayisi, maxsize];
                            // CHECKVERIDUZELTME(j) decides whether the correction pass runs.
                            // Without it the lines keep their source values.
                            bool DVTCheck = CHECKVERIDUZELTME(j);


                            if (DVTCheck)
                            {


                                for (int e = 0; e < maxsize; e++)
                                {
                                    String[] totalcounted = strisl1.SplitByString(DataTimeline[e], ";");

                                    for (int dt = 3; dt < totalcounted.Length; dt++)
                                    {
                                        AllEquations[(dt - 3), e] = Convert.ToDouble(totalcounted[dt]);
                                    }

                                    String xcopy = totalcounted[0] + ";" + totalcounted[1] + ";" + totalcounted[2];

                                    DataTimeline[e] = xcopy;
                                }


                                // For each configured column, VeriDeposu[j, ab, 17] and [18]
                                // switch the broad and narrow spike filters, and [19] names the
                                // interpolation. Any name other than none keeps
                                // interpolateexcrapdata true.
                                for (int ab = 0; ab < GelenVeriSayisi[j]; ab++)
                                {
                                    #region HELPER

                                    bool delexcrapdata = Convert.ToBoolean(VeriDeposu[j, ab, 17]);
                                    bool nsbexcrapdata = Convert.ToBoolean(VeriDeposu[j, ab, 18]);

                                    bool interpolateexcrapdata = true;
                                    String interpolatetype = VeriDeposu[j, ab, 19].ToLower();


                                    if (interpolatetype == "none")
                                    {
                                        interpolateexcrapdata = false;
                                    }

                                    // itype codes: linear 1, lagrange 2, newton 3, cubicspline 4,
                                    // none 5. An unknown name keeps the default 5 while
                                    // interpolateexcrapdata stays true, so the column passes
                                    // through the spike filters with no interpolation.
                                    int itype = 5;
                                    if (interpolatetype == "linear") { itype = 1; }
                                    else if (interpolatetype == "lagrange") { itype = 2; }
                                    else if (interpolatetype == "newton") { itype = 3; }
                                    else if (interpolatetype == "cubicspline") { itype = 4; }
                                    else if (interpolatetype == "none") { itype = 5; }
                                    #endregion


                                    if (delexcrapdata || nsbexcrapdata || interpolateexcrapdata)
                                    {
                                        // The column is copied into its own array because the
                                        // filters take and return a one-dimensional array of
                                        // maxsize values.
                                        double[] FilteredInputArray = new double[maxsize];

                                        #region HELPER
                                        for (int h = 0; h < maxsize; h++)
                                        {
                                            FilteredInputArray[h] = AllEquations[ab, h];
                                        }
                                        #endregion

                                        // The order matters: the broad filter runs before the
                                        // narrow one, and interpolation sees their output. Each
                                        // filter gets VeriDeposu[j, ab, 9] as a short, plus
                                        // maxsize and the array, and returns the array used next.
                                        if (delexcrapdata) { FilteredInputArray = DoBroadSpikeFilter(Convert.ToInt16(VeriDeposu[j, ab, 9]), maxsize, FilteredInputArray); }
                                        if (nsbexcrapdata) { FilteredInputArray = DoNarrowSpikeFilter(Convert.ToInt16(VeriDeposu[j, ab, 9]), maxsize, FilteredInputArray); }

                                        // Types 2, 3 and 4 all go to DoLagrangeInterpolation,
                                        // which receives itype to tell them apart. Both
                                        // interpolation calls also take column settings 21, 20 and
                                        // 22.
                                        if (itype == 1) { FilteredInputArray = DoLinearInterpolation(Convert.ToBoolean(VeriDeposu[j, ab, 21]), maxsize, Convert.ToInt16(VeriDeposu[j, ab, 20]), Convert.ToInt16(VeriDeposu[j, ab, 9]), Convert.ToDouble(VeriDeposu[j, ab, 22]), FilteredInputArray); }
                                        else if (itype == 2 || itype == 3 || itype == 4) { FilteredInputArray = DoLagrangeInterpolation(Convert.ToBoolean(VeriDeposu[j, ab, 21]), maxsize, Convert.ToInt16(VeriDeposu[j, ab, 20]), itype, Convert.ToInt16(VeriDeposu[j, ab, 9]), Convert.ToDouble(VeriDeposu[j, ab, 22]), FilteredInputArray); }

                                        // The filtered values are written back into the column's
                                        // row so the rebuild loop below sees them.
                                        for (int h = 0; h < maxsize; h++)
                                        {
                                            AllEquations[ab, h] = FilteredInputArray[h];
                                        }
                                    }

                                }

                                // Values are appended column by column to each slot's three-field
                                // prefix, giving date;time;seq;c1;c2... Each double is formatted
                                // under the current culture.
                                for (int z = 0; z < GelenVeriSayisi[j]; z++)
                                {
                                    for (int t = 0; t < maxsize; t++)
                                    {
                                        DataTimeline[t] = DataTimeline[t] + ";" + AllEquations[z, t];
                                    }
                                }



                            }
                            #endregion



                            StreamWriter sw = null;

                            // The file was deleted at the start of the stage, so normally the
                            // create branch runs. That branch builds exporteddatapath through
                            // MyExtensions.CreateDirectory before the writer is opened.
                            if (File.Exists(exporteddatapath + destfilecsv) == false)
                            {
                                DirectoryInfo mydir = new DirectoryInfo(exporteddatapath);
                                MyExtensions.CreateDirectory(mydir);
                                sw = new StreamWriter(exporteddatapath + destfilecsv, false, IOEnc);
                            }
                            else
                            {
                                sw = new StreamWriter(exporteddatapath + destfilecsv, true, IOEnc);
                            }

                            #region RETURN REFERENCE
                            // Only filled slots are written, in slot order, so the combined csv is
                            // sorted by time whatever order the source rows came in.
                            for (int i = 0; i < maxsize; i++)
                            {
                                if (DataTimeline[i] != null)
                                {
                                    sw.WriteLine(DataTimeline[i]);
                                }
                            }
                            sw.Close();
                            #endregion

                            // ConvertedTrue is set before the status update, so a failure in the
                            // refresh calls below is told apart in the catch. Status 2 and orange
                            // mark the download as done.
                            ConvertedTrue = true;
                            STATUSINFO[j] = "2";
                            #region HELPER
                            dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = System.Drawing.Color.Orange;


                            REFRESHPAGE();
                            // WriteStatusInfo(th, tm, ts) is called after every status change in
                            // this method, keyed by the date fields.
                            WriteStatusInfo(th, tm, ts);
                            this.Refresh();
                            #endregion
                        }
                        catch
                        {
                            #region HELPER
                            // Every download or write failure leaves status 1, so the next call
                            // retries the download. Only failures before the csv was written count
                            // in FAILCOUNT[j] and show dark red; later failures show red.
                            if (ConvertedTrue == false)
                            {
                                STATUSINFO[j] = "1";
                                dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = System.Drawing.Color.DarkRed;
                                REFRESHPAGE();

                                FAILCOUNT[j] = FAILCOUNT[j] + 1;
                            }
                            else
                            {
                                STATUSINFO[j] = "1";
                                dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = System.Drawing.Color.Red;
                                REFRESHPAGE();
                            }




                            WriteStatusInfo(th, tm, ts);
                            this.Refresh();
                            #endregion
                        }
                    }


                    tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                    tb_Message.Refresh();

                    ResetCultureeInfo();

                    // The alert fires when cb_IKUyariModu is on and more than ten failures have
                    // been counted. Resetting FAILCOUNT[j] to 0 means the next alert needs eleven
                    // further counted failures.
                    if (cb_IKUyariModu.Checked && FAILCOUNT[j] > 10)
                    {
                        FAILCOUNT[j] = 0;

                        if (cb_EMail.Checked)
                        {
                            tb_Message.Text = UcAdi + " Uyarı E-Postası Gönderiliyor...";
                            tb_Message.Refresh();
                            try
                            {

                                // The systemnet variant needs a valid sender in
                                // tb_SMTPEPostaAdresi and at least one valid manager address. The
                                // first manager becomes To and the second CC.
                                if (mailsmtpmethod == "systemnet")
                                {

                                    MailSendTo = "";
                                    StatusMessage = "";

                                    String toAddress = tb_SMTPEPostaAdresi.Text;
                                    // When an address box is not valid, the built-in default
                                    // created on this line stays as From, and likewise for To
                                    // below.
                                    MailAddress from = new MailAddress("admin@mail.example");
                                    if (IsValidEmail(toAddress))
                                    {
                                        from = new MailAddress(toAddress);
                                        StatusMessage = StatusMessage + toAddress;
                                    }

                                    toAddress = tb_IKYoneticiAdresi1.Text;
                                    MailAddress to = new MailAddress("admin@mail.example");
                                    if (IsValidEmail(toAddress))
                                    {
                                        to = new MailAddress(toAddress);
                                        MailSendTo = MailSendTo + toAddress + ",";
                                    }


                                    MailMessage mail = new MailMessage(from, to);

                                    toAddress = tb_IKYoneticiAdresi2.Text;
                                    if (IsValidEmail(toAddress))
                                    {
                                        mail.CC.Add(toAddress);
                                        MailSendTo = MailSendTo + toAddress + ",";
                                    }

                                    MailSendTo = MailSendTo.TrimEnd(MyChar);

                                    // StatusMessage is non-empty only with a valid sender and
                                    // MailSendTo only with a valid manager, so both must be
                                    // present before anything is sent.
                                    if (MailSendTo != "" && StatusMessage != "")
                                    {
                                        mail.Subject = "ÖNEMLİ: Veri İndirme Hatası...Lütfen Okuyunuz...";
                                        mail.Body = DateTime.Now.ToString() + " İtibariyle " + IPAdr + " Adresinden Veri İndirme Problemi Yaşanmaktadır. Bu Sunucudan Peş Peşe Gerçekleştirilen 10 Denemede Veri İndirilememiştir. Lütfen bu IP adresinde Çalışan Veri Toplama ve Sunucu Programlarını veya Veri Kayıt Cihazını Kontrol Ediniz. Problem Çözümlenmediği Takdirde Bu Mesaj Her 10 Denemede Bir Kez Yeniden Gönderilecektir. Bu Mesaj MAESTRO fcmaster Yazılımı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";

                                        mail.Priority = MailPriority.High;
                                        mail.BodyEncoding = UTF8Encoding.UTF8;
                                        mail.IsBodyHtml = true;

                                        // The host comes from _SMTPServer[0]. Explicit credentials
                                        // use that same host text as their domain.
                                        SmtpClient sc = new SmtpClient(_SMTPServer[0].InnerText);
                                        if (cb_SMTPDefaultCredentials.Checked)
                                        {
                                            sc.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
                                        }
                                        else
                                        {
                                            NetworkCredential SMTPUserInfo = new NetworkCredential(tb_SMTPKullanici.Text, tb_SMTPSifre.Text, _SMTPServer[0].InnerText);
                                            sc.UseDefaultCredentials = false;
                                            sc.Credentials = SMTPUserInfo;
                                        }
                                        // tb_SMTPTimeOut is in seconds, while SmtpClient.Timeout
                                        // takes milliseconds: "30" becomes 30000.
                                        sc.Timeout = Convert.ToInt32(tb_SMTPTimeOut.Text) * 1000;
                                        try
                                        {
                                            // Send errors are swallowed, so a failed alert is not
                                            // retried until the counter passes ten again.
                                            sc.Send(mail);
                                        }
                                        catch { }
                                    }
                                    this.Refresh();
                                }
                                else if (mailsmtpmethod == "msoutlook")
                                {


                                    // The Outlook variant checks the sender box only for validity
                                    // and never uses it as the sender address.
                                    String MailSendTo2 = "";
                                    String StatusMessage2 = "";

                                    String toAddress;
                                    toAddress = tb_SMTPEPostaAdresi.Text;
                                    if (IsValidEmail(toAddress))
                                    {
                                        StatusMessage2 = StatusMessage2 + toAddress;
                                    }

                                    Microsoft.Office.Interop.Outlook.Application oApp;
                                    oApp = new Microsoft.Office.Interop.Outlook.Application();
                                    Microsoft.Office.Interop.Outlook.NameSpace oNS;
                                    oNS = oApp.GetNamespace("mapi");
                                    // Logon passes no profile or password, asks Outlook to show
                                    // its dialog if needed, and requests a new session.
                                    oNS.Logon(Missing.Value, Missing.Value, true, true);

                                    Microsoft.Office.Interop.Outlook.MailItem oMsg = (Microsoft.Office.Interop.Outlook.MailItem)oApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);

                                    oMsg.Subject = "ÖNEMLİ: Veri İndirme Hatası...Lütfen Okuyunuz...";
                                    oMsg.HTMLBody = DateTime.Now.ToString() + " İtibariyle " + IPAdr + " Adresinden Veri İndirme Problemi Yaşanmaktadır. Bu Sunucudan Peş Peşe Gerçekleştirilen 10 Denemede Veri İndirilememiştir. Lütfen bu IP adresinde Çalışan Veri Toplama ve Sunucu Programlarını veya Veri Kayıt Cihazını Kontrol Ediniz. Problem Çözümlenmediği Takdirde Bu Mesaj Her 10 Denemede Bir Kez Yeniden Gönderilecektir. Bu Mesaj MAESTRO fcmaster Yazılımı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";

                                    Microsoft.Office.Interop.Outlook.Recipients oRecips = oMsg.Recipients;

                                    // Each valid manager address is added as a recipient and
                                    // resolved immediately.
                                    toAddress = tb_IKYoneticiAdresi1.Text;
                                    if (IsValidEmail(toAddress))
                                    {
                                        Microsoft.Office.Interop.Outlook.Recipient oRecip = oRecips.Add(toAddress);
                                        oRecip.Resolve();

                                        MailSendTo2 = MailSendTo2 + toAddress + ",";
                                    }

                                    toAddress = tb_IKYoneticiAdresi2.Text;
                                    if (IsValidEmail(toAddress))
                                    {
                                        Microsoft.Office.Interop.Outlook.Recipient oRecip = oRecips.Add(toAddress);
                                        oRecip.Resolve();

                                        MailSendTo2 = MailSendTo2 + toAddress + ",";
                                    }

                                    MailSendTo2 = MailSendTo2.TrimEnd(MyChar);

                                    // The message is sent only with a valid sender box and at
                                    // least one valid manager address; save and send errors are
                                    // swallowed.
                                    if (MailSendTo2 != "" && StatusMessage2 != "")
                                    {
                                        oMsg.BodyFormat = Microsoft.Office.Interop.Outlook.OlBodyFormat.olFormatHTML;
                                        try
                                        {
                                            oMsg.Save();
                                            oMsg.Send();
                                        }
                                        catch { }
                                    }


                                    // Logoff runs and the interop references are dropped whether
                                    // or not the message was sent.
                                    oNS.Logoff();
                                    oRecips = null;
                                    oMsg = null;
                                    oNS = null;
                                    oApp = null;
                                    this.Refresh();

                                }
                                // The netsmtp variant configures host, port, SSL and timeout from
                                // the SMTP boxes. Convert.ToInt16 limits tb_SMTPPort to 32767, and
                                // a larger value throws into the swallowing catch below.
                                if (mailsmtpmethod == "netsmtp")
                                {

                                    mail = new MailMessage();

                                    MailSendTo = "";
                                    StatusMessage = "";

                                    String toAddress;
                                    toAddress = tb_SMTPEPostaAdresi.Text;
                                    if (IsValidEmail(toAddress))
                                    {
                                        StatusMessage = StatusMessage + toAddress;
                                    }

                                    NetworkCredential mySmtpAuth = new NetworkCredential(tb_SMTPKullanici.Text, tb_SMTPSifre.Text);
                                    SmtpClient smtpClient1 = new SmtpClient();
                                    smtpClient1.Port = Convert.ToInt16(tb_SMTPPort.Text);
                                    smtpClient1.Host = tb_SMTPSunucu.Text;
                                    smtpClient1.EnableSsl = cb_SMTPSSLKullan.Checked;
                                    smtpClient1.DeliveryMethod = SmtpDeliveryMethod.Network;
                                    smtpClient1.Timeout = Convert.ToInt32(tb_SMTPTimeOut.Text) * 1000;

                                    // The default-credentials box switches between the logged-on
                                    // user and the name and password boxes.
                                    if (cb_SMTPDefaultCredentials.Checked)
                                    {
                                        smtpClient1.UseDefaultCredentials = true;
                                    }
                                    else
                                    {
                                        smtpClient1.Credentials = mySmtpAuth;
                                    }

                                    toAddress = tb_IKYoneticiAdresi1.Text;
                                    if (IsValidEmail(toAddress))
                                    {
                                        MailSendTo = MailSendTo + toAddress + ",";
                                    }

                                    toAddress = tb_IKYoneticiAdresi2.Text;
                                    if (IsValidEmail(toAddress))
                                    {
                                        MailSendTo = MailSendTo + toAddress + ",";
                                    }

                                    MailSendTo = MailSendTo.TrimEnd(MyChar);

                                    if (MailSendTo != "" && StatusMessage != "")
                                    {
                                        String subject1 = "ÖNEMLİ: Veri İndirme Hatası...Lütfen Okuyunuz...";
                                        String body1 = "";
                                        body1 = DateTime.Now.ToString() + " İtibariyle " + IPAdr + " Adresinden Veri İndirme Problemi Yaşanmaktadır. Bu Sunucudan Peş Peşe Gerçekleştirilen 10 Denemede Veri İndirilememiştir. Lütfen bu IP adresinde Çalışan Veri Toplama ve Sunucu Programlarını veya Veri Kayıt Cihazını Kontrol Ediniz. Problem Çözümlenmediği Takdirde Bu Mesaj Her 10 Denemede Bir Kez Yeniden Gönderilecektir. Bu Mesaj MAESTRO fcmaster Yazılımı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";

                                        // The comma list is split back into single recipients, and
                                        // each one is added to To.
                                        String[] MailSendTo1 = MailSendTo.Split(',');
                                        if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { mail.From = new System.Net.Mail.MailAddress(tb_SMTPEPostaAdresi.Text); }

                                        for (byte mt1 = 0; mt1 < MailSendTo1.Length; mt1++)
                                        {
                                            mail.To.Add(MailSendTo1[mt1]);
                                        }
                                        mail.Subject = subject1;
                                        mail.Body = body1;
                                        mail.IsBodyHtml = true;
                                        mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
                                        // The sender also becomes the reply-to address, and a
                                        // delivery failure notice is requested.
                                        if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { mail.ReplyToList.Add(tb_SMTPEPostaAdresi.Text); }
                                        try
                                        {
                                            smtpClient1.Send(mail);
                                        }
                                        catch { }
                                    }

                                }

                            }
                            catch { }

                            // Alert errors never change the unit's own status.
                            this.Refresh();
                        }
                    }



                    tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                    tb_Message.Refresh();

                    ResetCultureeInfo();

                    // takecounter counts the per-variable files already present for this unit.
                    int takecounter = 0;
                    // With reference processing off, FreqSuccesfull is forced true so the split
                    // stage is not blocked by a day file that was never read.
                    if (!FreqSuccesfull && !FREKANSISLEMLERICHECK())
                    {
                        FreqSuccesfull = true;
                    }

                    for (int it = 0; it < dgv_VeriTuru.RowCount; it++)  //For Every VARIABLE
                    {

                        string filenametemp = exporteddatapath + dgv_VeriTuru.Rows[it].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv;

                        if (File.Exists(filenametemp) == true)
                        {
                            takecounter = takecounter + 1;
                        }
                    }

                    // At status 3 or above, one existing per-variable file is enough to set
                    // converted, so packaging can run without redoing the split.
                    if (takecounter > 0 && Convert.ToInt16(STATUSINFO[j]) >= 3) { converted = true; }


                    // The split runs only at status 2 or below, and only while FreqSuccesfull
                    // holds.
                    if (UcAktif && Convert.ToInt16(STATUSINFO[j]) < 3)
                    {



                        if (FreqSuccesfull == true)
                        {


                            #region PILLAR
                            StreamReader firstreader = null;
                            // One writer and one FileInfo per dgv_VeriTuru row, indexed by row, so
                            // at most 100 variable rows are supported.
                            StreamWriter[] swc = new StreamWriter[100];
                            FileInfo[] fSys = new System.IO.FileInfo[100];

                            try
                            {


                                // A missing combined csv sets status 1 and throws into the generic
                                // catch. That catch keeps status 1 because converted is still
                                // false at this point.
                                if (File.Exists(exporteddatapath + destfilecsv) == false)
                                {
                                    STATUSINFO[j] = "1";
                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = System.Drawing.Color.Red;
                                    REFRESHPAGE();
                                    WriteStatusInfo(th, tm, ts);
                                    throw new System.Exception("Data File Not Found.");
                                }



                                // Old per-variable files for this day are deleted so each one is
                                // rebuilt from the combined csv.
                                for (int i = 0; i < dgv_VeriTuru.RowCount; i++) //For Every PARAMETER
                                {

                                    String newfilename = dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv;
                                    if (File.Exists(exporteddatapath + newfilename) == true)
                                    {
                                        File.Delete(exporteddatapath + newfilename);
                                    }

                                }


                                tb_Message.Text = UcAdi + " " + infotr + ".Ünite Verileri İşleniyor...";
                                tb_Message.Refresh();

                                encdec1 = new EncDec();
                                firstreader = new StreamReader(exporteddatapath + destfilecsv, IOEnc);


                                #region HELPER
                                // milk holds the line being built for each variable, vw the slots
                                // per output row, and cvx the last output row written.
                                String[] milk = new String[100];
                                double[] vw = new double[100];
                                int[] cvx = new int[100];

                                string line = "";
                                String tag = "";
                                String val = "";
                                String qua = "";
                                #endregion




                                #region FIELDINIT

                                #region HEADERISSUE
                                DOBAGCHECK();
                                // Fallback header lines used when a variable has no static header
                                // file. Together with the generated column header they make four
                                // lines, which is the totlinesofheader default used by the
                                // analysis.
                                tag = "UC ADI: " + dgv_Uc.Rows[j].Cells["UcAdi"].Value.ToString();
                                val = "UC ETIKETI: " + dgv_Uc.Rows[j].Cells["DownloadStatus1"].Value.ToString();
                                qua = "UC KURULU GUCU: " + dgv_Uc.Rows[j].Cells["KG1"].Value.ToString();
                                #endregion

                                for (int i = 0; i < dgv_VeriTuru.RowCount; i++)  //For Every VARIABLE
                                {

                                    // vw[i] is how many day slots one output row of the variable
                                    // covers. At 86400 slots, saniye gives 1, dakika 60 and saat
                                    // 3600.
                                    String period = dgv_VeriTuru.Rows[i].Cells["Period"].Value.ToString();

                                    if (maxsize == 864000)
                                    {
                                        if (period == "100m") { vw[i] = 1; }
                                        else if (period == "saniye") { vw[i] = 10; }
                                        else if (period == "dakika") { vw[i] = 600; }
                                        else if (period == "saat") { vw[i] = 36000; }
                                        else { vw[i] = 1; }
                                    }

                                    else if (maxsize == 86400)
                                    {
                                        // A period finer than the day resolution gets -999, which
                                        // stops the variable from getting a file. Any unknown
                                        // period counts as 1.
                                        if (period == "100m") { vw[i] = -999; }
                                        else if (period == "saniye") { vw[i] = 1; }
                                        else if (period == "dakika") { vw[i] = 60; }
                                        else if (period == "saat") { vw[i] = 3600; }
                                        else { vw[i] = 1; }
                                    }

                                    else if (maxsize == 1440)
                                    {
                                        if (period == "100m") { vw[i] = -999; }
                                        else if (period == "saniye") { vw[i] = -999; }
                                        else if (period == "dakika") { vw[i] = 1; }
                                        else if (period == "saat") { vw[i] = 60; }
                                        else { vw[i] = 1; }

                                    }

                                    else if (maxsize == 24)
                                    {
                                        if (period == "100m") { vw[i] = -999; }
                                        else if (period == "saniye") { vw[i] = -999; }
                                        else if (period == "dakika") { vw[i] = -999; }
                                        else if (period == "saat") { vw[i] = 1; }
                                        else { vw[i] = 1; }

                                    }


                                    // cvx[i] starts at -999, which guarantees that the first data
                                    // line of each variable is written.
                                    frekanslistTEIAS[i] = false;
                                    frekanslistLOCAL[i] = false;
                                    cvx[i] = -999;
                                }




                                #region HELPER

                                // A variable gets an output file when some dgv_FK row's Tur
                                // contains its Kis text and its vw is positive. Contains is a
                                // substring test, so Kis "P" also matches Tur "PQ".
                                for (int i = 0; i < dgv_VeriTuru.RowCount; i++)  //For Every VARIABLE
                                {
                                    for (int k = 0; k < dgv_FK.RowCount; k++)  //For Every TEIAS VARIABLE
                                    {
                                        if (dgv_FK.Rows[k].Cells["Tur"].Value.ToString().Contains(dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString()))
                                        {
                                            if (vw[i] > 0) { frekanslistLOCAL[i] = true; }
                                        }
                                    }
                                }
                                #endregion

                                for (int i = 0; i < dgv_VeriTuru.RowCount; i++)  //For Every VARIABLE
                                {
                                    if (frekanslistLOCAL[i])
                                    {
                                        // The file <Kis>_<destzipfilecsv> is created or
                                        // overwritten, and the variable's display name is added to
                                        // Units.
                                        FileInfo f = new FileInfo(exporteddatapath + dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv);
                                        {
                                            fSys[i] = f;
                                            swc[i] = fSys[i].CreateText();
                                            Units = Units + dgv_VeriTuru.Rows[i].Cells["Ad"].Value.ToString() + " ,";
                                            String validstaticheaderm = "";
                                            // The static header is
                                            // HEADERS\head_<Kis>_<UNIQUEID>.txt under tb_HamVeri.
                                            // Its lines are copied in order; without it, the three
                                            // fallback lines are written.
                                            validstaticheaderm = tb_HamVeri.Text + "\\HEADERS\\head_" + dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_" + dgv_Uc.Rows[j].Cells["UNIQUEID"].Value.ToString() + ".txt";
                                            if (File.Exists(validstaticheaderm) == true)
                                            {
                                                StreamReader myheadertestreader = new StreamReader(validstaticheaderm, IOEnc);
                                                string iwlt = myheadertestreader.ReadLine();
                                                while (iwlt != null)
                                                {
                                                    // A static line starting with TARIH; is already the
                                                    // column header, so frekanslistTEIAS suppresses the
                                                    // generated one.
                                                    if (iwlt.StartsWith("TARIH;")) { frekanslistTEIAS[i] = true; }
                                                    // Lines containing & go through
                                                    // CHECKSTATICHEADERDATA together with the last-row
                                                    // values from the database download.
                                                    if (iwlt.Contains("&")) { iwlt = CHECKSTATICHEADERDATA(j, ucGelenVeriSayisi, iwlt, headercounterdetectedX); }
                                                    swc[i].WriteLine(iwlt);
                                                    iwlt = myheadertestreader.ReadLine();
                                                }
                                                myheadertestreader.Close();
                                            }
                                            else
                                            {
                                                swc[i].WriteLine(tag);
                                                swc[i].WriteLine(val);
                                                swc[i].WriteLine(qua);
                                            }
                                        }
                                    }
                                }
                                if (Units != "") { Units = Units.TrimEnd(MyChar); }
                                // Variables without a static column header get TARIH;SAAT;SIRA_NO;
                                // followed by the FKVeri name of each bound (Bag) dgv_FK row
                                // matching the variable, in grid order. The value columns written
                                // below follow the same rows in the same order.
                                for (int i = 0; i < dgv_VeriTuru.RowCount; i++) //For Every VARIABLE
                                {
                                    if (!frekanslistTEIAS[i])
                                    {
                                        milk[i] = "TARIH;SAAT;SIRA_NO;";
                                        if (frekanslistLOCAL[i])
                                        {
                                            for (int k = 0; k < dgv_FK.RowCount; k++)  //For Every Filtered VARIABLE
                                            {
                                                if (Convert.ToBoolean(dgv_FK.Rows[k].Cells["Bag"].Value) == true)
                                                {
                                                    if (dgv_FK.Rows[k].Cells["Tur"].Value.ToString().Contains(dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString()))
                                                    {
                                                        milk[i] = milk[i] + dgv_FK.Rows[k].Cells["FKVeri"].Value + ";";
                                                    }
                                                }
                                            }

                                            milk[i] = milk[i].TrimEnd(MyChar);
                                            swc[i].WriteLine(milk[i]);
                                        }
                                    }

                                }


                                #endregion
                                // TEIAStakeindexer counts the data lines read from the combined
                                // csv.
                                int TEIAStakeindexer = 0;
                                string UcOrgPrimSName = GETPRIMSNAME();
                                // ucix_FREQ is the input column named FREKANS, as
                                // GETINITTABLECOLID finds it for this unit.
                                int ucix_FREQ = GETINITTABLECOLID("FREKANS", j, UcOrgPrimSName);

                                while ((line = firstreader.ReadLine()) != null)
                                {


                                    #region HELPER
                                    String[] adecade = strisl1.SplitByString(line, ";");
                                    #endregion

                                    if (FREKANSISLEMLERICHECK())
                                    {
                                        // With reference processing on, each line's FREKANS column
                                        // is overwritten from allTEIASDatas in line order: the
                                        // n-th line gets entry n-1, whatever its sequence field
                                        // says. A combined csv with more than 86400 lines runs
                                        // past the array and ends in the IndexOutOfRangeException
                                        // handler.
                                        adecade[ucix_FREQ] = allTEIASDatas[TEIAStakeindexer];
                                        TEIAStakeindexer = TEIAStakeindexer + 1;
                                    }


                                    for (int i = 0; i < dgv_VeriTuru.RowCount; i++)  //For Every VARIABLE
                                    {


                                        if (frekanslistLOCAL[i])
                                        {
                                            // Each output row keeps the date and time fields of
                                            // the first line of its period.
                                            milk[i] = adecade[0] + ";" + adecade[1] + ";";

                                            bool sendall = false;

                                            // The sequence field, with any ! or * marks removed,
                                            // becomes the output row number r =
                                            // floor((seq-1)/vw)+1, if RoundDownDigitsBottom rounds
                                            // down. With vw 60, seq 1 to 60 give 1 and seq 61
                                            // gives 2.
                                            String trtime = adecade[2].Replace("!", "").Replace("*", "");
                                            int r = Convert.ToInt32(RoundDownDigitsBottom(((Convert.ToDouble(trtime) - 1) / vw[i]), 0)) + 1;
                                            // A line is written only when r differs from the last
                                            // row written, so each period keeps its first line and
                                            // drops the rest.
                                            if (r != cvx[i]) { sendall = true; }
                                            milk[i] = milk[i] + r.ToString() + ";";

                                            for (int k = 0; k < dgv_FK.RowCount; k++)  //For Every Filtered VARIABLE
                                            {
                                                if (Convert.ToBoolean(dgv_FK.Rows[k].Cells["Bag"].Value) == true)
                                                {
                                                    if (dgv_FK.Rows[k].Cells["Tur"].Value.ToString().Contains(dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString()))
                                                    {
                                                        // GETFINALTABLECOLID(k, j) plus 2 gives the field
                                                        // index of the dgv_FK row's value in the split line.
                                                        milk[i] = milk[i] + adecade[GETFINALTABLECOLID(k, j) + 2] + ";";
                                                    }
                                                }
                                            }

                                            milk[i] = milk[i].TrimEnd(MyChar);

                                            if (sendall)
                                            {
                                                swc[i].WriteLine(milk[i]);
                                            }
                                            cvx[i] = r;

                                        }

                                    }

                                }
                                // The reader and all writers are closed before the length check,
                                // so the files are complete even when that check throws.
                                firstreader.Close();

                                for (int i = 0; i < dgv_VeriTuru.RowCount; i++) //For Every VARIABLE
                                {
                                    if (frekanslistLOCAL[i])
                                    {
                                        swc[i].Close();
                                    }
                                }


                                // With reference processing on and cb_EksikVeri off, fewer than
                                // 86400 data lines count as incomplete. The IOException goes to
                                // the generic catch, which leaves status 1 and keeps the combined
                                // csv.
                                bool myexception = false;
                                if (FREKANSISLEMLERICHECK() && cb_EksikVeri.Checked == false) { if (TEIAStakeindexer < 86400) { myexception = true; } }
                                if (myexception)
                                {
                                    throw new System.IO.IOException();
                                }
                                else
                                {

                                    // On success the combined csv is deleted, so from here on the
                                    // per-variable files hold the day's data in exporteddatapath.
                                    // Status 3 and yellow record this.
                                    converted = true;
                                    File.Delete(exporteddatapath + destfilecsv);



                                    tb_Message.Text = UcAdi + " " + infotr + ".Ünite Verileri Başarıyla Dönüştürüldü...";
                                    tb_Message.Refresh();

                                    STATUSINFO[j] = "3";
                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = System.Drawing.Color.Yellow;
                                    REFRESHPAGE();
                                    WriteStatusInfo(th, tm, ts);
                                }
                                #endregion
                            }
                            catch (System.IndexOutOfRangeException)
                            {
                                // IndexOutOfRangeException means a configured column index does
                                // not fit the data lines. Status 0 is set and the combined csv
                                // plus every per-variable file is deleted, so a later call starts
                                // again from the download.
                                STATUSINFO[j] = "0";
                                tb_Message.BackColor = Color.Red;
                                tb_Message.ForeColor = Color.White;
                                tb_Message.Text = UcAdi + " " + infotr + ".Ünite LOGGER<--->FCMASTER Veri Bağı Hatası ...";
                                tb_Message.Refresh();
                                // The link error stays on screen for five seconds before the
                                // message box goes back to normal.
                                Thread.Sleep(5000);
                                tb_Message.BackColor = Color.White;
                                tb_Message.ForeColor = Color.Black;
                                tb_Message.Refresh();



                                dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.LightGray;



                                REFRESHPAGE();
                                firstreader.Close();
                                File.Delete(exporteddatapath + destfilecsv);
                                for (int i = 0; i < dgv_VeriTuru.RowCount; i++) //For Every VARIABLE
                                {
                                    if (frekanslistLOCAL[i])
                                    {
                                        swc[i].Close();
                                        string newfilename1 = exporteddatapath + dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv;
                                        if (File.Exists(newfilename1) == true)
                                        {
                                            File.Delete(newfilename1);
                                        }
                                    }

                                }

                                WriteStatusInfo(th, tm, ts);

                            }
                            catch
                            {
                                // Any other failure closes all open streams. Status 3 is kept if
                                // the split had finished; otherwise the unit goes back to 1.
                                if (firstreader != null) { firstreader.Close(); }
                                for (int i = 0; i < swc.Length; i++) { if (swc[i] != null) { swc[i].Close(); } }

                                if (converted == true)
                                {
                                    STATUSINFO[j] = "3";
                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = System.Drawing.Color.Yellow;
                                    REFRESHPAGE();
                                }
                                else
                                {
                                    STATUSINFO[j] = "1";
                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = System.Drawing.Color.Red;
                                    REFRESHPAGE();
                                }

                                WriteStatusInfo(th, tm, ts);
                            }
                            this.Refresh();
                        }

                    }

                    tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                    tb_Message.Refresh();

                    ResetCultureeInfo();


                    // With reference processing off, a unit at status 3 goes straight to 4 without
                    // analysis. It is marked converted and skip so packaging runs.
                    if (!FREKANSISLEMLERICHECK() && STATUSINFO[j] == "3")
                    {
                        STATUSINFO[j] = "4";
                        converted = true;
                        skip = true;
                    }
                    else
                    {

                        // Analysis is skipped when FFFDetayliAnaliz is none and Rapor24Ekle is
                        // off, or when the report file already exists.
                        if (FFFDetayliAnaliz == "none" && Rapor24Ekle == false)
                        {
                            skip = true;
                        }
                        else if (File.Exists(exporteddatapath + destfileperf))
                        {
                            skip = true;
                        }
                        else
                        {


                            // pryindx ends as the last dgv_VeriTuru row whose TEIASTuru is primer.
                            // With no such row, the analysis is skipped.
                            int pryindx = -99;

                            for (int x = 0; x < dgv_VeriTuru.RowCount; x++)
                            {
                                if (dgv_VeriTuru.Rows[x].Cells["TEIASTuru"].Value.ToString() == "primer")
                                {
                                    pryindx = x;
                                }

                            }

                            if (pryindx == -99)
                            {
                                skip = true;
                            }
                            else if (pryindx >= 0)
                            {


                                // The analysis reads the primer variable's per-variable file and
                                // writes the report under destfileperf.
                                String pryfilecsv = dgv_VeriTuru.Rows[pryindx].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv;
                                String pryfileperf = destfileperf;


                                #region EMPTY PARAMETERIZATION

                                // The primer variable's static header decides how many header
                                // lines DoPrimerAnaliz skips. Without it, the default 4 matches
                                // the fallback header.
                                String validstaticheaderm = tb_HamVeri.Text + "\\HEADERS\\head_" + dgv_VeriTuru.Rows[pryindx].Cells["Kis"].Value.ToString() + "_" + dgv_Uc.Rows[j].Cells["UNIQUEID"].Value.ToString() + ".txt";

                                int totlinesofheader = 4;

                                #endregion
                                try
                                {

                                    String pryOrgPrimSName = GETPRIMSNAME();

                                    // Input column indexes for the named fields, looked up per
                                    // unit.
                                    int indx_PMWin = GETINITTABLECOLID("PSET_MW", j, pryOrgPrimSName);
                                    int indx_AMWin = GETINITTABLECOLID("AKTIF_MW", j, pryOrgPrimSName);
                                    int indx_HBEgm = GETINITTABLECOLID("HIZ_EGIMI", j, pryOrgPrimSName);
                                    int indx_RDPry = GETINITTABLECOLID("PFK_RZRV", j, pryOrgPrimSName);
                                    int indx_PFCO = GETINITTABLECOLID("PFCO_DURUM", j, pryOrgPrimSName);
                                    int indx_iletimD = GETINITTABLECOLID("KESICI_DURUM", j, pryOrgPrimSName);
                                    int indx_isltmMod = GETINITTABLECOLID("ISL_MOD", j, pryOrgPrimSName);
                                    int indx_oluB = GETINITTABLECOLID("OLU_BANT", j, pryOrgPrimSName);
                                    int indx_FREQ = GETINITTABLECOLID("FREKANS", j, pryOrgPrimSName);

                                    // Output column indexes for the same names. Both sets are
                                    // passed to DoPrimerAnaliz together with teiasstr and
                                    // teiaskontroluphstr from the S-prefixed file.
                                    int indx_PMWinout = GETINITTABLECOLIDout("PSET_MW", j, pryOrgPrimSName);
                                    int indx_AMWinout = GETINITTABLECOLIDout("AKTIF_MW", j, pryOrgPrimSName);
                                    int indx_HBEgmout = GETINITTABLECOLIDout("HIZ_EGIMI", j, pryOrgPrimSName);
                                    int indx_RDPryout = GETINITTABLECOLIDout("PFK_RZRV", j, pryOrgPrimSName);
                                    int indx_PFCOout = GETINITTABLECOLIDout("PFCO_DURUM", j, pryOrgPrimSName);
                                    int indx_iletimDout = GETINITTABLECOLIDout("KESICI_DURUM", j, pryOrgPrimSName);
                                    int indx_isltmModout = GETINITTABLECOLIDout("ISL_MOD", j, pryOrgPrimSName);
                                    int indx_oluBout = GETINITTABLECOLIDout("OLU_BANT", j, pryOrgPrimSName);
                                    int indx_FREQout = GETINITTABLECOLIDout("FREKANS", j, pryOrgPrimSName);



                                    if (File.Exists(validstaticheaderm) == true)
                                    {
                                        totlinesofheader = FILELINECOUNT(validstaticheaderm);
                                    }

                                    // The return value becomes skip, and a true result lets
                                    // packaging run.
                                    skip = DoPrimerAnaliz(UcAktif, j, exporteddatapath, pryfilecsv, pryfileperf, th, tm, ts, UcAdi, infotr, CorrAuto, CorrValue, teiasstr, teiaskontroluphstr, KG, CorrAktif, Rapor24Ekle, tarih, DataDiluteValue, reportingformat, daynumber, indx_PMWin, indx_AMWin, indx_HBEgm, indx_RDPry, indx_PFCO, indx_iletimD, indx_isltmMod, indx_oluB, indx_FREQ, indx_PMWinout, indx_AMWinout, indx_HBEgmout, indx_RDPryout, indx_PFCOout, indx_iletimDout, indx_isltmModout, indx_oluBout, indx_FREQout, totlinesofheader);
                                }
                                catch
                                {
                                    // On failure, an existing report still counts as done (status
                                    // 4, royal blue). Otherwise status 3 is kept so a later call
                                    // retries the analysis, and the error message stays for five
                                    // seconds.
                                    if (skip == true || File.Exists(exporteddatapath + pryfileperf) == true)
                                    {
                                        STATUSINFO[j] = "4";
                                        dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = System.Drawing.Color.RoyalBlue;
                                        REFRESHPAGE();

                                        WriteStatusInfo(th, tm, ts);
                                    }
                                    else
                                    {
                                        STATUSINFO[j] = "3";
                                        dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Yellow;
                                        REFRESHPAGE();

                                        tb_Message.BackColor = Color.Red;
                                        tb_Message.ForeColor = Color.White;
                                        tb_Message.Text = UcAdi + " " + infotr + ".Ünite Verilerinin Analizi Başarısız..Lütfen Ayarları Kontrol Ediniz!...";
                                        tb_Message.Refresh();
                                        Thread.Sleep(5000);
                                        tb_Message.BackColor = Color.White;
                                        tb_Message.ForeColor = Color.Black;
                                        tb_Message.Refresh();

                                        WriteStatusInfo(th, tm, ts);
                                    }



                                }
                                this.Refresh();

                            }
                        }

                        tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                        tb_Message.Refresh();

                        ResetCultureeInfo();

                    }


                    #region PAKETLEME WITH BUTUNLESTIRME
                    // The merge pre-step runs when cb_ButunlestirmeAktif is on and the unit is at
                    // status 3 or 4.
                    if (cb_ButunlestirmeAktif.Checked && Convert.ToInt16(STATUSINFO[j]) >= 3 && Convert.ToInt16(STATUSINFO[j]) < 5)
                    {

                        tb_Message.Text = "Genel Veri Ön Bütünleştirmesi Gerçekleştiriliyor...";
                        tb_Message.Refresh();



                        #region CALC

                        for (int k = 0; k < dgv_DosyaListesi.RowCount; k++)
                        {
                            // VeriListesi holds two |-separated parts. Part 0 is the line template
                            // of placeholder IDs; part 1 is passed to the worker threads in the
                            // post-step.
                            String[] veriListesiParts = dgv_DosyaListesi.Rows[k].Cells["VeriListesi"].Value.ToString().Split('|');
                            String uphvariab = dgv_DosyaListesi.Rows[k].Cells["DLBlokTuru"].Value.ToString();
                            // Only active dgv_DosyaListesi rows whose DLBlokTuru equals this
                            // unit's short name are merged.
                            if (uphvariab == UcKisaAdi)
                            {
                                if (Convert.ToBoolean(dgv_DosyaListesi.Rows[k].Cells["DAktif"].Value) == true)
                                {

                                    #region HELPER

                                    bool gfde = false;

                                    String myfilewholepath = "";
                                    String kadir = "";
                                    StreamReader genelsreader = null;
                                    #endregion

                                    // sourcePath is the unit folder, which holds the merged file
                                    // <DosyaAdi>_thtmts.csv.
                                    string[] pathsplitted93 = new string[12];
                                    pathsplitted93[0] = tb_HamVeri.Text;
                                    pathsplitted93[1] = "\\";
                                    pathsplitted93[2] = th;
                                    pathsplitted93[3] = "\\";
                                    pathsplitted93[4] = tm;
                                    pathsplitted93[5] = "_";
                                    pathsplitted93[6] = aylar[Convert.ToInt16(tm) - 1];
                                    pathsplitted93[7] = "\\";
                                    pathsplitted93[8] = ts;
                                    pathsplitted93[9] = "\\";
                                    pathsplitted93[10] = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                                    pathsplitted93[11] = "\\";
                                    String sourcePath = String.Concat(pathsplitted93);

                                    String[] pathsplitted94 = new string[6];
                                    pathsplitted94[0] = dgv_DosyaListesi.Rows[k].Cells["DosyaAdi"].Value.ToString();
                                    pathsplitted94[1] = "_";
                                    pathsplitted94[2] = th;
                                    pathsplitted94[3] = tm;
                                    pathsplitted94[4] = ts;
                                    pathsplitted94[5] = ".csv";
                                    String subPath = String.Concat(pathsplitted94);

                                    // The merged file is rewritten through a TEMP_ copy, so the
                                    // original stays intact until a full pass succeeds.
                                    String[] pathsplitted95 = new string[7];
                                    pathsplitted95[0] = "TEMP_";
                                    pathsplitted95[1] = dgv_DosyaListesi.Rows[k].Cells["DosyaAdi"].Value.ToString();
                                    pathsplitted95[2] = "_";
                                    pathsplitted95[3] = th;
                                    pathsplitted95[4] = tm;
                                    pathsplitted95[5] = ts;
                                    pathsplitted95[6] = ".csv";
                                    String tempSubPath = String.Concat(pathsplitted95);

                                    // An existing merged file is read line by line alongside the
                                    // variable file, so each run fills placeholders into the lines
                                    // already there.
                                    if (File.Exists(sourcePath + subPath) == true)
                                    {
                                        gfde = true;
                                        genelsreader = new StreamReader(sourcePath + subPath, IOEnc);
                                    }
                                    else
                                    {
                                        gfde = false;
                                    }



                                    myfilewholepath = sourcePath + tempSubPath;

                                    StreamWriter stwrt = new StreamWriter(myfilewholepath, false, IOEnc);

                                    // Without the per-variable file named by DLVeriTuru there is
                                    // nothing to merge, and the empty temp file is removed.
                                    if (File.Exists(exporteddatapath + dgv_DosyaListesi.Rows[k].Cells["DLVeriTuru"].Value.ToString() + "_" + destzipfilecsv) == false)
                                    {
                                        stwrt.Close();
                                        if (gfde == true) { genelsreader.Close(); }
                                        File.Delete(myfilewholepath);
                                    }
                                    else
                                    {
                                        StreamReader bamyfilereader = new StreamReader(exporteddatapath + dgv_DosyaListesi.Rows[k].Cells["DLVeriTuru"].Value.ToString() + "_" + destzipfilecsv, IOEnc);
                                        try
                                        {
                                            String findline = null;
                                            // Lines are skipped up to the column header. A file
                                            // without one makes ReadLine return null, the Contains
                                            // call then throws, and the catch removes the temp
                                            // file.
                                            do { findline = bamyfilereader.ReadLine(); } while (findline.Contains("TARIH;SAAT;SIRA_NO;") == false);

                                            while ((findline = bamyfilereader.ReadLine()) != null)
                                            {
                                                String[] vcdf = strisl1.SplitByString(findline, ";");
                                                // Without an existing merged file, each line starts
                                                // as date;time;seq;template, taken from the variable
                                                // line and part 0.
                                                if (gfde == true) { kadir = genelsreader.ReadLine(); } else { kadir = vcdf[0] + ";" + vcdf[1] + ";" + vcdf[2] + ";" + veriListesiParts[0]; }
                                                String genelstr = kadir;

                                                int startindex = -999;
                                                int endindex = -999;
                                                // CountitLen is the number of value fields after
                                                // date, time and sequence.
                                                int CountitLen = (vcdf.Length - 3);

                                                String tcbase = "_UC";
                                                // The two FINDDATASTARTEND calls return the first
                                                // and end row for _UC<j+1>, which bound the
                                                // dgv_Butunlestirme scan.
                                                startindex = FINDDATASTARTEND(tcbase + Convert.ToString(j + 1), 0, dgv_FK.RowCount);
                                                endindex = FINDDATASTARTEND(tcbase + Convert.ToString(j + 1), 1, dgv_FK.RowCount);




                                                for (int z = startindex; z < endindex; z++)
                                                {
                                                    if (dgv_Butunlestirme.Rows[z].Cells["BTTur"].Value.ToString().Contains(dgv_DosyaListesi.Rows[k].Cells["DLVeriTuru"].Value.ToString()))
                                                    {

                                                        // Each matching dgv_Butunlestirme row yields a field
                                                        // index. Only indexes from 3 to CountitLen+2, the
                                                        // value fields, are used.
                                                        int myindex = FindButunlestirmeIndex(startindex, endindex, dgv_Butunlestirme.Rows[z].Cells["BTVeriAdi"].Value.ToString(), dgv_DosyaListesi.Rows[k].Cells["DLVeriTuru"].Value.ToString());
                                                        if (myindex < CountitLen + 3 && myindex > 2)
                                                        {

                                                            // Every occurrence of the BTVeriID text is replaced
                                                            // by plain text matching, so an ID that is a prefix
                                                            // of another one, such as A1 and A12, also changes
                                                            // part of the longer ID.
                                                            genelstr = genelstr.Replace(dgv_Butunlestirme.Rows[z].Cells["BTVeriID"].Value.ToString(), vcdf[myindex]);

                                                        }
                                                    }
                                                }

                                                stwrt.WriteLine(genelstr);
                                            }
                                            bamyfilereader.Close();
                                        }
                                        catch
                                        {
                                            // A read or parse error discards the temp file and
                                            // moves on to the next list row, leaving the original
                                            // merged file untouched.
                                            tb_Message.BackColor = Color.Red;
                                            tb_Message.ForeColor = Color.White;
                                            tb_Message.Text = UcAdi + " " + infotr + ".Ünite LOGGER<--->FCMASTER Veri Bağı Hatası ...";
                                            tb_Message.Refresh();
                                            Thread.Sleep(5000);
                                            tb_Message.BackColor = Color.White;
                                            tb_Message.ForeColor = Color.Black;
                                            tb_Message.Refresh();

                                            stwrt.Close();
                                            bamyfilereader.Close();
                                            if (gfde == true) { genelsreader.Close(); }
                                            File.Delete(myfilewholepath);
                                            continue;
                                        }
                                        // The original is replaced only after a full pass: it is
                                        // deleted and the temp file is renamed onto its name.
                                        stwrt.Close();
                                        if (gfde == true) { genelsreader.Close(); }
                                        File.Delete(sourcePath + subPath);
                                        File.Move(sourcePath + tempSubPath, sourcePath + subPath);

                                    }
                                }
                            }
                        }

                        #endregion


                    }
                    #endregion

                    #region PAKETLEME WITH NORMAL
                    // The post-step also needs FFFEMailActive and works on the merged files left
                    // by the pre-step.
                    if (cb_ButunlestirmeAktif.Checked && FFFEMailActive && Convert.ToInt16(STATUSINFO[j]) >= 3 && Convert.ToInt16(STATUSINFO[j]) < 5)
                    {

                        tb_Message.Text = "Genel Veri Son Bütünleştirmesi Gerçekleştiriliyor...";
                        tb_Message.Refresh();



                        #region CALC

                        for (int k = 0; k < dgv_DosyaListesi.RowCount; k++)
                        {
                            String[] veriListesiParts = dgv_DosyaListesi.Rows[k].Cells["VeriListesi"].Value.ToString().Split('|');
                            String uphvariab = dgv_DosyaListesi.Rows[k].Cells["DLBlokTuru"].Value.ToString();
                            if (uphvariab == UcKisaAdi)
                            {
                                // The period of the variable named by DLVeriTuru decides the
                                // buffer size and the thread split. With no match, saniye is kept.
                                string seltp = dgv_DosyaListesi.Rows[k].Cells["DLVeriTuru"].Value.ToString().ToLower();
                                string perttp = "saniye";
                                for (int ppx = 0; ppx < dgv_VeriTuru.RowCount; ppx++)
                                {
                                    if (seltp == dgv_VeriTuru.Rows[ppx].Cells["Kis"].Value.ToString().ToLower())
                                    { perttp = dgv_VeriTuru.Rows[ppx].Cells["Period"].Value.ToString().ToLower(); break; }
                                }
                                int intervalg = -99;
                                int threadcnt = -99;

                                // The buffer is split into equal blocks, one per thread: 86400/432
                                // and 864000/4320 give 200 threads, 1440/36 gives 40, and 24/24
                                // gives 1. Any other period is split at the day's own slot count
                                // (see vw), so its buffer holds maxsize rows, in one thread.
                                if (perttp == "100ms") { BTNBUFFER = new String[864000]; intervalg = 4320; threadcnt = 864000 / intervalg; }
                                else if (perttp == "saniye") { BTNBUFFER = new String[86400]; intervalg = 432; threadcnt = 86400 / intervalg; }
                                else if (perttp == "dakika") { BTNBUFFER = new String[1440]; intervalg = 36; threadcnt = 1440 / intervalg; }
                                else if (perttp == "saat") { BTNBUFFER = new String[24]; intervalg = 24; threadcnt = 24 / intervalg; }
                                else { BTNBUFFER = new String[maxsize]; intervalg = maxsize; threadcnt = 1; }



                                #region HELPER

                                String tempval = "";
                                String tigmval = "";
                                #endregion

                                #region DIRECTORY MOUNTS

                                string[] pathsplitted96 = new string[12];
                                pathsplitted96[0] = tb_HamVeri.Text;
                                pathsplitted96[1] = "\\";
                                pathsplitted96[2] = th;
                                pathsplitted96[3] = "\\";
                                pathsplitted96[4] = tm;
                                pathsplitted96[5] = "_";
                                pathsplitted96[6] = aylar[Convert.ToInt16(tm) - 1];
                                pathsplitted96[7] = "\\";
                                pathsplitted96[8] = ts;
                                pathsplitted96[9] = "\\";
                                pathsplitted96[10] = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                                pathsplitted96[11] = "\\";
                                String sourcePath = String.Concat(pathsplitted96);

                                String[] pathsplitted97 = new string[6];
                                pathsplitted97[0] = dgv_DosyaListesi.Rows[k].Cells["DosyaAdi"].Value.ToString();
                                pathsplitted97[1] = "_";
                                pathsplitted97[2] = th;
                                pathsplitted97[3] = tm;
                                pathsplitted97[4] = ts;
                                pathsplitted97[5] = ".csv";
                                String subPath = String.Concat(pathsplitted97);

                                String[] pathsplitted98 = new string[6];
                                pathsplitted98[0] = dgv_DosyaListesi.Rows[k].Cells["DosyaAdi"].Value.ToString();
                                pathsplitted98[1] = "_";
                                pathsplitted98[2] = th;
                                pathsplitted98[3] = tm;
                                pathsplitted98[4] = ts;
                                pathsplitted98[5] = ".zip";
                                String subPath1 = String.Concat(pathsplitted98);

                                // fileTrail is the static header for this merged file,
                                // HEADERS\head_<DosyaAdi>.txt.
                                String fileTrail = tb_HamVeri.Text + "\\HEADERS\\head_" + dgv_DosyaListesi.Rows[k].Cells["DosyaAdi"].Value.ToString() + ".txt";
                                #endregion


                                #region CALC

                                StreamReader btnpreader;

                                // T_SONBUTUNLESTIRME and BTNBUFFER are fields shared by every
                                // worker thread of this step.
                                T_SONBUTUNLESTIRME = new Thread[threadcnt];


                                // The step runs only while the merged file is still an unzipped
                                // csv. Once the archive loop has zipped it, later calls leave it
                                // alone.
                                if (File.Exists(sourcePath + subPath1) == false && File.Exists(sourcePath + subPath) == true)
                                {
                                    btnpreader = new StreamReader(sourcePath + subPath, IOEnc);

                                    // Every line of the merged file, header lines included, is
                                    // loaded into BTNBUFFER. The file may hold at most as many
                                    // lines as the buffer, or the store throws.
                                    int q = 0;
                                    while ((tempval = btnpreader.ReadLine()) != null)
                                    {
                                        BTNBUFFER[q] = tempval;
                                        q = q + 1;
                                    }

                                    btnpreader.Close();

                                    // Thread hsh receives "start|count|part1": with intervalg 432,
                                    // thread 3 gets "1296|432|<part 1>". The threads therefore
                                    // cover disjoint blocks of BTNBUFFER.
                                    for (int hsh = 0; hsh < threadcnt; hsh++)
                                    {
                                        int strtthread = hsh * intervalg;
                                        tigmval = strtthread + "|" + intervalg + "|" + veriListesiParts[1];
                                        T_SONBUTUNLESTIRME[hsh] = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(GoSONBUTUNLESTIRME));
                                        T_SONBUTUNLESTIRME[hsh].Start(tigmval);
                                    }

                                    // All threads are joined before the file is rewritten, so
                                    // every block is finished when BTNBUFFER is written out.
                                    for (int hsh = 0; hsh < threadcnt; hsh++)
                                    {
                                        if (T_SONBUTUNLESTIRME[hsh] != null) { T_SONBUTUNLESTIRME[hsh].Join(); }
                                    }

                                    // The merged file is rewritten from scratch: first the header,
                                    // then the first q buffer lines.
                                    StreamWriter wrtp = new StreamWriter(sourcePath + subPath, false, IOEnc);
                                    #region Header Buffer

                                    // Up to 30 non-empty lines are taken from the static header,
                                    // stopping at the first empty line. Lines containing & go
                                    // through CHECKSTATICHEADERDATA.
                                    if (File.Exists(fileTrail) == true)
                                    {
                                        String[] traillines = new String[30];
                                        String bmcbfr2 = "";
                                        StreamReader trailreader = new StreamReader(fileTrail, IOEnc);
                                        int n = 0;
                                        while ((bmcbfr2 = trailreader.ReadLine()) != null)
                                        {
                                            if (bmcbfr2 != "" && n < 30)
                                            {
                                                traillines[n] = bmcbfr2;
                                                n++;

                                            }
                                            else { break; }
                                        }

                                        for (int k1 = 0; k1 < n; k1++)
                                        {
                                            if (traillines[k1].Contains("&")) { traillines[k1] = CHECKSTATICHEADERDATA(j, ucGelenVeriSayisi, traillines[k1], headercounterdetectedX); }
                                        }

                                        for (int k1 = 0; k1 < n; k1++)
                                        {
                                            wrtp.WriteLine(traillines[k1]);
                                        }

                                        trailreader.Close();
                                        trailreader.Dispose();

                                    }
                                    else
                                    {
                                        // Without a static header, three title lines and a column
                                        // header are written. The template's IDs in the column
                                        // header are replaced by BTVeriAdi names from
                                        // dgv_Butunlestirme.
                                        wrtp.WriteLine("TESIS TANIMI: " + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString());
                                        wrtp.WriteLine("TESIS ETIKETI: " + dgv_DosyaListesi.Rows[k].Cells["DosyaAdi"].Value.ToString());
                                        wrtp.WriteLine("=====================================================================================");

                                        String lastheadr = "TARIH;SAAT;SIRA_NO;" + veriListesiParts[0];

                                        for (int bcm = 0; bcm < dgv_Butunlestirme.RowCount; bcm++)
                                        {
                                            lastheadr = lastheadr.Replace(dgv_Butunlestirme.Rows[bcm].Cells["BTVeriID"].Value.ToString(), dgv_Butunlestirme.Rows[bcm].Cells["BTVeriAdi"].Value.ToString());
                                        }

                                        wrtp.WriteLine(lastheadr);

                                    }
                                    #endregion
                                    for (int b = 0; b < q; b++)
                                    {
                                        wrtp.WriteLine(BTNBUFFER[b]);
                                    }



                                    wrtp.Close();

                                }
                                #endregion

                            }
                        }
                        #endregion




                    }
                    #endregion



                    // Packaging needs an active unit below status 5 whose split is done
                    // (converted) and whose analysis is done or not needed (skip).
                    if (UcAktif && Convert.ToInt16(STATUSINFO[j]) < 5)
                    {


                        if (converted == true)
                        {

                            if (skip == true)
                            {

                                #region SEARCH FOR ANY BUTUNLESTIRME FILES


                                #region HELPER

                                // doangain requests a redo when any variable that should have an
                                // output file is missing its per-variable file.
                                bool doangain = false;
                                #endregion

                                for (int x = 0; x < dgv_VeriTuru.RowCount; x++)
                                {
                                    if (frekanslistLOCAL[x] && !File.Exists(exporteddatapath + dgv_VeriTuru.Rows[x].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv))
                                    {
                                        doangain = true;
                                    }
                                }

                                bool prymrfileoverallcheck = false;

                                for (int x = 0; x < dgv_VeriTuru.RowCount; x++)
                                {
                                    if (dgv_VeriTuru.Rows[x].Cells["TEIASTuru"].Value.ToString() == "primer")
                                    {
                                        prymrfileoverallcheck = true;
                                    }
                                }


                                // It also requests a redo when analysis is configured, reference
                                // processing is on, a primer variable exists and its report is
                                // missing.
                                if (FFFDetayliAnaliz != "none" || Rapor24Ekle)
                                {
                                    if (FREKANSISLEMLERICHECK())
                                    {
                                        if (prymrfileoverallcheck)
                                        {
                                            if (File.Exists(exporteddatapath + _UcKisaAdi[j].InnerText + "-u" + infotr + "-" + tb_FileName.Text + rplcfilename) != true)
                                            {
                                                doangain = true;
                                            }
                                        }
                                    }
                                }


                                #endregion

                                // A redo sets the unit back to status 2 and deletes its
                                // per-variable files and report. The split on a later call then
                                // needs the combined csv, which was deleted when the split
                                // succeeded, so it falls to status 1 and a fresh download.
                                if (doangain == true)
                                {
                                    STATUSINFO[j] = "2";
                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Orange;
                                    REFRESHPAGE();

                                    WriteStatusInfo(th, tm, ts);

                                    for (int x = 0; x < dgv_VeriTuru.RowCount; x++)
                                    {
                                        if (File.Exists(exporteddatapath + dgv_VeriTuru.Rows[x].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv) == true)
                                        {
                                            File.Delete(exporteddatapath + dgv_VeriTuru.Rows[x].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv);
                                        }
                                    }

                                    if (File.Exists(exporteddatapath + _UcKisaAdi[j].InnerText + "-u" + infotr + "-" + tb_FileName.Text + rplcfilename) == true)
                                    {
                                        File.Delete(exporteddatapath + _UcKisaAdi[j].InnerText + "-u" + infotr + "-" + tb_FileName.Text + rplcfilename);
                                    }
                                }
                                else
                                {

                                    ZipFile zipfile = null;
                                    Boolean packageconfirmed = false;
                                    String destfilename = "";
                                    String[] MyFinalFileName = new String[100];
                                    String[] MyFinalFileName2 = new String[100];


                                    try
                                    {


                                        // With FFFInitPack the package is rebuilt from scratch.
                                        // Otherwise ZipFile opens the existing archive at
                                        // ttm+ttmzip and the files are added to it.
                                        if (FFFInitPack == true && File.Exists(ttm + ttmzip) == true) { File.Delete(ttm + ttmzip); }

                                        // zipfile and fs name the same archive object.
                                        using (ZipFile fs = zipfile = new ZipFile(ttm + ttmzip))
                                        {
                                            tb_Message.Text = UcAdi + " Verilerini ZIP Haline Dönüştürülüyor...";
                                            tb_Message.Refresh();
                                            zipfile.Encryption = EncryptionAlgorithm.None;


                                            for (int i = 0; i < dgv_VeriTuru.RowCount; i++)  //For Every PARAMETER
                                            {
                                                // For each active variable, a zipped per-variable
                                                // file without its csv is unpacked and deleted
                                                // first. The csv is then added at the archive root.
                                                if (Convert.ToBoolean(dgv_VeriTuru.Rows[i].Cells["Aktif"].Value.ToString()) == true)
                                                {
                                                    MyFinalFileName[i] = dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_" + destzipfilezip;
                                                    MyFinalFileName2[i] = dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv;
                                                    if (File.Exists(exporteddatapath + MyFinalFileName[i]) == true && File.Exists(exporteddatapath + MyFinalFileName2[i]) == false)
                                                    {
                                                        using (ZipFile fmt = new ZipFile(exporteddatapath + MyFinalFileName[i]))
                                                        {
                                                            fmt.Encryption = EncryptionAlgorithm.None;
                                                            ExtractZipEntriesInto(fmt, exporteddatapath);
                                                        }
                                                        File.Delete(exporteddatapath + MyFinalFileName[i]);
                                                    }

                                                    destfilename = MyFinalFileName2[i];

                                                    if (File.Exists(exporteddatapath + destfilename) == true)
                                                    {
                                                        fs.AddFile(exporteddatapath + destfilename, "");
                                                    }

                                                }

                                            }


                                            // With cb_RaporsuzGonder checked or reference
                                            // processing off, the report is optional. Otherwise
                                            // AddFile on a missing report throws, and the fallback
                                            // packer below is tried.
                                            if (FFFDetayliAnaliz != "none" || Rapor24Ekle)
                                            {
                                                destfilename = _UcKisaAdi[j].InnerText + "-u" + infotr + "-" + tb_FileName.Text + rplcfilename;
                                                if (cb_RaporsuzGonder.Checked || FREKANSISLEMLERICHECK() == false)
                                                {
                                                    if (File.Exists(exporteddatapath + destfilename) == true)
                                                    {
                                                        fs.AddFile(exporteddatapath + destfilename, "");
                                                    }
                                                }
                                                else
                                                {
                                                    fs.AddFile(exporteddatapath + destfilename, "");
                                                }
                                            }





                                            // With merging and e-mail on, the unit's merged csv
                                            // files are added too, after unzipping any that were
                                            // already archived.
                                            if (cb_ButunlestirmeAktif.Checked && FFFEMailActive)
                                            {
                                                #region ADD BUTUNLESTIRME COMPONENT
                                                for (int k1 = 0; k1 < dgv_DosyaListesi.RowCount; k1++)
                                                {
                                                    String uphvariab = dgv_DosyaListesi.Rows[k1].Cells["DLBlokTuru"].Value.ToString();
                                                    if (uphvariab == UcKisaAdi)
                                                    {
                                                        if (Convert.ToBoolean(dgv_DosyaListesi.Rows[k1].Cells["DAktif"].Value.ToString()) == true)
                                                        {
                                                            String[] pathsplitted99 = new string[12];
                                                            pathsplitted99[0] = tb_HamVeri.Text;
                                                            pathsplitted99[1] = "\\";
                                                            pathsplitted99[2] = th;
                                                            pathsplitted99[3] = "\\";
                                                            pathsplitted99[4] = tm;
                                                            pathsplitted99[5] = "_";
                                                            pathsplitted99[6] = aylar[Convert.ToInt16(tm) - 1];
                                                            pathsplitted99[7] = "\\";
                                                            pathsplitted99[8] = ts;
                                                            pathsplitted99[9] = "\\";
                                                            pathsplitted99[10] = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                                                            pathsplitted99[11] = "\\";
                                                            String sourcePath = String.Concat(pathsplitted99);

                                                            String[] pathsplitted100 = new string[6];
                                                            pathsplitted100[0] = dgv_DosyaListesi.Rows[k1].Cells["DosyaAdi"].Value.ToString();
                                                            pathsplitted100[1] = "_";
                                                            pathsplitted100[2] = th;
                                                            pathsplitted100[3] = tm;
                                                            pathsplitted100[4] = ts;
                                                            pathsplitted100[5] = ".csv";
                                                            String subPath = String.Concat(pathsplitted100);

                                                            String[] pathsplitted101 = new string[6];
                                                            pathsplitted101[0] = dgv_DosyaListesi.Rows[k1].Cells["DosyaAdi"].Value.ToString();
                                                            pathsplitted101[1] = "_";
                                                            pathsplitted101[2] = th;
                                                            pathsplitted101[3] = tm;
                                                            pathsplitted101[4] = ts;
                                                            pathsplitted101[5] = ".zip";
                                                            String subPath1 = String.Concat(pathsplitted101);

                                                            if (File.Exists(sourcePath + subPath1) == true && File.Exists(sourcePath + subPath) == false)//CASE USE OLD EXISTING ZIP FILES
                                                            {
                                                                using (ZipFile fmt = new ZipFile(sourcePath + subPath1))
                                                                {
                                                                    fmt.Encryption = EncryptionAlgorithm.None;
                                                                    ExtractZipEntriesInto(fmt, sourcePath);
                                                                }
                                                                File.Delete(sourcePath + subPath1);
                                                            }

                                                            if (File.Exists(sourcePath + subPath) == true)
                                                            {
                                                                fs.AddFile(sourcePath + subPath, "");
                                                            }

                                                        }
                                                    }
                                                }
                                                #endregion
                                            }




                                            // A failed save goes to the catch below, where the
                                            // fallback packer is tried before status 5 is set.
                                            fs.Save();
                                            fs.Dispose();
                                            packageconfirmed = true;
                                        }


                                        // Status 5 in magenta marks a finished package.
                                        STATUSINFO[j] = "5";
                                        dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                        REFRESHPAGE();


                                        WriteStatusInfo(th, tm, ts);
                                    }
                                    catch
                                    {
                                        // The fallback writes a new archive with SharpZipLib at
                                        // compression level 9, copying each file through a
                                        // 4096-byte buffer. File.Create truncates any archive left
                                        // by the first attempt.
                                        packageconfirmed = false;
                                        destfilename = "";
                                        MyFinalFileName2 = new String[100];

                                        try
                                        {


                                            if (FFFInitPack == true && File.Exists(ttm + ttmzip) == true) { File.Delete(ttm + ttmzip); }

                                            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream fsMASTER = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(ttm + ttmzip)))
                                            {
                                                fsMASTER.SetLevel(9);
                                                byte[] buffer = new byte[4096];

                                                for (int i = 0; i < dgv_VeriTuru.RowCount; i++)  //For Every PARAMETER
                                                {
                                                    if (Convert.ToBoolean(dgv_VeriTuru.Rows[i].Cells["Aktif"].Value.ToString()) == true)
                                                    {
                                                        MyFinalFileName2[i] = dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_" + destzipfilecsv;
                                                        if (File.Exists(exporteddatapath + MyFinalFileName2[i]) == true)
                                                        {
                                                            // Entries are named by file name only, so every file
                                                            // sits at the archive root, as in the first attempt.
                                                            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(MyFinalFileName2[i]));
                                                            entry.DateTime = DateTime.Now;
                                                            fsMASTER.PutNextEntry(entry);
                                                            using (FileStream bmct = File.OpenRead(exporteddatapath + MyFinalFileName2[i]))
                                                            {
                                                                int readcount;
                                                                do
                                                                {
                                                                    readcount = bmct.Read(buffer, 0, buffer.Length);
                                                                    fsMASTER.Write(buffer, 0, readcount);
                                                                }
                                                                while (readcount > 0);
                                                            }
                                                        }
                                                    }
                                                }


                                                if (cb_ButunlestirmeAktif.Checked && FFFEMailActive)
                                                {
                                                    #region ADD BUTUNLESTIRME COMPONENT
                                                    for (int k = 0; k < dgv_DosyaListesi.RowCount; k++)
                                                    {
                                                        String uphvariab = dgv_DosyaListesi.Rows[k].Cells["DLBlokTuru"].Value.ToString();
                                                        if (uphvariab == UcKisaAdi)
                                                        {
                                                            if (Convert.ToBoolean(dgv_DosyaListesi.Rows[k].Cells["DAktif"].Value.ToString()) == true)
                                                            {
                                                                String[] pathsplitted102 = new string[12];
                                                                pathsplitted102[0] = tb_HamVeri.Text;
                                                                pathsplitted102[1] = "\\";
                                                                pathsplitted102[2] = th;
                                                                pathsplitted102[3] = "\\";
                                                                pathsplitted102[4] = tm;
                                                                pathsplitted102[5] = "_";
                                                                pathsplitted102[6] = aylar[Convert.ToInt16(tm) - 1];
                                                                pathsplitted102[7] = "\\";
                                                                pathsplitted102[8] = ts;
                                                                pathsplitted102[9] = "\\";
                                                                pathsplitted102[10] = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                                                                pathsplitted102[11] = "\\";
                                                                String sourcePath = String.Concat(pathsplitted102);

                                                                String[] pathsplitted103 = new string[6];
                                                                pathsplitted103[0] = dgv_DosyaListesi.Rows[k].Cells["DosyaAdi"].Value.ToString();
                                                                pathsplitted103[1] = "_";
                                                                pathsplitted103[2] = th;
                                                                pathsplitted103[3] = tm;
                                                                pathsplitted103[4] = ts;
                                                                pathsplitted103[5] = ".csv";
                                                                String subPath = String.Concat(pathsplitted103);

                                                                // Unlike the first attempt, an already zipped merged
                                                                // file is not unpacked here, so only merged csv
                                                                // files still on disk are included.
                                                                if (File.Exists(sourcePath + subPath) == true)
                                                                {
                                                                    ICSharpCode.SharpZipLib.Zip.ZipEntry entry2 = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(subPath));
                                                                    entry2.DateTime = DateTime.Now;
                                                                    fsMASTER.PutNextEntry(entry2);

                                                                    using (FileStream bmct = File.OpenRead(sourcePath + subPath))
                                                                    {
                                                                        int readcount;
                                                                        do
                                                                        {
                                                                            readcount = bmct.Read(buffer, 0, buffer.Length);
                                                                            fsMASTER.Write(buffer, 0, readcount);
                                                                        }
                                                                        while (readcount > 0);
                                                                    }
                                                                }

                                                            }
                                                        }
                                                    }
                                                    #endregion
                                                }



                                                if (FFFDetayliAnaliz != "none" || Rapor24Ekle)
                                                {
                                                    if (cb_RaporsuzGonder.Checked || FREKANSISLEMLERICHECK() == false)
                                                    {
                                                        destfilename = _UcKisaAdi[j].InnerText + "-u" + infotr + "-" + tb_FileName.Text + rplcfilename;
                                                        if (File.Exists(exporteddatapath + destfilename) == true)
                                                        {
                                                            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(destfilename));
                                                            entry.DateTime = DateTime.Now;
                                                            fsMASTER.PutNextEntry(entry);


                                                            using (FileStream bmct = File.OpenRead(exporteddatapath + destfilename))
                                                            {
                                                                int readcount;
                                                                do
                                                                {
                                                                    readcount = bmct.Read(buffer, 0, buffer.Length);
                                                                    fsMASTER.Write(buffer, 0, readcount);
                                                                }
                                                                while (readcount > 0);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Here the report is required: File.OpenRead throws
                                                        // when it is missing, and the catch sets status 4 in
                                                        // blue.
                                                        destfilename = _UcKisaAdi[j].InnerText + "-u" + infotr + "-" + tb_FileName.Text + rplcfilename;
                                                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(destfilename));
                                                        entry.DateTime = DateTime.Now;
                                                        fsMASTER.PutNextEntry(entry);


                                                        using (FileStream bmct = File.OpenRead(exporteddatapath + destfilename))
                                                        {
                                                            int readcount;
                                                            do
                                                            {
                                                                readcount = bmct.Read(buffer, 0, buffer.Length);
                                                                fsMASTER.Write(buffer, 0, readcount);
                                                            }
                                                            while (readcount > 0);
                                                        }
                                                    }
                                                }





                                                fsMASTER.Finish();
                                                fsMASTER.Close();
                                            }
                                            packageconfirmed = true;

                                            STATUSINFO[j] = "5";
                                            dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                            REFRESHPAGE();


                                            WriteStatusInfo(th, tm, ts);
                                        }
                                        catch
                                        {
                                            // packageconfirmed is true only once the archive has
                                            // been closed, so a failure after that point still
                                            // counts as packaged. Otherwise status 4 keeps the
                                            // unit eligible for another packaging attempt.
                                            if (packageconfirmed == true)
                                            {
                                                STATUSINFO[j] = "5";
                                                dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                                REFRESHPAGE();
                                            }
                                            else
                                            {
                                                STATUSINFO[j] = "4";
                                                dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Blue;
                                                REFRESHPAGE();

                                                tb_Message.Text = UcAdi + " Verilerini ZIP Haline Dönüştürme Başarısız!...";
                                                tb_Message.Refresh();
                                            }


                                            WriteStatusInfo(th, tm, ts);
                                        }
                                    }


                                    this.Refresh();
                                }
                            }

                        }
                    }

                    tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                    tb_Message.Refresh();

                    ResetCultureeInfo();

                    if (cb_EMail.Checked)
                    {

                        // E-mail runs only when the package exists and the status is exactly 5.
                        if (File.Exists(ttm + ttmzip) == true && Convert.ToInt16(STATUSINFO[j]) == 5)
                        {

                            tb_Message.Text = UcAdi + " E-Posta İle Gönderiliyor...";
                            tb_Message.Refresh();
                            try
                            {
                                // With FFFEMailActive off, the unit goes to status 6 without
                                // anything being sent.
                                if (FFFEMailActive == true)
                                {

                                    if (mailsmtpmethod == "systemnet")
                                    {

                                        #region SEND WITH SYSTEM.NET
                                        // System.Net variant: recipients come from the dgv_EPosta
                                        // rows whose HedefUc, a ;-separated list, contains this
                                        // unit's UNIQUEID. The first match creates the message
                                        // with itself as To; later matches are added as CC.
                                        bool addresscorrect = false;
                                        bool senderaddrgiven = false;

                                        MailMessage mail = null;
                                        String toAddress = tb_SMTPEPostaAdresi.Text;
                                        MailAddress from = new MailAddress("admin@mail.example");
                                        if (IsValidEmail(toAddress))
                                        {
                                            from = new MailAddress(toAddress);
                                            senderaddrgiven = true;
                                        }

                                        for (int x = 0; x < dgv_EPosta.RowCount; x++)
                                        {
                                            String[] temps = strisl1.SplitByString(dgv_EPosta.Rows[x].Cells["HedefUc"].Value.ToString(), ";");
                                            bool founded = false;

                                            for (int y = 0; y < temps.Length; y++)
                                            {
                                                if (temps[y] == dgv_Uc.Rows[j].Cells["UNIQUEID"].Value.ToString())
                                                {
                                                    founded = true;
                                                    // Setting y to the list length ends the inner loop
                                                    // at the first match.
                                                    y = temps.Length;
                                                }

                                            }

                                            if (founded)
                                            {
                                                if (addresscorrect == false)
                                                {
                                                    toAddress = dgv_EPosta.Rows[x].Cells["EPostaAdresi"].Value.ToString();
                                                    MailAddress to = new MailAddress("backup@mail.example");
                                                    if (IsValidEmail(toAddress))
                                                    {
                                                        to = new MailAddress(toAddress);
                                                    }

                                                    mail = new MailMessage(from, to);
                                                    addresscorrect = true;
                                                }
                                                else
                                                {

                                                    toAddress = dgv_EPosta.Rows[x].Cells["EPostaAdresi"].Value.ToString();
                                                    if (IsValidEmail(toAddress))
                                                    {
                                                        mail.CC.Add(toAddress);
                                                    }
                                                }

                                            }

                                        }




                                        // mail is still null when no dgv_EPosta row names this
                                        // unit. This assignment then throws into the step's final
                                        // catch, which keeps status 5.
                                        mail.Subject = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günlük Verileri";

                                        // analizcountRESET selects the body without the
                                        // bantdisicount sentence. Units lists the variables that
                                        // received files.
                                        if (analizcountRESET)
                                        {
                                            mail.Body = "Yan Hizmetler Kapsamında TEİAŞ Adına Toplanan " + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günü " + Units + " Verileri Ektedir. Bu Mesaj MAESTRO fcmaster Yazılımı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";
                                        }
                                        else
                                        {
                                            mail.Body = "Yan Hizmetler Kapsamında TEİAŞ Adına Toplanan " + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günü " + Units + " Verileri Ektedir. " + ts + "." + tm + "." + th + " Tarihinde Gerçekleşen Toplam Bant-Dışı Sayısı " + bantdisicount.ToString() + " Olmuştur. Bu Mesaj MAESTRO fcmaster Yazılımı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";
                                        }

                                        mail.Priority = MailPriority.High;
                                        mail.BodyEncoding = UTF8Encoding.UTF8;
                                        mail.IsBodyHtml = true;

                                        String[] FFFAttachment = null;
                                        // AttachmentMachine receives the cb_TekZip choice, the
                                        // unit, the package folder and name, the date digits and
                                        // the short name, and returns the paths to attach. If it
                                        // throws, the mail goes out with no attachments.
                                        try { FFFAttachment = AttachmentMachine(cb_TekZip.SelectedIndex, j, ttm, ttmzip, th + tm + ts, UcKisaAdi); }
                                        catch { FFFAttachment = null; }

                                        if (FFFAttachment != null)
                                        {
                                            for (int i = 0; i < FFFAttachment.Length; i++)
                                            {
                                                System.Net.Mail.Attachment FFFattachment = new System.Net.Mail.Attachment(FFFAttachment[i]);
                                                if (FFFattachment != null)
                                                {
                                                    mail.Attachments.Add(FFFattachment);
                                                }
                                            }
                                        }


                                        SmtpClient smtpClient = new SmtpClient(_SMTPServer[0].InnerText);
                                        if (cb_SMTPDefaultCredentials.Checked)
                                        {
                                            smtpClient.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
                                        }
                                        else
                                        {
                                            NetworkCredential SMTPUserInfo = new NetworkCredential(tb_SMTPKullanici.Text, tb_SMTPSifre.Text, _SMTPServer[0].InnerText);
                                            smtpClient.UseDefaultCredentials = false;
                                            smtpClient.Credentials = SMTPUserInfo;
                                        }
                                        smtpClient.Timeout = Convert.ToInt32(tb_SMTPTimeOut.Text) * 1000;


                                        // Sending needs a valid sender and a built message.
                                        // Success sets status 6; a send error is logged to
                                        // DalviVikHR.txt in the working directory and keeps status
                                        // 5.
                                        if (senderaddrgiven == true)
                                        {
                                            if (addresscorrect == true)
                                            {
                                                try
                                                {
                                                    smtpClient.Send(mail);
                                                    STATUSINFO[j] = "6";

                                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                                                    REFRESHPAGE();
                                                    mailsent = true;

                                                    WriteStatusInfo(th, tm, ts);
                                                    mail.Dispose();
                                                    smtpClient.Dispose();

                                                }
                                                catch (Exception e)
                                                {
                                                    mail.Dispose();
                                                    smtpClient.Dispose();

                                                    StreamWriter mydebug = new StreamWriter("DalviVikHR.txt", true, IOEnc);
                                                    mydebug.WriteLine("E-Mail Exception Yakalandı!...");
                                                    mydebug.WriteLine(DateTime.Now + " " + e.Message);
                                                    mydebug.WriteLine(e.StackTrace);
                                                    mydebug.Close();

                                                    STATUSINFO[j] = "5";
                                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                                    REFRESHPAGE();

                                                    mailsent = false;
                                                    WriteStatusInfo(th, tm, ts);
                                                }
                                            }
                                            else
                                            {
                                                // When no recipient was marked correct, the unit is
                                                // still set to 6 without a send.
                                                mail.Dispose();
                                                smtpClient.Dispose();

                                                STATUSINFO[j] = "6";
                                                dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                                                REFRESHPAGE();

                                                mailsent = true;
                                                WriteStatusInfo(th, tm, ts);
                                            }
                                        }
                                        else
                                        {
                                            // An invalid sender shows an error for three seconds
                                            // and keeps status 5.
                                            mail.Dispose();
                                            smtpClient.Dispose();

                                            tb_Message.Text = "HATA: Gönderen E-Posta Adresi Girilmemiş Veya Geçerli Değil!...";
                                            tb_Message.BackColor = Color.Red;
                                            tb_Message.ForeColor = Color.White;
                                            tb_Message.Refresh();
                                            Thread.Sleep(3000);
                                            tb_Message.BackColor = Color.White;
                                            tb_Message.ForeColor = Color.Black;
                                            tb_Message.Refresh();

                                            STATUSINFO[j] = "5";
                                            dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                            REFRESHPAGE();
                                            mailsent = false;
                                            WriteStatusInfo(th, tm, ts);
                                        }

                                        // CLEARTEMPZIP receives the same cb_TekZip choice as
                                        // AttachmentMachine and runs after each send attempt.
                                        CLEARTEMPZIP(cb_TekZip.SelectedIndex);
                                        this.Refresh();
                                        #endregion

                                    }
                                    else if (mailsmtpmethod == "msoutlook")
                                    {

                                        #region SEND WITH MSOUTLOOK

                                        // Outlook variant: addresscorrect becomes true only when
                                        // at least one matching dgv_EPosta address is valid. The
                                        // sender box is checked for validity but never used as the
                                        // sender.
                                        bool addresscorrect = false;
                                        bool senderaddrgiven = false;

                                        String toAddress;
                                        toAddress = tb_SMTPEPostaAdresi.Text;
                                        if (IsValidEmail(toAddress))
                                        {
                                            senderaddrgiven = true;
                                        }


                                        Microsoft.Office.Interop.Outlook.Application oApp = null;
                                        oApp = new Microsoft.Office.Interop.Outlook.Application();
                                        Microsoft.Office.Interop.Outlook.NameSpace oNS;
                                        oNS = oApp.GetNamespace("mapi");
                                        oNS.Logon(Missing.Value, Missing.Value, true, true);

                                        Microsoft.Office.Interop.Outlook.MailItem oMsg = (Microsoft.Office.Interop.Outlook.MailItem)oApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);

                                        oMsg.Subject = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günlük Verileri";

                                        if (analizcountRESET)
                                        {
                                            oMsg.HTMLBody = "Yan Hizmetler Kapsamında TEİAŞ Adına Toplanan " + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günü " + Units + " Verileri Ektedir. Bu Mesaj MAESTRO fcmaster Yazılımı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";
                                        }
                                        else
                                        {
                                            oMsg.HTMLBody = "Yan Hizmetler Kapsamında TEİAŞ Adına Toplanan " + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günü " + Units + " Verileri Ektedir. " + ts + "." + tm + "." + th + " Tarihinde Gerçekleşen Toplam Bant-Dışı Sayısı " + bantdisicount.ToString() + " Olmuştur. Bu Mesaj MAESTRO fcmaster Yazılımı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";
                                        }
                                        Microsoft.Office.Interop.Outlook.Recipients oRecips = oMsg.Recipients;

                                        for (int x = 0; x < dgv_EPosta.RowCount; x++)
                                        {
                                            String[] temps = strisl1.SplitByString(dgv_EPosta.Rows[x].Cells["HedefUc"].Value.ToString(), ";");
                                            bool founded = false;

                                            for (int y = 0; y < temps.Length; y++)
                                            {
                                                if (temps[y] == dgv_Uc.Rows[j].Cells["UNIQUEID"].Value.ToString())
                                                {
                                                    founded = true;
                                                    y = temps.Length;
                                                }

                                            }

                                            if (founded)
                                            {

                                                toAddress = dgv_EPosta.Rows[x].Cells["EPostaAdresi"].Value.ToString();
                                                if (IsValidEmail(toAddress))
                                                {
                                                    Microsoft.Office.Interop.Outlook.Recipient oRecip = oRecips.Add(toAddress);
                                                    oRecip.Resolve();
                                                    addresscorrect = true;
                                                }

                                            }

                                        }


                                        oMsg.BodyFormat = Microsoft.Office.Interop.Outlook.OlBodyFormat.olFormatHTML;

                                        String[] FFFAttachment = null;
                                        try { FFFAttachment = AttachmentMachine(cb_TekZip.SelectedIndex, j, ttm, ttmzip, th + tm + ts, UcKisaAdi); }
                                        catch { FFFAttachment = null; }

                                        if (FFFAttachment != null)
                                        {
                                            for (int i = 0; i < FFFAttachment.Length; i++)
                                            {
                                                String fullpathfile = FFFAttachment[i];
                                                String displayfilename = FFFAttachment[i];
                                                // Attachments.Add receives the path, type 1 (by
                                                // value), a position one past the body length, and a
                                                // display name, which here is the full path.
                                                int xpos = (oMsg.Body.Length + 1);
                                                int wypos = 1;
                                                oMsg.Attachments.Add(fullpathfile, wypos, xpos, displayfilename);
                                            }
                                        }

                                        // The same status rules as the System.Net variant apply: 6
                                        // on send, 5 on failure or an invalid sender.
                                        if (senderaddrgiven == true)
                                        {
                                            if (addresscorrect == true)
                                            {
                                                try
                                                {
                                                    oMsg.Save();
                                                    oMsg.Send();
                                                    STATUSINFO[j] = "6";

                                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                                                    REFRESHPAGE();
                                                    mailsent = true;

                                                    WriteStatusInfo(th, tm, ts);
                                                }
                                                catch
                                                {
                                                    STATUSINFO[j] = "5";
                                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                                    REFRESHPAGE();
                                                    mailsent = false;
                                                    WriteStatusInfo(th, tm, ts);
                                                }

                                            }
                                            else
                                            {

                                                STATUSINFO[j] = "6";
                                                dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                                                REFRESHPAGE();
                                                mailsent = true;

                                                WriteStatusInfo(th, tm, ts);
                                            }
                                        }
                                        else
                                        {
                                            tb_Message.Text = "HATA: Gönderen E-Posta Adresi Girilmemiş Veya Geçerli Değil!...";
                                            tb_Message.BackColor = Color.Red;
                                            tb_Message.ForeColor = Color.White;
                                            tb_Message.Refresh();
                                            Thread.Sleep(3000);
                                            tb_Message.BackColor = Color.White;
                                            tb_Message.ForeColor = Color.Black;
                                            tb_Message.Refresh();

                                            STATUSINFO[j] = "5";
                                            dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                            REFRESHPAGE();
                                            mailsent = false;
                                            WriteStatusInfo(th, tm, ts);
                                        }




                                        // Logoff runs and the interop references are dropped
                                        // whatever the outcome.
                                        oNS.Logoff();
                                        oRecips = null;
                                        oMsg = null;
                                        oNS = null;
                                        oApp = null;

                                        CLEARTEMPZIP(cb_TekZip.SelectedIndex);
                                        this.Refresh();

                                        #endregion

                                    }

                                    else if (mailsmtpmethod == "netsmtp")
                                    {
                                        #region SEND WITH NET SMTP

                                        // netsmtp variant: addresscorrect starts true and turns
                                        // false only when no valid matching address is found.
                                        // Every match in every HedefUc list is collected, not just
                                        // the first.
                                        bool addresscorrect = true;
                                        bool senderaddrgiven = false;
                                        mail = new MailMessage();
                                        MailSendTo = "";

                                        String toAddress = tb_SMTPEPostaAdresi.Text;
                                        if (IsValidEmail(toAddress))
                                        {
                                            senderaddrgiven = true;
                                        }

                                        NetworkCredential mySmtpAuth = new NetworkCredential(tb_SMTPKullanici.Text, tb_SMTPSifre.Text);

                                        SmtpClient smtpClient1 = new SmtpClient();
                                        smtpClient1.Port = Convert.ToInt16(tb_SMTPPort.Text);
                                        smtpClient1.Host = tb_SMTPSunucu.Text;
                                        smtpClient1.EnableSsl = cb_SMTPSSLKullan.Checked;
                                        smtpClient1.DeliveryMethod = SmtpDeliveryMethod.Network;
                                        smtpClient1.Timeout = Convert.ToInt32(tb_SMTPTimeOut.Text) * 1000;
                                        if (cb_SMTPDefaultCredentials.Checked)
                                        {
                                            smtpClient1.UseDefaultCredentials = true;
                                        }
                                        else
                                        {
                                            smtpClient1.Credentials = mySmtpAuth;
                                        }

                                        for (int x = 0; x < dgv_EPosta.RowCount; x++)
                                        {
                                            String[] temps = strisl1.SplitByString(dgv_EPosta.Rows[x].Cells["HedefUc"].Value.ToString(), ";");

                                            foreach (String n in temps)
                                            {
                                                if (n == dgv_Uc.Rows[j].Cells["UNIQUEID"].Value.ToString())
                                                {
                                                    toAddress = dgv_EPosta.Rows[x].Cells["EPostaAdresi"].Value.ToString();
                                                    if (IsValidEmail(toAddress))
                                                    {
                                                        MailSendTo = MailSendTo + toAddress + ",";
                                                    }
                                                }
                                            }

                                        }

                                        MailSendTo = MailSendTo.TrimEnd(MyChar);
                                        if (MailSendTo == "") { addresscorrect = false; }

                                        String subject1 = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günlük Verileri";
                                        String body1 = "";
                                        if (analizcountRESET)
                                        {
                                            body1 = "Yan Hizmetler Kapsamında TEİAŞ Adına Toplanan " + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günü " + Units + " Verileri Ektedir. Bu Mesaj MAESTRO fcmaster Programı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";
                                        }
                                        else
                                        {
                                            body1 = "Yan Hizmetler Kapsamında TEİAŞ Adına Toplanan " + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + " " + ts + "." + tm + "." + th + " Günü " + Units + " Verileri Ektedir. " + ts + "." + tm + "." + th + " Tarihinde Gerçekleşen Toplam Bant-Dışı Sayısı " + bantdisicount.ToString() + " Olmuştur. Bu Mesaj MAESTRO fcmaster Programı Tarafından Otomatik Olarak Hazırlanmış ve Gönderilmiştir. Lütfen Bu Mesaja Yanıt Göndermeyiniz. Herhangi Bir Sorunu Aktarmak İçin MAESTRO Teknik Destek Hattı İle İrtibat Kurunuz.";
                                        }

                                        // The collected addresses are split on commas and each
                                        // part is added to To.
                                        String[] MailSendTo1 = MailSendTo.Split(',');
                                        if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { mail.From = new System.Net.Mail.MailAddress(tb_SMTPEPostaAdresi.Text); }
                                        for (byte mt1 = 0; mt1 < MailSendTo1.Length; mt1++)
                                        {
                                            mail.To.Add(MailSendTo1[mt1]);
                                        }
                                        mail.Subject = subject1;
                                        mail.Body = body1;

                                        String[] FFFAttachment = null;
                                        try { FFFAttachment = AttachmentMachine(cb_TekZip.SelectedIndex, j, ttm, ttmzip, th + tm + ts, UcKisaAdi); }
                                        catch { FFFAttachment = null; }

                                        if (FFFAttachment != null)
                                        {
                                            for (int i = 0; i < FFFAttachment.Length; i++)
                                            {
                                                mail.Attachments.Add(new System.Net.Mail.Attachment(FFFAttachment[i]));
                                            }
                                        }

                                        mail.IsBodyHtml = true;
                                        mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
                                        if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { mail.ReplyToList.Add(tb_SMTPEPostaAdresi.Text); }
                                        // The same status rules as the other variants: 6 after a
                                        // send, 5 after a logged failure or an invalid sender.
                                        if (senderaddrgiven == true)
                                        {
                                            if (addresscorrect == true)
                                            {
                                                try
                                                {
                                                    smtpClient1.Send(mail);
                                                    STATUSINFO[j] = "6";

                                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                                                    REFRESHPAGE();
                                                    mailsent = true;

                                                    WriteStatusInfo(th, tm, ts);
                                                    mail.Dispose();
                                                }
                                                catch (Exception e)
                                                {
                                                    mail.Dispose();
                                                    StreamWriter mydebug = new StreamWriter("DalviVikHR.txt", true, IOEnc);
                                                    mydebug.WriteLine("E-Mail Exception Yakalandı!...");
                                                    mydebug.WriteLine(DateTime.Now + " " + e.Message);
                                                    mydebug.WriteLine(e.StackTrace);
                                                    mydebug.Close();

                                                    STATUSINFO[j] = "5";
                                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                                    REFRESHPAGE();
                                                    mailsent = false;
                                                    WriteStatusInfo(th, tm, ts);
                                                }
                                            }
                                            else
                                            {
                                                mail.Dispose();
                                                STATUSINFO[j] = "6";
                                                dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                                                REFRESHPAGE();
                                                mailsent = true;

                                                WriteStatusInfo(th, tm, ts);
                                            }
                                        }
                                        else
                                        {
                                            mail.Dispose();
                                            tb_Message.Text = "HATA: Gönderen E-Posta Adresi Girilmemiş Veya Geçerli Değil!...";
                                            tb_Message.BackColor = Color.Red;
                                            tb_Message.ForeColor = Color.White;
                                            tb_Message.Refresh();
                                            Thread.Sleep(3000);
                                            tb_Message.BackColor = Color.White;
                                            tb_Message.ForeColor = Color.Black;
                                            tb_Message.Refresh();

                                            STATUSINFO[j] = "5";
                                            dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                            REFRESHPAGE();
                                            mailsent = false;
                                            WriteStatusInfo(th, tm, ts);
                                        }

                                        CLEARTEMPZIP(cb_TekZip.SelectedIndex);
                                        this.Refresh();

                                        #endregion

                                    }


                                }
                                else
                                {
                                    // Status 6 without sending when e-mail is off for the unit.
                                    STATUSINFO[j] = "6";
                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                                    REFRESHPAGE();
                                    mailsent = true;

                                    WriteStatusInfo(th, tm, ts);
                                }


                            }
                            catch (Exception e)
                            {
                                // Any uncaught error of the mail step is logged, and mailsent
                                // decides whether the unit keeps 6 or 5.
                                StreamWriter mydebug = new StreamWriter("DalviVikHR.txt", true, IOEnc);
                                mydebug.WriteLine("E-Mail Exception Yakalandı!...");
                                mydebug.WriteLine(DateTime.Now + " " + e.Message);
                                mydebug.WriteLine(e.StackTrace);
                                mydebug.Close();

                                if (mailsent == true)
                                {
                                    STATUSINFO[j] = "6";
                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                                    REFRESHPAGE();
                                }
                                else
                                {
                                    STATUSINFO[j] = "5";
                                    dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                                    REFRESHPAGE();
                                }

                            }

                        }
                    }

                    tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                    tb_Message.Refresh();

                    ResetCultureeInfo();

                    // The row highlight is removed and the statuses are written once more before
                    // the next unit starts.
                    dgv_Uc.Rows[j].Cells["UcAdi"].Style.BackColor = Color.White;
                    dgv_Uc.Rows[j].Cells["UcAdi"].Style.ForeColor = Color.Black;
                    dgv_Uc.Refresh();

                    this.Refresh();
                    WriteStatusInfo(th, tm, ts);
                    #endregion
                }


                tb_Message.Text = "Sıradaki İşlem Belirleniyor!...";
                tb_Message.Refresh();

                ResetCultureeInfo();


                // A second pass over every unit archives its outputs, after all units have been
                // through the stages above.
                for (int j = 0; j < dgv_Uc.RowCount; j++)
                {


                    // The paths are rebuilt with the same layout as in the first loop and handed
                    // to SON_ARSIVLEME together with the unit's long name and labels.
                    Labels = FillLabels(Labels, j);
                    string infotr = Labels;
                    string ttm = tb_HamVeri.Text + "\\" + th + "\\" + tm + "_" + aylar[Convert.ToInt16(tm) - 1] + "\\" + ts + "\\" + _UcKisaAdi[j].InnerText + "\\";
                    string ttmzip = _UcKisaAdi[j].InnerText + "_" + th + "_" + tm + "_" + ts + ".zip";
                    string exporteddatapath = tb_HamVeri.Text + "\\" + th + "\\" + tm + "_" + aylar[Convert.ToInt16(tm) - 1] + "\\" + ts + "\\" + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + "\\uc_" + infotr + "\\";
                    string destzipfilecsv = th + tm + ts + "U" + infotr + ".csv";
                    string ucUzunAdi = dgv_Uc.Rows[j].Cells["UcAdi"].Value.ToString();
                    string sourcePath = tb_HamVeri.Text + "\\" + th + "\\" + tm + "_" + aylar[Convert.ToInt16(tm) - 1] + "\\" + ts + "\\" + dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString() + "\\";

                    // myUcKisaAdi and FFFEMailActive are reloaded because those fields still hold
                    // the last unit's values from the first loop.
                    myUcKisaAdi = dgv_Uc.Rows[j].Cells["UcKisaAdi"].Value.ToString();
                    FFFEMailActive = Convert.ToBoolean(dgv_Uc.Rows[j].Cells["EMailActive"].Value.ToString());

                    SON_ARSIVLEME(j, ucUzunAdi, infotr, ttm, ttmzip, exporteddatapath, destzipfilecsv, ts, tm, th);

                    #region CODE FOR PRIMER CSV FILE COMPRESSING START

                    try
                    {
                        // The report is zipped to <short>-u<infotr>-<tb_FileName>.zip in
                        // exporteddatapath, but only when no such zip exists yet.
                        string zpath = myUcKisaAdi + "-u" + infotr + "-" + tb_FileName.Text;
                        string cmppath = zpath + rplcfilename;
                        bool ressrpz = false;

                        if (File.Exists(exporteddatapath + cmppath) == true && File.Exists(exporteddatapath + zpath + ".zip") == false)
                        {
                            using (ZipFile zip = new ZipFile())
                            {
                                try
                                {
                                    zip.Encryption = EncryptionAlgorithm.None;
                                    zip.AddFile(exporteddatapath + cmppath, "");
                                    zip.Save(exporteddatapath + zpath + ".zip");
                                    ressrpz = true;
                                }
                                catch
                                {
                                    ressrpz = false;
                                }


                            }
                            // The report is deleted only after the save succeeded and both the
                            // report and its zip are present.
                            if (ressrpz == true)
                            {
                                if (File.Exists(exporteddatapath + cmppath) == true && File.Exists(exporteddatapath + zpath + ".zip") == true)
                                {
                                    File.Delete(exporteddatapath + cmppath);
                                }
                            }

                        }
                    }
                    catch { }

                    #endregion



                    // With merging and e-mail on, each merged csv of the unit is zipped next to
                    // itself in the same way, and the csv is deleted once its zip exists.
                    if (cb_ButunlestirmeAktif.Checked && FFFEMailActive)
                    {


                        #region CODE FOR BUTUN CSV FILE COMPRESSING START

                        for (int k = 0; k < dgv_DosyaListesi.RowCount; k++)
                        {

                            String uphvariab = dgv_DosyaListesi.Rows[k].Cells["DLBlokTuru"].Value.ToString();

                            if (uphvariab == myUcKisaAdi)
                            {

                                try
                                {

                                    String btnclonepath = dgv_DosyaListesi.Rows[k].Cells["DosyaAdi"].Value.ToString() + "_" + th + tm + ts;
                                    String btnclonepointcsv = btnclonepath + ".csv";
                                    tb_Message.Text = "Bütünleştirme Verileri Arşivleniyor...";
                                    tb_Message.Refresh();

                                    bool ressrpz = false;

                                    if (File.Exists(sourcePath + btnclonepointcsv) == true && File.Exists(sourcePath + btnclonepath + ".zip") == false)
                                    {
                                        using (ZipFile zip = new ZipFile())
                                        {
                                            try
                                            {
                                                zip.Encryption = EncryptionAlgorithm.None;
                                                zip.AddFile(sourcePath + btnclonepointcsv, "");
                                                zip.Save(sourcePath + btnclonepath + ".zip");
                                                ressrpz = true;
                                            }
                                            catch
                                            {
                                                ressrpz = false;
                                            }


                                        }
                                        if (ressrpz == true)
                                        {
                                            if (File.Exists(sourcePath + btnclonepointcsv) == true && File.Exists(sourcePath + btnclonepath + ".zip") == true)
                                            {
                                                File.Delete(sourcePath + btnclonepointcsv);
                                            }
                                        }

                                    }


                                }
                                catch { }


                            }


                        }


                        #endregion



                    }

                }


                tb_Message.Text = "İşlem Tamamlandı...";
                tb_Message.Refresh();

                ResetCultureeInfo();

                // The usage report is sent once at least 30 whole days have passed since the time
                // ReadKullanimUyariInfo returns. For example, 29 days and 23 hours gives Days =
                // 29, so no mail goes out.
                if (cb_EMail.Checked)
                {

                    DateTime currentdatetimeup = DateTime.Now;
                    DateTime currentdatetimedown = ReadKullanimUyariInfo();
                    System.TimeSpan diffResult = currentdatetimeup - currentdatetimedown;
                    if (diffResult.Days >= 30)
                    {

                        try
                        {

                            // The external IP from InternetCl, using the proxy settings, is
                            // preferred. If that fails, the tb_IP text is used and marked as
                            // internal.
                            InternetCl icl = new InternetCl();
                            String ipGet = "";

                            try
                            {
                                ipGet = icl.GetRealIPAddress(cb_Proxy.Checked, tb_proxy.Text, tb_uname.Text, tb_sifre.Text) + " (Dış IP)";
                            }
                            catch
                            {
                                ipGet = tb_IP.Text + " (İç IP)";
                            }

                            String ipGetReport = "<b>IP ADRESİ:</b> " + ipGet + "<br>";

                            String ucClient = "<b>UÇ BİLGİLERİ:</b> ";
                            String varClient = "<b>VERİ TÜRÜ BİLGİLERİ:</b> ";
                            String butClient = "<b>BÜTÜNLEŞTİRME BİLGİLERİ:</b> " + "Bütünleştirme Aktif= " + cb_ButunlestirmeAktif.Checked + ";";

                            // The body lists every unit, every variable type and every merge row,
                            // with fields joined by ; and entries by ---.
                            for (int i = 0; i < dgv_Uc.RowCount; i++)  //For Every PARAMETER
                            {
                                ucClient = ucClient + dgv_Uc.Rows[i].Cells["UcAdi"].Value.ToString() + ";" + dgv_Uc.Rows[i].Cells["VeriSayisi"].Value.ToString() + ";" + dgv_Uc.Rows[i].Cells["KG1"].Value.ToString() + "---";
                            }

                            for (int i = 0; i < dgv_VeriTuru.RowCount; i++)  //For Every PARAMETER
                            {
                                varClient = varClient + dgv_VeriTuru.Rows[i].Cells["Ad"].Value.ToString() + ";" + dgv_VeriTuru.Rows[i].Cells["Aktif"].Value.ToString() + "---";
                            }

                            for (int i = 0; i < dgv_DosyaListesi.RowCount; i++)  //For Every PARAMETER
                            {
                                butClient = butClient + dgv_DosyaListesi.Rows[i].Cells["DosyaAdi"].Value.ToString() + ";" + dgv_DosyaListesi.Rows[i].Cells["DLVeriTuru"].Value.ToString() + ";" + dgv_DosyaListesi.Rows[i].Cells["DLBlokTuru"].Value.ToString() + ";" + dgv_DosyaListesi.Rows[i].Cells["DAktif"].Value.ToString() + "---";
                            }


                            ucClient = ucClient + "<br>";
                            varClient = varClient + "<br>";
                            butClient = butClient + "<br>";

                            String TOTALCLIENT = "<html><body><b>MAESTROsystems Kullanım Bilgileri:</b>" + "<br>" + ipGetReport + ucClient + varClient + butClient + "</body></html>";




                            // myFinalPath drops the last folder of CurrentDir and appends a fixed
                            // relative file: for CurrentDir C:\a\b it starts with C:\a\.
                            string[] myPurePath = strisl1.SplitByString(CurrentDir, "\\");
                            string myFinalPath = "";
                            for (int i = 0; i < myPurePath.Length - 1; i++)
                            {
                                myFinalPath = myFinalPath + myPurePath[i] + "\\";
                            }
                            myFinalPath = myFinalPath + "MAESTROlogger\\MAESTROlogger.xml";

                            String loggerpath = CurrentDir + "\\DalviVik.xml";
                            String loggerpath2 = CurrentDir + "\\MAESTROlogger.xml";
                            String packpath = CurrentDir + "\\MAESTROpack.zip";
                            // The pack zip is rebuilt each time, with 500 ms pauses after the
                            // delete and after the save. A failure while adding files still saves
                            // whatever was added.
                            try
                            {
                                if (File.Exists(packpath) == true)
                                {
                                    File.Delete(packpath);
                                }
                                Thread.Sleep(500);

                                using (ZipFile zip = new ZipFile())
                                {
                                    try
                                    {
                                        zip.Encryption = EncryptionAlgorithm.None;

                                        // The file one folder up is preferred; the copy in
                                        // CurrentDir is used only when that file is absent.
                                        if (File.Exists(myFinalPath) == true)
                                        {
                                            zip.AddFile(myFinalPath, "");
                                        }
                                        else if (File.Exists(loggerpath2) == true)
                                        {
                                            zip.AddFile(loggerpath2, "");
                                        }

                                        if (File.Exists(loggerpath) == true)
                                        {
                                            zip.AddFile(loggerpath, "");
                                        }
                                        zip.Save(packpath);
                                        zip.Dispose();
                                    }
                                    catch { zip.Save(packpath); zip.Dispose(); }
                                    Thread.Sleep(500);
                                }
                            }
                            catch { }



                            // Each variant sends to fixed recipients. A successful send calls
                            // WriteKullanimUyariInfo, and a failure calls ResetKullanimUyariInfo.
                            if (mailsmtpmethod == "systemnet")
                            {

                                #region SEND WITH SYSTEM.NET

                                bool addresscorrect = false;

                                MailMessage mail = null;
                                String toAddress = tb_SMTPEPostaAdresi.Text;
                                MailAddress from = new MailAddress("admin@mail.example");
                                if (IsValidEmail(toAddress))
                                {
                                    from = new MailAddress(toAddress);
                                }


                                mail = null;

                                MailAddress to = new MailAddress("admin@mail.example");
                                addresscorrect = true;
                                mail = new MailMessage(from, to);
                                toAddress = "backup@mail.example";
                                if (IsValidEmail(toAddress))
                                {
                                    mail.CC.Add(toAddress);
                                }
                                mail.Subject = "MAESTRO Kullanım Periyodik Denetim Raporu";
                                mail.Body = TOTALCLIENT;
                                mail.Priority = MailPriority.High;
                                mail.BodyEncoding = UTF8Encoding.UTF8;
                                mail.IsBodyHtml = true;

                                // The pack is attached only if it was actually written.
                                if (File.Exists(packpath) == true)
                                {

                                    System.Net.Mail.Attachment fmttoolsattachment = new System.Net.Mail.Attachment(packpath);
                                    if (fmttoolsattachment != null)
                                    {
                                        mail.Attachments.Add(fmttoolsattachment);
                                    }
                                }



                                SmtpClient smtpClient = new SmtpClient(_SMTPServer[0].InnerText);
                                if (cb_SMTPDefaultCredentials.Checked)
                                {
                                    smtpClient.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
                                }
                                else
                                {
                                    NetworkCredential SMTPUserInfo = new NetworkCredential(tb_SMTPKullanici.Text, tb_SMTPSifre.Text, _SMTPServer[0].InnerText);
                                    smtpClient.UseDefaultCredentials = false;
                                    smtpClient.Credentials = SMTPUserInfo;
                                }
                                smtpClient.Timeout = Convert.ToInt32(tb_SMTPTimeOut.Text) * 1000;


                                if (addresscorrect == true)
                                {
                                    try
                                    {
                                        smtpClient.Send(mail);
                                        WriteKullanimUyariInfo();
                                    }
                                    catch (Exception e)
                                    {
                                        StreamWriter mydebug = new StreamWriter("DalviVikHR.txt", true, IOEnc);
                                        mydebug.WriteLine("E-Mail Exception Yakalandı!...");
                                        mydebug.WriteLine(DateTime.Now + " " + e.Message);
                                        mydebug.WriteLine(e.StackTrace);
                                        mydebug.Close();

                                        ResetKullanimUyariInfo();
                                    }

                                }
                                else
                                {
                                    ResetKullanimUyariInfo();
                                }

                                this.Refresh();

                                #endregion

                            }
                            else if (mailsmtpmethod == "msoutlook")
                            {


                                #region SEND WITH MSOUTLOOK
                                bool addresscorrect = false;

                                Microsoft.Office.Interop.Outlook.Application oApp = null;
                                oApp = new Microsoft.Office.Interop.Outlook.Application();
                                Microsoft.Office.Interop.Outlook.NameSpace oNS;
                                oNS = oApp.GetNamespace("mapi");
                                oNS.Logon(Missing.Value, Missing.Value, true, true);

                                Microsoft.Office.Interop.Outlook.MailItem oMsg = (Microsoft.Office.Interop.Outlook.MailItem)oApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);

                                oMsg.Subject = "MAESTRO Kullanım Periyodik Denetim Raporu";
                                oMsg.HTMLBody = TOTALCLIENT;

                                Microsoft.Office.Interop.Outlook.Recipients oRecips = oMsg.Recipients;

                                String toAddress = "admin@mail.example";
                                Microsoft.Office.Interop.Outlook.Recipient oRecip = oRecips.Add(toAddress);
                                oRecip.Resolve();

                                toAddress = "backup@mail.example";
                                Microsoft.Office.Interop.Outlook.Recipient oRecip2 = oRecips.Add(toAddress);
                                oRecip2.Resolve();
                                addresscorrect = true;


                                oMsg.BodyFormat = Microsoft.Office.Interop.Outlook.OlBodyFormat.olFormatHTML;

                                // The Outlook variant attaches the pack by value, placed after the
                                // body text.
                                if (File.Exists(packpath) == true)
                                {
                                    String fullpathfile = packpath;
                                    String displayfilename = packpath;
                                    int xposx = (oMsg.Body.Length + 1);
                                    int wyposx = 1;
                                    oMsg.Attachments.Add(fullpathfile, wyposx, xposx, displayfilename);
                                }

                                if (addresscorrect == true)
                                {
                                    try
                                    {
                                        oMsg.Save();
                                        oMsg.Send();
                                        WriteKullanimUyariInfo();
                                    }
                                    catch(Exception e)
                                    {
                                        StreamWriter mydebug = new StreamWriter("DalviVikHR.txt", true, IOEnc);
                                        mydebug.WriteLine("E-Mail Exception Yakalandı!...");
                                        mydebug.WriteLine(DateTime.Now + " " + e.Message);
                                        mydebug.WriteLine(e.StackTrace);
                                        mydebug.Close();

                                        ResetKullanimUyariInfo();
                                    }
                                }
                                else
                                {
                                    ResetKullanimUyariInfo();
                                }

                                oNS.Logoff();
                                oRecips = null;
                                oMsg = null;
                                oNS = null;
                                oApp = null;
                                this.Refresh();

                                #endregion

                            }
                            else if (mailsmtpmethod == "netsmtp")
                            {

                                #region SEND WITH NET SMTP

                                bool addresscorrect = false;

                                mail = new MailMessage();


                                NetworkCredential mySmtpAuth = new NetworkCredential(tb_SMTPKullanici.Text, tb_SMTPSifre.Text);

                                SmtpClient smtpClient1 = new SmtpClient();
                                smtpClient1.Port = Convert.ToInt16(tb_SMTPPort.Text);
                                smtpClient1.Host = tb_SMTPSunucu.Text;
                                smtpClient1.EnableSsl = cb_SMTPSSLKullan.Checked;
                                smtpClient1.DeliveryMethod = SmtpDeliveryMethod.Network;
                                smtpClient1.Timeout = Convert.ToInt32(tb_SMTPTimeOut.Text) * 1000;
                                if (cb_SMTPDefaultCredentials.Checked)
                                {
                                    smtpClient1.UseDefaultCredentials = true;
                                }
                                else
                                {
                                    smtpClient1.Credentials = mySmtpAuth;
                                }

                                string toAddress = "admin@mail.example";
                                string toAddress2 = "backup@mail.example";
                                addresscorrect = true;


                                String subject1 = "MAESTRO Kullanım Periyodik Denetim Raporu";
                                String body1 = "";
                                body1 = TOTALCLIENT;

                                if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { mail.From = new System.Net.Mail.MailAddress(tb_SMTPEPostaAdresi.Text); }
                                mail.To.Add(toAddress);
                                mail.To.Add(toAddress2);
                                mail.Subject = subject1;
                                mail.Body = body1;
                                if (File.Exists(packpath) == true)
                                {
                                    mail.Attachments.Add(new System.Net.Mail.Attachment(packpath));

                                }
                                mail.IsBodyHtml = true;
                                mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
                                if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { mail.ReplyToList.Add(tb_SMTPEPostaAdresi.Text); }
                                if (addresscorrect == true)
                                {
                                    try
                                    {
                                        smtpClient1.Send(mail);
                                        WriteKullanimUyariInfo();
                                    }
                                    catch (Exception e)
                                    {
                                        StreamWriter mydebug = new StreamWriter("DalviVikHR.txt", true, IOEnc);
                                        mydebug.WriteLine("E-Mail Exception Yakalandı!...");
                                        mydebug.WriteLine(DateTime.Now + " " + e.Message);
                                        mydebug.WriteLine(e.StackTrace);
                                        mydebug.Close();

                                        ResetKullanimUyariInfo();
                                    }
                                }
                                #endregion

                            }
                            else
                            {
                                // An unknown mail method also calls ResetKullanimUyariInfo.
                                ResetKullanimUyariInfo();
                            }
                        }
                        catch(Exception e)
                        {
                            StreamWriter mydebug = new StreamWriter("DalviVikHR.txt", true, IOEnc);
                            mydebug.WriteLine("E-Mail Exception Yakalandı!...");
                            mydebug.WriteLine(DateTime.Now + " " + e.Message);
                            mydebug.WriteLine(e.StackTrace);
                            mydebug.Close();
                        }


                        this.Refresh();

                    }

                }

                //Gunluk DURUM RAPORU Gonderme

                String currentperiodmessage = "LOGGER Raporu ve FCMASTER Raporu Bulunamadı...";

                // The daily status report is sent until GunlukStatuRaporuTamam is set, and only a
                // successful send sets it.
                if (cb_IKGunlukStatuRaporu.Checked && !GunlukStatuRaporuTamam)
                {
                    try
                    {

                        string loggerreport = "LOGGER Raporu Bulunamadı...";
                        string fcmasterreport = "FCMASTER Raporu Bulunamadı...";
                        string explanation = "<font color=\"red\"><b>DİKKAT:</b></font><br><font size=\"-2\">Bu raporu almak istemiyorsanız, <i>DalviVik</i> programında <i>Genel Ayarlar</i><br>tabındaki <i>Günlük Durum Raporu</i> tikini kaldırınız!..</font>";
                        // Only the first line of each status file under tb_KokDizini is used. A
                        // missing file leaves its "not found" text in the report.
                        string fCatLoggerx = tb_KokDizini.Text + "\\MAESTROsystems\\MAESTROlogger";
                        string fCatFcmasterx = tb_KokDizini.Text + "\\MAESTROsystems\\DalviVik";

                        if (File.Exists(fCatLoggerx + "\\loggerstatusreport.txt") == true)
                        {
                            StreamReader logrread = new StreamReader(fCatLoggerx + "\\loggerstatusreport.txt");
                            loggerreport = logrread.ReadLine();
                            logrread.Close();
                        }

                        if (File.Exists(fCatFcmasterx + "\\fcmasterstatusreport.txt") == true)
                        {
                            StreamReader fmsrread = new StreamReader(fCatFcmasterx + "\\fcmasterstatusreport.txt");
                            fcmasterreport = fmsrread.ReadLine();
                            fmsrread.Close();
                        }

                        currentperiodmessage = "<html><body>" + loggerreport + "<br><br><br>" + fcmasterreport + "<br><br><br>" + explanation + "</body></html>";
                        // The ***** separators used in status lines, such as the one built at the
                        // end of this method, become line breaks with a bullet. The two report
                        // titles are shown in red bold.
                        currentperiodmessage = currentperiodmessage.Replace("*****", "<br>* ");
                        currentperiodmessage = currentperiodmessage.Replace("LOGGER REPORT", "<font color=\"red\"><b>LOGGER REPORT</b></font>");
                        currentperiodmessage = currentperiodmessage.Replace("FCMASTER REPORT", "<font color=\"red\"><b>FCMASTER REPORT</b></font>");
                    }
                    catch { }
                    if (cb_EMail.Checked)
                    {
                        tb_Message.Text = "Günlük Durum Raporu Gönderiliyor...";
                        tb_Message.Refresh();
                        try
                        {

                            // Same recipient rules as the failure alert: a valid sender and at
                            // least one valid manager address are required.
                            if (mailsmtpmethod == "systemnet")
                            {


                                #region SEND WITH SYSTEM.NET

                                #region HELPER

                                String MailSendTo2 = "";
                                String StatusMessage2 = "";
                                #endregion

                                String toAddress1 = tb_SMTPEPostaAdresi.Text;
                                MailAddress from = new MailAddress("admin@mail.example");
                                if (IsValidEmail(toAddress1))
                                {
                                    from = new MailAddress(toAddress1);
                                    StatusMessage2 = StatusMessage2 + toAddress1;
                                }

                                toAddress1 = tb_IKYoneticiAdresi1.Text;
                                MailAddress to = new MailAddress("admin@mail.example");
                                if (IsValidEmail(toAddress1))
                                {
                                    to = new MailAddress(toAddress1);
                                    MailSendTo2 = MailSendTo2 + toAddress1 + ",";
                                }


                                MailMessage mail1 = new MailMessage(from, to);

                                toAddress1 = tb_IKYoneticiAdresi2.Text;
                                if (IsValidEmail(toAddress1))
                                {
                                    mail1.CC.Add(toAddress1);
                                    MailSendTo2 = MailSendTo2 + toAddress1 + ",";
                                }

                                MailSendTo2 = MailSendTo2.TrimEnd(MyChar);


                                // Only a successful send sets GunlukStatuRaporuTamam; a failed
                                // send leaves it false so a later call tries again.
                                if (MailSendTo2 != "" && StatusMessage2 != "")
                                {
                                    mail1.Subject = "MAESTRO Günlük Durum Raporu...Lütfen İnceleyiniz...";
                                    mail1.Body = currentperiodmessage;
                                    mail1.Priority = MailPriority.High;
                                    mail1.BodyEncoding = UTF8Encoding.UTF8;
                                    mail1.IsBodyHtml = true;

                                    SmtpClient smtpClient1 = new SmtpClient(_SMTPServer[0].InnerText);
                                    if (cb_SMTPDefaultCredentials.Checked)
                                    {
                                        smtpClient1.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
                                    }
                                    else
                                    {
                                        NetworkCredential SMTPUserInfo = new NetworkCredential(tb_SMTPKullanici.Text, tb_SMTPSifre.Text, _SMTPServer[0].InnerText);
                                        smtpClient1.UseDefaultCredentials = false;
                                        smtpClient1.Credentials = SMTPUserInfo;
                                    }
                                    smtpClient1.Timeout = Convert.ToInt32(tb_SMTPTimeOut.Text) * 1000;
                                    try
                                    {
                                        smtpClient1.Send(mail1);
                                        GunlukStatuRaporuTamam = true;

                                    }
                                    catch
                                    {
                                        GunlukStatuRaporuTamam = false;
                                    }
                                }

                                this.Refresh();

                                #endregion


                            }
                            else if (mailsmtpmethod == "msoutlook")
                            {

                                #region SEND WITH MSOUTLOOK

                                #region HELPER

                                String MailSendTo2 = "";
                                String StatusMessage2 = "";
                                #endregion

                                String toAddress1 = tb_SMTPEPostaAdresi.Text;
                                if (IsValidEmail(toAddress1))
                                {
                                    StatusMessage2 = StatusMessage2 + toAddress1;
                                }

                                Microsoft.Office.Interop.Outlook.Application oApp;
                                oApp = new Microsoft.Office.Interop.Outlook.Application();
                                Microsoft.Office.Interop.Outlook.NameSpace oNS;
                                oNS = oApp.GetNamespace("mapi");
                                oNS.Logon(Missing.Value, Missing.Value, true, true);

                                Microsoft.Office.Interop.Outlook.MailItem oMsg = (Microsoft.Office.Interop.Outlook.MailItem)oApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);

                                oMsg.Subject = "MAESTRO Günlük Durum Raporu...Lütfen İnceleyiniz...";
                                oMsg.HTMLBody = currentperiodmessage;

                                Microsoft.Office.Interop.Outlook.Recipients oRecips = oMsg.Recipients;

                                toAddress1 = tb_IKYoneticiAdresi1.Text;
                                if (IsValidEmail(toAddress1))
                                {
                                    Microsoft.Office.Interop.Outlook.Recipient oRecip = oRecips.Add(toAddress1);
                                    oRecip.Resolve();
                                    MailSendTo2 = MailSendTo2 + toAddress1 + ",";
                                }

                                toAddress1 = tb_IKYoneticiAdresi2.Text;
                                if (IsValidEmail(toAddress1))
                                {
                                    Microsoft.Office.Interop.Outlook.Recipient oRecip = oRecips.Add(toAddress1);
                                    oRecip.Resolve();
                                    MailSendTo2 = MailSendTo2 + toAddress1 + ",";
                                }

                                MailSendTo2 = MailSendTo2.TrimEnd(MyChar);


                                if (MailSendTo2 != "" && StatusMessage2 != "")
                                {
                                    oMsg.BodyFormat = Microsoft.Office.Interop.Outlook.OlBodyFormat.olFormatHTML;
                                    try
                                    {
                                        oMsg.Save();
                                        oMsg.Send();
                                        GunlukStatuRaporuTamam = true;
                                    }
                                    catch
                                    {
                                        GunlukStatuRaporuTamam = false;
                                    }
                                }

                                oNS.Logoff();
                                oRecips = null;
                                oMsg = null;
                                oNS = null;
                                oApp = null;

                                this.Refresh();

                                #endregion

                            }
                            // The netsmtp variant builds its recipient list from the two manager
                            // boxes and uses the sender box as From and reply-to.
                            if (mailsmtpmethod == "netsmtp")
                            {


                                #region SEND WITH NET SMTP

                                #region HELPER

                                String MailSendTo1 = "";
                                String StatusMessage2 = "";
                                #endregion

                                mail = new MailMessage();


                                String toAddress1 = tb_SMTPEPostaAdresi.Text;
                                if (IsValidEmail(toAddress1))
                                {
                                    StatusMessage2 = StatusMessage2 + toAddress1;
                                }

                                NetworkCredential mySmtpAuth = new NetworkCredential(tb_SMTPKullanici.Text, tb_SMTPSifre.Text);

                                SmtpClient smtpClient1 = new SmtpClient();
                                smtpClient1.Port = Convert.ToInt16(tb_SMTPPort.Text);
                                smtpClient1.Host = tb_SMTPSunucu.Text;
                                smtpClient1.EnableSsl = cb_SMTPSSLKullan.Checked;
                                smtpClient1.DeliveryMethod = SmtpDeliveryMethod.Network;
                                smtpClient1.Timeout = Convert.ToInt32(tb_SMTPTimeOut.Text) * 1000;
                                if (cb_SMTPDefaultCredentials.Checked)
                                {
                                    smtpClient1.UseDefaultCredentials = true;
                                }
                                else
                                {
                                    smtpClient1.Credentials = mySmtpAuth;
                                }

                                if (IsValidEmail(tb_IKYoneticiAdresi1.Text))
                                {
                                    MailSendTo1 = MailSendTo1 + tb_IKYoneticiAdresi1.Text + ",";
                                }

                                if (IsValidEmail(tb_IKYoneticiAdresi2.Text))
                                {
                                    MailSendTo1 = MailSendTo1 + tb_IKYoneticiAdresi2.Text + ",";
                                }

                                MailSendTo1 = MailSendTo1.TrimEnd(MyChar);


                                if (MailSendTo1 != "" && StatusMessage2 != "")
                                {

                                    String subject1 = "MAESTRO Günlük Durum Raporu...Lütfen İnceleyiniz...";
                                    String body1 = "";
                                    body1 = currentperiodmessage;

                                    String[] MailSendTo11 = MailSendTo1.Split(',');
                                    if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { mail.From = new System.Net.Mail.MailAddress(tb_SMTPEPostaAdresi.Text); }

                                    for (byte mt1 = 0; mt1 < MailSendTo11.Length; mt1++)
                                    {
                                        mail.To.Add(MailSendTo11[mt1]);
                                    }
                                    mail.Subject = subject1;
                                    mail.Body = body1;

                                    mail.IsBodyHtml = true;
                                    mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
                                    if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { mail.ReplyToList.Add(tb_SMTPEPostaAdresi.Text); }

                                    try
                                    {
                                        smtpClient1.Send(mail);
                                        GunlukStatuRaporuTamam = true;
                                    }
                                    catch
                                    {
                                        GunlukStatuRaporuTamam = false;
                                    }
                                }

                                #endregion

                            }

                        }
                        catch
                        { }
                        this.Refresh();
                    }

                }




                try
                {
                    // The status line holds the processing date, the mode, each unit's colour code
                    // from DownloadStatus1, the two panel codes and the version, separated by
                    // *****.
                    String FCMASTER_REPORT = "FCMASTER REPORT (" + DateTime.Now + "): ";
                    String statuscodes = FCMASTER_REPORT + "  *****PROC DATE:" + dateTimePicker1.Text + "  *****ISLEM MODU:" + tb_IslemModu.Text;

                    // numberofthreads is used as the unit count here, so it must not exceed
                    // dgv_Uc.RowCount.
                    for (int j = 0; j < numberofthreads; j++)
                    {
                        statuscodes = statuscodes + "  *****UC" + (j + 1) + ";";
                        statuscodes = statuscodes + "  ST:" + GetColorCode(dgv_Uc.Rows[j].Cells["DownloadStatus1"].Style.BackColor);
                    }

                    statuscodes = statuscodes + "  *****FREQ DATA:  FR:" + GetColorCodeFreq(pl_Frekans.BackColor) + "  CP:" + GetColorCodeFreq(pl_Frekans2.BackColor);
                    statuscodes = statuscodes + "  *****VER:" + lb_Surum.Text;
                    // The line is written to CurrentDir after FILTERLOCALDATA, with the default
                    // encoding, replacing the previous line.
                    StreamWriter mywriter = new StreamWriter(CurrentDir + "\\fcmasterstatusreport.txt", false);
                    mywriter.WriteLine(FILTERLOCALDATA(statuscodes));
                    mywriter.Close();
                }
                catch { }

                this.Refresh();




                #region DISPOSING SAVE PORTION
                // The saved mode text and colours are put back and ISLEMBASLADI is cleared.
                tb_IslemModu.Text = islemmodusutext;
                tb_IslemModu.BackColor = bckiee;
                tb_IslemModu.ForeColor = forcee;
                tb_IslemModu.Refresh();
                ISLEMBASLADI = false;

                #endregion

                // While SYSTEMACTIVE is set, the day before dateTimePicker1's value is passed as a
                // culture-formatted short date: to TATILGUNLERISIL when AllSuccessCheck holds, and
                // to TATILGUNLERIEKLE otherwise.
                if (SYSTEMACTIVE)
                {
                    if (AllSuccessCheck())
                    {
                        currentdatetime = dateTimePicker1.Value;
                        currentdatetime = currentdatetime.AddDays(-1);
                        TATILGUNLERISIL(currentdatetime.ToShortDateString());


                        // With cb_IKTatilModu, the timer and mode flags are stopped and cleared
                        // around TATILGUNLERIPROCEED, then SYSTEMACTIVE and timer4 are switched
                        // back on.
                        if (cb_IKTatilModu.Checked)
                        {
                            timer4.Stop();
                            SYSTEMACTIVE = false;
                            NORMALISLEMACTIVE = false;
                            YOGUNISLEMACTIVE = false;
                            TIMERINIT = false;
                            YOGUNTIMERINIT = false;

                            TATILGUNLERIPROCEED();
                            SYSTEMACTIVE = true;
                            timer4.Start();
                        }

                        // ERKENUYKUMODU is set only after AllSuccessCheck has passed.
                        ERKENUYKUMODU = true;

                    }
                    else
                    {
                        currentdatetime = dateTimePicker1.Value;
                        currentdatetime = currentdatetime.AddDays(-1);
                        TATILGUNLERIEKLE(currentdatetime.ToShortDateString());
                    }
                }


                // DeleteCurrentProcess runs only when every step above finished without an
                // escaping exception.
                DeleteCurrentProcess();

                logru = true;

            }
            catch
            {
                // The outer catch only clears the return value. The mode box, ISLEMBASLADI and the
                // process marker are left as they were.
                logru = false;

            }

            return logru;

        }

        /// <summary>
        /// Extracts every entry of zip into targetDir, overwriting existing files. The caller keeps
        /// ownership of zip and disposes it.
        /// </summary>
        private static void ExtractZipEntriesInto(ZipFile zip, string targetDir)
        {
            // A null or empty targetDir means the current directory. GetFullPath normalises any
            // relative parts before the containment check.
            string basePath = Path.GetFullPath(String.IsNullOrEmpty(targetDir) ? "." : targetDir);
            // The trailing separator makes the prefix test exact: without it, C:\data would also
            // match C:\data2\x.csv.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString())) { basePath = basePath + Path.DirectorySeparatorChar; }
            foreach (Ionic.Zip.ZipEntry entry in zip)
            {
                // Each entry name is resolved against basePath. A name like ..\x.csv resolves
                // outside it, so the IOException below is thrown before that entry is written,
                // while earlier entries are already extracted.
                string destination = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
                if (!destination.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException("Zip entry path is outside the target folder: " + entry.FileName);
                }
                // Extract receives basePath and uses the entry's own name, so it writes to the
                // destination that was just checked.
                entry.Extract(basePath, ExtractExistingFileAction.OverwriteSilently);
            }
        }




    }
}
