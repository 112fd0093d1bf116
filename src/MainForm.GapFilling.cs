/*
 * Fills the empty slots of a day buffer by one of five numbered methods, and provides the lookups
 * and state helpers around that work. Each slot is one ';'-separated row, and a null marks a
 * missing period. The column helpers walk the dgv_FK grid and the VeriDeposu store to turn a field
 * name into a row position or a 1-based entry number; VeriDeposu is indexed by unit, entry and
 * field, and GelenVeriSayisi holds each unit's entry count. DOBAGCHECK sets the Bag flags that
 * GETINITTABLECOLIDout filters on, so that lookup reflects the latest DOBAGCHECK run. FINDMAXSIZE
 * gives a slot count per day like the maxsize DataDoldur takes, and a marker file in CurrentDir
 * records a day to rerun.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Resources;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Management;
using Ionic.Zip;
using MySql.Data.MySqlClient;
using System.ServiceModel;
using FirebirdSql.Data.FirebirdClient; 
using System.Runtime.InteropServices.ComTypes;

namespace DalviVik
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        #region FUNCTIONS
        /// <summary>
        /// Each rebuilt row keeps field 0 of its source row and takes a new time string as field 1.
        /// Field 2 holds the 1-based slot number, followed by '!' when UYARI is set and a source
        /// row's field 2 holds one, then '*' when UYARI is set. Data fields run from index 3 to
        /// lastdataindex. The array is changed in place and also returned, and a DoldurmaYontemi
        /// outside 0 to 4 leaves it unchanged.
        /// </summary>
        public string[] DataDoldur(string[] BUFFERA, int DoldurmaYontemi, int maxsize, bool UYARI, int lastdataindex, string sigdigits)
        {
            string RESBUFFER = "";
            string timeformat = "";
            string maxtimeformat = "";
            // The first and last slots get fixed time strings instead of GETTEMPDATESTR.
            // timeformat ends by setting field 2 to 1, and maxtimeformat leaves field 2 open for
            // the slot count. For maxsize 1440 with the full-time box checked, the last slot reads
            // 23:59:00 rather than 23:59. Any size not listed gets the per-second strings.
            if (maxsize == 864000) { timeformat = ";00:00:00.0;1";  maxtimeformat = ";23:59:59.9;"; }
            else if (maxsize == 86400) { timeformat = ";00:00:00;1"; maxtimeformat = ";23:59:59;"; }
            else if (maxsize == 1440) { if (cb_TamZamanFormati.Checked) { timeformat = ";00:00:00;1"; maxtimeformat = ";23:59:00;"; } else { timeformat = ";00:00;1"; maxtimeformat = ";23:59;"; } }
            else if (maxsize == 24) { if (cb_TamZamanFormati.Checked) { timeformat = ";00:00:00;1"; maxtimeformat = ";23:00:00;"; } else { timeformat = ";00;1"; maxtimeformat = ";23;"; } }
            else { timeformat = ";00:00:00;1"; maxtimeformat = ";23:59:59;"; }

            // Field 2 of a rebuilt last slot is the day's slot count, for example 86400 for the
            // last of 86400 second slots.
            string ss_maxsize = maxsize.ToString();

            // RESBUFFER is the '*' suffix that marks a filled row when warnings are on; otherwise
            // it stays empty.
            if (UYARI)
            { RESBUFFER = "*"; }
            else
            { RESBUFFER = ""; }

            //sigdigits

            string[] BUFFERTARRAY = strisl1.SplitByString(sigdigits, ";");
            //0 ileri doldur: boş değerler, önceki var olan değerler ile doldurulur
            #region ILERI DOLDUR

            if (DoldurmaYontemi == 0)
            {
                // Method 0 copies a present row into the null slot directly after it. Because i
                // rises, each filled slot is the source for the next, so a whole run of nulls
                // takes the last present row before it.
                for (int i = 0; i < maxsize - 1; i++)
                {
                    // A copy happens only when a present row is followed by a null, so nulls
                    // before the first present row stay null in this method.
                    if (BUFFERA[i] != null && BUFFERA[i + 1] == null)
                    {
                        string[] LASTLINE = strisl1.SplitByString(BUFFERA[i], ";");

                        string ss_RESBUFFER = "";
                        if (UYARI && LASTLINE[2].Contains("!"))
                        { ss_RESBUFFER = "!" + RESBUFFER; }
                        else
                        { ss_RESBUFFER = RESBUFFER; }

                        // The filled slot is i + 1, so its 1-based number is i + 2.
                        string LASTBUFFERA = "" + LASTLINE[0] + ";" + GETTEMPDATESTR(i + 1, maxsize) + ";" + System.Convert.ToString(i + 2) + ss_RESBUFFER + ";";
                        // Fields 3 to lastdataindex - 1 are written with a trailing ';', and field
                        // lastdataindex closes the row without one. Any fields after lastdataindex
                        // in the source are dropped.
                        for (int Mi = 3; Mi < lastdataindex; Mi++)
                        {
                            LASTBUFFERA = LASTBUFFERA + LASTLINE[Mi] + ";";
                        }
                        LASTBUFFERA = LASTBUFFERA + LASTLINE[lastdataindex];

                        BUFFERA[i + 1] = LASTBUFFERA;
                    }
                }
            }
            #endregion
            //1 geri doldur: boş değerler, sonraki var olan değerler ile doldurulur
            #region GERI DOLDUR
            else if (DoldurmaYontemi == 1)
            {
                // Method 1 mirrors method 0. Here i falls from the last slot, so a filled slot i -
                // 1 becomes the source for i - 2, and a run of nulls takes the first present row
                // after it. Nulls after the last present row stay null.
                for (int i = maxsize - 1; i > 0; i--)
                {
                    if (BUFFERA[i - 1] == null && BUFFERA[i] != null)
                    {
                        string[] FIRSTLINE = strisl1.SplitByString(BUFFERA[i], ";");

                        string ss_RESBUFFER = "";
                        if (UYARI && FIRSTLINE[2].Contains("!"))
                        { ss_RESBUFFER = "!" + RESBUFFER; }
                        else
                        { ss_RESBUFFER = RESBUFFER; }

                        // The filled slot is i - 1, so its 1-based number is i; for example, slot
                        // 4 rebuilt from slot 5 gets number 5.
                        string FIRSTBUFFERA = FIRSTLINE[0] + ";" + GETTEMPDATESTR(i - 1, maxsize) + ";" + System.Convert.ToString(i) + ss_RESBUFFER + ";";
                        for (int Mi = 3; Mi < lastdataindex; Mi++)
                        {
                            FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[Mi] + ";";
                        }
                        FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[lastdataindex];

                        BUFFERA[i - 1] = FIRSTBUFFERA;
                    }
                }
            }
            #endregion
            //2 enyakınile doldur: boş değerler, önceki ve sonraki var olan değerler toplanıp 2 ye bölünerek ortalama alınır.
            #region ENYAKINILE DOLDUR

            else if (DoldurmaYontemi == 2)
            {
                // Method 2 fills each end slot from its direct neighbour only; if slot 1 is also
                // null, slot 0 stays null.
                if (BUFFERA[0] == null && BUFFERA[1] != null)
                {
                    string[] FIRSTLINE = strisl1.SplitByString(BUFFERA[1], ";");
                    string ss_RESBUFFER = "";
                    if (UYARI && FIRSTLINE[2].Contains("!"))
                    { ss_RESBUFFER = "!" + RESBUFFER; }
                    else
                    { ss_RESBUFFER = RESBUFFER; }

                    string FIRSTBUFFERA = FIRSTLINE[0] + timeformat + ss_RESBUFFER + ";";
                    // End slots copy every field after index 2 up to the end of the source row,
                    // not just up to lastdataindex.
                    for (int Mi = 3; Mi < FIRSTLINE.Length - 1; Mi++)
                    {
                        FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[Mi] + ";";
                    }
                    FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[FIRSTLINE.Length - 1];

                    BUFFERA[0] = FIRSTBUFFERA;
                }
                if (BUFFERA[maxsize - 1] == null && BUFFERA[maxsize - 2] != null)
                {
                    string[] LASTLINE = strisl1.SplitByString(BUFFERA[maxsize - 2], ";");
                    string ss_RESBUFFER = "";
                    if (UYARI && LASTLINE[2].Contains("!"))
                    { ss_RESBUFFER = "!" + RESBUFFER; }
                    else
                    { ss_RESBUFFER = RESBUFFER; }

                    // The last slot gets the fixed end time and field 2 equal to maxsize; for
                    // minute data with the full-time box unchecked this gives ';23:59;1440' before
                    // the suffix.
                    string LASTBUFFERA = LASTLINE[0] + maxtimeformat + ss_maxsize + ss_RESBUFFER + ";";
                    for (int Mi = 3; Mi < LASTLINE.Length - 1; Mi++)
                    {
                        LASTBUFFERA = LASTBUFFERA + LASTLINE[Mi] + ";";
                    }
                    LASTBUFFERA = LASTBUFFERA + LASTLINE[LASTLINE.Length - 1];

                    BUFFERA[maxsize - 1] = LASTBUFFERA;
                }
                // An interior slot is filled only when both of its neighbours are present, so a
                // one-slot gap is averaged and longer gaps stay null. In a run of two nulls
                // neither slot has present rows on both sides, and filling slot i cannot make slot
                // i + 1 fillable, because filling i required i + 1 to be present.
                for (int i = 1; i < maxsize - 1; i++)
                {
                    if (BUFFERA[i - 1] != null && BUFFERA[i] == null && BUFFERA[i + 1] != null)
                    {
                        string[] PREVLINE = strisl1.SplitByString(BUFFERA[i - 1], ";");
                        string[] NEXTLINE = strisl1.SplitByString(BUFFERA[i + 1], ";");
                        string ss_RESBUFFER = "";
                        if (UYARI)
                        {
                            // With warnings on, a '!' on either neighbour carries over to the
                            // averaged row.
                            if (PREVLINE[2].Contains("!") || NEXTLINE[2].Contains("!"))
                            { ss_RESBUFFER = "!" + RESBUFFER; }
                            else
                            { ss_RESBUFFER = RESBUFFER; }
                        }
                        else
                        { ss_RESBUFFER = RESBUFFER; }
                        for (int Mi = 3; Mi < (lastdataindex + 1); Mi++)
                        {
                            double val = (RoundDownDigits((System.Convert.ToDouble(PREVLINE[Mi]) + System.Convert.ToDouble(NEXTLINE[Mi])) / 2, BUFFERTARRAY[Mi]));
                            PREVLINE[Mi] = System.Convert.ToString(val);
                        }

                        // PREVLINE is reused as the output, so the averaged row keeps the previous
                        // row's field 0, and its fields beyond lastdataindex are not written.
                        string MIDBUFFERA = PREVLINE[0] + ";" + GETTEMPDATESTR(i, maxsize) + ";" + System.Convert.ToString(i + 1) + ss_RESBUFFER + ";";
                        for (int Mi = 3; Mi < lastdataindex; Mi++)
                        {
                            MIDBUFFERA = MIDBUFFERA + PREVLINE[Mi] + ";";
                        }
                        MIDBUFFERA = MIDBUFFERA + PREVLINE[lastdataindex];

                        BUFFERA[i] = MIDBUFFERA;
                    }
                }
            }

            #endregion
            //3 Önceki Vektöre Benzet: bütün boş değerler sonraki var olan değer ile doldurulur
            #region ONCEKI VEKTORE BENZET

            else if (DoldurmaYontemi == 3)
            {
                //ilk satır
                if (BUFFERA[0] == null)
                {
                    // Method 3 gives slot 0 the first present row and the last slot the last
                    // present row, then fills backward, so each interior run of nulls takes the
                    // next present row. The search for the first present row starts at slot 1 and
                    // stops before maxsize - 1. If none is found, jj ends at maxsize - 1 and that
                    // slot is used.
                    int jj = 0;
                    jj = 1;
                    for (; jj < maxsize - 1; jj++)
                    {
                        if (BUFFERA[jj] != null)
                        {
                            break;
                        }
                    }
                    string[] FIRSTLINE = strisl1.SplitByString(BUFFERA[jj], ";");
                    string ss_RESBUFFER = "";
                    if (UYARI && FIRSTLINE[2].Contains("!"))
                    { ss_RESBUFFER = "!" + RESBUFFER; }
                    else
                    { ss_RESBUFFER = RESBUFFER; }

                    // Slot 0 keeps field 0 of the found row and takes the fixed start time with
                    // number 1. For example, with second data and warnings on, field 1 is 00:00:00
                    // and field 2 is 1*.
                    string FIRSTBUFFERA = FIRSTLINE[0] + timeformat + ss_RESBUFFER + ";";
                    for (int Mi = 3; Mi < FIRSTLINE.Length - 1; Mi++)
                    {
                        FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[Mi] + ";";
                    }
                    FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[FIRSTLINE.Length - 1];

                    BUFFERA[0] = FIRSTBUFFERA;
                }
                //son satır
                if (BUFFERA[maxsize - 1] == null)
                {
                    int jj = maxsize - 1;
                    jj = maxsize - 2;
                    // The backward search starts at maxsize - 2, so the rebuilt last slot copies
                    // the latest present row before it.
                    for (; jj >= 0; jj--)
                    {
                        if (BUFFERA[jj] != null)
                        {
                            break;
                        }
                    }
                    string[] LASTLINE = strisl1.SplitByString(BUFFERA[jj], ";");
                    string ss_RESBUFFER = "";
                    if (UYARI && LASTLINE[2].Contains("!"))
                    { ss_RESBUFFER = "!" + RESBUFFER; }
                    else
                    { ss_RESBUFFER = RESBUFFER; }

                    string LASTBUFFERA = LASTLINE[0] + maxtimeformat + ss_maxsize + ss_RESBUFFER + ";";
                    for (int Mi = 3; Mi < LASTLINE.Length - 1; Mi++)
                    {
                        LASTBUFFERA = LASTBUFFERA + LASTLINE[Mi] + ";";
                    }
                    LASTBUFFERA = LASTBUFFERA + LASTLINE[LASTLINE.Length - 1];

                    BUFFERA[maxsize - 1] = LASTBUFFERA;
                }
                //diğer satırlar
                for (int i = maxsize - 1; i > 0; i--)
                {
                    if (BUFFERA[i - 1] == null && BUFFERA[i] != null)
                    {
                        // When a row fails to split or index, the step is skipped and slot i - 1
                        // stays null. The run of nulls before it then stays unfilled, because the
                        // next step needs slot i - 1 to be present.
                        try
                        {
                            string[] FIRSTLINE = strisl1.SplitByString(BUFFERA[i], ";");
                            string ss_RESBUFFER = "";
                            if (UYARI && FIRSTLINE[2].Contains("!"))
                            { ss_RESBUFFER = "!" + RESBUFFER; }
                            else
                            { ss_RESBUFFER = RESBUFFER; }

                            string FIRSTBUFFERA = FIRSTLINE[0] + ";" + GETTEMPDATESTR(i - 1, maxsize) + ";" + System.Convert.ToString(i) + ss_RESBUFFER + ";";
                            for (int Mi = 3; Mi < lastdataindex; Mi++)
                            {
                                FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[Mi] + ";";
                            }
                            FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[lastdataindex];

                            BUFFERA[i - 1] = FIRSTBUFFERA;
                        }
                        catch
                        {
                        }
                    }
                }
            }

            #endregion
            //4 enyakını ile 1 aralığı ile doldur: boş değerleler önceki ve sonraki ayı versiyonu ile doldurulur
            #region ENYAKINI ILE 1 ARALIGI ILE DOLDUR

            else if (DoldurmaYontemi == 4)
            {
                //ilk satır
                if (BUFFERA[0] == null)
                {
                    // Method 4 sets the end slots the same way as method 3, averages one-slot gaps
                    // as method 2 does, and only then fills the remaining runs backward. The
                    // averaging must come first: if the backward copy ran first, it would fill
                    // every one-slot gap and no averaging would happen.
                    int jj = 0;
                    jj = 1;
                    for (; jj < maxsize - 1; jj++)
                    {
                        if (BUFFERA[jj] != null)
                        {
                            break;
                        }
                    }
                    #region BUFFERA[0] doldurma
                    string[] FIRSTLINE = strisl1.SplitByString(BUFFERA[jj], ";");
                    string ss_RESBUFFER = "";
                    if (UYARI && FIRSTLINE[2].Contains("!"))
                    { ss_RESBUFFER = "!" + RESBUFFER; }
                    else
                    { ss_RESBUFFER = RESBUFFER; }
                    string FIRSTBUFFERA = FIRSTLINE[0] + timeformat + ss_RESBUFFER + ";";
                    for (int Mi = 3; Mi < FIRSTLINE.Length - 1; Mi++)
                    {
                        FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[Mi] + ";";
                    }
                    FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[FIRSTLINE.Length - 1];

                    BUFFERA[0] = FIRSTBUFFERA; 
                    #endregion
                }
                //son satır
                if (BUFFERA[maxsize - 1] == null)
                {
                    int jj = maxsize;
                    jj = maxsize - 2;
                    for (; jj >= 0; jj--)
                    {
                        if (BUFFERA[jj] != null)
                        {
                            break;
                        }
                    }
                    #region BUFFERA[maxsize] doldurma
                    string[] LASTLINE = strisl1.SplitByString(BUFFERA[jj], ";");
                    string ss_RESBUFFER = "";
                    if (UYARI && LASTLINE[2].Contains("!"))
                    { ss_RESBUFFER = "!" + RESBUFFER; }
                    else
                    { ss_RESBUFFER = RESBUFFER; }

                    string LASTBUFFERA = LASTLINE[0] + maxtimeformat + ss_maxsize + ss_RESBUFFER + ";";
                    for (int Mi = 3; Mi < LASTLINE.Length - 1; Mi++)
                    {
                        LASTBUFFERA = LASTBUFFERA + LASTLINE[Mi] + ";";
                    }
                    LASTBUFFERA = LASTBUFFERA + LASTLINE[LASTLINE.Length - 1];

                    BUFFERA[maxsize - 1] = LASTBUFFERA; 
                    #endregion
                }
                //diğer satırlar
                for (int i = 1; i < maxsize - 1; i++)
                {
                    // This is the same averaging as method 2, but it can now use the end slots
                    // just set, so a gap at slot 1 or at maxsize - 2 is averaged with a rebuilt
                    // end row.
                    if (BUFFERA[i - 1] != null && BUFFERA[i] == null && BUFFERA[i + 1] != null)
                    {
                        string[] PREVLINE = strisl1.SplitByString(BUFFERA[i - 1], ";");
                        string[] NEXTLINE = strisl1.SplitByString(BUFFERA[i + 1], ";");
                        string ss_RESBUFFER = "";
                        if (UYARI)
                        {
                            if (PREVLINE[2].Contains("!") || NEXTLINE[2].Contains("!"))
                            { ss_RESBUFFER = "!" + RESBUFFER; }
                            else
                            { ss_RESBUFFER = RESBUFFER; }
                        }
                        else
                        { ss_RESBUFFER = RESBUFFER; }
                        for (int Mi = 3; Mi < (lastdataindex + 1); Mi++)
                        {
                            double val = (RoundDownDigits((System.Convert.ToDouble(PREVLINE[Mi]) + System.Convert.ToDouble(NEXTLINE[Mi])) / 2, BUFFERTARRAY[Mi]));
                            PREVLINE[Mi] = System.Convert.ToString(val);
                        }

                        string MIDBUFFERA = PREVLINE[0] + ";" + GETTEMPDATESTR(i, maxsize) + ";" + System.Convert.ToString(i + 1) + ss_RESBUFFER + ";";
                        for (int Mi = 3; Mi < lastdataindex; Mi++)
                        {
                            MIDBUFFERA = MIDBUFFERA + PREVLINE[Mi] + ";";
                        }
                        MIDBUFFERA = MIDBUFFERA + PREVLINE[lastdataindex];

                        BUFFERA[i] = MIDBUFFERA;
                    }
                }
                //from last -> to 0
                for (int i = maxsize - 1; i > 0; i--)
                {
                    // What the averaging left, runs of two or more nulls, is copied backward from
                    // the next present row. This pass has no try block, so a malformed row throws
                    // out of DataDoldur.
                    if (BUFFERA[i - 1] == null && BUFFERA[i] != null)
                    {
                        string[] FIRSTLINE = strisl1.SplitByString(BUFFERA[i], ";");
                        string ss_RESBUFFER = "";
                        if (UYARI && FIRSTLINE[2].Contains("!"))
                        { ss_RESBUFFER = "!" + RESBUFFER; }
                        else
                        { ss_RESBUFFER = RESBUFFER; }

                        string FIRSTBUFFERA = FIRSTLINE[0] + ";" + GETTEMPDATESTR(i - 1, maxsize) + ";" + System.Convert.ToString(i) + ss_RESBUFFER + ";";
                        for (int Mi = 3; Mi < lastdataindex; Mi++)
                        {
                            FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[Mi] + ";";
                        }
                        FIRSTBUFFERA = FIRSTBUFFERA + FIRSTLINE[lastdataindex];

                        BUFFERA[i - 1] = FIRSTBUFFERA;
                    }
                }
            }

            #endregion
            // This is the same array that came in, now filled in place.
            return BUFFERA;
        }
        /// <summary>
        /// Returns the Kis cell of the first dgv_VeriTuru row whose type cell reads 'primer' in any
        /// letter case, or an empty string when no row does.
        /// </summary>
        public string GETPRIMSNAME()
        {
            for (int i = 0; i < dgv_VeriTuru.RowCount; i++)
            {
                if (dgv_VeriTuru.Rows[i].Cells["TEIASTuru"].Value.ToString().ToLower() == "primer")
                {
                    return dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// Counts, in grid order, the dgv_FK rows whose Tur contains primshrname, and returns the
        /// position of the one whose Vturu equals in_colname, plus 3. The first counted row
        /// therefore gives 3, the first data index DataDoldur uses. For example, if the counted
        /// rows are A, B and C and in_colname is C, colcount is 2 and the result is 5. Returns -999
        /// when no counted row matches.
        /// </summary>
        public int GETINITTABLECOLID(string in_colname, int irow,string primshrname)
        {
            int colcount =0; 
            for (int j = 0; j < dgv_FK.RowCount; j++)
            {
                if (dgv_FK.Rows[j].Cells["Tur"].Value.ToString().Contains(primshrname))
                {
                    if (dgv_FK.Rows[j].Cells["Vturu"].Value.ToString() == in_colname)
                    {
                        return (colcount + 3);
                    }
                    else
                    {
                        colcount++;
                    }
                }
            }
            return -999;
        }

        /// <summary>
        /// This is the same count as GETINITTABLECOLID, but only over rows whose Bag cell reads
        /// true, so positions shift when DOBAGCHECK clears Bag on an earlier row. A row whose Vturu
        /// matches but whose Bag is false is skipped.
        /// </summary>
        public int GETINITTABLECOLIDout(string in_colname, int irow, string primshrname)
        {
            int colcount = 0;
            for (int j = 0; j < dgv_FK.RowCount; j++)
            {
                // Bag must hold text that Convert.ToBoolean accepts, such as True or False, or
                // this line throws.
                if (dgv_FK.Rows[j].Cells["Tur"].Value.ToString().Contains(primshrname) && System.Convert.ToBoolean(dgv_FK.Rows[j].Cells["Bag"].Value.ToString()))
                {
                    if (dgv_FK.Rows[j].Cells["Vturu"].Value.ToString() == in_colname)
                    {
                        return (colcount + 3);
                    }
                    else
                    {
                        colcount++;
                    }
                }
            }
            return -999;
        }

        /// <summary>
        /// Looks up the FKVeri value of dgv_FK row in_colnum among the field 16 values of unit
        /// irow's stored entries. Returns the 1-based number of the first matching entry (a match
        /// at entry 0 gives 1), or -999 when none matches.
        /// </summary>
        public int GETFINALTABLECOLID(int in_colnum, int irow)
        {
           for (int i = 0; i < GelenVeriSayisi[irow]; i++)
            {
                {
                    if (dgv_FK.Rows[in_colnum].Cells["FKVeri"].Value.ToString() == VeriDeposu[irow, i, 16])
                    {
                        return (i+1);
                    }
                }
            }
            return -999;
        }

        /// <summary>
        /// Sets Bag on a dgv_FK row when its FKVeri matches field 16 of a stored entry of any unit.
        /// </summary>
        public void DOBAGCHECK()
        {
            // The outer loop runs over units and the inner one over grid rows, so Bag ends true
            // when any unit has a matching entry.
            for (int i = 0; i < dgv_Uc.RowCount; i++)
            {
                for (int j = 0; j < dgv_FK.RowCount; j++)
                {
                    // Bag is cleared only during the first unit's pass, before that unit's entries
                    // are checked, so later units can only set it. With no rows in dgv_Uc, Bag
                    // keeps its old values.
                    if (i == 0) { dgv_FK.Rows[j].Cells["Bag"].Value = false; }
                    for (int Mi = 0; Mi < GelenVeriSayisi[i]; Mi++)
                    {
                        if (dgv_FK.Rows[j].Cells["FKVeri"].Value.ToString() == VeriDeposu[i,Mi,16])
                        {
                            dgv_FK.Rows[j].Cells["Bag"].Value = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces VeriTipiChangingValue with VeriTipiNewValue in field 16 of every stored entry
        /// of every unit. The work sits inside a loop over dgv_FK rows, so nothing changes when
        /// that grid is empty.
        /// </summary>
        public void DOBAGCHECK2()
        {
            for (int i = 0; i < dgv_Uc.RowCount; i++)
            {
                for (int j = 0; j < dgv_FK.RowCount; j++)
                {
                    for (int Mi = 0; Mi < GelenVeriSayisi[i]; Mi++)
                    {
                        if (VeriDeposu[i, Mi, 16] == VeriTipiChangingValue)
                        {
                            VeriDeposu[i, Mi, 16] = VeriTipiNewValue;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the largest slots-per-day count over all periods in dgv_VeriTuru: 100ms gives
        /// 864000 (86400 seconds times 10), saniye 86400, dakika 1440 and saat 24. An empty grid
        /// gives 0.
        /// </summary>
        public int FINDMAXSIZE()
        {
            int MAXSIZE = 0;
            int TEMPSIZE = 0;

            for (int i = 0; i < dgv_VeriTuru.RowCount; i++)
            {
                if (dgv_VeriTuru.Rows[i].Cells["Period"].Value.ToString() == "100ms")
                {
                    TEMPSIZE = 864000;
                }
                else if (dgv_VeriTuru.Rows[i].Cells["Period"].Value.ToString() == "saniye")
                {
                    TEMPSIZE = 86400;
                }
                else if (dgv_VeriTuru.Rows[i].Cells["Period"].Value.ToString() == "dakika")
                {
                    TEMPSIZE = 1440;
                }
                else if (dgv_VeriTuru.Rows[i].Cells["Period"].Value.ToString() == "saat")
                {
                    TEMPSIZE = 24;
                }
                // TEMPSIZE is not reset for each row, so an unrecognised period repeats the
                // previous row's size. That size is already counted, so MAXSIZE stays unchanged.
                if (TEMPSIZE > MAXSIZE) { MAXSIZE = TEMPSIZE; }
            }
            return MAXSIZE;
        }

        /// <summary>
        /// Returns true as soon as any stored entry of unit SELINDNOW has field 17 or 18 reading
        /// true, or field 19 not equal to 'none'. Returns false when no entry does, including when
        /// the unit has no entries.
        /// </summary>
        public bool CHECKVERIDUZELTME(int SELINDNOW)
        {
            for (int i = 0; i < GelenVeriSayisi[SELINDNOW]; i++)
            {
                {
                    // Fields 17 and 18 are parsed with Convert.ToBoolean, so text other than True
                    // or False throws out of this method.
                    if (System.Convert.ToBoolean(VeriDeposu[SELINDNOW, i, 17]))
                    { return true; }
                    if (System.Convert.ToBoolean(VeriDeposu[SELINDNOW, i, 18]))
                    { return true; }
                    if (VeriDeposu[SELINDNOW, i, 19] != "none")
                    { return true; }
                }
            }
            return false;
        }
        /// <summary>
        /// Counts the lines that are non-empty after the space and tab replacements below.
        /// </summary>
        private long CountLinesInFile(string f)
        {
            // strisl1 is the shared helper that DataDoldur also splits with; this line replaces it
            // with a new instance.
            strisl1 = new StrIsl();

            long count = 0;
            System.IO.StreamReader reader = null;
            try
            {
                string line;
                using (reader = new System.IO.StreamReader(f))
                {                 
                    while ((line = reader.ReadLine()) != null)
                    {
                        line = strisl1.ReplaceIgnoreCase(line, " ", "");
                        line = strisl1.ReplaceIgnoreCase(line, "\t", "");
                        if (line != "")
                        count++;
                    }
                }
            }
            catch
            {
                // Any failure, such as a missing file, returns -1 instead of an exception, so
                // callers need to check for a negative count.
                count = -1;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return count;
        }
        /// <summary>
        /// Records the day before the one shown in dateTimePicker1 as a resume marker in
        /// CurrentDir, replacing any old marker, and returns false on any I/O failure.
        /// CheckCurrentProcess reads the date back and adds one day, so a picker on day D is stored
        /// as D - 1 and restored as D.
        /// </summary>
        public bool WriteCurrentProcess()
        {
            string FILENAME = CurrentDir + "\\currentprocessdate.txt";
            try
            {

                if (System.IO.File.Exists(FILENAME))
                {
                    System.IO.File.Delete(FILENAME);
                }
                System.IO.TextWriter tw;
                tw = new System.IO.StreamWriter(FILENAME);
                // DateTime.ToString uses the current culture, and CheckCurrentProcess parses the
                // text after ResetCultureeInfo. The date reads back correctly only when both
                // cultures use a compatible format.
                tw.WriteLine(dateTimePicker1.Value.AddDays(-1).ToString());
                tw.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Removes the resume marker. Returns true when the file is gone afterwards or never
        /// existed, and false if the delete throws.
        /// </summary>
        public bool DeleteCurrentProcess()
        {
            string FILENAME = CurrentDir + "\\currentprocessdate.txt";

            try
            {
                if (System.IO.File.Exists(FILENAME))
                {
                    System.IO.File.Delete(FILENAME);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// If a resume marker exists, reruns the recorded day once. Returns true only if the whole
        /// sequence ends without an exception and the run succeeds.
        /// </summary>
        public bool CheckCurrentProcess()
        {
            // CONTROL stays false when there is no marker, so a false result means either nothing
            // to resume or a failed resume.
            bool CONTROL = false;
            string FILENAME = CurrentDir + "\\currentprocessdate.txt";
            if (System.IO.File.Exists(FILENAME))
            {
                string tarih = System.DateTime.Now.ToString();
                try
                {
                    System.IO.TextReader tr;
                    // Only the first line of the marker is read.
                    tr = new System.IO.StreamReader(FILENAME);
                    tarih = tr.ReadLine();
                    tr.Close();
                    tb_Message.Text = "Yarım Kalmış İşlem Belirlendi!...";
                    tb_Message.Refresh();

                    // The marker date becomes dtActive, and the picker moves one day past it, back
                    // to the day it showed when the marker was written.
                    ResetCultureeInfo();
                    dtActive = System.Convert.ToDateTime(tarih);
                    dateTimePicker1.Value = dtActive.AddDays(1);
                    this.Refresh();
                    // These empty loops spin until FREKANSREADACTIVE turns false, so they end only
                    // if other code clears that flag while this method waits.
                    do { }while (FREKANSREADACTIVE);
                    if (!FREKANSBASARI)
                    {
                        // When FREKANSBASARI is false, FrekansForcedRead runs for dtActive, and
                        // the second wait lets that read finish before ProcessStart runs.
                        FrekansForcedRead(dtActive);
                    }
                    do { } while (FREKANSREADACTIVE);
                    this.Refresh();
                    // ProcessStart runs once. A failed run keeps the resume marker, so the next
                    // start resumes the day again.
                    if (!ProcessStart(false)) { return false; }
                    // TATILGUNLERISIL receives the day as a short date string and runs only when
                    // AllSuccessCheck passes; the method still returns true when it does not.
                    if (AllSuccessCheck()) { TATILGUNLERISIL(dtActive.ToShortDateString()); }
                    this.Refresh();
                    CONTROL = true;
                    
                }
                catch
                {
                    CONTROL = false;
                }
            }
            return CONTROL;
        }
        /// <summary>
        /// Repaints the dgv_Uc grid first and then the whole form.
        /// </summary>
        public void REFRESHPAGE()
        {
            dgv_Uc.Refresh();
            this.Refresh();
        }
        #endregion
    }
}
