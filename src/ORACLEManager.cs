/*
 * Wraps one Oracle connection and runs SQL text on it. OpenDatabase builds a TCP connect
 * descriptor and opens conn, which must happen before any query. Each query helper begins its own
 * transaction on conn, commits on success, and on any exception rolls back and returns false
 * rather than throwing. FindDateTimeFormat finds which literal timestamp layout the server accepts
 * by trying test inserts into a scratch table, and returns a numeric code. RETURNSingleTable
 * passes that code to TarihCorrector to rewrite its date bounds, and FindDateTimeFormat is the
 * only place strisl1 is assigned, so it must run first.
 */
using System;
using System.Linq;
using System.Data;
using Oracle.DataAccess.Client;

namespace DalviVik
{
    public class ORACLEManager
    {
        /// <summary>
        /// Shared by every query helper; stays null until OpenDatabase runs, and DbManagarState
        /// reports that case as "false".
        /// </summary>
        private OracleConnection conn = null;
        /// <summary>
        /// Used by TarihCorrector and the table-name builders; it is assigned only in
        /// FindDateTimeFormat.
        /// </summary>
        private StrIsl strisl1;

        public ORACLEManager()
        {
          

        }
        /// <summary>
        /// Veri tabaný baðlantýsý yapar.
        /// </summary>
        /// <param name="tb_host"></param>
        /// <param name="tb_port"></param>
        /// <param name="tb_sid"></param>
        /// <param name="tb_user"></param>
        /// <param name="tb_password"></param>
        public void OpenDatabase(string tb_host, string tb_port, string tb_sid, string tb_user, string tb_password)
        {


            // Host, port and SID go into a DESCRIPTION/ADDRESS/CONNECT_DATA descriptor, and
            // credentials follow as uid and pwd; an error from Open is not caught here and reaches
            // the caller.
            conn = new OracleConnection("SERVER=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=" + tb_host + ")(PORT=" + tb_port + "))(CONNECT_DATA=(SID=" + tb_sid + ")));uid=" + tb_user + ";pwd=" + tb_password + ";");
            conn.Open();
        }
        /// <summary>
        /// Returns true only if both the execute and the commit succeed. Any exception, including a
        /// null conn when OpenDatabase was never called, becomes false, and an error during
        /// rollback is ignored as well.
        /// </summary>
        public bool ExecuteNonQueryRun(string commandtext)
        {
            bool transactionstate = false;
            OracleTransaction trans = null;
            OracleCommand myCmd = null;
            try
            {
                trans = conn.BeginTransaction();
                myCmd = new OracleCommand();
                myCmd.Connection = conn;
                myCmd.Transaction = trans;
                myCmd.CommandText = commandtext;
                myCmd.ExecuteNonQuery();
                trans.Commit();
                transactionstate = true;

            }
            catch
            {
                try
                {
                    if (trans != null) trans.Rollback();

                }
                catch (Exception)
                {
                }
                transactionstate = false;
            }
            finally
            {
                // The command is released on failure too.
                if (myCmd != null) myCmd.Dispose();
            }
            return transactionstate;
        }
        /// <summary>
        /// The first column of the first row is converted with Convert.ToInt32. No rows gives 0,
        /// while a NULL or non-numeric value throws, so the method returns false and commandresult
        /// keeps its earlier value.
        /// </summary>
        public bool ExecuteScalarRun(string commandtext, ref int commandresult)
        {
            bool transactionstate = false;
            OracleTransaction trans = null;
            try
            {
                trans = conn.BeginTransaction();
                OracleCommand myCmd = new OracleCommand();
                myCmd.Connection = conn;
                myCmd.Transaction = trans;
                myCmd.CommandText = commandtext;
                commandresult = Convert.ToInt32(myCmd.ExecuteScalar());
                trans.Commit();
                myCmd.Dispose();
                transactionstate = true;

            }
            catch
            {
                try
                {
                    if (trans != null) trans.Rollback();
                }
                catch (Exception)
                {
                }
                transactionstate = false;
            }
            return transactionstate;
        }

        /// <summary>
        /// The caller passes in a DataSet that is not null, and Fill adds the result table to it; a
        /// null DataSet makes Fill throw, so the method returns false.
        /// </summary>
        public bool ExecuteDataTableFill(string commandtext, ref DataSet commandresult)
        {
            bool transactionstate = false;
            OracleTransaction trans = null;
            try
            {
                trans = conn.BeginTransaction();
                OracleDataAdapter da;
                OracleCommand myCmd = new OracleCommand();
                myCmd.Connection = conn;
                myCmd.Transaction = trans;
                myCmd.CommandText = commandtext;
                da = new OracleDataAdapter(myCmd);
                da.Fill(commandresult);
                trans.Commit();
                myCmd.Dispose();
                da.Dispose();
                transactionstate = true;

            }
            catch
            {
                try
                {
                    if (trans != null) trans.Rollback();
                }
                catch (Exception)
                {
                }
                transactionstate = false;
            }
            return transactionstate;
        }
        /// <summary>
        /// Oracle'a aktarýlacak tarih tipinin bound değerlerini bulur.
        /// </summary>
        /// <returns></returns>
        public int FindDateTimeFormat()
        {
            strisl1 = new StrIsl();
            // Result codes: 1 to 6 name the first layout accepted, 0 means none was accepted, -8
            // means the table could not be created, and -7 means CheckTable failed. The starting
            // -9 is never returned, because a failed check ends up in the -7 branch.
            int datetimeformat = -9;
            bool state = false;
            // An existing TEST_DATETIME is reused as the scratch table rather than treated as an
            // error.
            int tablestate = CheckTable("TEST_DATETIME");
            if (tablestate == 1)
            {
                state = true;
            }
            if (tablestate == 0)
            {
                if (ExecuteNonQueryRun("CREATE TABLE TEST_DATETIME (TIMEVAL TIMESTAMP)"))
                {
                    state = true;
                }
                else
                {
                    datetimeformat = -8;
                }
            }
            // Zaman formatlarý
            if (state == true)
            {
                // Each attempt inserts the same instant in a different layout, and acceptance
                // depends on the session's default timestamp format. Codes in order: 1
                // day.month.year, 2 year.month.day, 3 day-month-year, 4 year-month-day, 5
                // day/month/year, 6 year/month/day. Once a layout is accepted, the later ones are
                // not tried.
                if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23.01.2010 11:00:00.100')"))
                {
                    datetimeformat = 1;

                }
                else
                {
                    datetimeformat = 0;
                    if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010.01.23 11:00:00.100')"))
                    {
                        datetimeformat = 2;

                    }
                    else
                    {
                        datetimeformat = 0;
                        if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23-01-2010 11:00:00.100')"))
                        {
                            datetimeformat = 3;

                        }
                        else
                        {
                            datetimeformat = 0;
                            if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010-01-23 11:00:00.100')"))
                            {
                                datetimeformat = 4;

                            }
                            else
                            {
                                datetimeformat = 0;
                                if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23/01/2010 11:00:00.100')"))
                                {
                                    datetimeformat = 5;

                                }
                                else
                                {
                                    datetimeformat = 0;
                                    if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010/01/23 11:00:00.100')"))
                                    {
                                        datetimeformat = 6;
                                    }
                                    else
                                    {
                                        datetimeformat = 0;
                                    }
                                }

                            }
                        }
                    }
                }

            }
            else if (datetimeformat != -8)
            {
                datetimeformat = -7;
            }
            if (state == true)
            {
                // The drop runs whenever state is true, which includes the case where the table
                // already existed, so that table is removed; the drop's result is ignored.
                ExecuteNonQueryRun("DROP TABLE TEST_DATETIME");

            }
            return datetimeformat;
        }
        /// <summary>
        /// Tablonun varlýðýný kontrol eder.
        /// </summary>
        /// <param name="tb_table"></param>
        /// <returns></returns>
        public int CheckTable(string tb_table)
        {
            // [-2] Bilinmeyen Hata //[0] Tablo Bulunamadý // [1] Tablo Bulundu.
            int CheckTable = -2;
            int findresult = -1;
            // Quotes are doubled so the name stays one literal; null is searched as empty.
            // Unquoted table names are stored upper case and the match is exact, so pass names
            // that way. Returns -1 when the count query fails; 1 means this user owns a table of
            // that name, the one its unqualified name reaches.
            string sqlcommand = "select count(*) from user_tables where table_name = '" + (tb_table ?? "").Replace("'", "''") + "'";
            if (ExecuteScalarRun(sqlcommand, ref findresult))
            {
                if (findresult == 0)
                {
                    // tablo bulunamadý
                    CheckTable = 0;
                }
                else
                {
                    // Any nonzero count counts as found.
                    CheckTable = 1;
                }
            }
            else
            {
                CheckTable = -1;
            }

            return CheckTable;

        }
        /// <summary>
        /// Veri tabýnýn baðlantý durumunu kontrol eder.
        /// </summary>
        /// <returns></returns>
        public string DbManagarState()
        {
            String state = "false";
            if (conn != null)
            {
                // Returns the name of the ConnectionState value, such as "Open" or "Closed", so
                // callers compare strings.
                state = conn.State.ToString();
            }
            return state;
        }
        /// <summary>
        /// Veri tabaný baðlantýsýný kapatýr.
        /// </summary>
        public void DbManagarClose()
        {
            // Throws a NullReferenceException if OpenDatabase never ran, because conn is still
            // null.
            conn.Close();

        }
        /// <summary>
        /// Tarih deðerlerini kullanarak Oracle Tablo adýný geri döndürür
        /// </summary>
        private string RETURNTABLENAME(DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL, string DATAVAL)
        {
            string str_year, str_month, str_day, str_tablename;
            string[] ARR_tb_timestamp1, ARR_tb_timestamp2;
            string str_tb_timestamp_year, str_tb_timestamp_month, str_tb_timestamp_day;
            str_year = dtcur.Year.ToString();
            str_month = string.Format("{0:00}", dtcur.Month);
            str_day = string.Format("{0:00}", dtcur.Day);
            // The default name is "UC" + UCVAL + "_VR" + DATAVAL + "_" followed by dtcur as
            // DDMMYYYY, with day and month padded to two digits. For example, UCVAL "5" and
            // DATAVAL "2" give "UC5_VR2_DDMMYYYY".
            str_tablename = "UC" + UCVAL + "_VR" + DATAVAL + "_" + str_day + str_month + str_year;
            switch (TimeStampType)
            {
                // [,] 20.03.2007 11:22:22,100
                case 1:
                case 2:
                case 3:
                    // For types 1 to 3 the name takes its date from tb_timestamp instead. The part
                    // before the first space is split on dots and read as day, month and year. Day
                    // and month are re-padded to two digits, so "7" becomes "07", and the year
                    // text is kept as given. Any other type keeps the dtcur name.
                    ARR_tb_timestamp1 = strisl1.SplitByString(tb_timestamp, " ");
                    ARR_tb_timestamp2 = strisl1.SplitByString(ARR_tb_timestamp1[0], ".");
                    str_tb_timestamp_year = ARR_tb_timestamp2[2];
                    str_tb_timestamp_month = string.Format("{0:00}", Convert.ToInt32(ARR_tb_timestamp2[1]));
                    str_tb_timestamp_day = string.Format("{0:00}", Convert.ToInt32(ARR_tb_timestamp2[0]));
                    str_tablename = "UC" + UCVAL + "_VR" + DATAVAL + "_" + str_tb_timestamp_day + str_tb_timestamp_month + str_tb_timestamp_year;

                    break;
            }
            return str_tablename;

        }

        private string RETURNSingleTABLENAME(DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL)
        {
            string str_year, str_month, str_day, str_tablename;
            string[] ARR_tb_timestamp1, ARR_tb_timestamp2;
            string str_tb_timestamp_year, str_tb_timestamp_month, str_tb_timestamp_day;
            str_year = dtcur.Year.ToString();
            str_month = string.Format("{0:00}", dtcur.Month);
            str_day = string.Format("{0:00}", dtcur.Day);
            // Same scheme as RETURNTABLENAME but without the "_VR" + DATAVAL part, giving "UC" +
            // UCVAL + "_DDMMYYYY".
            str_tablename = "UC" + UCVAL + "_" + str_day + str_month + str_year;
            switch (TimeStampType)
            {
                // [,] 20.03.2007 11:22:22,100
                case 1:
                case 2:
                case 3:
                    ARR_tb_timestamp1 = strisl1.SplitByString(tb_timestamp, " ");
                    ARR_tb_timestamp2 = strisl1.SplitByString(ARR_tb_timestamp1[0], ".");
                    str_tb_timestamp_year = ARR_tb_timestamp2[2];
                    str_tb_timestamp_month = string.Format("{0:00}", Convert.ToInt32(ARR_tb_timestamp2[1]));
                    str_tb_timestamp_day = string.Format("{0:00}", Convert.ToInt32(ARR_tb_timestamp2[0]));
                    str_tablename = "UC" + UCVAL + "_" + str_tb_timestamp_day + str_tb_timestamp_month + str_tb_timestamp_year;

                    break;
            }
            return str_tablename;

        }
        /// <summary>
        /// The input is expected as day.month.year, then a space, then the time, which is layout 1.
        /// The date parts are rearranged into the layout given by the code. For example, code 4
        /// turns "DD.MM.YYYY hh:mm:ss" into "YYYY-MM-DD hh:mm:ss". Codes 0, 1 and unknown codes
        /// return the input unchanged.
        /// </summary>
        private string TarihCorrector(string tarih, int datetimeformat)
        {
            if (datetimeformat == 1) return tarih;
            string[] sta_tarih = strisl1.SplitByString(tarih, " ");
            string[] sta_yy = strisl1.SplitByString(sta_tarih[0], ".");
            // Without a time part the result still ends in a space after the date. For codes 2 to
            // 6, a date with fewer than three dot-separated parts throws when sta_yy is indexed.
            string sta_saat = sta_tarih.Length > 1 ? sta_tarih[1] : "";
            switch (datetimeformat)
            {
                case 2:
                    return sta_yy[2] + "." + sta_yy[1] + "." + sta_yy[0] + " " + sta_saat;
                case 3:
                    return sta_yy[0] + "-" + sta_yy[1] + "-" + sta_yy[2] + " " + sta_saat;
                case 4:
                    return sta_yy[2] + "-" + sta_yy[1] + "-" + sta_yy[0] + " " + sta_saat;
                case 5:
                    return sta_yy[0] + "/" + sta_yy[1] + "/" + sta_yy[2] + " " + sta_saat;
                case 6:
                    return sta_yy[2] + "/" + sta_yy[1] + "/" + sta_yy[0] + " " + sta_saat;
            }
            return tarih;
        }
        /// <summary>
        /// Reads the rows of one table whose TARIH lies between the two bounds, inclusive, ordered
        /// by TARIH. Any code other than 1 needs strisl1, so FindDateTimeFormat must have run
        /// first.
        /// </summary>
        public DataSet RETURNSingleTable(string tarihbottom,string tarihtop,string tablename,int datetimeformat)
        {
         DataSet ds = new DataSet();
         tarihbottom=TarihCorrector(tarihbottom,datetimeformat);
         tarihtop=TarihCorrector(tarihtop,datetimeformat);
         // The table name cannot be quoted as a literal, so it is limited to letters, digits, _,
         // $, # and dots; dots allow a schema.table form. A null name or any other character
         // throws before any SQL is built.
         if (tablename == null || !System.Text.RegularExpressions.Regex.IsMatch(tablename, @"^[A-Za-z0-9_$#.]+$"))
         {
            throw new Exception("ORACLE Hatası - Tablodan Okuma Hatası.");
         }
         // The bounds are compared as string literals that the server converts implicitly, which
         // is why they must match the accepted layout. Quotes are doubled so each bound stays one
         // literal.
         string sqlcommand = "Select * From "+tablename +" where TARIH BETWEEN '" + (tarihbottom ?? "").Replace("'", "''") + "' AND '" + (tarihtop ?? "").Replace("'", "''") + "' ORDER BY TARIH";
         if (!ExecuteDataTableFill(sqlcommand, ref ds))
           {
            // The underlying Oracle error is swallowed by ExecuteDataTableFill, so only this
            // generic message reaches the caller.
            throw new Exception("ORACLE Hatası - Tablodan Okuma Hatası.");
        }
            
         return ds;
        }
    }
}
