/*
 * Runs the primary analysis of one unit's one-day log. It parses a semicolon-separated file row by
 * row into form-level per-second arrays. From them it finds frequency excursions outside a
 * tolerance band and the periods when real power is above 5 MW, then derives averages, an
 * automatic correction and a frequency-to-power regression. These results go to CalculateLine and
 * to tables in TeiasData1, which are bound to several ReportViewer controls, and each report is
 * saved as a numbered part file. When Rapor24Ekle is set, part 1 is a full-day report, scored and
 * graded when there were working periods; each later part, or every part otherwise, covers up to
 * two excursion windows. For PDF, Word, Excel or Image output the parts are merged into one file
 * and deleted, and the unit's STATUSINFO entry and grid cell move from 3 to 4 on success, or to 2
 * when the input file is missing.
 */
using System;
using System.IO;
using System.Data;

using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using System.Management;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Runtime.InteropServices;
using System.Threading;

using MySql.Data.MySqlClient;
using FirebirdSql.Data.FirebirdClient;

using Excel;
using FirebirdSql.Data.Isql;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Ionic.Zip;

using System.Security.Cryptography.X509Certificates;
using System.Net.Security;


// PDF
using iTextSharp.text;
using iTextSharp.text.pdf;

// Mail

using System.Drawing;
// Tiff
using System.Drawing.Imaging;


using Microsoft.Reporting.WinForms;
using Microsoft.Win32;

namespace DalviVik
{
	/// <summary>
	/// MainForm
	/// </summary>
	public partial class MainForm : Form
	{


        ///---------- DoPrimerAnaliz
        private bool DoPrimerAnaliz(bool UcAktifCheck, int ucid, string originpath, string AnalizInputFile, string AnalizOutputFile, string splitdata2, string splitdata1, string splitdata0, string UcUzunAdi, string unitestrlabel, bool CorrAuto, double CorrValue, string[] BUFFERB1, string[] BUFFERB2, string FFFKG, bool CorrAktif, bool Rapor24Ekle, string activedate, int DataDilute, string RaporTuru, string dayofweek, int MWsetColin, int MWrealColin, int SpeedDroopColin, int ReserveMarginColin, int PFCOColin, int MCBColin, int ISLMODColin, int OLUBANTColin, int FREKANSColin, int MWsetColout, int MWrealColout, int SpeedDroopColout, int ReserveMarginColout, int PFCOColout, int MCBColout, int ISLMODColout, int OLUBANTColout, int FREKANSColout, int headercount)
        {
            // Stays false when the unit is inactive or its status is not 3; it becomes true only
            // after every step, including report saving and merging, has finished without an
            // exception.
            bool OK_FLAG = false;

            // STATUSINFO holds each unit's status as text, and only units at status 3 are
            // analysed. Any other status makes the method return false without touching the UI or
            // files.
            if (UcAktifCheck && Convert.ToInt16(STATUSINFO[ucid]) == 3)
            {
                // These band limits are used for any FFFDetayliAnaliz value other than "1gen" or
                // "2gen". With both at 50.0, every frequency that is not exactly 50.0 counts as
                // out of band.
                double CorrFreqCheckValue = 50.0;
                double CorrFreqUCheckValue = 50.0;
                if (File.Exists(originpath + AnalizInputFile))
                {
                    // The col arrays and col4norm are form-level fields indexed by row number, so
                    // their contents remain after this method returns. Each array is filled only
                    // up to the last row read.
                    col1.Initialize(); col2.Initialize(); col3.Initialize(); col4.Initialize(); col4norm.Initialize(); col5.Initialize();
                    col6.Initialize(); col7.Initialize(); col8.Initialize();

                    // Refresh repaints the control at once, because this method runs its long
                    // parsing loop without returning to the message loop.
                    tb_Message.Text = UcUzunAdi + " " + unitestrlabel + ".Ünite Verileri Analiz Ediliyor...";
                    tb_Message.Refresh();

                    TeiasData1.Clear();
                    // analizcountRESET stays true only while the file is parsed and the windows
                    // are cleaned up; it is cleared again after the reader loop.
                    analizcount = 0; bantdisicount = 0;
                    analizcountRESET = true;
                    label_bds.Text = "????";
                    label_bds.Refresh();

                    // "1gen" accepts 49.8–50.2 Hz and "2gen" accepts the narrower 49.95–50.05 Hz;
                    // a sample strictly outside the pair counts as an excursion.
                    if (FFFDetayliAnaliz == "1gen")
                    {
                        CorrFreqCheckValue = 50.2;
                        CorrFreqUCheckValue = 49.8;
                    }
                    else if (FFFDetayliAnaliz == "2gen")
                    {
                        CorrFreqCheckValue = 50.05;
                        CorrFreqUCheckValue = 49.95;
                    }

                    calismacount = 0;
                    double calismaMWrealAVG = 0;
                    double calismaAVG = 0;
                    int corrcount = 0;
                    int pfcocount = 0;
                    double corrsum = 0;
                    double calismaaRM = 0;
                    // headercount + 1 lines are skipped before the data starts; for example,
                    // headercount 2 discards three lines. aline ends up holding the last skipped
                    // line, and the loop then overwrites it.
                    StreamReader sr1 = new StreamReader(originpath + AnalizInputFile, IOEnc);
                    string aline = null; int jline; for (jline = 0; jline < headercount + 1; jline++) { aline = sr1.ReadLine(); }

                    // deger starts from the configured emulated droop value and is passed on to
                    // CalculateLine, FillDataTableCloud and the result rows.
                    double deger = FFFSDEmulValue;
                    // iline is both the row counter and the array index. The 86399 clamps below
                    // treat it as the second of the day, and the "2gen" branch turns h:m:s into
                    // the same index.
                    int iline = 0;
                    while ((aline = sr1.ReadLine()) != null)
                    {
                        // Field 0 and field 1 are joined into the timestamp. A negative column
                        // index means the column is absent, so that array entry keeps whatever it
                        // held before.
                        string[] linedata = strisl1.SplitByString(aline, ";");
                        col1[iline] = Convert.ToDateTime(linedata[0] + " " + linedata[1]);
                        if (FREKANSColout >= 0) { col2[iline] = Convert.ToDouble(linedata[FREKANSColout]); }
                        if (MWsetColout >= 0) { col3[iline] = Convert.ToDouble(linedata[MWsetColout]); }
                        if (MWrealColout >= 0) { col4[iline] = Convert.ToDouble(linedata[MWrealColout]); }
                        if (OLUBANTColout >= 0) { col5[iline] = Convert.ToDouble(linedata[OLUBANTColout]); }
                        if (ReserveMarginColout >= 0) { col6[iline] = Convert.ToDouble(linedata[ReserveMarginColout]); }
                        if (PFCOColout >= 0) { col7[iline] = Convert.ToDouble(linedata[PFCOColout]); }
                        if (SpeedDroopColout >= 0) { col8[iline] = Convert.ToDouble(linedata[SpeedDroopColout]); }

                        // The automatic correction is the mean gap between real and set power over
                        // rows above 5 MW real. For example, rows with real/set 102/100 and 98/99
                        // give (2 − 1) / 2 = 0.5.
                        if (CorrAuto && col4[iline] > 5.0) { corrsum += col4[iline] - col3[iline]; corrcount++; }

                        // The speed droop value starts from the emulated setting and is raised
                        // only by larger logged values, so the final deger is the maximum seen. It
                        // is read from the output column index, as the other columns of this file.
                        if (!(FFFSDEmul))
                        {
                            double buffer = Convert.ToDouble(linedata[SpeedDroopColout]);
                            if (buffer > deger) { deger = buffer; }
                        }

                        // Only "1gen" records excursion windows while reading. Each window stores
                        // the transient (first out-of-band row to the first row back in band) and
                        // an analysis range widened by 300 rows on each side.
                        if (FFFDetayliAnaliz == "1gen")
                        {
                            // RegionEnd means the frequency is currently in band and RegionStart
                            // means an excursion is open. These flags and RegionLock are form
                            // fields that are not reset here, so their state carries over from
                            // earlier use.
                            if (!(RegionLock) && RegionEnd && (col2[iline] > CorrFreqCheckValue || col2[iline] < CorrFreqUCheckValue))
                            {
                                // Once 500 windows exist, no further excursion is opened; this
                                // keeps the index inside the window arrays.
                                if (bantdisicount < 500)
                                {
                                    RegionEnd = false; RegionStart = true;
                                    // The analysis range starts 300 rows before the excursion,
                                    // clamped to row 0.
                                    int analizstartbuffer = iline - 300;
                                    if (analizstartbuffer < 0) { analizstartbuffer = 0; }
                                    analizstart[bantdisicount] = analizstartbuffer;
                                    transientstart[bantdisicount] = iline;
                                }
                            }
                            if (RegionStart && col2[iline] <= CorrFreqCheckValue && col2[iline] >= CorrFreqUCheckValue && bantdisicount < 500)
                            {
                                RegionEnd = true; RegionStart = false;
                                // Worked example: an exit at row 1000 and a return at row 1010
                                // give analizstart 700, transientstart 1000, transientend 1010 and
                                // analizend 1310. Near the end of the day the end clamps at 86399.
                                int analizendbuffer = iline + 300;
                                if (analizendbuffer > 86399) { analizendbuffer = 86399; }
                                analizend[bantdisicount] = analizendbuffer;
                                transientend[bantdisicount] = iline;
                                // The window count rises only when the frequency returns to band.
                                // An excursion still open at end of file is not counted and leaves
                                // its start entries written but unused.
                                bantdisicount++;
                                label_bds.Text = string.Format("{0:0000}", bantdisicount);
                                label_bds.Refresh();
                            }
                        }
                        else
                        {
                            // In other modes excursions are only counted for display; no window is
                            // stored, so analizcount stays 0 unless "2gen" fills it below.
                            if (!(RegionLock) && RegionEnd && (col2[iline] > CorrFreqCheckValue || col2[iline] < CorrFreqUCheckValue))
                            {
                                RegionEnd = false; RegionStart = true;
                            }
                            if (RegionStart && col2[iline] <= CorrFreqCheckValue && col2[iline] >= CorrFreqUCheckValue)
                            {
                                RegionEnd = true; RegionStart = false;
                                bantdisicount++;
                                label_bds.Text = string.Format("{0:0000}", bantdisicount);
                                label_bds.Refresh();
                            }
                        }

                        // A working period opens when real power rises above 5 MW from the closed
                        // state, and at most 500 periods are kept.
                        if (CalismaEnd && col4[iline] > 5.0 && calismacount < 500)
                        {
                            CalismaEnd = false; CalismaStart = true;
                            int calismastartbuffer = iline;
                            // A period that is already running at row 0 starts at 0. Otherwise the
                            // start is moved 90 rows later to skip the ramp-up, for example 1000
                            // becomes 1090, clamped to 86399.
                            if (calismastartbuffer == 0) { calismastartbuffer = 0; }
                            else
                            {
                                calismastartbuffer = iline + 90;
                                if (calismastartbuffer > 86399) { calismastartbuffer = 86399; }
                            }
                            calismastart[calismacount] = calismastartbuffer;
                        }
                        // The period ends when power falls to 5 MW or below, trimmed 90 s earlier;
                        // for example, a drop at 3600 gives an end of 3510. If the trimmed end
                        // falls before the start (a run under 180 s), the period is not counted.
                        if (CalismaStart && col4[iline] <= 5.0 && calismacount < 500)
                        {
                            CalismaEnd = true; CalismaStart = false;
                            int calismaendbuffer = iline;
                            // A drop detected on the final second of the day keeps 86399 as the
                            // end instead of trimming it.
                            if (calismaendbuffer == 86399) { calismaendbuffer = 86399; }
                            else
                            {
                                calismaendbuffer = iline - 90;
                                if (calismaendbuffer < 0) { calismaendbuffer = 0; }
                            }
                            calismaend[calismacount] = calismaendbuffer;
                            // A period that ends at index 0 on the first slot, or ends before
                            // its start, is not counted, so the slot is reused.
                            if ((calismacount == 0 && calismaendbuffer == 0) || calismaendbuffer < calismastart[calismacount]) { } else { calismacount++; }
                        }

                        // PFCO samples equal to exactly 1.0 are counted over the whole file, not
                        // only inside working periods; this count sets the second duration text
                        // below.
                        if (col7[iline] == 1.0) { pfcocount++; }
                        iline++;
                    }
                    // In "1gen" mode every recorded excursion becomes a report window.
                    if (FFFDetayliAnaliz == "1gen") { analizcount = bantdisicount; }
                    else if (FFFDetayliAnaliz == "2gen")
                    {
                        // In "2gen" mode the report windows are the three manual ranges in
                        // BUFFERB1/BUFFERB2, each of which must be "h:m:s". They are stored with
                        // the same ±300-row analysis margin.
                        for (int jual = 0; jual < 3; jual++)
                        {
                            string[] starthms = strisl1.SplitByString(BUFFERB1[jual], ":");
                            string[] endhms = strisl1.SplitByString(BUFFERB2[jual], ":");

                            // For example "12:30:15" gives 12·3600 + 30·60 + 15 = 45015, the row
                            // index of that second.
                            transientstart[analizcount] = Convert.ToInt32(starthms[0]) * 60 * 60 + Convert.ToInt32(starthms[1]) * 60 + Convert.ToInt32(starthms[2]);
                            transientend[analizcount] = Convert.ToInt32(endhms[0]) * 60 * 60 + Convert.ToInt32(endhms[1]) * 60 + Convert.ToInt32(endhms[2]);

                            int analizstartbuffer = transientstart[analizcount] - 300;
                            if (analizstartbuffer < 0) { analizstartbuffer = 0; }
                            analizstart[analizcount] = analizstartbuffer;
                            int analizendbuffer = transientend[analizcount] + 300;
                            if (analizendbuffer > 86399) { analizendbuffer = 86399; }
                            analizend[analizcount] = analizendbuffer;

                            analizcount++;
                        }
                    }
                    // Removes windows whose transient and analysis range are both reversed, and
                    // repeats the scan after each removal. For example, start 10:00:00 and end
                    // 09:00:00 give 36000 > 32400 and 35700 > 32700, so that window is dropped.
                    // Start 10:00:00 with end 09:59:00 keeps its analysis range 35700–36240 in
                    // order, so it stays.
                    bool removed = true;
                    while (removed)
                    {
                        removed = false;
                        for (int r = 0; r < analizcount; r++)
                        {
                            if (analizstart[r] > analizend[r] && transientstart[r] > transientend[r])
                            {
                                for (int m = r; m < analizcount; m++)
                                {
                                    // Every later entry shifts down one place. The loop reads
                                    // entry m + 1 up to index analizcount, one past the last live
                                    // window.
                                    analizstart[m] = analizstart[m + 1];
                                    analizend[m] = analizend[m + 1];
                                    transientstart[m] = transientstart[m + 1];
                                    transientend[m] = transientend[m + 1];
                                }
                                analizcount--;
                                removed = true;
                                break;
                            }
                        }
                    }

                    this.Refresh();

                    // A period still open at end of file is closed at the last row read and always
                    // counted, without the 90-row trim or the end-before-start check used above.
                    if (CalismaStart)
                    {
                        CalismaEnd = true; CalismaStart = false;
                        calismaend[calismacount] = iline - 1;
                        calismacount++;
                    }

                    // The computed mean replaces the CorrValue argument for the rest of the method
                    // only when at least one row was above 5 MW.
                    if (CorrAuto && corrcount > 0) { CorrValue = corrsum / corrcount; }

                    analizcountRESET = false;

                    sr1.Close();

                    // g is the index of the first event window in the current report part, k is
                    // the index one past its last window, and reportno numbers the part files from
                    // 1.
                    int reportno = 1;
                    int g = 0; int s1 = 0; int s2 = 0;
                    int k = 0;
                    int dtime = 0;
                    calismaAVG = 0;
                    calismaMWrealAVG = 0;
                    calismaaRM = 0;
                    int calismasamples = 0;
                    // Averages set power, real power and reserve margin over every row of every
                    // working period, with end rows included. calismaMWrealAVG is computed here
                    // but not used later in this method.
                    for (int z = 0; z < calismacount; z++)
                    {
                        // dtime adds end − start for each period, so each period counts one second
                        // fewer than the number of rows averaged; for example, rows 1090–3510 add
                        // 2420.
                        dtime = dtime + calismaend[z] - calismastart[z];
                        for (int i = calismastart[z]; i < calismaend[z] + 1; i++)
                        {
                            calismaAVG += col3[i];
                            calismaMWrealAVG += col4[i];
                            calismaaRM += col6[i];
                            calismasamples++;
                        }
                    }
                    if (calismasamples > 0) { calismaAVG /= calismasamples; }
                    if (calismasamples > 0) { calismaMWrealAVG /= calismasamples; }
                    if (calismasamples > 0) { calismaaRM /= calismasamples; }

                    // The normalization ceiling is rated capacity plus 5%; for example, FFFKG
                    // "400" gives 420.
                    double calismamax = Convert.ToDouble(FFFKG) + (Convert.ToDouble(FFFKG) * 0.05);
                    int i2; int j2;
                    bool normrestart;
                    // At most two passes run. A restart happens only while normalization is on; it
                    // turns normalization off and switches FFFRMEmul away from "Regresyon", so the
                    // next pass neither restarts nor refits.
                    do
                    {
                        normrestart = false;
                        if (FFFDataNormalization)
                        {
                            for (i2 = 0; i2 < calismacount && !normrestart; i2++)
                            {
                                for (j2 = calismastart[i2]; j2 < calismaend[i2] + 1 && !normrestart; j2++)
                                {
                                    // Normalization rescales each real-power sample to the
                                    // period's average set point. For example, with calismaAVG
                                    // 300, real 210 and set 200, the result is 315, or (300 +
                                    // CorrValue)·210/200 when the correction is active.
                                    if (CorrAktif) { col4norm[j2] = (calismaAVG + CorrValue) * col4[j2] / col3[j2]; }
                                    else { col4norm[j2] = calismaAVG * col4[j2] / col3[j2]; }
                                    // One sample above the ceiling abandons normalization for the
                                    // whole run and forces the "% KG" filter mode. For example,
                                    // real 310 on set 200 with an average of 300 gives 465, which
                                    // is above 420.
                                    if (col4norm[j2] > calismamax) { FFFDataNormalization = false; FFFRMEmul = "% KG"; normrestart = true; }
                                }
                            }
                        }
                        else { for (i2 = 0; i2 < calismacount; i2++) { for (j2 = calismastart[i2]; j2 < calismaend[i2] + 1; j2++) { col4norm[j2] = col4[j2]; } } }

                        // Fits col4norm = A + B·frequency by least squares, using only
                        // working-period rows whose PFCO sample is exactly 1.0.
                        if (!normrestart && FFFRMEmul == "Regresyon")
                        {
                            // MATLAB BEST REGRESSION CODE
                            double c11 = 0; double c22 = 0; double c33 = 0; double c44 = 0; int ilen1 = 0;
                            for (int i1 = 0; i1 < calismacount; i1++)
                            {
                                for (int j1 = calismastart[i1]; j1 < calismaend[i1] + 1; j1++)
                                {
                                    // c11 = Σy, c22 = Σx², c33 = Σx and c44 = Σxy, where x is
                                    // frequency and y is normalized power; ilen1 is the sample
                                    // count n.
                                    if (col7[j1] == 1.0) { ilen1++; c11 += col4norm[j1]; c22 += col2[j1] * col2[j1]; c33 += col2[j1]; c44 += col2[j1] * col4norm[j1]; }
                                }
                            }
                            // A = (Σy·Σx² − Σx·Σxy) / (nΣx² − (Σx)²) and B = (nΣxy − Σx·Σy) /
                            // (nΣx² − (Σx)²). With no qualifying rows both become 0/0, which in
                            // double arithmetic is NaN rather than an exception.
                            try { coefficientA = (c11 * c22 - c33 * c44) / (ilen1 * c22 - c33 * c33); coefficientB = (ilen1 * c44 - c33 * c11) / (ilen1 * c22 - c33 * c33); }
                            catch { coefficientA = 0; coefficientB = 0; }
                            // A slope above zero, or a NaN coefficient, is rejected. The
                            // normalization setting is then flipped and the regression is tried
                            // once more on the data produced by the other setting.
                            if (coefficientB > 0 || double.IsNaN(coefficientB) || double.IsNaN(coefficientA))
                            {
                                // ÜNİTE NORMALIZATION FİRST CHECK
                                if (FFFDataNormalization) { FFFDataNormalization = false; }
                                else { FFFDataNormalization = true; }
                                // When the flip turns normalization on, the ceiling check applies
                                // again; exceeding it sets normrestart, and the outer loop redoes
                                // the pass with "% KG" and no regression.
                                if (FFFDataNormalization)
                                {
                                    col4norm.Initialize();
                                    for (int i3 = 0; i3 < calismacount && !normrestart; i3++)
                                    {
                                        for (int j3 = calismastart[i3]; j3 < calismaend[i3] + 1 && !normrestart; j3++)
                                        {
                                            if (CorrAktif) { col4norm[j3] = (calismaAVG + CorrValue) * col4[j3] / col3[j3]; }
                                            else { col4norm[j3] = calismaAVG * col4[j3] / col3[j3]; }
                                            if (col4norm[j3] > calismamax) { FFFDataNormalization = false; FFFRMEmul = "% KG"; normrestart = true; }
                                        }
                                    }
                                }
                                else
                                {
                                    col4norm.Initialize();
                                    for (int i3 = 0; i3 < calismacount; i3++)
                                    {
                                        for (int j3 = calismastart[i3]; j3 < calismaend[i3] + 1; j3++)
                                        {
                                            col4norm[j3] = col4[j3];
                                        }
                                    }
                                }

                                // The second fit is skipped after a ceiling restart, because the
                                // next pass rebuilds col4norm from raw data.
                                if (!normrestart)
                                {
                                    // MATLAB BEST REGRESSION CODE : 2nd TRY
                                    c11 = 0; c22 = 0; c33 = 0; c44 = 0; ilen1 = 0;
                                    for (int i1 = 0; i1 < calismacount; i1++)
                                    {
                                        for (int j1 = calismastart[i1]; j1 < calismaend[i1] + 1; j1++)
                                        {
                                            if (col7[j1] == 1.0) { ilen1++; c11 += col4norm[j1]; c22 += col2[j1] * col2[j1]; c33 += col2[j1]; c44 += col2[j1] * col4norm[j1]; }
                                        }
                                    }
                                    try { coefficientA = (c11 * c22 - c33 * c44) / (ilen1 * c22 - c33 * c33); coefficientB = (ilen1 * c44 - c33 * c11) / (ilen1 * c22 - c33 * c33); }
                                    catch { coefficientA = 0; coefficientB = 0; }
                                    // If the second fit is also rejected, raw real power is kept,
                                    // normalization is turned off and the filter mode falls back
                                    // to "% KG". The rejected coefficients stay in coefficientA
                                    // and coefficientB and are still reported.
                                    if (coefficientB > 0 || double.IsNaN(coefficientB) || double.IsNaN(coefficientA))
                                    {
                                        // ÜNİTE NORMALIZATION 100
                                        col4norm.Initialize();
                                        for (int i3 = 0; i3 < calismacount; i3++) { for (int j3 = calismastart[i3]; j3 < calismaend[i3] + 1; j3++) { col4norm[j3] = col4[j3]; } }
                                        FFFDataNormalization = false;
                                        FFFRMEmul = "% KG";
                                    }
                                }
                            }
                        }
                    } while (normrestart);

                    // The filter threshold depends on the mode. "Sabit" uses the value in MW; "%
                    // KG" gives, for example, 400·5/100 = 20; "% KG PU" also multiplies by the
                    // number in _VeriSayisi[ucid]; "Ort RM" and any other mode use the average
                    // reserve margin; "% Ort RM" takes that percentage of the average.
                    double filterFET;
                    if (FFFRMEmul == "Sabit") { filterFET = FFFRMEmulValue; }
                    else if (FFFRMEmul == "% KG") { filterFET = (Convert.ToDouble(FFFKG) * FFFRMEmulValue) / 100.0; }
                    else if (FFFRMEmul == "% KG PU") { filterFET = (Convert.ToDouble(FFFKG) * Convert.ToInt32(_VeriSayisi[ucid].InnerText) * FFFRMEmulValue) / 100.0; }
                    else if (FFFRMEmul == "Ort RM") { filterFET = calismaaRM; }
                    else if (FFFRMEmul == "% Ort RM") { filterFET = (calismaaRM * FFFRMEmulValue) / 100.0; }
                    else { filterFET = calismaaRM; }

                    // Converts seconds to hours and minutes, adding one minute whenever the result
                    // is not zero, and carries 60 minutes into an hour. For example, 7265 s gives
                    // 2 h 1 min, then 2 h 2 min, and 3599 s gives 0 h 59 min, then 60, then "1
                    // saat 0 dakika". Any total under 60 s stays "0 saat 0 dakika".
                    int dtimeh = dtime; s1 = dtimeh / 3600; dtimeh = dtimeh - (s1 * 3600); s2 = dtimeh / 60; dtimeh = dtimeh - (s2 * 60);
                    if (s1 != 0 || s2 != 0) { s2 = s2 + 1; }
                    if (s2 == 60) { s1 = s1 + 1; s2 = 0; }
                    string dtime_str = s1.ToString() + " saat " + s2.ToString() + " dakika ";

                    // The same conversion applied to the PFCO sample count minus one, so a count
                    // of 0 gives −1 and shows "0 saat 0 dakika".
                    dtimeh = pfcocount - 1; s1 = dtimeh / 3600; dtimeh = dtimeh - (s1 * 3600); s2 = dtimeh / 60; dtimeh = dtimeh - (s2 * 60);
                    if (s1 != 0 || s2 != 0) { s2 = s2 + 1; }
                    if (s2 == 60) { s1 = s1 + 1; s2 = 0; }
                    string diftime_str = s1.ToString() + " saat " + s2.ToString() + " dakika ";

                    // The SetMedianY1/Y2, SetX1/X2 and SetUpperY1/Y2/SetLowerY1/Y2 fields written
                    // into the result rows below are not assigned in this method.
                    CalculateLine(FFFRMEmul, deger, CorrAktif, calismaAVG, CorrValue, filterFET, coefficientA, coefficientB, FFFRMEmulValue);
                    Refresh();

                    // LOCKCHECKSTART stays true while reports are built and saved. It is cleared,
                    // and the thread is aborted, only on the success path at the end of the
                    // method.
                    LOCKCHECKSTART = true;
                    string MINIMIZEDWINDOW = "nor";
                    if (WindowState == FormWindowState.Minimized) { MINIMIZEDWINDOW = "min"; }
                    try
                    {
                        // Writes a one-line file in the raw-data folder of the form
                        // year.month.day.nor.cra, or .min.cra when the form is minimized, with
                        // numbers unpadded. Any failure to delete or write it is ignored.
                        File.Delete(tb_HamVeri.Text + "\\datetoprocess.txt");
                        StreamWriter m_streamWriter1 = new StreamWriter(tb_HamVeri.Text + "\\datetoprocess.txt", false, IOEnc);
                        m_streamWriter1.WriteLine(dateTimePicker1.Value.Year.ToString() + "." + dateTimePicker1.Value.Month.ToString() + "." + dateTimePicker1.Value.Day.ToString() + "." + MINIMIZEDWINDOW + ".cra");
                        m_streamWriter1.Close();
                    }
                    catch { }

                    // Starts GoLockCheck on a new thread with the form as its argument, before the
                    // report viewers are rendered and saved.
                    T_LOCKCHECK = new Thread(new ParameterizedThreadStart(GoLockCheck));
                    T_LOCKCHECK.Start(this);
                    progressBar1.Value = 0;
                    progressBar1.Refresh();

                    // TeiasData1 is cleared again because its tables are rebuilt for every report
                    // part; row 0 of TeiasDataTable0 is the page header.
                    TeiasData1.Clear();
                    string tableRef = "TeiasDataTable0";
                    DataTable dt = MakeTableWithAutoIncrement2(tableRef);
                    object[] TItems = new object[7];
                    TItems[0] = UcUzunAdi;
                    TItems[1] = unitestrlabel;
                    TItems[2] = FFFKG;
                    // The date text is splitdata0, then the month name from aylar2, then
                    // splitdata2 and the weekday. splitdata1 must be 1–12, because it is used as a
                    // 1-based index into aylar2.
                    TItems[3] = splitdata0 + "." + aylar2[Convert.ToInt16(splitdata1) - 1] + "." + splitdata2 + " " + dayofweek;
                    TItems[4] = bantdisicount.ToString();
                    // TItems[5] is the 1-based number of the first event window in this part, and
                    // TItems[6] is the part number.
                    TItems[5] = (g + 1).ToString();
                    TItems[6] = reportno.ToString();
                    DataRow headerrow = dt.NewRow();
                    headerrow.ItemArray = TItems;
                    dt.Rows.Add(headerrow);
                    TeiasData1.Tables[tableRef].ImportRow(headerrow);
                    progressBar1.Value = 10;
                    progressBar1.Refresh();

                    bool reportsdone = false;
                    // In 24-hour mode part 1 is the whole-day report, and the event-window parts
                    // follow it from part 2. Otherwise part 1 already holds the first one or two
                    // windows.
                    if (Rapor24Ekle)
                    {
                        if (calismacount != 0)
                        {
                            FillDataTableFull(activedate, DataDilute);

                            // scorepct is both graded and used to choose the viewer: a negative
                            // score sends the report straight to reportViewer7.
                            double scorepct = FillDataTableCloud(calismacount, activedate, filterFET, Rapor24Ekle, DataDilute, CorrAktif, CorrValue, FFFRMEmul, FFFRMEmulValue, calismaAVG, deger, FFFKG);
                            TeiasData1.AcceptChanges();

                            string gradetext = "";
                            // Grading applies only when detailed analysis is on and the score is
                            // positive. For example, 96.5 gives "ÇOK İYİ (%96.5)", and 65 gives
                            // "VASAT (%65)".
                            if (FFFDetayliAnalizBool && scorepct > 0.0)
                            {
                                if (scorepct >= 98.0) { gradetext = "MÜKEMMEL (%" + Convert.ToString(scorepct) + ")"; }
                                else if (scorepct >= 95.0 && scorepct < 98.0) { gradetext = "ÇOK İYİ (%" + Convert.ToString(scorepct) + ")"; }
                                else if (scorepct >= 90.0 && scorepct < 95.0) { gradetext = "İYİ (%" + Convert.ToString(scorepct) + ")"; }
                                else if (scorepct >= 70.0 && scorepct < 90.0) { gradetext = "NORMAL (%" + Convert.ToString(scorepct) + ")"; }
                                else if (scorepct >= 50.0 && scorepct < 70.0) { gradetext = "VASAT (%" + Convert.ToString(scorepct) + ")"; }
                                else { gradetext = "BAŞARISIZ (%" + Convert.ToString(scorepct) + ")"; }

                            }
                            else { gradetext = "DEĞERLENDİRME DIŞI"; }

                            progressBar1.Value = 20;
                            progressBar1.Refresh();

                            tableRef = "TeiasDataTable5";
                            DataTable resulttable = MakeTableWithAutoIncrement4(tableRef);
                            // The result row carries the working time, the two plotted line
                            // parameters, droop, filter threshold, grade, coefficients rounded
                            // down to three digits, filter mode and value, normalization and
                            // correction flags, and the PFCO time.
                            object[] resultitems = new object[15];
                            resultitems[0] = dtime_str;
                            resultitems[1] = SetMedianY1;
                            resultitems[2] = SetX1;
                            resultitems[3] = SetUpperY1;
                            resultitems[4] = SetLowerY1;
                            resultitems[5] = deger;
                            resultitems[6] = filterFET;
                            resultitems[7] = gradetext;
                            resultitems[8] = Convert.ToString(RoundDownDigits(coefficientA, 3));
                            resultitems[9] = Convert.ToString(RoundDownDigits(coefficientB, 3));
                            resultitems[10] = FFFRMEmul;
                            // Percentage-based modes show the value with a "%" prefix; "Sabit",
                            // "Ort RM" and any others show it as MW.
                            if (FFFRMEmul == "% KG" || FFFRMEmul == "% KG PU" || FFFRMEmul == "% Ort RM" || FFFRMEmul == "Regresyon" || FFFRMEmul == "Makas") { resultitems[11] = "% " + FFFRMEmulValue; }
                            else { resultitems[11] = FFFRMEmulValue + " MW"; }
                            if (FFFDataNormalization) { resultitems[12] = "EVET"; } else { resultitems[12] = "HAYIR"; }
                            if (CorrAktif) { resultitems[13] = "EVET"; } else { resultitems[13] = "HAYIR"; }
                            resultitems[14] = diftime_str;
                            DataRow resultrow = resulttable.NewRow();
                            resultrow.ItemArray = resultitems;
                            resulttable.Rows.Add(resultrow);
                            TeiasData1.Tables[tableRef].ImportRow(resultrow);

                            // The second result row reuses the same array. It swaps in the second
                            // line's parameters and the raw score, and slot 14 keeps diftime_str
                            // from the first row.
                            resulttable = MakeTableWithAutoIncrement4(tableRef);
                            resultitems[0] = dtime_str;
                            resultitems[1] = SetMedianY2;
                            resultitems[2] = SetX2;
                            resultitems[3] = SetUpperY2;
                            resultitems[4] = SetLowerY2;
                            resultitems[5] = deger;
                            resultitems[6] = filterFET;
                            resultitems[7] = Convert.ToString(scorepct);
                            resultitems[8] = Convert.ToString(RoundDownDigits(coefficientA, 3));
                            resultitems[9] = Convert.ToString(RoundDownDigits(coefficientB, 3));
                            resultitems[10] = FFFRMEmul;
                            if (FFFRMEmul == "% KG" || FFFRMEmul == "% KG PU" || FFFRMEmul == "% Ort RM" || FFFRMEmul == "Regresyon" || FFFRMEmul == "Makas") { resultitems[11] = "% " + FFFRMEmulValue; }
                            else { resultitems[11] = FFFRMEmulValue + " MW"; }
                            if (FFFDataNormalization) { resultitems[12] = "EVET"; } else { resultitems[12] = "HAYIR"; }
                            if (CorrAktif) { resultitems[13] = "EVET"; } else { resultitems[13] = "HAYIR"; }
                            resultrow = resulttable.NewRow();
                            resultrow.ItemArray = resultitems;
                            resulttable.Rows.Add(resultrow);
                            TeiasData1.Tables[tableRef].ImportRow(resultrow);

                            TeiasData1.AcceptChanges();

                            progressBar1.Value = 30;
                            progressBar1.Refresh();

                            // Every table in TeiasData1 is added as a data source of each viewer,
                            // so all three can render the same dataset.
                            reportViewer5.ProcessingMode = ProcessingMode.Local;
                            for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer5.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                            reportViewer5.RefreshReport();

                            reportViewer6.ProcessingMode = ProcessingMode.Local;
                            for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer6.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                            reportViewer6.RefreshReport();

                            reportViewer7.ProcessingMode = ProcessingMode.Local;
                            for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer7.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                            reportViewer7.RefreshReport();

                            tb_Message.Text = UcUzunAdi + " " + unitestrlabel + ".Ünite Verileri Raporlanıyor...";
                            tb_Message.Refresh();
                            Thread.Sleep(1000);
                            // If saving through reportViewer5 throws, reportViewer6 is tried, then
                            // reportViewer7. An exception from the last attempt propagates out of
                            // the method.
                            if (scorepct < 0.0) { saveRptAs(RaporTuru, reportViewer7, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                            else
                            {
                                try { saveRptAs(RaporTuru, reportViewer5, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                                catch
                                {
                                    try { saveRptAs(RaporTuru, reportViewer6, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                                    catch { saveRptAs(RaporTuru, reportViewer7, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                                }
                            }
                            progressBar1.Value = 40;
                            progressBar1.Refresh();
                        }
                        else
                        {
                            // With no working periods only the full-day data and a result row with
                            // blank evaluation fields are reported, and a failed save is ignored.
                            FillDataTableFull(activedate, DataDilute);

                            TeiasData1.AcceptChanges();

                            tableRef = "TeiasDataTable5";
                            DataTable resulttable = MakeTableWithAutoIncrement4(tableRef);
                            object[] resultitems = new object[15];
                            resultitems[0] = dtime_str;
                            resultitems[1] = SetMedianY1;
                            resultitems[2] = SetX1;
                            resultitems[3] = SetUpperY1;
                            resultitems[4] = SetLowerY1;
                            resultitems[5] = deger;
                            resultitems[6] = filterFET;
                            resultitems[7] = "";
                            resultitems[8] = "";
                            resultitems[9] = "";
                            resultitems[10] = "";
                            resultitems[11] = "";
                            resultitems[12] = "";
                            resultitems[13] = "";
                            resultitems[14] = diftime_str;
                            DataRow resultrow = resulttable.NewRow();
                            resultrow.ItemArray = resultitems;
                            resulttable.Rows.Add(resultrow);
                            TeiasData1.Tables[tableRef].ImportRow(resultrow);

                            TeiasData1.AcceptChanges();

                            reportViewer7.ProcessingMode = ProcessingMode.Local;
                            for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer7.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                            reportViewer7.RefreshReport();
                            tb_Message.Text = UcUzunAdi + " " + unitestrlabel + ".Ünite Verileri Raporlanıyor...";
                            tb_Message.Refresh();
                            Thread.Sleep(1000);
                            try { saveRptAs(RaporTuru, reportViewer7, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                            catch { }
                            progressBar1.Value = 50;
                            progressBar1.Refresh();
                        }
                        this.Refresh();
                    }
                    else
                    {
                        // The first part holds windows 0 and 1, or only window 0 when just one
                        // exists. With no windows k stays 0.
                        if (analizcount >= 2) { k = 2; }
                        if (analizcount == 1) { k = 1; }
                        FillDataTable(0, k, activedate);
                        TeiasData1.AcceptChanges();
                        reportViewer1.ProcessingMode = ProcessingMode.Local;
                        for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer1.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                        reportViewer1.RefreshReport();

                        reportViewer2.ProcessingMode = ProcessingMode.Local;
                        for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer2.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                        reportViewer2.RefreshReport();

                        tb_Message.Text = UcUzunAdi + " " + unitestrlabel + ".Ünite Verileri Raporlanıyor...";
                        tb_Message.Refresh();
                        this.Refresh();
                        try { saveRptAs(RaporTuru, reportViewer1, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                        catch { saveRptAs(RaporTuru, reportViewer2, originpath + reportno.ToString() + "_" + AnalizOutputFile); }

                        // After the first part, g moves to the next unreported window. For
                        // example, with 5 windows g becomes 2 and k becomes 4.
                        g += 2;
                        if (g >= analizcount) { reportsdone = true; }
                        else
                        {
                            if (g + 1 == analizcount) { k = g + 1; }
                            else { k = g + 2; }
                            this.Refresh();
                            progressBar1.Value = 60;
                            progressBar1.Refresh();
                        }
                    }

                    // Builds one part per remaining pair of windows. For example, with 5 windows
                    // in non-24-hour mode, parts 2 and 3 cover windows 2–3 and window 4; in
                    // 24-hour mode g is still 0, so this loop starts at window 0 with part 2.
                    if (!reportsdone && analizcount > 0)
                    {
                        reportno++;
                        do
                        {
                            TeiasData1.Clear();
                            tableRef = "TeiasDataTable0";
                            dt = MakeTableWithAutoIncrement2(tableRef);
                            TItems[0] = UcUzunAdi;
                            TItems[1] = unitestrlabel;
                            TItems[2] = FFFKG;
                            TItems[3] = splitdata0 + "." + aylar2[Convert.ToInt16(splitdata1) - 1] + "." + splitdata2 + " " + dayofweek;
                            TItems[4] = bantdisicount.ToString();
                            TItems[5] = (g + 1).ToString();
                            TItems[6] = reportno.ToString();
                            headerrow = dt.NewRow();
                            headerrow.ItemArray = TItems;
                            dt.Rows.Add(headerrow);
                            TeiasData1.Tables[tableRef].ImportRow(headerrow);

                            // g is 0 only on the 24-hour path, where the first pair has not been
                            // reported yet.
                            if (g == 0)
                            {
                                if (analizcount >= 2) { k = 2; }
                                if (analizcount == 1) { k = 1; }
                                FillDataTable(0, k, activedate);
                            }
                            else
                            {
                                FillDataTable(g, k, activedate);
                            }

                            TeiasData1.AcceptChanges();

                            // True only when the part holds a single window, since then g + 1
                            // equals analizcount. Such parts use viewers 8 and 9, and two-window
                            // parts use viewers 3 and 4.
                            if (g + 2 > analizcount)
                            {
                                reportViewer8.ProcessingMode = ProcessingMode.Local;
                                for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer8.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                                reportViewer8.RefreshReport();

                                reportViewer9.ProcessingMode = ProcessingMode.Local;
                                for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer9.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                                reportViewer9.RefreshReport();

                                tb_Message.Text = UcUzunAdi + " " + unitestrlabel + ".Ünite Verileri Raporlanıyor...";
                                tb_Message.Refresh();

                                this.Refresh();
                                try { saveRptAs(RaporTuru, reportViewer8, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                                catch { saveRptAs(RaporTuru, reportViewer9, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                            }
                            else
                            {
                                reportViewer3.ProcessingMode = ProcessingMode.Local;
                                for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer3.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                                reportViewer3.RefreshReport();

                                reportViewer4.ProcessingMode = ProcessingMode.Local;
                                for (int i = 0; i < TeiasData1.Tables.Count; i++) { reportViewer4.LocalReport.DataSources.Add(GetMyDataTable(i)); }
                                reportViewer4.RefreshReport();

                                tb_Message.Text = UcUzunAdi + " " + unitestrlabel + ".Ünite Verileri Raporlanıyor...";
                                tb_Message.Refresh();

                                this.Refresh();
                                try { saveRptAs(RaporTuru, reportViewer3, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                                catch { saveRptAs(RaporTuru, reportViewer4, originpath + reportno.ToString() + "_" + AnalizOutputFile); }
                            }

                            // Leaves the loop when no windows remain; otherwise k covers one or
                            // two further windows and the next part number is taken.
                            g += 2;
                            if (g >= analizcount) { break; }
                            if (g + 1 == analizcount) { k = g + 1; } else { k = g + 2; }

                            reportno++;

                            progressBar1.Value = 80;
                            progressBar1.Refresh();
                        } while (true);
                    }

                    this.Refresh();

                    // Concatenates the PDF parts 1..reportno, in order, into the final output
                    // file, page by page.
                    if (RaporTuru == "PDF")
                    {
                        string outputFile = originpath + AnalizOutputFile;
                        Document doc = new Document();
                        PdfWriter writer = PdfWriter.GetInstance(doc, new FileStream(outputFile, FileMode.Create));
                        doc.Open();
                        PdfContentByte cb = writer.DirectContent;

                        int totalnumberpage = 0;
                        int rotation = 0;

                        IList l = new System.Collections.ArrayList();
                        // These names match the numbered part files saved above; reportno is the
                        // number of the last part written.
                        for (int i = 0; i < reportno; i++) { l.Add((i + 1).ToString() + "_" + AnalizOutputFile); }

                        progressBar1.Value = 90;
                        progressBar1.Refresh();

                        foreach (string o in l)
                        {
                            string inputFile = originpath + o;
                            PdfReader reader = new PdfReader(inputFile);
                            totalnumberpage = reader.NumberOfPages;

                            int pageNumber = 0;
                            while (pageNumber < totalnumberpage)
                            {
                                pageNumber = pageNumber + 1;
                                doc.SetPageSize(reader.GetPageSizeWithRotation(pageNumber));
                                doc.NewPage();

                                // A blank chunk on each part's first page creates a named
                                // destination equal to the part's file name, so the merged
                                // document can link to where each part begins.
                                if (pageNumber == 1)
                                {
                                    Chunk c = new Chunk(" ");
                                    c.SetLocalDestination(o);
                                    doc.Add(c);
                                }

                                PdfImportedPage page = writer.GetImportedPage(reader, pageNumber);

                                rotation = reader.GetPageRotation(pageNumber);
                                // Pages with a 90° or 270° rotation are placed with a rotating
                                // transform, shifted up by the page height, so they come out
                                // upright on the new page size.
                                if (rotation == 90 || rotation == 270)
                                {
                                    cb.AddTemplate(page, 0, -1f, 1f, 0, 0, reader.GetPageSizeWithRotation(pageNumber).Height);
                                }
                                else
                                {
                                    cb.AddTemplate(page, 1f, 0, 0, 1f, 0, 0);
                                }
                            }
                        }

                        doc.Close();
                        // The parts are deleted only after doc.Close has written the merged file.
                        foreach (string o in l)
                        {
                            string partfile = originpath + o;
                            if (File.Exists(partfile)) { File.Delete(partfile); }
                        }
                    }
                    else if (RaporTuru == "Word")
                    {
                        // Word parts are merged by MsWord.Merge into the output file, and the part
                        // files are deleted afterwards.
                        string outputFile = originpath + AnalizOutputFile;
                        MsWord doc = new MsWord();
                        string[] files = new string[reportno];
                        for (int i = 0; i < reportno; i++) { files[i] = originpath + (i + 1).ToString() + "_" + AnalizOutputFile; }

                        progressBar1.Value = 90;
                        progressBar1.Refresh();

                        doc.Merge(files, outputFile, true);
                        foreach (string o in files)
                        {
                            if (File.Exists(o)) { File.Delete(o); }
                        }
                    }
                    else if (RaporTuru == "Excel")
                    {
                        // Excel parts are combined by ExcelEngine.CombineWorkBooks into the output
                        // file, and the part files are deleted afterwards.
                        string outputFile = originpath + AnalizOutputFile;
                        ExcelEngine doc = new ExcelEngine();
                        string[] files = new string[reportno];
                        for (int i = 0; i < reportno; i++) { files[i] = originpath + (i + 1).ToString() + "_" + AnalizOutputFile; }

                        progressBar1.Value = 90;
                        progressBar1.Refresh();

                        doc.CombineWorkBooks(outputFile, files, true);
                        foreach (string o in files)
                        {
                            if (File.Exists(o)) { File.Delete(o); }
                        }
                    }
                    else if (RaporTuru == "Image")
                    {
                        // Image parts are merged by TiffUtil.mergeTiffPages into one multi-page
                        // output file, and the part files are deleted afterwards.
                        string outputFile = originpath + AnalizOutputFile;
                        TiffUtil doc = new TiffUtil(originpath);
                        string[] files = new string[reportno];
                        for (int i = 0; i < reportno; i++) { files[i] = originpath + (i + 1).ToString() + "_" + AnalizOutputFile; }

                        progressBar1.Value = 90;
                        progressBar1.Refresh();

                        doc.mergeTiffPages(files, outputFile);
                        foreach (string o in files)
                        {
                            if (File.Exists(o)) { File.Delete(o); }
                        }
                    }

                    // For any other RaporTuru value no merge happens, and the numbered part files
                    // remain as the output.
                    progressBar1.Value = 100;
                    progressBar1.Refresh();
                }
                else
                {
                    // A missing input file marks the unit with status 2, colours its grid cell
                    // yellow and saves the statuses before throwing. The caller therefore sees an
                    // exception, not a false return.
                    STATUSINFO[ucid] = "2";
                    dgv_Uc.Rows[ucid].Cells["DownloadStatus1"].Style.BackColor = Color.Yellow;
                    WriteStatusInfo(splitdata2, splitdata1, splitdata0);
                    throw new Exception("Data File Not Found.");
                }
                this.Refresh();

                // Stops the lock-check thread started before reporting.
                LOCKCHECKSTART = false;
                if (T_LOCKCHECK != null) { T_LOCKCHECK.Abort(); }

                OK_FLAG = true;
                // Status 4 marks the analysis as finished; WriteStatusInfo saves it for the date
                // passed as year, month and day.
                STATUSINFO[ucid] = "4";
                dgv_Uc.Rows[ucid].Cells["DownloadStatus1"].Style.BackColor = Color.RoyalBlue;
                WriteStatusInfo(splitdata2, splitdata1, splitdata0);
                this.Refresh();
            }
            return OK_FLAG;
        }
    }
}
