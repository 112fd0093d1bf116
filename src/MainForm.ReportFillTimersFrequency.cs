/*
 * Part of MainForm that turns frequency samples into report tables, drives the automatic daily
 * schedule from timer ticks, and downloads the day's two frequency files over HTTP. FillDataTable
 * reads the shared col arrays over the periods given by analizstart and analizend, and writes
 * per-sample rows and one summary row per period into TeiasData1. timer2_Tick sets the normal,
 * intensive and sleep mode flags, then calls ACTIONCHECK, which starts timer4 once each time a
 * mode is entered. ActivateDate, FrekansForcedRead and button1_Click call ReadFrekans and
 * ReadFrekans2. Those two raise FREKANSREADACTIVE while they run and report through FREKANSBASARI,
 * FREKANSBASARI2 and the two status panels. ACTIONCHECK and button1_Click spin until that flag
 * drops.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Drawing;
using System.Data;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;
using System.ServiceModel;
using System.Management;
using System.Xml.Serialization;
using System.Media;
using MySql.Data.MySqlClient;
using FirebirdSql.Data.FirebirdClient;
using Oracle.DataAccess.Client;
using Ionic.Zip;

namespace DalviVik
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// FILL THE DATA TABLE
        /// </summary>
        public void FillDataTable(int fillstart, int fillend, string activedate)
        {
            // TableName is reused, first for the per-sample table of the period and then for its
            // summary table.
            string TableName;

            // Per-sample rows of the first period of a call go to TeiasDataTable1, those of the
            // second to TeiasDataTable2, and so on, because TableCounter grows by one per period.
            int TableCounter = 1;                            //  Tüm Üç Configurasyonda ki tablo sayısını sayacak obje
            // Summary numbering starts at 3, so the first period's summary goes to TeiasDataTable3
            // and the second's to TeiasDataTable4.
            int ConfigTableCount = 3;

            //  3 CONFIGURATION TANIMI - BAŞLANGIÇ
            for (int i = fillstart; i < fillend; i++)         // analiz periyotlarını döngüyle izler
            {
                // The start values are sentinels. If a period has no samples (analizend below
                // analizstart), they survive the scan, deltap comes out as -19998, the first band
                // is chosen and porta is 0.
                double prmax = -9999;                  // analiz blotu içindeki frekans maximumu
                double prmin = 9999;                   // analiz blotu içindeki frekans minimumu
                double reactmax = -9999;               // analiz blotu içindeki reaktif maximumu
                double reactmin = 9999;                // analiz blotu içindeki reaktif minimumu
                int totaldata = 0;                     // analiz blotu içindeki elemanları sayan obje
                double TermokKWToplam = 0;             // analiz blotu içindeki toplam ısı miktarını hesaplayan obje
                // Both bounds are inclusive: analizend[i] itself is scanned, so a period from 100
                // to 104 covers five samples.
                for (int j = analizstart[i]; j < (analizend[i] + 1); j++) // bir analiz periyodunun P,Q min ve max'larını bulur
                {
                    if (col4[j] < prmin)
                        prmin = col4[j];

                    if (col4[j] > prmax)
                        prmax = col4[j];

                    // Reactive bounds from col3 are tracked only when cb_MWsetAyari is checked.
                    // Otherwise reactmin and reactmax keep their sentinels and are never read.
                    if (cb_MWsetAyari.Checked)
                    {
                        if (col3[j] < reactmin)
                            reactmin = col3[j];

                        if (col3[j] > reactmax)
                            reactmax = col3[j];
                    }


                    TermokKWToplam += col5[j];                              // Analiz Bloğu içindeki ısı enerjisi miktarı 
                    totaldata++;
                }


                // Guards the division. With no samples, the col5 average stays 0.
                if (totaldata > 0)
                {
                    TermokKWToplam = TermokKWToplam / totaldata;    // Analiz Bloğu içindeki sıcaklık değerleri toplamı alınıyor
                                                                    // ve total data ortalama sıcaklık elde ediliyor
                }
                // ORTALAMA SICAKLIK HESAPLAMA

                double deltap = prmax - prmin;                      // frekans orjini (prmax + prmin)/2 noktasına kuruluyor
                double porta = (prmax + prmin) / 2;                 // ve frekans batmaları delta p/2 de graph uygulamasında gösteriliyor
                double divi = 1;                                    // divisions' hesaplanıyor.
                double deltaa = 0;
                // The bands map the spread deltap to an axis span deltaa and a step divi, and each
                // band includes its upper bound. For example, bounds 49.8 and 50.3 give deltap
                // 0.5, so divi is 0.5 and deltaa is 2. A spread of 7.5 falls in the 7 to 8 band,
                // giving deltaa 9 and divi 3.
                if (deltap <= 1)
                {
                    divi = 0.5;
                    deltaa = 2;
                }
                else if (deltap > 1 && deltap <= 2)
                {
                    divi = 1;
                    deltaa = 3;
                }
                else if (deltap > 2 && deltap <= 3)
                {
                    divi = 1;
                    deltaa = 4;
                }
                else if (deltap > 3 && deltap <= 4)
                {
                    divi = 1.25;
                    deltaa = 5;
                }
                else if (deltap > 4 && deltap <= 5)
                {
                    divi = 1.5;
                    deltaa = 6;
                }
                else if (deltap > 5 && deltap <= 6)
                {
                    divi = 1.75;
                    deltaa = 7;
                }
                else if (deltap > 6 && deltap <= 7)
                {
                    divi = 2;
                    deltaa = 8;
                }
                else if (deltap > 7 && deltap <= 8)
                {
                    divi = 3;
                    deltaa = 9;
                }
                else if (deltap > 8 && deltap <= 9)
                {
                    divi = 2.5;
                    deltaa = 10;
                }
                else if (deltap > 9 && deltap <= 10)
                {
                    divi = 3;
                    deltaa = 12;
                }
                else if (deltap > 10 && deltap <= 12)
                {
                    divi = 3.5;
                    deltaa = 14;
                }
                else if (deltap > 12 && deltap <= 14)
                {
                    divi = 4;
                    deltaa = 16;
                }
                else if (deltap > 14 && deltap <= 16)
                {
                    divi = 4.5;
                    deltaa = 18;
                }
                else if (deltap > 16 && deltap <= 18)
                {
                    divi = 5;
                    deltaa = 20;
                }
                else if (deltap > 18 && deltap <= 20)
                {
                    divi = 5.5;
                    deltaa = 22;
                }
                else if (deltap > 20 && deltap <= 25)
                {
                    divi = 5;
                    deltaa = 25;
                }
                else if (deltap > 25 && deltap <= 50)
                {
                    divi = 10;
                    deltaa = 50;
                }
                else if (deltap > 50 && deltap <= 100)
                {
                    divi = 20;
                    deltaa = 100;
                }
                else if (deltap > 100 && deltap <= 150)
                {
                    divi = 30;
                    deltaa = 150;
                }
                else if (deltap > 150 && deltap <= 200)
                {
                    divi = 40;
                    deltaa = 200;
                }
                else if (deltap > 200 && deltap <= 250)
                {
                    divi = 50;
                    deltaa = 250;
                }
                else if (deltap > 250)
                {
                    divi = 100;
                    deltaa = 300;
                }


                // The axis is centred on the midpoint. For porta 50.05 and deltaa 2, the bounds
                // are 49.05 and 51.05 before RoundDownDigits is applied with 0 digits.
                prmin = porta - deltaa / 2;                       // configurasyon ayarlanıyor.
                prmax = porta + deltaa / 2;
                prmin = RoundDownDigits(prmin, 0);
                prmax = RoundDownDigits(prmax, 0);
                // Only the lower bound is floored at 0; prmax is left as computed.
                if (prmin < 0) prmin = 0;

                double deltarea, porta2, deltaa2;
                // REACT ASSESSMENT
                if (cb_MWsetAyari.Checked)
                {
                    // Reactive values use the same span table as the frequency but take no step
                    // value, since only the span is used to build their bounds.
                    deltarea = reactmax - reactmin;
                    porta2 = (reactmax + reactmin) / 2;
                    deltaa2 = 0;
                    // For example, a reactive spread of 3.5 lies in the 3 to 4 band and gets a
                    // span of 5, placing the bounds 2.5 either side of porta2.
                    if (deltarea <= 1)
                    {

                        deltaa2 = 2;
                    }
                    else if (deltarea > 1 && deltarea <= 2)
                    {

                        deltaa2 = 3;
                    }
                    else if (deltarea > 2 && deltarea <= 3)
                    {

                        deltaa2 = 4;
                    }
                    else if (deltarea > 3 && deltarea <= 4)
                    {

                        deltaa2 = 5;
                    }
                    else if (deltarea > 4 && deltarea <= 5)
                    {

                        deltaa2 = 6;
                    }
                    else if (deltarea > 5 && deltarea <= 6)
                    {

                        deltaa2 = 7;
                    }
                    else if (deltarea > 6 && deltarea <= 7)
                    {

                        deltaa2 = 8;
                    }
                    else if (deltarea > 7 && deltarea <= 8)
                    {

                        deltaa2 = 9;
                    }
                    else if (deltarea > 8 && deltarea <= 9)
                    {

                        deltaa2 = 10;
                    }
                    else if (deltarea > 9 && deltarea <= 10)
                    {

                        deltaa2 = 12;
                    }
                    else if (deltarea > 10 && deltarea <= 12)
                    {

                        deltaa2 = 14;
                    }
                    else if (deltarea > 12 && deltarea <= 14)
                    {

                        deltaa2 = 16;
                    }
                    else if (deltarea > 14 && deltarea <= 16)
                    {

                        deltaa2 = 18;
                    }
                    else if (deltarea > 16 && deltarea <= 18)
                    {

                        deltaa2 = 20;
                    }
                    else if (deltarea > 18 && deltarea <= 20)
                    {

                        deltaa2 = 22;
                    }
                    else if (deltarea > 20 && deltarea <= 25)
                    {

                        deltaa2 = 25;
                    }
                    else if (deltarea > 25 && deltarea <= 50)
                    {

                        deltaa2 = 50;
                    }
                    else if (deltarea > 50 && deltarea <= 100)
                    {

                        deltaa2 = 100;
                    }
                    else if (deltarea > 100 && deltarea <= 150)
                    {

                        deltaa2 = 150;
                    }
                    else if (deltarea > 150 && deltarea <= 200)
                    {

                        deltaa2 = 200;
                    }
                    else if (deltarea > 200 && deltarea <= 250)
                    {

                        deltaa2 = 250;
                    }
                    else if (deltarea > 250)
                    {

                        deltaa2 = 300;
                    }


                    reactmin = porta2 - deltaa2 / 2;
                    reactmax = porta2 + deltaa2 / 2;
                    reactmin = RoundDownDigits(reactmin, 0);
                    reactmax = RoundDownDigits(reactmax, 0);

                    if (reactmin < 0) reactmin = 0;

                    // The frequency bounds are widened to cover the reactive bounds, so the bounds
                    // span both series. The span and step are then chosen again from the combined
                    // range.
                    if (reactmin < prmin) prmin = reactmin;
                    if (reactmax > prmax) prmax = reactmax;

                    deltap = prmax - prmin;                      // frekans orjini (prmax + prmin)/2 noktasına kuruluyor
                    porta = (prmax + prmin) / 2;                 // ve frekans batmaları delta p/2 de graph uygulamasında gösteriliyor
                    divi = 1;                                    // divisions' hesaplanıyor.
                    deltaa = 0;
                    // This is the same band table as above, applied to the widened range. For
                    // example, frequency bounds 49 and 51 with reactive bounds 0 and 20 give
                    // deltap 20, so deltaa becomes 22 and divi 5.5, around porta 10.
                    if (deltap <= 1)
                    {
                        divi = 0.5;
                        deltaa = 2;
                    }
                    else if (deltap > 1 && deltap <= 2)
                    {
                        divi = 1;
                        deltaa = 3;
                    }
                    else if (deltap > 2 && deltap <= 3)
                    {
                        divi = 1;
                        deltaa = 4;
                    }
                    else if (deltap > 3 && deltap <= 4)
                    {
                        divi = 1.25;
                        deltaa = 5;
                    }
                    else if (deltap > 4 && deltap <= 5)
                    {
                        divi = 1.5;
                        deltaa = 6;
                    }
                    else if (deltap > 5 && deltap <= 6)
                    {
                        divi = 1.75;
                        deltaa = 7;
                    }
                    else if (deltap > 6 && deltap <= 7)
                    {
                        divi = 2;
                        deltaa = 8;
                    }
                    else if (deltap > 7 && deltap <= 8)
                    {
                        divi = 3;
                        deltaa = 9;
                    }
                    else if (deltap > 8 && deltap <= 9)
                    {
                        divi = 2.5;
                        deltaa = 10;
                    }
                    else if (deltap > 9 && deltap <= 10)
                    {
                        divi = 3;
                        deltaa = 12;
                    }
                    else if (deltap > 10 && deltap <= 12)
                    {
                        divi = 3.5;
                        deltaa = 14;
                    }
                    else if (deltap > 12 && deltap <= 14)
                    {
                        divi = 4;
                        deltaa = 16;
                    }
                    else if (deltap > 14 && deltap <= 16)
                    {
                        divi = 4.5;
                        deltaa = 18;
                    }
                    else if (deltap > 16 && deltap <= 18)
                    {
                        divi = 5;
                        deltaa = 20;
                    }
                    else if (deltap > 18 && deltap <= 20)
                    {
                        divi = 5.5;
                        deltaa = 22;
                    }
                    else if (deltap > 20 && deltap <= 25)
                    {
                        divi = 5;
                        deltaa = 25;
                    }
                    else if (deltap > 25 && deltap <= 50)
                    {
                        divi = 10;
                        deltaa = 50;
                    }
                    else if (deltap > 50 && deltap <= 100)
                    {
                        divi = 20;
                        deltaa = 100;
                    }
                    else if (deltap > 100 && deltap <= 150)
                    {
                        divi = 30;
                        deltaa = 150;
                    }
                    else if (deltap > 150 && deltap <= 200)
                    {
                        divi = 40;
                        deltaa = 200;
                    }
                    else if (deltap > 200 && deltap <= 250)
                    {
                        divi = 50;
                        deltaa = 250;
                    }
                    else if (deltap > 250)
                    {
                        divi = 100;
                        deltaa = 300;
                    }


                    prmin = porta - deltaa / 2;                       // configurasyon ayarlanıyor.
                    prmax = porta + deltaa / 2;
                    prmin = RoundDownDigits(prmin, 0);
                    prmax = RoundDownDigits(prmax, 0);
                    // The lower bound is floored at 0 again after the recentring.
                    if (prmin < 0) prmin = 0;
                }

                Object[] colmnDataArray;
                DataRow erow;

                // Each sample of the period becomes one row of five values: col1, col2, then col4
                // before col3, then a marker column.
                for (int j = analizstart[i]; j < (analizend[i] + 1); j++)
                {
                    TableName = "TeiasDataTable" + Convert.ToString(TableCounter);
                    // newdt comes from MakeTableWithAutoIncrement1 on every sample and only serves
                    // to create the row. ImportRow copies the row into the table of the same name
                    // in TeiasData1, which must already exist there.
                    DataTable newdt = MakeTableWithAutoIncrement1(TableName);
                    colmnDataArray = new object[5];
                    colmnDataArray[0] = col1[j];
                    colmnDataArray[1] = col2[j];
                    colmnDataArray[2] = col4[j];
                    colmnDataArray[3] = col3[j];

                    // Samples whose col7 equals 1 carry prmin, the final lower bound computed
                    // above. All other samples get DBNull, so the column stays empty for them.
                    if (col7[j] == 1)
                    {
                        colmnDataArray[4] = prmin;
                    }
                    else
                        colmnDataArray[4] = DBNull.Value;


                    erow = newdt.NewRow();
                    erow.ItemArray = colmnDataArray;
                    newdt.Rows.Add(erow);

                    TeiasData1.Tables[TableName].ImportRow(erow);
                }


                // The summary row goes to the table numbered by ConfigTableCount.
                TableName = "TeiasDataTable" + Convert.ToString(ConfigTableCount);
                DataTable totaldt = MakeTableWithAutoIncrement3(TableName);

                // The summary row has ten columns: analysis start, end and duration; transient
                // start, end and duration; then prmin, prmax, divi and the rounded average of
                // col5.
                colmnDataArray = new object[10];
                // analizstart[i] serves both as the sample index in the loops above and as a count
                // of seconds from midnight here. For example, 3725 splits into 1 hour with 125
                // seconds left, then 2 minutes and 5 seconds, giving 01:02:05.
                int Time1 = analizstart[i];
                int Hour1 = Time1 / 3600;
                Time1 = Time1 - Hour1 * 3600;
                int Min1 = Time1 / 60;
                Time1 = Time1 - Min1 * 60;
                int Sec1 = Time1;
                int Time2 = analizend[i];
                int Hour2 = Time2 / 3600;
                Time2 = Time2 - Hour2 * 3600;
                int Min2 = Time2 / 60;
                Time2 = Time2 - Min2 * 60;
                int Sec2 = Time2;
                // Each time of day is appended to activedate exactly as the caller passed it, with
                // no check of its format.
                colmnDataArray[0] = activedate + " " + string.Format("{0:00}", (Hour1)) + ":" + string.Format("{0:00}", (Min1)) + ":" + string.Format("{0:00}", (Sec1));
                colmnDataArray[1] = activedate + " " + string.Format("{0:00}", (Hour2)) + ":" + string.Format("{0:00}", (Min2)) + ":" + string.Format("{0:00}", (Sec2));
                // The duration parses both times of day on the same date and subtracts them. An
                // end of 00:10:00 and a start of 00:04:30 give the TimeSpan text 00:05:30, and an
                // end earlier than the start gives a negative span. Each value must be below
                // 86400, because an hour of 24 or more does not parse as a time.
                colmnDataArray[2] = Convert.ToString(Convert.ToDateTime(string.Format("{0:00}", (Hour2)) + ":" + string.Format("{0:00}", (Min2)) + ":" + string.Format("{0:00}", (Sec2))) - Convert.ToDateTime(string.Format("{0:00}", (Hour1)) + ":" + string.Format("{0:00}", (Min1)) + ":" + string.Format("{0:00}", (Sec1))));

                // The transient bounds from transientstart and transientend go through the same
                // split into hours, minutes and seconds as the analysis bounds.
                Time1 = transientstart[i];
                Hour1 = Time1 / 3600;
                Time1 = Time1 - Hour1 * 3600;
                Min1 = Time1 / 60;
                Time1 = Time1 - Min1 * 60;
                Sec1 = Time1;
                Time2 = transientend[i];
                Hour2 = Time2 / 3600;
                Time2 = Time2 - Hour2 * 3600;
                Min2 = Time2 / 60;
                Time2 = Time2 - Min2 * 60;
                Sec2 = Time2;
                colmnDataArray[3] = activedate + " " + string.Format("{0:00}", (Hour1)) + ":" + string.Format("{0:00}", (Min1)) + ":" + string.Format("{0:00}", (Sec1));
                colmnDataArray[4] = activedate + " " + string.Format("{0:00}", (Hour2)) + ":" + string.Format("{0:00}", (Min2)) + ":" + string.Format("{0:00}", (Sec2));
                colmnDataArray[5] = Convert.ToString(Convert.ToDateTime(string.Format("{0:00}", (Hour2)) + ":" + string.Format("{0:00}", (Min2)) + ":" + string.Format("{0:00}", (Sec2))) - Convert.ToDateTime(string.Format("{0:00}", (Hour1)) + ":" + string.Format("{0:00}", (Min1)) + ":" + string.Format("{0:00}", (Sec1))));

                colmnDataArray[6] = prmin;
                colmnDataArray[7] = prmax;
                colmnDataArray[8] = divi;
                // The average of col5 from the scan is passed to RoundDownDigits with 3 digits.
                colmnDataArray[9] = RoundDownDigits((TermokKWToplam), 3);

                erow = totaldt.NewRow();
                erow.ItemArray = colmnDataArray;
                totaldt.Rows.Add(erow);

                // For the k-th period of the call, counted from 0, this summary lands in
                // TeiasDataTable numbered 3 plus k.
                TeiasData1.Tables[TableName].ImportRow(erow);
                TableCounter++;
                ConfigTableCount++;
            }

            //  3 CONFIGURATION TANIMI - SON
        }
        /// <summary>
        /// Saves a report to disk, given the rendering format
        /// </summary>
        /// <param name="s_rptType">string containing a valid rendering type - pdf, xml, excel, imageeto</param>
        /// <param name="RepView">instance of a ReportViewer control</param>
        /// <param name="filename">the full file path and name of the file to save</param>
        private void saveRptAs(string s_rptType, Microsoft.Reporting.WinForms.ReportViewer RepView, string filename)
        {
            Microsoft.Reporting.WinForms.Warning[] warnings;
            string[] streamIds;
            string mimeType;
            string encoding;
            string extension;
            // LocalReport.Render returns the whole output for the named format as one byte array,
            // with no device info passed. mimeType, encoding, extension, streamIds and warnings
            // are received but not used.
            byte[] bytes = RepView.LocalReport.Render(s_rptType, null, out mimeType, out encoding, out extension, out streamIds, out warnings);
            // File.Create replaces any existing file at filename, and the bytes are written in a
            // single call.
            System.IO.FileStream fs = System.IO.File.Create(filename);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }

        /// <summary>
        /// This FTP progress handler keeps only the latest ByteCount, converted to int, in
        /// EnterpriseDTbt for other code to read.
        /// </summary>
        internal void BytesTransferred(Object obj, EnterpriseDT.Net.Ftp.BytesTransferredEventArgs args)
        {
            EnterpriseDTbt = Convert.ToInt32(args.ByteCount);
        }

        /// <summary>
        /// Runs on each timer2 tick and re-evaluates the mode flags from the time of day. The
        /// checks below run in order within one tick, so a later one can overwrite the text and
        /// flags set by an earlier one.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            DateTime ZamanAnligi = System.DateTime.Now;
            // All window checks and day changes use the clock shifted 9 hours ahead. At 20:00 the
            // compared time is 05:00, and the day held in CurrentDay turns over at 15:00. Only the
            // label shows the unshifted time.
            DateTime MIKRORES = ZamanAnligi.AddHours(9);
            lb_TimeNow.Text = ZamanAnligi.ToString();
            TimeSpan cahsz = MIKRORES.TimeOfDay;

            // GUN DEGISTIGI AN KONTROL EDILIYOR
            if (CurrentDay != MIKRORES.Day)
            {
                // On a new day, the time limit against TIMELIMITDATE is checked first, and a
                // failed check calls RestartApp.
                if (!CheckTimeLimit(TIMELIMITDATE))
                    RestartApp();
                CurrentDay = MIKRORES.Day;

                // The first day change after start only records the day. Later day changes also
                // clear GunlukStatuRaporuTamam, so that flag is reset on each new day but not at
                // startup.
                if (CurrentDayNotFirstEntrance)
                    GunlukStatuRaporuTamam = false;

                CurrentDayNotFirstEntrance = true;
            }

            // Normal mode is entered only when neither mode is active, the time is in the normal
            // window, the system is on, ISLEMBASLADI is clear and ERKENUYKUMODU is off.
            if (((cahsz >= NormalIslemBaslangic) && (cahsz <= NormalIslemBitis)) && !NORMALISLEMACTIVE && !YOGUNISLEMACTIVE && SYSTEMACTIVE && !ISLEMBASLADI && !ERKENUYKUMODU)
            {
                NORMALISLEMACTIVE = true;
                YOGUNISLEMACTIVE = false;

                tb_IslemModu.Text = "NORMAL";
                tb_IslemModu.BackColor = Color.Lime;
                tb_IslemModu.ForeColor = Color.Black;
            }

            // Intensive mode is entered only from normal mode, when cb_IKYogunIslemModu is checked
            // and the time lies in the intensive window. The two mode flags are set so that
            // exactly one is true.
            if (cb_IKYogunIslemModu.Checked && ((cahsz >= YogunIslemBaslangic) && (cahsz <= YogunIslemBitis)) && !YOGUNISLEMACTIVE && NORMALISLEMACTIVE && SYSTEMACTIVE && !ISLEMBASLADI && !ERKENUYKUMODU)
            {
                NORMALISLEMACTIVE = false;
                YOGUNISLEMACTIVE = true;

                tb_IslemModu.Text = "YOĞUN";
                tb_IslemModu.BackColor = Color.DarkOrchid;
                tb_IslemModu.ForeColor = Color.White;
            }

            // Leaving the intensive window clears both flags without changing the display. A later
            // tick inside the normal window then re-enters normal mode through the first check.
            if ((cahsz < YogunIslemBaslangic) || (cahsz > YogunIslemBitis))
            {
                if (YOGUNISLEMACTIVE && !NORMALISLEMACTIVE && SYSTEMACTIVE && !ISLEMBASLADI && !ERKENUYKUMODU)
                {
                    NORMALISLEMACTIVE = false;
                    YOGUNISLEMACTIVE = false;
                }
            }

            // Outside the normal window, both flags drop and the sleep state is shown, with the
            // wake time taken from mtb_IKNormalIslemBaslangic.
            if ((cahsz < NormalIslemBaslangic) || (cahsz > NormalIslemBitis))
            {
                if (SYSTEMACTIVE && !ISLEMBASLADI && !ERKENUYKUMODU)
                {
                    NORMALISLEMACTIVE = false;
                    YOGUNISLEMACTIVE = false;

                    tb_IslemModu.Text = "UYKUDA";
                    tb_IslemModu.BackColor = Color.Black;
                    tb_IslemModu.ForeColor = Color.LightCyan;
                    tb_Message.Text = "Sistem Uykuda... Uyanma Zamanı: " + mtb_IKNormalIslemBaslangic.Text;
                    tb_Message.Refresh();
                }
            }

            // With the system off and no run or early sleep in progress, the off state is shown.
            if (!SYSTEMACTIVE && !ISLEMBASLADI && !ERKENUYKUMODU)
            {
                NORMALISLEMACTIVE = false;
                YOGUNISLEMACTIVE = false;

                tb_IslemModu.Text = "KAPALI";
                tb_IslemModu.BackColor = Color.Black;
                tb_IslemModu.ForeColor = Color.White;
            }

            // Early sleep is checked last, so it overrides the display whatever SYSTEMACTIVE and
            // ISLEMBASLADI hold.
            if (ERKENUYKUMODU)
            {
                NORMALISLEMACTIVE = false;
                YOGUNISLEMACTIVE = false;

                tb_IslemModu.Text = "UYKUDA";
                tb_IslemModu.BackColor = Color.Black;
                tb_IslemModu.ForeColor = Color.LightCyan;
                tb_Message.Text = "Sistem Uykuda... Uyanma Zamanı: " + mtb_IKNormalIslemBaslangic.Text;
                tb_Message.Refresh();
            }

            // ACTIONCHECK runs only after the flags are settled, and it can hold up this tick
            // while a frequency read is active.
            ACTIONCHECK();

            // FAILURE CHECK
            if (SYSTEMACTIVE)
            {
                // Compares the picker with the unshifted date. When they differ, the picker moves
                // to now and dtActive to the day before, the same pairing button5_Click sets.
                DateTime calis1 = dateTimePicker1.Value;
                if (calis1.Day != ZamanAnligi.Day)
                {
                    dateTimePicker1.Value = ZamanAnligi;
                    dtActive = dateTimePicker1.Value.AddDays(-1);
                    label_bds.Text = "????";
                    label_bds.Refresh();
                }
            }
        }

        /// <summary>
        /// Starts timer4 once for each entry into normal or intensive mode, and stops it when the
        /// system is off. TIMERINIT and YOGUNTIMERINIT record which mode it was started for.
        /// </summary>
        private void ACTIONCHECK()
        {
            while (FREKANSREADACTIVE) ;

            // The loop above spins without yielding until FREKANSREADACTIVE is false. ReadFrekans
            // and ReadFrekans2 clear the flag on each path after setting it.
            if (NORMALISLEMACTIVE && !YOGUNISLEMACTIVE && SYSTEMACTIVE && !TIMERINIT)
            {
                DateTime zaman;
                // The first scheduling after start announces a run two minutes ahead; later ones
                // use the minutes in tb_IKNormalIslemAraligi. Convert.ToInt32 throws a
                // FormatException if that text is not numeric. The time computed here only feeds
                // the message, and timer4's interval is not set in this method.
                if (FIRSTSTART)
                {
                    DateTime CalismaZamani = System.DateTime.Now;
                    zaman = CalismaZamani.AddMinutes(2);
                    FIRSTSTART = false;
                }
                else
                {
                    DateTime CalismaZamani = System.DateTime.Now;
                    zaman = CalismaZamani.AddMinutes(Convert.ToInt32(tb_IKNormalIslemAraligi.Text));
                }

                string h = string.Format("{0:00}", zaman.Hour);
                string m = string.Format("{0:00}", zaman.Minute);
                string s = string.Format("{0:00}", zaman.Second);

                tb_Message.Text = "Otomatik Mod Aktif... Bir Sonraki İşlem Saati: " + h + ":" + m + ":" + s;
                tb_Message.Refresh();

                // Setting TIMERINIT keeps this block from running again until the intensive block
                // or button2_Click clears it.
                TIMERINIT = true;
                YOGUNTIMERINIT = false;
                timer4.Start();
            }

            // Mirrors the normal block but uses tb_IKYogunIslemAraligi. Clearing TIMERINIT here
            // lets a later return to normal mode schedule again.
            if (YOGUNISLEMACTIVE && !NORMALISLEMACTIVE && SYSTEMACTIVE && !YOGUNTIMERINIT)
            {
                DateTime zaman;
                if (FIRSTSTART)
                {
                    DateTime CalismaZamani = System.DateTime.Now;
                    zaman = CalismaZamani.AddMinutes(2);
                    FIRSTSTART = false;
                }
                else
                {
                    DateTime CalismaZamani = System.DateTime.Now;
                    zaman = CalismaZamani.AddMinutes(Convert.ToInt32(tb_IKYogunIslemAraligi.Text));
                }

                string h = string.Format("{0:00}", zaman.Hour);
                string m = string.Format("{0:00}", zaman.Minute);
                string s = string.Format("{0:00}", zaman.Second);

                tb_Message.Text = "Otomatik Mod Aktif... Bir Sonraki İşlem Saati: " + h + ":" + m + ":" + s;
                tb_Message.Refresh();

                TIMERINIT = false;
                YOGUNTIMERINIT = true;
                timer4.Start();
            }

            // Turning the system off stops timer4 on the next call, whatever the mode flags hold.
            if (!SYSTEMACTIVE)
            {
                timer4.Stop();
                tb_Message.Text = "Sistem Kapalı...";
                tb_Message.Refresh();
            }
        }

        /// <summary>
        /// Prepares the run for the day before the picker date. It keeps dtActive in step with
        /// dateTimePicker1, creates the day's folders and fetches whichever of the two frequency
        /// files is not yet on disk.
        /// </summary>
        private void ActivateDate()
        {
            DateTime auto;

            // Only the date part is compared, so a dtActive on the right day but with a different
            // time of day is kept.
            if ((dateTimePicker1.Value.AddDays(-1)).Date != dtActive.Date)
                dtActive = (dateTimePicker1.Value.AddDays(-1));

            auto = dtActive;

            string yr = Convert.ToString(auto.Year);

            string mnt = string.Format("{0:00}", auto.Month);

            string day = string.Format("{0:00}", auto.Day);

            ReadStatusInfo(yr, mnt, day);
            tb_FileName.Text = day + "_" + mnt + "_" + yr;
            tb_FileName.Refresh();
            this.Refresh();
            // (1) directory yarat
            CheckAndCreate(yr, mnt, day);

            // The path is tb_HamVeri, then the year, then MM_ followed by the name at aylar index
            // month minus 1 (aylar[2] for month 03), then the two-digit day. FileData runs year,
            // month and day together into eight digits.
            var FullPath = tb_HamVeri.Text + @"\" + yr + @"\" + mnt + "_" + aylar[Convert.ToInt16(mnt) - 1] + @"\" + day + @"\";
            var FileData = yr + mnt + day;
            {
                // FREKANS baslama --------------

                if (FREKANSISLEMLERICHECK())
                {
                    // A file already on disk counts as success without a download, so a file saved
                    // earlier is not fetched again for that day.
                    if (!System.IO.File.Exists(FullPath + FileData + ".txt"))
                    {
                        tb_Message.Text = tb_FileName.Text + " Gününe Ait Frekans Bilgileri Okunuyor...";
                        tb_Message.Refresh();
                        ReadFrekans(FileData, FullPath);
                    }
                    else
                    {
                        pl_Frekans.BackColor = Color.Lime;
                        FREKANSBASARI = true;
                    }

                    // The control point file is the same name with an S in front, checked and
                    // fetched independently of the first file.
                    if (!System.IO.File.Exists(FullPath + "S" + FileData + ".txt"))
                    {
                        tb_Message.Text = tb_FileName.Text + " Gününe Ait Frekans Kontrol Noktası Verileri Okunuyor...";
                        tb_Message.Refresh();
                        ReadFrekans2(FileData, FullPath);
                    }
                    else
                    {
                        pl_Frekans2.BackColor = Color.Lime;
                        FREKANSBASARI2 = true;
                    }
                }
                // FREKANS bitis --------------
            }
        }

        /// <summary>
        /// Starts automatic operation. The picker goes to now, dtActive to the day before it, and
        /// SYSTEMACTIVE lets the next timer2 tick choose a mode.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            dateTimePicker1.Value = System.DateTime.Now;
            dtActive = dateTimePicker1.Value.AddDays(-1);
            SYSTEMACTIVE = true;
            CHANGESTATUSOFCONTROLS(false);
        }

        /// <summary>
        /// Works like ActivateDate for the given date, but only when cb_FrekansEntegrasyon is
        /// checked. It neither creates folders nor marks files already present as success, so the
        /// success flags keep their prior values for files that exist.
        /// </summary>
        private void FrekansForcedRead(DateTime dtodb)
        {
            if (cb_FrekansEntegrasyon.Checked)
            {
                DateTime auto;
                string year, month, day;

                auto = dtodb;

                year = Convert.ToString(auto.Year);
                month = Convert.ToString(auto.Month);
                // Pads month and day to two digits; the result matches the {0:00} format used in
                // ActivateDate.
                if (month.Length == 1)
                    month = "0" + month;

                day = Convert.ToString(auto.Day);
                if (day.Length == 1)
                    day = "0" + day;

                ReadStatusInfo(year, month, day);
                tb_FileName.Text = day + "_" + month + "_" + year;
                tb_FileName.Refresh();
                this.Refresh();

                var FullPath = tb_HamVeri.Text + @"\" + year + @"\" + month + "_" + aylar[Convert.ToInt16(month) - 1] + @"\" + day + @"\";
                var FileData = year + month + day;
                {
                    // FREKANS baslama --------------

                    if (FREKANSISLEMLERICHECK())
                    {
                        if (!System.IO.File.Exists(FullPath + FileData + ".txt"))
                        {
                            tb_Message.Text = tb_FileName.Text + " Gününe Ait Frekans Bilgileri Okunuyor...";
                            tb_Message.Refresh();
                            ReadFrekans(FileData, FullPath);
                        }

                        if (!System.IO.File.Exists(FullPath + "S" + FileData + ".txt"))
                        {
                            tb_Message.Text = tb_FileName.Text + " Gününe Ait Frekans Kontrol Noktası Verileri Okunuyor...";
                            tb_Message.Refresh();
                            ReadFrekans2(FileData, FullPath);
                        }
                    }
                    // FREKANS bitis --------------
                }
            }
            else
            {
                // With integration off, both flags are cleared and both panels greyed, and
                // button1_Click sees that state afterwards.
                FREKANSBASARI = false;
                FREKANSBASARI2 = false;
                pl_Frekans.BackColor = Color.LightGray;
                pl_Frekans2.BackColor = Color.LightGray;
            }
        }

        /// <summary>
        /// Manual run for dtActive. It locks the controls, waits for any frequency read, and
        /// retries the downloads only if either earlier read failed.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            CHANGESTATUSOFCONTROLS(false);
            while (FREKANSREADACTIVE) ;
            // FORCED FREQ

            if (!FREKANSBASARI || !FREKANSBASARI2)
                FrekansForcedRead(dtActive);

            while (FREKANSREADACTIVE) ;

            // ProcessStart is called only after the second wait, so no download is still running
            // when it starts.
            ProcessStart(false);


            // Holidays are deleted only after every step reports success. ProcessStart runs once;
            // a failed run is left for the user to start again.
            if (AllSuccessCheck()) TATILGUNLERISIL(dtActive.ToShortDateString());

            // The controls are unlocked whether or not the run succeeded.
            CHANGESTATUSOFCONTROLS(true);
        }
        /// <summary>
        /// Stops automatic operation. Clearing TIMERINIT and YOGUNTIMERINIT lets ACTIONCHECK
        /// schedule afresh after the next start, and both timer3 and timer4 are stopped.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            SYSTEMACTIVE = false;
            NORMALISLEMACTIVE = false;
            YOGUNISLEMACTIVE = false;
            TIMERINIT = false;
            YOGUNTIMERINIT = false;
            timer3.Stop();
            timer4.Stop();
            bt_otomatik.Enabled = true;
            bt_durdur.Enabled = false;
            bt_Manual.Enabled = true;
            bt_Temizle.Enabled = true;
            bt_sakla.Enabled = true;
            bt_kapat.Enabled = true;
            dateTimePicker1.Enabled = true;
            dgv_Uc.ReadOnly = false;
            tb_SunucuDelayTime.Enabled = true;
            CHANGESTATUSOFCONTROLS(true);
        }

        private void bt_sakla_Click(object sender, EventArgs e)
        {
            // Nothing happens unless NOTDEMOUSER is set. After SAVE_FULL_XML, the status info for
            // dtActive is read again.
            if (NOTDEMOUSER)
            {
                SAVE_FULL_XML();

                string year, month, day;

                year = Convert.ToString(dtActive.Year);
                month = Convert.ToString(dtActive.Month);
                if (month.Length == 1)
                    month = "0" + month;

                day = Convert.ToString(dtActive.Day);
                if (day.Length == 1)
                    day = "0" + day;

                ReadStatusInfo(year, month, day);
                tb_Message.Text = "Ayarlar Başarıyla Saklandı!..";
                tb_Message.Refresh();
                // Blocks the UI thread for one second after the message is shown.
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Hides the form to the notification area, and notifyIcon1_MouseDoubleClick reverses each
        /// of these four settings.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            notifyIcon1.Visible = true;
            this.ShowInTaskbar = false;
            this.WindowState = FormWindowState.Minimized;
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Visible = true;
            notifyIcon1.Visible = false;
            this.ShowInTaskbar = true;
            this.WindowState = FormWindowState.Normal;
            this.Refresh();
        }

        private void cb_AtomSaati_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_AtomSaati.Checked)
            {
                // Notes the server count and the selected index in itcount and curritem before
                // starting timer1 at 100 ms. SelectedIndex is -1 when no server is chosen.
                itcount = cb_NPTServer.Items.Count;
                curritem = cb_NPTServer.SelectedIndex;
                timer1.Interval = 100;
                timer1.Start();
            }
            else
            {
                timer1.Stop();
                lb_NTP.ForeColor = Color.DimGray;
                // With no NTP server selected the label is left empty.
                lb_NTP2.Text = Convert.ToString(cb_NPTServer.SelectedItem);
                lb_NTP2.ForeColor = Color.DimGray;
            }
        }
        // ISP FREKANS FILE READ
        public void ReadFrekans(string dataDate, string originpath)
        {
            // Downloads tb_FrekansAdresi plus dataDate plus .txt into originpath under the same
            // name. It reports through FREKANSBASARI and pl_Frekans: true and green on success,
            // false and red on any failure.
            StringBuilder sb = new StringBuilder();
            strisl1 = new StrIsl();
            byte[] buf = new byte[8192];

            HttpWebRequest freqwebRequest = (HttpWebRequest)WebRequest.Create(tb_FrekansAdresi.Text + dataDate + ".txt");
            // The no-cache header asks caches on the way for a fresh copy of the file.
            freqwebRequest.Headers.Add("Cache-Control", "no-cache");
            freqwebRequest.UserAgent = "MSIE 6.0";
            // The read counts as active once its request is made: an address that is no URL
            // throws before this, and leaves no busy wait spinning.
            FREKANSREADACTIVE = true;
            bool proxyHatasi = false;
            // PROXY KONTROLU
            if (cb_Proxy.Checked)
            {
                try
                {
                    // The second WebProxy argument bypasses the proxy for local addresses. An
                    // invalid proxy address throws here and skips the download.
                    WebProxy proxy_auto = new WebProxy(tb_proxy.Text, true);
                    proxy_auto.Credentials = new NetworkCredential(tb_uname.Text, tb_sifre.Text);
                    freqwebRequest.Proxy = proxy_auto;
                }
                catch
                {
                    tb_Message.Text = "Proxy Hatası...";
                    tb_Message.Refresh();
                    proxyHatasi = true;
                }
            }

            if (!proxyHatasi)
            {
                try
                {
                    // The timeout box holds seconds. For example, 30 becomes 30000 ms. A value
                    // that is not numeric fails the download like any other error.
                    freqwebRequest.Timeout = Convert.ToInt32(tb_FrekansOkumaZamanAsimi.Text) * 1000;
                    // GetResponse throws a WebException for error statuses and timeouts, and the
                    // catch below turns that into a failure.
                    HttpWebResponse freqwebResponse = (HttpWebResponse)freqwebRequest.GetResponse();
                    Stream readStream = freqwebResponse.GetResponseStream();
                    string data = null;
                    int count = 0;

                    do
                    {
                        // Each 8192-byte chunk is decoded on its own. ASCII maps one byte to one
                        // character, so chunk borders split nothing, and bytes above 127 become
                        // question marks.
                        count = readStream.Read(buf, 0, buf.Length);
                        if (count != 0)
                        {
                            data = Encoding.ASCII.GetString(buf, 0, count);
                            sb.Append(data);
                        }
                    } while (count > 0);
                    freqwebResponse.Close();
                    //CREATE FILE

                    string datafrekans = sb.ToString();
                    // The file is overwritten and written with IOEnc, and WriteLine adds a line
                    // break after the body.
                    System.IO.StreamWriter datawritefreq = new System.IO.StreamWriter(originpath + dataDate + ".txt", false, IOEnc);

                    datawritefreq.WriteLine(datafrekans);
                    datawritefreq.Close();

                    tb_Message.Text = "Frekans Bilgileri Başarıyla Saklandı...";
                    tb_Message.Refresh();
                    // The panel turns green before the size check, so a short file shows green
                    // until the failure path turns it red.
                    pl_Frekans.BackColor = Color.Lime;
                    pl_Frekans.Refresh();
                    FileInfo freqfile = new FileInfo(originpath + dataDate + ".txt");
                    // A saved file under 500000 bytes is deleted and counted as a failure. For
                    // example, a 400000-byte body ends with the file removed, the exception's
                    // message shown and pl_Frekans red.
                    if (freqfile.Length < 500000)
                    {
                        System.IO.File.Delete(originpath + dataDate + ".txt");
                        throw new System.IO.IOException();
                    }
                    FREKANSBASARI = true;
                    FREKANSREADACTIVE = false;
                    return;
                }
                catch (Exception ex)
                {
                    tb_Message.Text = "HATA: " + ex.Message;
                    tb_Message.Refresh();
                }
            }

            // Reached on proxy errors and on caught exceptions. FREKANSREADACTIVE is cleared here
            // so the busy waits end.
            FREKANSBASARI = false;
            pl_Frekans.BackColor = Color.Red;
            FREKANSREADACTIVE = false;
        }
        // ISP FREKANS FILE READ 2
        public void ReadFrekans2(string dataDate, string originpath)
        {
            // Performs the same download as ReadFrekans for the S-prefixed control point file,
            // reporting through FREKANSBASARI2 and pl_Frekans2. Unlike ReadFrekans, it keeps the
            // file whatever its size.
            StringBuilder sb = new StringBuilder();
            strisl1 = new StrIsl();
            byte[] buf = new byte[8192];

            HttpWebRequest freqwebRequest = (HttpWebRequest)WebRequest.Create(tb_FrekansAdresi.Text + "S" + dataDate + ".txt");
            freqwebRequest.Headers.Add("Cache-Control", "no-cache");
            freqwebRequest.UserAgent = "MSIE 6.0";
            // The read counts as active once its request is made: an address that is no URL
            // throws before this, and leaves no busy wait spinning.
            FREKANSREADACTIVE = true;
            bool proxyHatasi = false;
            // PROXY KONTROLU
            if (cb_Proxy.Checked)
            {
                try
                {
                    WebProxy proxy_auto = new WebProxy(tb_proxy.Text, true);
                    proxy_auto.Credentials = new NetworkCredential(tb_uname.Text, tb_sifre.Text);
                    freqwebRequest.Proxy = proxy_auto;
                }
                catch
                {
                    tb_Message.Text = "Proxy Hatası...";
                    tb_Message.Refresh();
                    proxyHatasi = true;
                }
            }

            if (!proxyHatasi)
            {
                try
                {
                    // Timeout limits GetResponse; reads from the response stream fall under the
                    // request's ReadWriteTimeout instead.
                    freqwebRequest.Timeout = Convert.ToInt32(tb_FrekansOkumaZamanAsimi.Text) * 1000;
                    HttpWebResponse freqwebResponse = (HttpWebResponse)freqwebRequest.GetResponse();
                    Stream readStream = freqwebResponse.GetResponseStream();
                    string data = null;
                    int count = 0;

                    do
                    {
                        count = readStream.Read(buf, 0, buf.Length);
                        if (count != 0)
                        {
                            data = Encoding.ASCII.GetString(buf, 0, count);
                            sb.Append(data);
                        }
                    } while (count > 0);
                    freqwebResponse.Close();
                    //CREATE FILE

                    string datafrekans = sb.ToString();
                    // The file is written beside the main frequency file, with an S before the
                    // date.
                    System.IO.StreamWriter datawritefreq = new System.IO.StreamWriter(originpath + "S" + dataDate + ".txt", false, IOEnc);

                    datawritefreq.WriteLine(datafrekans);
                    datawritefreq.Close();

                    tb_Message.Text = "Frekans Kontrol Noktaları Başarıyla Saklandı...";
                    tb_Message.Refresh();
                    pl_Frekans2.BackColor = Color.Lime;
                    pl_Frekans2.Refresh();
                    FREKANSBASARI2 = true;
                    FREKANSREADACTIVE = false;
                    return;
                }
                catch (Exception ex)
                {
                    tb_Message.Text = "HATA: " + ex.Message;
                    tb_Message.Refresh();
                }
            }

            // Failure path: FREKANSBASARI2 becomes false, the panel turns red and the active flag
            // is cleared.
            FREKANSBASARI2 = false;
            pl_Frekans2.BackColor = Color.Red;
            FREKANSREADACTIVE = false;
        }
    }
}
