/*
 * Builds the table schema and report data source used for reporting, reads text values from
 * indexed lists, and cleans sampled measurement arrays before they are shown. The four filters
 * (curve-fit interpolation, linear interpolation, narrow and broad spike removal) each take a
 * double array, rewrite it in place and return the same reference, so their results can be
 * chained. The interpolation filters treat the data as runs of repeated values. A forward pass
 * works on segments bounded by value changes, then a backward pass from the last sample handles
 * the tail the forward pass leaves unfinished. When mwtype is true they first zero samples below
 * esikdegeri and treat such a drop as the end of the open segment. GETTEMPDATESTR turns a sample
 * index into a time-of-day label whose resolution is picked from the array length.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Timers;
using System.Xml.XPath;
using System.Security.Cryptography;
using Microsoft.Reporting.WinForms;

namespace DalviVik
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Returns an empty table named TableName with fifteen columns and no rows. Six columns
        /// (SetMedianY, SetX, SetUpperY, SetLowerY, SpeedDroop, ReserveMargin) hold doubles and the
        /// other nine hold strings. Columns are found by name, so anything writing rows must use
        /// these exact names and types.
        /// </summary>
        private DataTable MakeTableWithAutoIncrement4(string TableName)
        {
            DataTable dt = new DataTable(TableName);

            DataColumn column = new DataColumn("ToplamCalismaSuresi", typeof(string));
            dt.Columns.Add(column);

            // A new DataColumn is created for every Add because a column instance can belong to
            // only one table, and adding the same instance twice throws.
            column = new DataColumn("SetMedianY", typeof(double));
            dt.Columns.Add(column);

            column = new DataColumn("SetX", typeof(double));
            dt.Columns.Add(column);

            column = new DataColumn("SetUpperY", typeof(double));
            dt.Columns.Add(column);

            column = new DataColumn("SetLowerY", typeof(double));
            dt.Columns.Add(column);

            column = new DataColumn("SpeedDroop", typeof(double));
            dt.Columns.Add(column);

            column = new DataColumn("ReserveMargin", typeof(double));
            dt.Columns.Add(column);

            column = new DataColumn("BasariBelirteci", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("coefficientA", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("coefficientB", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("FFFRMEmul", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("FFFRMEmulValue", typeof(string));
            dt.Columns.Add(column);


            column = new DataColumn("FFFDataNormalization", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("CorrAktif", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("ToplamFKKSuresi", typeof(string));
            dt.Columns.Add(column);


            return dt;
        }

        /// <summary>
        /// The data source name is "BralevexDataTable" plus the index, for example
        /// "BralevexDataTable3" for i = 3. ReportViewer matches it against the data set names in
        /// the report definition, so the naming and the table order in TeiasData1 have to stay
        /// in step with the report.
        /// </summary>
        private ReportDataSource GetMyDataTable(int i)
        {
            string DataTableNr = "BralevexDataTable" + i.ToString().Trim();
            return new ReportDataSource(DataTableNr, TeiasData1.Tables[i]);
        }        

        /// <summary>
        /// The incoming FFFIPAdresi value is replaced before it is read, so the result depends only
        /// on kkk. It is the InnerText of entry kkk in _IPAdresi1, and an out-of-range kkk fails in
        /// the indexer.
        /// </summary>
        private string FillIPAdresi(string FFFIPAdresi, int kkk)
        {
            FFFIPAdresi = _IPAdresi1[kkk].InnerText;
            return FFFIPAdresi;

        }
        /// <summary>
        /// Like FillIPAdresi, the passed value is overwritten, and the result is the InnerText of
        /// entry kkk in _KG1.
        /// </summary>
        private string FillKG(string FFFKG, int kkk)
        {
            FFFKG = _KG1[kkk].InnerText;
            return FFFKG;
        }
        /// <summary>
        /// Returns the InnerText of entry kkk in _Uc1Label, ignoring the passed value.
        /// </summary>
        private string FillLabels(string FFFUniteLabel, int kkk)
        {
            FFFUniteLabel = _Uc1Label[kkk].InnerText;
            // An empty label becomes "00", so callers never receive an empty string from this
            // method.
            if (FFFUniteLabel.Length == 0)
            {
                FFFUniteLabel = "00";
            }

            return FFFUniteLabel;
        }
        /// <summary>
        /// Zeroes X and Y of every point. PointF is a struct, so plist[i].X assigns into the array
        /// element itself. The returned array is the same one passed in, which lets callers write
        /// yani = InitPList(yani) without changing the reference.
        /// </summary>
        public PointF[] InitPList(PointF[] plist)
        {
            int i;
            for (i = 0; i < plist.Length; i++)
            {
                plist[i].X = 0;
                plist[i].Y = 0;
            }
            return plist;
        }
        /// <summary>
        /// Replaces runs of repeated values in datain with a fitted curve. It collects change
        /// points into yani, and once igsize of them are gathered it fits them with the method
        /// chosen by iyontem. The fitted values are then written back over the samples between the
        /// first and last collected point. maxsize is the number of samples scanned, iDecimalDigits
        /// sets the rounding, and esikdegeri is used only when mwtype is true.
        /// </summary>
        private double[] DoLagrangeInterpolation(bool mwtype, int maxsize, int igsize, int iyontem, int iDecimalDigits, double esikdegeri, double[] datain)
        {
            #region MATHNET
            MathInterpolation pi = null;
            bool hatakontrol;

            // eklendi is true while a segment is being collected; uygula marks that the collected
            // points should be fitted on this iteration.
            bool eklendi = false;
            bool uygula = false;
            // Holds the points of the current segment. byk climbs up to igsize before each fit, so
            // igsize is bounded by the 200 slots here.
            PointF[] yani = new PointF[200];
            // ilkindis is the sample index where the current segment started, and sonindis is the
            // index of its latest change point.
            int ilkindis = 0;
            int sonindis = 0;
            // Used only in the MW branch. It records that the segment was closed by a drop below
            // the threshold rather than by reaching igsize points.
            bool uygulama = false;
            // Sentinel previous value. Since real samples differ from -999, the very first sample
            // counts as a change and opens a segment.
            double eski = -999;
            int byk = 0;


            int i;
            int ii;
            int bii;
            int jj;
            int iii;
            int iiii;

            if (!mwtype)
            {
                #region Khz
                // Forward pass. Every sample whose value differs from the previous one is a change
                // point, added with X equal to its offset from the segment start plus one. Samples
                // that repeat the previous value are skipped, so a run like 5,5,5,7 contributes
                // only the points (1,5) and (4,7).
                for (i = 0; i < maxsize; i++)
                {
                    if (!eklendi)
                    {
                        if (datain[i] != eski)
                        {
                            ilkindis = i;
                            eklendi = true;
                            yani[byk].X = i - ilkindis + 1;
                            yani[byk].Y = (float)(datain[i]);
                            byk++;
                        }
                    }
                    else if (eklendi && datain[i] != eski)
                    {
                        sonindis = i;
                        yani[byk].X = i - ilkindis + 1;
                        yani[byk].Y = (float)(datain[i]);
                        byk++;

                        // The check sits only in this branch, so a fit needs at least two points:
                        // the opening one and one later change.
                        if (byk >= igsize)
                        {
                            eklendi = false;
                            uygula = true;
                        }
                    }

                    if (uygula)
                    {
                        // A fresh MathInterpolation is created for each segment, so nothing
                        // carries over between fits.
                        pi = null;
                        hatakontrol = true;
                        pi = new MathInterpolation();
                        List<PointF> gnl = new List<PointF>();
                        List<float> fitted = new List<float>();
                        for (ii = 0; ii < byk; ii++)
                        {
                            gnl.Add(yani[ii]);
                        }
                        // Only values 2, 3 and 4 pick a fitter. If the chosen fitter throws,
                        // hatakontrol becomes false and the segment keeps its original samples.
                        switch (iyontem)
                        {
                            case 2:
                                try
                                {
                                    fitted = pi.fitLagrange(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                            case 3:
                                try
                                {
                                    fitted = pi.fitNewton(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                            case 4:
                                try
                                {
                                    fitted = pi.fitCubicSpline(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                        }

                        if (hatakontrol)
                        {
                            // Segments spanning 500 or more samples are left unchanged, even when
                            // the fit succeeded.
                            if (System.Math.Abs(sonindis - ilkindis) < 500)
                            {
                                bii = 0;
                                // Writes from ilkindis up to but not including sonindis. The
                                // change point at sonindis keeps its value and becomes the first
                                // point of the next segment, so neighbouring segments share an
                                // endpoint.
                                for (jj = ilkindis; jj < sonindis; jj++)
                                {
                                    // Non-finite fit values (NaN, infinities) are skipped.
                                    // When one is skipped, bii does not advance, so the next index
                                    // receives that same fit value if it is finite.
                                    if (!double.IsNaN(fitted[bii]) && !double.IsInfinity(fitted[bii]))
                                    {
                                        datain[jj] = RoundDownDigits(fitted[bii], iDecimalDigits);
                                        bii++;
                                    }
                                    // The clamp to zero also applies to a sample that was not
                                    // overwritten because its fit value was not finite.
                                    if (datain[jj] < 0)
                                    {
                                        datain[jj] = 0;
                                    }
                                }
                            }
                        }
                        // The next segment restarts at the current change point i with X = 1. yani
                        // is cleared first so stale points from the previous segment cannot be
                        // fitted again.
                        byk = 0;
                        uygula = false;
                        eklendi = true;
                        ilkindis = i;
                        yani = InitPList(yani);
                        yani[byk].X = i - ilkindis + 1;
                        yani[byk].Y = (float)(datain[i]);
                        byk++;
                    }
                    // eski takes the value after any rewrite, which is the value the next
                    // iteration compares against.
                    eski = datain[i];
                }
                // State is reset so the backward pass starts fresh, again using -999 so the last
                // sample opens a segment.
                eklendi = false;
                yani = InitPList(yani);
                ilkindis = 0;
                sonindis = 0;
                uygula = false;
                eski = -999;
                byk = 0;
                // Backward pass over the tail, which the forward pass leaves unfitted when fewer
                // than igsize change points follow the last fit. X now counts the distance back
                // from the segment start plus one.
                for (i = maxsize - 1; i >= 0; i--)
                {
                    if (!eklendi)
                    {
                        if (datain[i] != eski)
                        {
                            ilkindis = i;
                            eklendi = true;
                            yani[byk].X = ilkindis - i + 1;
                            yani[byk].Y = (float)(datain[i]);
                            byk++;
                        }
                    }
                    else if (eklendi && datain[i] != eski)
                    {
                        sonindis = i;

                        yani[byk].X = ilkindis - i + 1;
                        yani[byk].Y = (float)(datain[i]);
                        byk++;

                        if (byk >= igsize)
                        {
                            eklendi = false;
                            uygula = true;
                        }
                    }

                    if (uygula)
                    {
                        pi = null;
                        hatakontrol = true;
                        pi = new MathInterpolation();
                        List<PointF> gnl = new List<PointF>();
                        List<float> fitted = new List<float>();
                        for (ii = 0; ii < byk; ii++)
                        {
                            gnl.Add(yani[ii]);
                        }

                        switch (iyontem)
                        {
                            case 2:
                                try
                                {
                                    fitted = pi.fitLagrange(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                            case 3:
                                try
                                {
                                    fitted = pi.fitNewton(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                            case 4:
                                try
                                {
                                    fitted = pi.fitCubicSpline(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                        }


                        if (hatakontrol)
                        {
                            if (System.Math.Abs(sonindis - ilkindis) < 500)
                            {
                                iiii = 0;
                                // Writes from ilkindis down to sonindis + 1, so the farthest
                                // change point keeps its value and the forward-pass result beyond
                                // it is untouched.
                                for (iii = ilkindis; iii > sonindis; iii--)
                                {
                                    if (!double.IsNaN(fitted[iiii]) && !double.IsInfinity(fitted[iiii]))
                                    {
                                        datain[iii] = RoundDownDigits(fitted[iiii], iDecimalDigits);
                                        iiii++;
                                    }
                                    if (datain[iii] < 0)
                                    {
                                        datain[iii] = 0;
                                    }
                                }
                            }
                        }
                        // Only the first complete segment from the end is fitted; the pass stops
                        // right after it.
                        break;
                    }
                    eski = datain[i];
                }
                #endregion
            }
            else
            {
                #region MW
                eklendi = false;
                uygula = false;
                yani = InitPList(yani);
                ilkindis = 0;
                sonindis = 0;
                uygulama = false;
                eski = -999;
                byk = 0;
                uygulama = false;
                // Forward pass of the thresholded variant. It has the same change-point collection
                // as above, plus zeroing and early closing of segments at threshold drops.
                for (i = 0; i < maxsize; i++)
                {
                    // KOTU DOLDURMALARI SIFIRLA

                    if (datain[i] < esikdegeri)
                    {
                        // A sample strictly below esikdegeri becomes 0 before anything else reads
                        // it, so eski and any later fit see 0. A sample exactly equal to
                        // esikdegeri is not zeroed and cannot open a segment, because opening
                        // needs a value strictly greater, but it can still be added as a change
                        // point while a segment is open.
                        datain[i] = 0;

                        // A drop below the threshold closes the open segment with a point at 0 and
                        // forces a fit even if fewer than igsize points were collected. uygulama
                        // records that the segment ended this way.
                        if (eklendi && datain[i] != eski)
                        {
                            sonindis = i;
                            yani[byk].X = i - ilkindis + 1;
                            yani[byk].Y = (float)(datain[i]);
                            byk++;
                            eklendi = false;
                            uygula = true;
                            uygulama = true;
                        }
                        else if (eklendi && datain[i] == eski)
                        {
                            // If the zeroed value equals the previous one, collection simply stops
                            // and no fit is made for this segment.
                            eklendi = false;
                        }
                    }

                    // INTERPOLASYON BASLASIN

                    if (datain[i] > esikdegeri && !eklendi)
                    {
                        if (datain[i] != eski)
                        {
                            ilkindis = i;
                            eklendi = true;
                            yani[byk].X = i - ilkindis + 1;
                            yani[byk].Y = (float)(datain[i]);
                            byk++;
                        }
                    }
                    else if (eklendi && datain[i] != eski)
                    {
                        // Ordinary change point inside an open segment, handled exactly as in the
                        // forward pass of the other branch.
                        sonindis = i;
                        yani[byk].X = i - ilkindis + 1;
                        yani[byk].Y = (float)(datain[i]);
                        byk++;

                        if (byk >= igsize)
                        {
                            eklendi = false;
                            uygula = true;
                        }
                    }

                    if (uygula)
                    {
                        pi = null;
                        hatakontrol = true;
                        pi = new MathInterpolation();
                        List<PointF> gnl = new List<PointF>();
                        List<float> fitted = new List<float>();
                        for (ii = 0; ii < byk; ii++)
                        {
                            gnl.Add(yani[ii]);
                        }

                        switch (iyontem)
                        {
                            case 2:
                                try
                                {
                                    fitted = pi.fitLagrange(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                            case 3:
                                try
                                {
                                    fitted = pi.fitNewton(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                            case 4:
                                try
                                {
                                    fitted = pi.fitCubicSpline(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                        }

                        if (hatakontrol)
                        {
                            if (System.Math.Abs(sonindis - ilkindis) < 500)
                            {

                                bii = 0;
                                for (jj = ilkindis; jj < sonindis; jj++)
                                {
                                    if (!double.IsNaN(fitted[bii]) && !double.IsInfinity(fitted[bii]))
                                    {
                                        datain[jj] = RoundDownDigits(fitted[bii], iDecimalDigits);
                                        bii++;
                                    }
                                    if (datain[jj] < 0)
                                    {
                                        datain[jj] = 0;
                                    }
                                }
                            }
                        }

                        byk = 0;
                        yani = InitPList(yani);
                        uygula = false;
                        // A new segment opens at i only when the last one ended by reaching igsize
                        // points. After a threshold drop, nothing is collected until a later
                        // sample rises above esikdegeri.
                        if (uygulama == false)
                        {
                            eklendi = true;
                            ilkindis = i;
                            yani[byk].X = i - ilkindis + 1;
                            yani[byk].Y = (float)(datain[i]);
                            byk++;
                        }
                        uygulama = false;
                    }
                    eski = datain[i];
                }
                // Reset for the backward pass, which fits only the last segment from the end.
                eklendi = false;
                uygula = false;
                yani = InitPList(yani);
                ilkindis = 0;
                sonindis = 0;
                uygulama = false;
                eski = -999;
                byk = 0;
                for (i = maxsize - 1; i >= 0; i--)
                {
                    if (!eklendi)
                    {
                        // Unlike the other branch, the backward segment may open only on a sample
                        // above the threshold. Trailing zeros are therefore skipped rather than
                        // fitted.
                        if (datain[i] != eski && datain[i] > esikdegeri)
                        {
                            ilkindis = i;
                            eklendi = true;
                            yani[byk].X = ilkindis - i + 1;
                            yani[byk].Y = (float)(datain[i]);
                            byk++;
                        }
                    }
                    else if (eklendi && datain[i] != eski)
                    {
                        sonindis = i;

                        yani[byk].X = ilkindis - i + 1;
                        yani[byk].Y = (float)(datain[i]);
                        byk++;

                        if (byk >= igsize)
                        {
                            eklendi = false;
                            uygula = true;
                        }
                    }

                    if (uygula)
                    {
                        pi = null;
                        hatakontrol = true;
                        pi = new MathInterpolation();
                        List<PointF> gnl = new List<PointF>();
                        List<float> fitted = new List<float>();
                        for (ii = 0; ii < byk; ii++)
                        {
                            gnl.Add(yani[ii]);
                        }
                        switch (iyontem)
                        {
                            case 2:
                                try
                                {
                                    fitted = pi.fitLagrange(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                            case 3:
                                try
                                {
                                    fitted = pi.fitNewton(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                            case 4:
                                try
                                {
                                    fitted = pi.fitCubicSpline(gnl);
                                    hatakontrol = true;
                                }
                                catch
                                {
                                    hatakontrol = false;
                                }
                                break;
                        }

                        if (hatakontrol)
                        {
                            if (System.Math.Abs(sonindis - ilkindis) < 500)
                            {
                                iiii = 0;

                                for (iii = ilkindis; iii > sonindis; iii--)
                                {
                                    if (!double.IsNaN(fitted[iiii]) && !double.IsInfinity(fitted[iiii]))
                                    {
                                        datain[iii] = RoundDownDigits(fitted[iiii], iDecimalDigits);
                                        iiii++;
                                    }
                                    if (datain[iii] < 0)
                                    {
                                        datain[iii] = 0;
                                    }
                                }
                            }
                        }
                        // Stops after the first backward segment, as in the other branch.
                        break;
                    }
                    eski = datain[i];
                }
                #endregion
            }

            #endregion
            return datain;
        }

        /// <summary>
        /// Turns each step in datain into a straight ramp between consecutive change points,
        /// rounded to iDecimalDigits. The tail is handled by a backward pass over the last 40
        /// samples. When mwtype is true, samples below esikdegeri are zeroed and drops below it
        /// also end a ramp.
        /// </summary>
        private double[] DoLinearInterpolation(bool mwtype, int maxsize, int igsize, int iDecimalDigits, double esikdegeri, double[] datain)
        {
            // -999 makes the first sample count as a change, so the first ramp starts at index 0
            // unless datain[0] is exactly -999.
            double eski = -999;
            int ilkindis = 0;
            int sonindis = 0;
            bool eklendi = false;
            bool uygula = false;

            int ii;
            if (!mwtype)
            {
                #region Khz
                for (ii = 0; ii < maxsize; ii++)
                {
                    if (!eklendi)
                    {
                        if (datain[ii] != eski)
                        {
                            ilkindis = ii;
                            eklendi = true;
                        }
                    }
                    else if (eklendi && datain[ii] != eski)
                    {
                        // The next change point ends the ramp that began at ilkindis.
                        sonindis = ii;
                        eklendi = false;
                        uygula = true;
                    }

                    if (uygula)
                    {
                        // The slope spans the whole run up to the change. For values 10,10,10,13
                        // at indices 0..3, lineerm = (13 - 10) / 3 = 1 and the loop writes
                        // 10,11,12,13. The last write reproduces datain[sonindis] up to rounding.
                        double lineerm = (datain[sonindis] - datain[ilkindis]) / (sonindis - ilkindis);
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            double devam = (k - ilkindis) * lineerm;
                            datain[k] = RoundDownDigits(datain[ilkindis] + devam, iDecimalDigits);
                        }
                        uygula = false;
                        // The change point at ii starts the next ramp, so consecutive ramps meet
                        // at the same sample.
                        ilkindis = ii;
                        eklendi = true;
                    }
                    eski = datain[ii];
                }

                eski = -999;
                ilkindis = 0;
                sonindis = 0;
                eklendi = false;
                uygula = false;
                // Scans only the last 40 samples, from maxsize - 1 down to maxsize - 40, so
                // maxsize must be at least 40. If all 40 are equal, nothing changes.
                for (ii = maxsize - 1; ii >= maxsize - 40; ii--)
                {
                    if (!eklendi)
                    {
                        if (datain[ii] != eski)
                        {
                            // sonindis is fixed at the last sample. ilkindis becomes the first
                            // index going back whose value differs from the sample after it.
                            sonindis = ii;
                            eklendi = true;
                        }
                    }
                    else if (eklendi && datain[ii] != eski)
                    {
                        ilkindis = ii;
                        eklendi = false;
                        uygula = true;
                    }

                    if (uygula)
                    {
                        // Example: if after the forward pass index 96 holds 5 and indices 97..99
                        // hold 8 (maxsize 100), the slope is (8 - 5) / 3 = 1 and indices 96..99
                        // become 5,6,7,8.
                        double lineerm = (datain[sonindis] - datain[ilkindis]) / (sonindis - ilkindis);
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            double devam = (k - ilkindis) * lineerm;
                            datain[k] = RoundDownDigits(datain[ilkindis] + devam, iDecimalDigits);
                        }

                        // Only the final ramp is built; the backward scan ends here.
                        break;
                    }
                    eski = datain[ii];
                }
                #endregion
            }
            else
            {
                #region MW
                eski = -999;
                ilkindis = 0;
                sonindis = 0;
                eklendi = false;
                uygula = false;
                for (ii = 0; ii < maxsize; ii++)
                {
                    // KOTU DOLDURMALARI SUFIRLA
                    if (datain[ii] < esikdegeri)
                    {
                        // Zeroing happens before the comparisons below, so eski and the ramps see
                        // 0 for such samples.
                        datain[ii] = 0;
                        // A drop below the threshold ends the open ramp at ii, so the values slope
                        // down to 0 there.
                        if (eklendi && datain[ii] != eski)
                        {
                            eklendi = false;
                            sonindis = ii;
                            uygula = true;
                        }
                        else if (eklendi && datain[ii] == eski)
                        {
                            // A zero that repeats the previous zero ends collection without a
                            // ramp. The next sample above the threshold then opens a new one.
                            eklendi = false;
                        }
                    }
                    // INTERPOLASYON BASLASIN

                    if (datain[ii] > esikdegeri && !eklendi)
                    {
                        // Opening needs a value strictly above esikdegeri that also differs from
                        // the previous sample.
                        if (datain[ii] != eski)
                        {
                            ilkindis = ii;
                            eklendi = true;
                        }
                    }
                    else if (eklendi && datain[ii] != eski)
                    {
                        sonindis = ii;
                        eklendi = false;
                        uygula = true;
                    }

                    if (uygula)
                    {
                        double lineerm = (datain[sonindis] - datain[ilkindis]) / (sonindis - ilkindis);
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            double devam = (k - ilkindis) * lineerm;
                            datain[k] = RoundDownDigits(datain[ilkindis] + devam, iDecimalDigits);
                        }
                        uygula = false;
                        // Collection restarts at ii even when ii is a zeroed sample. A single zero
                        // followed by a value above the threshold therefore forms a two-sample
                        // ramp from 0.
                        ilkindis = ii;
                        eklendi = true;
                    }
                    eski = datain[ii];
                }

                eski = -999;
                ilkindis = 0;
                sonindis = 0;
                eklendi = false;
                uygula = false;
                // Tail pass over the last 40 samples. The ramp's end point must be above the
                // threshold, so trailing zeros are not ramped.
                for (ii = maxsize - 1; ii >= maxsize - 40; ii--)
                {
                    if (datain[ii] > esikdegeri && !eklendi)
                    {
                        if (datain[ii] != eski)
                        {
                            sonindis = ii;
                            eklendi = true;
                        }
                    }
                    else if (eklendi && datain[ii] != eski)
                    {
                        ilkindis = ii;
                        eklendi = false;
                        uygula = true;
                    }

                    if (uygula)
                    {
                        double lineerm = (datain[sonindis] - datain[ilkindis]) / (sonindis - ilkindis);
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            double devam = (k - ilkindis) * lineerm;
                            datain[k] = RoundDownDigits(datain[ilkindis] + devam, iDecimalDigits);
                        }

                        break;
                    }

                    eski = datain[ii];
                }
                #endregion
            }
            return datain;
        }

        /// <summary>
        /// Removes one-sample glitches with a three-sample window moving left to right. Changes are
        /// written in place, so a corrected middle sample becomes the left neighbour of the next
        /// window. Arrays shorter than three samples are returned unchanged.
        /// </summary>
        private double[] DoNarrowSpikeFilter(int iDecimalDigits, int maxsize, double[] datain)
        {
            #region FILTER
            for (int i = 0; i < maxsize - 2; i++)
            {
                // outerDiff compares the two neighbours; stepIn and stepOut are the jumps into and
                // out of the middle sample.
                double outerDiff = datain[i + 2] - datain[i];
                double stepIn = System.Math.Abs(datain[i + 1] - datain[i]);
                double stepOut = System.Math.Abs(datain[i + 2] - datain[i + 1]);
                // Neighbours equal and middle off by at least 0.005: the middle takes the left
                // neighbour's value, unrounded. For 1.00, 1.02, 1.00 the middle becomes 1.00.
                if (outerDiff == 0 && stepIn >= 0.005)
                {
                    datain[i + 1] = datain[i];
                }
                else if (datain[i] > datain[i + 1] && datain[i + 2] > datain[i + 1] && stepIn >= 0.005 && stepOut >= 0.005)
                {
                    // A dip below both neighbours, with both jumps at least 0.005, becomes their
                    // midpoint. For 1.00, 0.90, 1.10 this gives 1.00 + 0.10 / 2 = 1.05.
                    datain[i + 1] = RoundDownDigits(datain[i] + (outerDiff / 2), iDecimalDigits);
                }
                else if (datain[i] < datain[i + 1] && datain[i + 2] < datain[i + 1] && stepIn >= 0.005 && stepOut >= 0.005)
                {
                    // A peak above both neighbours uses the same midpoint formula. Jumps smaller
                    // than 0.005 on either side leave the sample alone.
                    datain[i + 1] = RoundDownDigits(datain[i] + (outerDiff / 2), iDecimalDigits);
                }
            }
            #endregion
            return datain;
        }

        /// <summary>
        /// Removes spikes that last a whole run of samples, using a 0.015 threshold. Each window is
        /// a stable run followed by one candidate run: eskideger is the value before, ilkdeger the
        /// candidate value and sondeger the value after. A short backward pass then looks at the
        /// end of the array.
        /// </summary>
        private double[] DoBroadSpikeFilter(int iDecimalDigits, int maxsize, double[] datain)
        {

            double eski = datain[0];
            int ilkindis = 0;
            int sonindis = 0;
            // Starts in the waiting-for-first-change state, with the run before the spike
            // beginning at index 0.
            bool eklendi = true;
            bool eklendi2 = false;
            bool eklendi3 = false;
            double ilkdeger = 0;
            double sondeger = 0;
            double eskideger = 0;

            eskideger = datain[0];
            ilkindis = 0;

            #region EKLENDI
            for (int i = 1; i < maxsize; i++)
            {
                if (eklendi)
                {
                    // The first change marks the start of the candidate spike; its value is kept
                    // in ilkdeger.
                    if (datain[i] != eski)
                    {
                        eklendi = false;
                        eklendi2 = true;
                        eklendi3 = false;

                        ilkdeger = datain[i];
                    }
                }
                else if (eklendi2 && datain[i] != eski)
                {
                    eklendi = false;
                    eklendi2 = false;
                    sonindis = i;
                    eklendi3 = true;
                    sondeger = datain[i];
                }

                if (eklendi3)
                {
                    double outerDiff = sondeger - eskideger;
                    double stepIn = System.Math.Abs(ilkdeger - eskideger);
                    double stepOut = System.Math.Abs(sondeger - ilkdeger);
                    // The slope runs from ilkindis, the first sample of the run before the spike,
                    // to sonindis. The ramp therefore reshapes that whole earlier run too and ends
                    // at sondeger.
                    double slope = (sondeger - eskideger) / (sonindis - ilkindis);
                    if (outerDiff == 0 && stepIn >= 0.015) // Onceki ile sonrakinin olcumleri birbirine esit ama aradaki fark buyuk
                    {
                        // Example: 1.0 at indices 0..4, 1.5 at 5..6, 1.0 at 7. Here outerDiff is 0
                        // and stepIn 0.5, so indices 0..7 all become 1.0, unrounded.
                        for (int ij = ilkindis; ij <= sonindis; ij++)
                        {
                            datain[ij] = eskideger;
                        }
                    }
                    else if (eskideger > ilkdeger && sondeger > ilkdeger && stepIn >= 0.015 && stepOut >= 0.015)// Cizgi alt noktaya indi
                    {
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            // Example for a dip or peak: 1.0 at 0..4, 1.5 at 5..6, 1.2 at 7. The
                            // slope is 0.2 / 7 and indices 0..7 become a line from 1.0 up to 1.2.
                            double devam = (k - ilkindis) * slope;
                            datain[k] = RoundDownDigits(datain[ilkindis] + devam, iDecimalDigits);
                        }
                    }
                    else if (eskideger < ilkdeger && sondeger < ilkdeger && stepIn >= 0.015 && stepOut >= 0.015)// Cizgi ust noktaya cikti
                    {
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            double devam = (k - ilkindis) * slope;
                            datain[k] = RoundDownDigits(datain[ilkindis] + devam, iDecimalDigits);
                        }
                    }

                    eklendi3 = false;
                    eklendi2 = false;
                    // The next window starts at the sample that ended this one. Windows do not
                    // overlap, and the candidate run is never used as a before run.
                    ilkindis = i;
                    eklendi = true;
                    // eskideger is read after any rewrite, so the next window starts from the
                    // corrected value.
                    eskideger = datain[i];
                }

                eski = datain[i];
            }
            #endregion

            #region eklendi
            // Backward pass over the end of the array, from maxsize - 2 down to maxsize - 40, so
            // maxsize must be at least 40.
            eski = -999;
            ilkindis = 0;
            sonindis = 0;
            eklendi3 = false;
            eklendi = true;
            eklendi2 = false;
            eklendi3 = false;

            double sonurettmin = 0;
            double baslarettmin = 0;
            double basorta = 0;

            sonindis = 0;
            for (int i = maxsize - 2; i >= maxsize - 40; i--)
            {
                if (eklendi)
                {
                    if (datain[i] != eski)
                    {
                        eklendi = false;
                        eklendi2 = true;
                        eklendi3 = false;

                        basorta = datain[i];
                    }
                }
                else if (eklendi2 && datain[i] != eski)
                {
                    eklendi = false;
                    eklendi2 = false;
                    eklendi3 = true;
                    ilkindis = i;
                    baslarettmin = datain[i];
                }

                // Every path through this block ends in break, so at most one window is evaluated
                // in the backward pass.
                if (eklendi3)
                {
                    double outerDiff = baslarettmin - sonurettmin;
                    double stepIn = System.Math.Abs(basorta - sonurettmin);
                    double stepOut = System.Math.Abs(baslarettmin - basorta);
                    double slope = (sonurettmin - sonurettmin) / (sonindis - ilkindis);
                    if (outerDiff == 0 && stepIn >= 0.015) // Baslangic ve biton ayni degere sahip; arasi spike
                    {
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            datain[k] = sonurettmin;
                        }
                        break;
                    }
                    if (sonurettmin > basorta && baslarettmin > basorta && stepIn >= 0.015 && stepOut >= 0.015) // Alt spike
                    {
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            double devam = (k - ilkindis) * slope;
                            datain[k] = RoundDownDigits(datain[ilkindis] + devam, iDecimalDigits);
                        }
                        break;
                    }
                    if (sonurettmin < basorta && baslarettmin < basorta && stepIn >= 0.015 && stepOut >= 0.015)// Ust spike
                    {
                        for (int k = ilkindis; k <= sonindis; k++)
                        {
                            double devam = (k - ilkindis) * slope;
                            datain[k] = RoundDownDigits(datain[ilkindis] + devam, iDecimalDigits);
                        }
                        break;
                    }
                    break;
                }
                eski = datain[i];
            }
            #endregion

            return datain;
        }

        /// <summary>
        /// Returns a time-of-day label for sample index ii. The resolution is picked from maxsize:
        /// 864000 samples means 100 ms steps, 86400 seconds, 1440 minutes and 24 hours. Any other
        /// maxsize gives an empty string.
        /// </summary>
        private string GETTEMPDATESTR(int ii, int maxsize)
        {
            string dateStr = "";
            if (maxsize == 3600 * 24 * 10)
            {
                // Each index is 100 ms. For ii = 36615, z = 3661500 ms, which splits into 1 h, 1
                // min, 1 s and 500 ms. The last field is hundredths, 500 / 10 = 50, giving
                // "01:01:01.50".
                int z = ii * 100;
                int ho = z / (60 * 60 * 1000);
                z = z - (ho * 60 * 60 * 1000);
                int mii = z / (60 * 1000);
                z = z - (mii * 60 * 1000);
                int se = z / (1000);
                z = z - (se * 1000);
                int mili = z / 10;

                dateStr = ho.ToString("00") + ":" + mii.ToString("00") + ":" + se.ToString("00") + "." + mili.ToString("00");
            }
            else if (maxsize == 3600 * 24)
            {
                // One index per second. For ii = 3725 the result is "01:02:05".
                int z = ii;

                int ho = z / (60 * 60);
                z = z - (ho * 60 * 60);
                int mii = z / (60);
                z = z - (mii * 60);
                int se = z;

                dateStr = ho.ToString("00") + ":" + mii.ToString("00") + ":" + se.ToString("00");
            }
            else if (maxsize == 60 * 24)
            {
                // One index per minute. For ii = 125 the result is "02:05", or "02:05:00" when
                // cb_TamZamanFormati is checked.
                int z = ii;
                int ho = z / (60);
                z = z - (ho * 60);
                int mi = z;
                dateStr = ho.ToString("00") + ":" + mi.ToString("00");

                if (cb_TamZamanFormati.Checked)
                {
                    dateStr += ":" + "00";
                }
            }
            else if (maxsize == 24)
            {
                // One index per hour. For ii = 7 the result is "07", or "07:00:00" when
                // cb_TamZamanFormati is checked.
                int z = ii;
                int ho = z;
                dateStr = ho.ToString("00");
                if (cb_TamZamanFormati.Checked)
                {
                    dateStr += ":" + "00" + ":" + "00";
                }
            }
            return dateStr;
        }

        /// <summary>
        /// Despite the name, Math.Round rounds to the nearest value, with exact midpoints going to
        /// the even digit, so 2.5 at 0 digits gives 2. A null tb_NumDigits converts to 0 digits.
        /// Non-numeric text makes Convert.ToInt16 throw, and digit counts outside 0..15 make
        /// Math.Round throw.
        /// </summary>
        public double RoundDownDigits(double valueToRound, string tb_NumDigits)
        {
            double roundedVal;
            roundedVal = System.Math.Round(valueToRound, Convert.ToInt16(tb_NumDigits));
            return roundedVal;
        }
    }
}
