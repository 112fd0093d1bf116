/*
 * Turns the col sample arrays into chart rows in the TeiasData1 DataSet, computes the reference
 * lines drawn with them, zips per-type CSV files and maps status colors to text. CalculateLine
 * writes its band into the SetX, SetMedianY, SetUpperY and SetLowerY fields. FillDataTableCloud
 * later reads SetLowerY2 and SetUpperY1 from those fields to widen its axis range, so
 * CalculateLine must run first for its band to count. Both table builders make two passes. The
 * first sets an axis range and tick step from the spread of the data, using the same bucket
 * ladder. The second writes thinned sample rows, and a single summary row spanning indices 0 to
 * 86399 is added after it. MarginCalc is the shared line formula behind CalculateLine and the
 * per-sample band test in FillDataTableCloud, which returns the share of tested samples that fall
 * inside the band.
 */
namespace DalviVik
{
    using Ionic.Zip;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using System.IO;

    public partial class MainForm : Form
    {
        //Türkçeden İngilizceye Dönüştürme Fonksiyonu
        private string FILTERLOCALDATA(String cmdName)
        {
            cmdName = cmdName.Replace("Ç", "C");
            cmdName = cmdName.Replace("Ğ", "G");
            cmdName = cmdName.Replace("İ", "I");
            cmdName = cmdName.Replace("Ö", "O");
            cmdName = cmdName.Replace("Ş", "S");
            cmdName = cmdName.Replace("Ü", "U");
            cmdName = cmdName.Replace("ç", "c");
            cmdName = cmdName.Replace("ğ", "g");
            cmdName = cmdName.Replace("ö", "o");
            cmdName = cmdName.Replace("ş", "s");
            cmdName = cmdName.Replace("ü", "u");
            cmdName = cmdName.Replace("ı", "i");
            return cmdName;
        }
        /// <summary>
        /// Independent if checks compare by System.Drawing Color equality, which also compares
        /// whether a color is named, so a color built from the same ARGB channels as Red does not
        /// match. Any color other than the four listed returns an empty string, and Red and DarkRed
        /// give the same text.
        /// </summary>
        public string GetColorCodeFreq(Color cb_bt)
        {
            string IslemKod = "";
            if (cb_bt == Color.LightGray)
            {
                IslemKod = "Islem Yok";
            }
            if (cb_bt == Color.Red)
            {
                IslemKod = "Indirme Basarisiz";
            }
            if (cb_bt == Color.DarkRed)
            {
                IslemKod = "Indirme Basarisiz";
            }
            if (cb_bt == Color.Lime)
            {
                IslemKod = "Indirme Basarili";
            }
            return IslemKod;
        }
        /// <summary>
        /// Same lookup over the full set of stages. Here Lime maps to the e-mail text, while
        /// GetColorCodeFreq maps it to the download text, so the two methods give different answers
        /// for the same button color. Unmatched colors return an empty string.
        /// </summary>
        public string GetColorCode(Color cb_bt)
        {
            string IslemKod = "";
            if (cb_bt == Color.LightGray)
            {
                IslemKod = "Islem Yok";
            }
            if (cb_bt == Color.Red)
            {
                IslemKod = "Indirme Basarisiz";
            }
            if (cb_bt == Color.DarkRed)
            {
                IslemKod = "Indirme Basarisiz";
            }
            if (cb_bt == Color.Orange)
            {
                IslemKod = "Indirme Basarili";
            }
            if (cb_bt == Color.Yellow)
            {
                IslemKod = "Frekans Entegrasyon Basarili";
            }
            if (cb_bt == Color.RoyalBlue)
            {
                IslemKod = "Analiz/Raporlama Basarili";
            }
            if (cb_bt == Color.Magenta)
            {
                IslemKod = "Arsivleme Basarili";
            }
            if (cb_bt == Color.Lime)
            {
                IslemKod = "E-Posta Gonderme Basarili";
            }
            if (cb_bt == Color.White)
            {
                IslemKod = "Off";
            }
            return IslemKod;
        }
        
        /// <summary>
        /// Scans dgv_Butunlestirme from the top for the first row whose BTVeriAdi contains UcID as
        /// a substring, so "U1" also matches "U12". When nothing matches, i_start stays 0, which
        /// looks the same as a match in row 0. With iflag 0 the row index is returned; any other
        /// iflag adds numoftypedata, so a match at row 5 with numoftypedata 3 gives 8.
        /// </summary>
        public int FINDDATASTARTEND(string UcID, int iflag, int numoftypedata)
        {
            int i_start = 0;
            for (int i = 0; i < dgv_Butunlestirme.RowCount; i++)
            {
                if (dgv_Butunlestirme.Rows[i].Cells["BTVeriAdi"].Value.ToString().Contains(UcID))
                {
                    i_start = i;
                    break;
                }
            }

            if (iflag == 0)
            {
                return i_start;
            }
            else
            {
                return i_start + numoftypedata;
            }
        }
        /// <summary>
        /// Walks rows iistart to iiend inclusive and looks only at rows whose BTTur contains
        /// DLVeriTuru. Among those, it counts the rows with BTBag checked until it reaches the row
        /// whose BTVeriAdi equals BTVeriAdi exactly.
        /// </summary>
        public int FindButunlestirmeIndex(int iistart, int iiend, string BTVeriAdi, string DLVeriTuru)
        {
            // Starting at -1 makes the first checked row of the type count as position 0.
            int j_counter = -1;
            for (int j = iistart; j <= iiend; j++)
            {
                if (dgv_Butunlestirme.Rows[j].Cells["BTTur"].Value.ToString().Contains(DLVeriTuru))
                {
                    bool CheckValue1 = Convert.ToBoolean(dgv_Butunlestirme.Rows[j].Cells["BTBag"].Value);

                    if (CheckValue1)
                        j_counter = j_counter + 1;

                    // On the target row, a checked box leaves the counter at the row's zero-based
                    // position among checked rows of this type. An unchecked box gives -999, which
                    // also skips the +3 below.
                    if (dgv_Butunlestirme.Rows[j].Cells["BTVeriAdi"].Value.ToString() == BTVeriAdi)
                    {
                        if (CheckValue1)
                            break;
                        else
                        {
                            j_counter = -999;
                            break;
                        }
                    }
                }
            }
            // Valid positions are shifted by 3. Trace: checked A, unchecked B, then checked target
            // C moves the counter -1, 0, 0, 1, so 4 is returned. With no checked row of the type
            // and no target, -1 comes back. If the target is absent but n checked rows exist, n +
            // 2 is returned.
            if (j_counter > -1)
                j_counter = j_counter + 3;

            return j_counter;
        }


        /// <summary>
        /// Does nothing unless savepath + checkpath5 exists. Archiving then starts only if, for
        /// some dgv_VeriTuru row, the file originpath + Kis + "_" + checkpath4 exists.
        /// </summary>
        public void SON_ARSIVLEME(int _i, string UcUzunAdi, string unitestrlabel, string savepath, string checkpath5, string originpath, string checkpath4, string splitdata0, string splitdata1, string splitdata2)
        {
            if (System.IO.File.Exists((savepath + checkpath5)))
            {
                int arsibaslangicVKS = 0;
                for (int i = 0; i < dgv_VeriTuru.RowCount; i++)
                {
                    string veriadi = (originpath + (dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + ("_" + checkpath4)));
                    if (System.IO.File.Exists(veriadi))
                        arsibaslangicVKS = arsibaslangicVKS + 1;
                }
                if (arsibaslangicVKS > 0)
                {
                    bool result = false;
                    string fileName = "";
                    string zipFileName = "";
                    try
                    {
                        // Refresh paints the message before the zipping below starts, since the
                        // zipping runs inside this call.
                        this.tb_Message.Text = (UcUzunAdi + " Verileri Arşivleniyor...");
                        this.tb_Message.Refresh();
                        for (int i = 0; i < dgv_VeriTuru.RowCount; i++)
                        {
                            // The CSV and its zip share this base name: Kis, an underscore,
                            // splitdata2, splitdata1, splitdata0, "U" and unitestrlabel. Kis "AB"
                            // with splitdata0 "x", splitdata1 "y", splitdata2 "z" and label "3"
                            // gives "AB_zyxU3".
                            zipFileName = dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_" + splitdata2 + splitdata1 + splitdata0 + "U" + unitestrlabel;
                            fileName = zipFileName + ".csv";
                            result = false;
                            if (System.IO.File.Exists(originpath + fileName))
                            {
                                // An existing zip is never overwritten, and in that case the CSV
                                // is left where it is.
                                if (!System.IO.File.Exists(originpath + zipFileName + ".zip"))
                                {
                                    using (ZipFile zip = new ZipFile())
                                    {
                                        try
                                        {
                                            zip.Encryption = EncryptionAlgorithm.None;
                                            // The empty directory argument stores the CSV at the
                                            // root of the archive rather than under its source
                                            // folder path.
                                            zip.AddFile(originpath + fileName, "");
                                            zip.Save(originpath + zipFileName + ".zip");
                                            result = true;
                                        }
                                        catch
                                        {
                                            // A failed add or save only sets result to false, so
                                            // the CSV below is kept and the loop moves on to the
                                            // next row.
                                            result = false;
                                        }
                                    }
                                    // The CSV is deleted only after a successful save with both
                                    // files present, so it stays whenever its zip was not written.
                                    if (result && System.IO.File.Exists(originpath + fileName) && System.IO.File.Exists(originpath + zipFileName + ".zip"))
                                        System.IO.File.Delete(originpath + fileName);
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                // Runs whenever the savepath + checkpath5 file exists, even if nothing was
                // archived. It also runs if an exception left the loop early, in which case the
                // remaining rows were not processed.
                this.Refresh();
            }
        }
        public void ResetCultureeInfo()
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = m_TurkishCulture;
                ds.Locale = m_TurkishCulture;
            }
            catch
            {

            }

        }
        /// <summary>
        /// Changes the date separator on the thread's current culture object itself. After
        /// ResetCultureeInfo on the same thread that object is m_TurkishCulture, so later date
        /// parsing and formatting, including the summary rows below, use "/".
        /// </summary>
        public void SetCultureeInfo()
        {
            Thread.CurrentThread.CurrentCulture.DateTimeFormat.DateSeparator = "/";
        }


        /// <summary>
        /// Straight line through (50, avrmwset): -((X1 - 50) / 50) times (100 / speeddroop) times
        /// avrmwset, plus avrmwset, passed to RoundDownDigits with 2. With speeddroop 4 and
        /// avrmwset 100, X1 49.6 gives 0.008 * 2500 + 100 = 120 and X1 50.4 gives 80. A speeddroop
        /// of 0 gives a double division by zero, producing infinity or NaN rather than an
        /// exception.
        /// </summary>
        public double MarginCalc(double X1, double speeddroop, double avrmwset)
        {
            double Y1 = RoundDownDigits((((-((X1 - 50) / 50) * ((100 / speeddroop) * (avrmwset)))) + (avrmwset)), 2);

            return Y1;
        }
        /// <summary>
        /// Fills the shared SetX1, SetX2 and three pairs of Y fields by evaluating lines at 49.6
        /// and 50.4. FFFRMEmul picks how the outer lines are built, and any value other than
        /// "Makas" or "Regresyon" falls to the last branch.
        /// </summary>
        public void CalculateLine(string FFFRMEmul, double speeddroop, bool CorrAktif, double avrmwset, double CorrValue, double reservmargin, double coefficientA, double coefficientB, double FFFRMEmulValue)
        {
            // The median comes from speeddroop, and the outer lines come from speeddroop scaled up
            // and down by FFFRMEmulValue percent. When CorrAktif is set, CorrValue is added to
            // avrmwset in every call.
            if (FFFRMEmul == "Makas")
            {
                SetX1 = 49.6;
                if (!CorrAktif)
                    SetMedianY1 = MarginCalc(SetX1, speeddroop, avrmwset);
                else
                    SetMedianY1 = MarginCalc(SetX1, speeddroop, avrmwset + CorrValue);
                SetX2 = 50.4;
                if (!CorrAktif)
                    SetMedianY2 = MarginCalc(SetX2, speeddroop, avrmwset);
                else

                    SetMedianY2 = MarginCalc(SetX2, speeddroop, avrmwset + CorrValue);
                // Trace with speeddroop 4, avrmwset 100 and FFFRMEmulValue 25, before rounding.
                // The droop becomes 5 here and 3 below. The median is 120 and 80. Droop 5 gives
                // 116 and 84, and droop 3 gives about 126.67 and 73.33. Because MarginCalc divides
                // by the droop, the larger droop gives the flatter line.
                double speeddroopupper = speeddroop + speeddroop * FFFRMEmulValue / 100;
                if (!CorrAktif)
                    SetUpperY1 = MarginCalc(SetX1, speeddroopupper, avrmwset);
                else
                    SetUpperY1 = MarginCalc(SetX1, speeddroopupper, avrmwset + CorrValue);
                if (!CorrAktif)
                    SetUpperY2 = MarginCalc(SetX2, speeddroopupper, avrmwset);
                else

                    SetUpperY2 = MarginCalc(SetX2, speeddroopupper, avrmwset + CorrValue);
                double speeddroopdown = speeddroop - speeddroop * FFFRMEmulValue / 100;
                if (!CorrAktif)
                    SetLowerY1 = MarginCalc(SetX1, speeddroopdown, avrmwset);
                else
                    SetLowerY1 = MarginCalc(SetX1, speeddroopdown, avrmwset + CorrValue);
                if (!CorrAktif)
                    SetLowerY2 = MarginCalc(SetX2, speeddroopdown, avrmwset);
                else
                    SetLowerY2 = MarginCalc(SetX2, speeddroopdown, avrmwset + CorrValue);
            }
            else if (FFFRMEmul == "Regresyon")
            {
                // This branch ignores speeddroop, CorrAktif and reservmargin. The median is
                // coefficientA + coefficientB * x, and the band is a constant offset of
                // FFFRMEmulValue percent of the line's value at 50. With A 10, B 2 and value 10,
                // the value at 50 is 110 and the offset is 11. The median at 49.6 is then 109.2,
                // with band lines at 120.2 and 98.2.
                double regoffset = (coefficientA + coefficientB * 50) * FFFRMEmulValue / 100;
                SetX1 = 49.6;
                SetMedianY1 = coefficientA + coefficientB * SetX1;
                SetX2 = 50.4;
                SetMedianY2 = coefficientA + coefficientB * SetX2;
                SetUpperY1 = SetMedianY1 + regoffset;
                SetUpperY2 = SetMedianY2 + regoffset;
                SetLowerY1 = SetMedianY1 - regoffset;
                SetLowerY2 = SetMedianY2 - regoffset;
            }
            else
            {
                // The median comes from MarginCalc, with a fixed band of reservmargin on each
                // side, so a median of 120 with reservmargin 5 gives 125 and 115.
                SetX1 = 49.6;
                if (!CorrAktif)
                    SetMedianY1 = MarginCalc(SetX1, speeddroop, avrmwset);
                else
                    SetMedianY1 = MarginCalc(SetX1, speeddroop, avrmwset + CorrValue);
                SetX2 = 50.4;
                if (!CorrAktif)
                    SetMedianY2 = MarginCalc(SetX2, speeddroop, avrmwset);
                else

                    SetMedianY2 = MarginCalc(SetX2, speeddroop, avrmwset + CorrValue);
                SetUpperY1 = SetMedianY1 + reservmargin;
                SetUpperY2 = SetMedianY2 + reservmargin;
                SetLowerY1 = SetMedianY1 - reservmargin;
                SetLowerY2 = SetMedianY2 - reservmargin;
            }
        }

        /// <summary>
        /// Writes thinned samples to TeiasDataTable1 and one summary row to TeiasDataTable3 over
        /// indices 0 to 86399, skipping every index whose col2 is 0. Rows are imported by table
        /// name, so both tables must already exist in TeiasData1.
        /// </summary>
        public void FillDataTableFull(string activedate, int DataDilute)
        {
            string tablename;


            int ind_start = 1;
            int ind_end = 3;

            // The sentinels start inverted so that the first counted sample sets both bounds.
            double maxvalue = -9999;
            double minvalue = 9999;
            double maxvalue1 = -9999;
            double minvalue1 = 9999;

            int avgvalueCount = 0;
            double avgvalue = 0;
            // Starting the skip counter at DataDilute makes the first counted sample the first one
            // written.
            int feqdataCounter = DataDilute;
            int feqdataFrequencyCounter = 0;
            for (int i = 0; i < 86400; i++)
            {
                if (col2[i] != 0)
                {
                    if (col4[i] < minvalue)
                        minvalue = col4[i];
                    if (col4[i] > maxvalue)
                        maxvalue = col4[i];
                    if (cb_MWsetAyari.Checked)
                    {
                        if (col3[i] < minvalue1)
                            minvalue1 = col3[i];
                        if (col3[i] > maxvalue1)
                            maxvalue1 = col3[i];
                    }
                    avgvalue += col5[i];
                    avgvalueCount = avgvalueCount + 1;
                }
            }
            // The guard keeps avgvalue at 0 when no sample qualified, instead of dividing by zero.
            if (avgvalueCount > 0)
            {
                avgvalue = avgvalue / avgvalueCount;
            }
            // The spread of col4 picks a tick step sval and a span maxVal, and the range is
            // centred on the midpoint. Min 95.3 and max 103.1 give delta 7.8, which falls in the 5
            // to 10 bucket: step 2.5, span 10, midpoint 99.2, range 94.2 to 104.2 before
            // RoundDownDigits with 0.
            double delta = maxvalue - minvalue;
            double avg = (maxvalue + minvalue) / 2;
            double sval = 1;
            double maxVal = 0;
            // With no counted sample the sentinels give delta -19998, which lands in this first
            // bucket. The midpoint is then 0, so the range is -0.5 to 0.5 before rounding, and the
            // floor is later clamped.
            if (delta <= 1)
            {
                sval = 0.25;
                maxVal = 1;
            }
            else if (delta > 1 && delta <= 2)
            {
                sval = 0.50;
                maxVal = 2;
            }
            else if (delta > 2 && delta <= 3)
            {
                sval = 0.75;
                maxVal = 3;
            }
            else if (delta > 3 && delta <= 4)
            {
                sval = 1;
                maxVal = 4;
            }
            else if (delta > 4 && delta <= 5)
            {
                sval = 1.25;
                maxVal = 5;
            }
            else if (delta > 5 && delta <= 10)
            {
                sval = 2.50;
                maxVal = 10;
            }
            else if (delta > 10 && delta <= 25)
            {
                sval = 5.00;
                maxVal = 25;
            }
            else if (delta > 25 && delta <= 50)
            {
                sval = 10.00;
                maxVal = 50;
            }
            else if (delta > 50 && delta <= 100)
            {
                sval = 20.00;
                maxVal = 100;
            }
            else if (delta > 100 && delta <= 150)
            {
                sval = 30.00;
                maxVal = 150;
            }
            else if (delta > 150 && delta <= 200)
            {
                sval = 40.00;
                maxVal = 200;
            }
            else if (delta > 200 && delta <= 250)
            {
                sval = 50.00;
                maxVal = 250;
            }
            else if (delta > 250)
            {
                sval = 100.00;
                maxVal = 300;
            }
            minvalue = avg - (maxVal / 2);
            maxvalue = avg + (maxVal / 2);
            //round!
            minvalue = RoundDownDigits(minvalue, 0);
            maxvalue = RoundDownDigits(maxvalue, 0);

            // The clamp comes after rounding, so a range centred near 0 ends up narrower than
            // maxVal.
            if (minvalue < 0)
                minvalue = 0;
            
            // This pass runs after the range is final because each written row can carry the final
            // minvalue.
            for (int i = 0; i < 86400; i++)
            {
                if (col2[i] != 0)
                {
                    // Thinning writes one sample, then skips DataDilute counted samples.
                    // DataDilute 2 writes counted samples 0, 3, 6 and so on, and 0 writes every
                    // one. A negative value never equals the counter, so no sample row is written.
                    if (feqdataFrequencyCounter == feqdataCounter)
                    {
                        tablename = "TeiasDataTable" + Convert.ToString(ind_start);
                        DataTable aDataTable1 = MakeTableWithAutoIncrement1(tablename);
                        // The values are col1, col2, col4 and col3, then the final lower bound
                        // when col7 is 1 or DBNull otherwise.
                        object[] values1 = { col1[i], col2[i], col4[i], col3[i], ((col7[i] == 1) ? (object)minvalue : DBNull.Value) };
                        DataRow row1 = aDataTable1.NewRow();
                        row1.ItemArray = values1;
                        aDataTable1.Rows.Add(row1);
                        // The row is built on the table from MakeTableWithAutoIncrement1 and
                        // copied by ImportRow into TeiasData1's table of the same name, so that
                        // table's column order must match values1.
                        this.TeiasData1.Tables[tablename].ImportRow(row1);
                        feqdataFrequencyCounter = 0;
                    }
                    else
                        feqdataFrequencyCounter = feqdataFrequencyCounter + 1;

                }
            }
            tablename = "TeiasDataTable" + Convert.ToString(ind_end);
            DataTable aDataTable2 = MakeTableWithAutoIncrement3(tablename);
            //start -- 24 hr
            DataRow row2;
            object[] values2 = new object[10];
            // Both ends are split into hours, minutes and seconds. 0 becomes 00:00:00, and 86399
            // becomes 23 hours (86399 / 3600), 59 minutes (3599 / 60) and 59 seconds.
            int Time1 = 0;
            int Hour1 = Time1 / 3600;
            Time1 = Time1 - (Hour1 * 3600);
            int Min1 = Time1 / 60;
            Time1 = Time1 - (Min1 * 60);
            int Sec1 = Time1;
            int Time2 = 86399;
            int Hour2 = Time2 / 3600;
            Time2 = Time2 - (Hour2 * 3600);
            int Min2 = Time2 / 60;
            Time2 = Time2 - (Min2 * 60);
            int Sec2 = Time2;
            // The text is parsed by Convert.ToDateTime and formatted back under the current thread
            // culture. activedate must therefore be parseable in that culture, and the stored text
            // follows that culture's format.
            values2[0] = Convert.ToString(Convert.ToDateTime(activedate + " " + String.Format("{0:00}", Hour1) + ":" + String.Format("{0:00}", Min1) + ":" + String.Format("{0:00}", Sec1)));
            values2[1] = Convert.ToString(Convert.ToDateTime(activedate + " " + String.Format("{0:00}", Hour2) + ":" + String.Format("{0:00}", Min2) + ":" + String.Format("{0:00}", Sec2)));
            // The difference of the two times, parsed on the same day, is a TimeSpan of 23:59:59
            // stored as text.
            values2[2] = Convert.ToString(Convert.ToDateTime(String.Format("{0:00}", Hour2) + ":" + String.Format("{0:00}", Min2) + ":" + String.Format("{0:00}", Sec2)) - Convert.ToDateTime(String.Format("{0:00}", Hour1) + ":" + String.Format("{0:00}", Min1) + ":" + String.Format("{0:00}", Sec1)));
            // Columns 3 to 5 repeat the same span of 0 to 86399.
            Time1 = 0;
            Hour1 = Time1 / 3600;
            Time1 = Time1 - (Hour1 * 3600);
            Min1 = Time1 / 60;
            Time1 = Time1 - (Min1 * 60);
            Sec1 = Time1;
            Time2 = 86399;
            Hour2 = Time2 / 3600;
            Time2 = Time2 - (Hour2 * 3600);
            Min2 = Time2 / 60;
            Time2 = Time2 - (Min2 * 60);
            Sec2 = Time2;
            values2[3] = Convert.ToString(Convert.ToDateTime(activedate + " " + String.Format("{0:00}", Hour1) + ":" + String.Format("{0:00}", Min1) + ":" + String.Format("{0:00}", Sec1)));
            values2[4] = Convert.ToString(Convert.ToDateTime(activedate + " " + String.Format("{0:00}", Hour2) + ":" + String.Format("{0:00}", Min2) + ":" + String.Format("{0:00}", Sec2)));
            values2[5] = Convert.ToString(Convert.ToDateTime(String.Format("{0:00}", Hour2) + ":" + String.Format("{0:00}", Min2) + ":" + String.Format("{0:00}", Sec2)) - Convert.ToDateTime(String.Format("{0:00}", Hour1) + ":" + String.Format("{0:00}", Min1) + ":" + String.Format("{0:00}", Sec1)));
            // Summary columns 6 to 9 hold the floor, the ceiling, the tick step and the col5
            // average passed to RoundDownDigits with 3.
            values2[6] = minvalue;
            values2[7] = maxvalue;
            values2[8] = sval;
            values2[9] = RoundDownDigits(avgvalue, 3);
            row2 = aDataTable2.NewRow();
            row2.ItemArray = values2;
            aDataTable2.Rows.Add(row2);
            this.TeiasData1.Tables[tablename].ImportRow(row2);
            //end -- 24 hr
            
        }

        /// <summary>
        /// Uses the same two-table pattern for TeiasDataTable2 and TeiasDataTable4. It covers
        /// indices calismastart[j] to calismaend[j] inclusive for each j below calismacount, counts
        /// only samples whose col7 is 1, and uses col4norm in place of col4.
        /// </summary>
        public double FillDataTableCloud(int calismacount, string activedate, double reservmargin, bool Rapor24Ekle, int DataDilute, bool CorrAktif, double CorrValue, string FFFRMEmul, double FFFRMEmulValue, double avrmwset, double speeddroop, string FFFKG)
        {
            // The band test and the percentage need both Rapor24Ekle and the FFFDetayliAnalizBool
            // field; otherwise -999 is returned.
            bool RapordakiSonucGosterimi = false;
            if (Rapor24Ekle)
            {
                if (FFFDetayliAnalizBool)
                {
                    RapordakiSonucGosterimi = true;
                }
            }
            string tablename;

            int ind_start = 2;
            int ind_end = 4;

            double maxvalue = -9999;
            double minvalue = 9999;
            double maxvalue1 = -9999;
            double minvalue1 = 9999;

            int avgvalueCount = 0;
            double avgvalue = 0;

            int rmContibutionCounter = 0;
            int rmConTotal = 0;
            // The skip counter is not reset between periods, so thinning carries on across period
            // boundaries.
            int feqdataCounter = DataDilute;
            int feqdataFrequencyCounter = 0;

            for (int j = 0; j < calismacount; j++)
            {
                for (int i = calismastart[j]; i < calismaend[j] + 1; i++)
                {
                    if (col7[i] == 1)
                    {
                        double avrmwset2 = new double();
                        double speeddroop2 = new double();
                        // avrmwset2 is the caller's avrmwset under FFFDataNormalization, otherwise
                        // the sample's col3. speeddroop2 is FFFSDEmulValue under FFFSDEmul,
                        // otherwise col8. Both values feed the sample row and the band test.
                        if (FFFDataNormalization)
                            avrmwset2 = avrmwset;
                        else
                            avrmwset2 = col3[i];

                        if (FFFSDEmul)
                            speeddroop2 = FFFSDEmulValue;
                        else
                            speeddroop2 = col8[i];

                        if (col4norm[i] < minvalue)
                            minvalue = col4norm[i];
                        if (col4norm[i] > maxvalue)
                            maxvalue = col4norm[i];

                        if (cb_MWsetAyari.Checked)
                        {
                            if (avrmwset2 < minvalue1)
                                minvalue1 = avrmwset2;
                            if (avrmwset2 > maxvalue1)
                                maxvalue1 = avrmwset2;
                        }
                        avgvalue += col5[i];
                        avgvalueCount = avgvalueCount + 1;

                        if (feqdataFrequencyCounter == feqdataCounter)
                        {
                            tablename = "TeiasDataTable" + Convert.ToString(ind_start);
                            DataTable aDataTable1 = MakeTableWithAutoIncrement1(tablename);
                            // Four values are written, ending with avrmwset2, with no lower-bound
                            // column as in FillDataTableFull.
                            object[] values1 = { col1[i], col2[i], col4norm[i], avrmwset2 };

                            DataRow row1 = aDataTable1.NewRow();
                            row1.ItemArray = values1;
                            aDataTable1.Rows.Add(row1);
                            this.TeiasData1.Tables[tablename].ImportRow(row1);

                            feqdataFrequencyCounter = 0;
                        }
                        else
                            feqdataFrequencyCounter = feqdataFrequencyCounter + 1;

                        if (RapordakiSonucGosterimi)
                        {
                            double lowerdroopline = 0;
                            double avrmwset3;
                            if (FFFRMEmul == "Regresyon")
                            {
                                avrmwset3 = coefficientA + coefficientB * 50;
                                reservmargin = Convert.ToDouble(FFFKG) * FFFRMEmulValue / 100;
                            }
                            else
                            {
                                // Both droop lines are evaluated at the sample's own col2, not at
                                // the fixed 49.6 and 50.4 used by CalculateLine.
                                if (FFFRMEmul == "Makas")
                                {
                                    double speeddroopupper = speeddroop2 + speeddroop2 * FFFRMEmulValue / 100;
                                    if (!CorrAktif)
                                        avrmwset3 = MarginCalc(col2[i], speeddroopupper, avrmwset2);
                                    else
                                        avrmwset3 = MarginCalc(col2[i], speeddroopupper, avrmwset2 + CorrValue);
                                    double speeddroopdown = speeddroop2 - speeddroop2 * FFFRMEmulValue / 100;
                                    if (!CorrAktif)
                                        lowerdroopline = MarginCalc(col2[i], speeddroopdown, avrmwset2);
                                    else
                                        lowerdroopline = MarginCalc(col2[i], speeddroopdown, avrmwset2 + CorrValue);
                                }
                                else
                                {
                                    // Every other mode, RM and % RM included, uses the single
                                    // droop line at col2.
                                    if (!CorrAktif)
                                        avrmwset3 = MarginCalc(col2[i], speeddroop2, avrmwset2);
                                    else
                                        avrmwset3 = MarginCalc(col2[i], speeddroop2, avrmwset2 + CorrValue);
                                }
                            }
                            // RM counts a sample whose distance from the line is within its own
                            // col6 value. % RM first scales col6 by FFFRMEmulValue percent, so
                            // col6 8 with 50 allows 4.
                            if (FFFRMEmul == "RM")
                            {
                                if (Math.Abs(col4norm[i] - avrmwset3) <= col6[i])
                                {
                                    rmContibutionCounter = rmContibutionCounter + 1;
                                }
                            }
                            else if (FFFRMEmul == "% RM")
                            {
                                if (Math.Abs(col4norm[i] - avrmwset3) <= col6[i] * FFFRMEmulValue / 100)
                                {
                                    rmContibutionCounter = rmContibutionCounter + 1;
                                }
                            }                            
                            else
                            {
                                // A sample counts when it lies between the two droop lines,
                                // whichever line is higher at that col2, with both ends inclusive.
                                if (FFFRMEmul == "Makas")
                                {
                                    if (avrmwset3 >= lowerdroopline)
                                    {
                                        if ((avrmwset3 >= col4norm[i]) && (lowerdroopline <= col4norm[i]))
                                        {
                                            rmContibutionCounter = rmContibutionCounter + 1;
                                        }
                                    }
                                    else
                                    {
                                        if ((lowerdroopline >= col4norm[i]) && (avrmwset3 <= col4norm[i]))
                                        {
                                            rmContibutionCounter = rmContibutionCounter + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    // Regresyon and any unlisted mode use reservmargin here; for
                                    // Regresyon that is the value set above.
                                    if (Math.Abs(col4norm[i] - avrmwset3) <= reservmargin)
                                    {
                                        rmContibutionCounter = rmContibutionCounter + 1;
                                    }
                                }
                            }
                            // Every tested sample, matched or not, adds to this denominator.
                            rmConTotal = rmConTotal + 1;
                        }
                    }
                }
            }
            if (avgvalueCount > 0)
            {
                avgvalue = avgvalue / avgvalueCount;
            }
            //RMContibutionCalculationFinished
            double delta = maxvalue - minvalue;
            double avg = (maxvalue + minvalue) / 2;
            double sval = 1;
            double maxVal = 0;
            // This is the same ladder as FillDataTableFull, applied to the spread of col4norm.
            if (delta <= 1)
            {
                sval = 0.25;
                maxVal = 1;
            }
            else if (delta > 1 && delta <= 2)
            {
                sval = 0.50;
                maxVal = 2;
            }
            else if (delta > 2 && delta <= 3)
            {
                sval = 0.75;
                maxVal = 3;
            }
            else if (delta > 3 && delta <= 4)
            {
                sval = 1;
                maxVal = 4;
            }
            else if (delta > 4 && delta <= 5)
            {
                sval = 1.25;
                maxVal = 5;
            }
            else if (delta > 5 && delta <= 10)
            {
                sval = 2.50;
                maxVal = 10;
            }
            else if (delta > 10 && delta <= 25)
            {
                sval = 5.00;
                maxVal = 25;
            }
            else if (delta > 25 && delta <= 50)
            {
                sval = 10.00;
                maxVal = 50;
            }
            else if (delta > 50 && delta <= 100)
            {
                sval = 20.00;
                maxVal = 100;
            }
            else if (delta > 100 && delta <= 150)
            {
                sval = 30.00;
                maxVal = 150;
            }
            else if (delta > 150 && delta <= 200)
            {
                sval = 40.00;
                maxVal = 200;
            }
            else if (delta > 200 && delta <= 250)
            {
                sval = 50.00;
                maxVal = 250;
            }
            else if (delta > 250)
            {
                sval = 100.00;
                maxVal = 300;
            }
            minvalue = avg - (maxVal / 2);
            maxvalue = avg + (maxVal / 2);
            //round!
            minvalue = RoundDownDigits(minvalue, 0);
            maxvalue = RoundDownDigits(maxvalue, 0);

            // When SetLowerY2 or SetUpperY1 from the last CalculateLine lies outside the range,
            // the bounds stretch to include it and the ladder reruns on the new spread. Range 94
            // to 104 with SetUpperY1 116 gives delta 22: step 5, span 25, midpoint 105, range 92.5
            // to 117.5 before rounding.
            if ((SetLowerY2 < minvalue) || (SetUpperY1 > maxvalue))
            {
                minvalue = Math.Min(minvalue, SetLowerY2);
                maxvalue = Math.Max(maxvalue, SetUpperY1);
                delta = maxvalue - minvalue;
                avg = (maxvalue + minvalue) / 2;
                sval = 1;
                maxVal = 0;
                if (delta <= 1)
                {
                    sval = 0.25;
                    maxVal = 1;
                }
                else if (delta > 1 && delta <= 2)
                {
                    sval = 0.50;
                    maxVal = 2;
                }
                else if (delta > 2 && delta <= 3)
                {
                    sval = 0.75;
                    maxVal = 3;
                }
                else if (delta > 3 && delta <= 4)
                {
                    sval = 1;
                    maxVal = 4;
                }
                else if (delta > 4 && delta <= 5)
                {
                    sval = 1.25;
                    maxVal = 5;
                }
                else if (delta > 5 && delta <= 10)
                {
                    sval = 2.50;
                    maxVal = 10;
                }
                else if (delta > 10 && delta <= 25)
                {
                    sval = 5.00;
                    maxVal = 25;
                }
                else if (delta > 25 && delta <= 50)
                {
                    sval = 10.00;
                    maxVal = 50;
                }
                else if (delta > 50 && delta <= 100)
                {
                    sval = 20.00;
                    maxVal = 100;
                }
                else if (delta > 100 && delta <= 150)
                {
                    sval = 30.00;
                    maxVal = 150;
                }
                else if (delta > 150 && delta <= 200)
                {
                    sval = 40.00;
                    maxVal = 200;
                }
                else if (delta > 200 && delta <= 250)
                {
                    sval = 50.00;
                    maxVal = 250;
                }
                else if (delta > 250)
                {
                    sval = 100.00;
                    maxVal = 300;
                }
                minvalue = avg - (maxVal / 2);
                maxvalue = avg + (maxVal / 2);
                //round!
                minvalue = RoundDownDigits(minvalue, 0);
                maxvalue = RoundDownDigits(maxvalue, 0);
            }

            // The clamp applies after any widening.
            if (minvalue < 0)
                minvalue = 0;
            tablename = "TeiasDataTable" + Convert.ToString(ind_end);
            DataTable aDataTable2 = MakeTableWithAutoIncrement3(tablename);
            //start -- 24 hr
            DataRow row2;
            object[] values2 = new object[10];
            int Time1 = 0;
            int Hour1 = Time1 / 3600;
            Time1 = Time1 - (Hour1 * 3600);
            int Min1 = Time1 / 60;
            Time1 = Time1 - (Min1 * 60);
            int Sec1 = Time1;
            int Time2 = 86399;
            int Hour2 = Time2 / 3600;
            Time2 = Time2 - (Hour2 * 3600);
            int Min2 = Time2 / 60;
            Time2 = Time2 - (Min2 * 60);
            int Sec2 = Time2;
            // Unlike FillDataTableFull, these texts are stored as built from activedate, with no
            // DateTime round trip.
            values2[0] = activedate + " " + String.Format("{0:00}", Hour1) + ":" + String.Format("{0:00}", Min1) + ":" + String.Format("{0:00}", Sec1);
            values2[1] = activedate + " " + String.Format("{0:00}", Hour2) + ":" + String.Format("{0:00}", Min2) + ":" + String.Format("{0:00}", Sec2);
            // The duration still goes through culture-dependent parsing and comes out as 23:59:59.
            values2[2] = Convert.ToString(Convert.ToDateTime(String.Format("{0:00}", Hour2) + ":" + String.Format("{0:00}", Min2) + ":" + String.Format("{0:00}", Sec2)) - Convert.ToDateTime(String.Format("{0:00}", Hour1) + ":" + String.Format("{0:00}", Min1) + ":" + String.Format("{0:00}", Sec1)));
            Time1 = 0;
            Hour1 = Time1 / 3600;
            Time1 = Time1 - (Hour1 * 3600);
            Min1 = Time1 / 60;
            Time1 = Time1 - (Min1 * 60);
            Sec1 = Time1;
            Time2 = 86399;
            Hour2 = Time2 / 3600;
            Time2 = Time2 - (Hour2 * 3600);
            Min2 = Time2 / 60;
            Time2 = Time2 - (Min2 * 60);
            Sec2 = Time2;
            values2[3] = activedate + " " + String.Format("{0:00}", Hour1) + ":" + String.Format("{0:00}", Min1) + ":" + String.Format("{0:00}", Sec1);
            values2[4] = activedate + " " + String.Format("{0:00}", Hour2) + ":" + String.Format("{0:00}", Min2) + ":" + String.Format("{0:00}", Sec2);
            values2[5] = Convert.ToString(Convert.ToDateTime(String.Format("{0:00}", Hour2) + ":" + String.Format("{0:00}", Min2) + ":" + String.Format("{0:00}", Sec2)) - Convert.ToDateTime(String.Format("{0:00}", Hour1) + ":" + String.Format("{0:00}", Min1) + ":" + String.Format("{0:00}", Sec1)));
            values2[6] = minvalue;
            values2[7] = maxvalue;
            values2[8] = sval;
            values2[9] = RoundDownDigits(avgvalue, 3);
            row2 = aDataTable2.NewRow();
            row2.ItemArray = values2;
            aDataTable2.Rows.Add(row2);
            this.TeiasData1.Tables[tablename].ImportRow(row2);
            if (RapordakiSonucGosterimi)
            {
                // The percentage is computed in integer arithmetic before conversion, so 7 matches
                // out of 9 gives 700 / 9 = 77, returned as 77.0. -999 means no sample was tested.
                if (rmConTotal > 0)
                    return Convert.ToDouble(100 * rmContibutionCounter / rmConTotal);
                else
                    return Convert.ToDouble(-999);
            }
            else
            {
                return Convert.ToDouble(-999);
            }
        }

    }
}
