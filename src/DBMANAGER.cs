/*
 * Wraps two database back ends behind matching sets of methods: one reads and writes
 * semicolon-delimited CSV files in a folder through the Jet OLE DB text driver, the other talks to
 * a Firebird server. Callers open a connection with OpenDatabase, which also creates the string
 * helper used by the name and date routines. Statements then go through the Execute methods, each
 * of which wraps one command in its own transaction and reports success as a bool instead of
 * throwing. CheckTable, CreateTable and FindDateTimeFormat prepare storage, and RETURNSingleTable
 * reads rows whose TARIH falls in a range after rewriting the bounds into a numbered date layout.
 */
using System;
using System.Data.OleDb;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data;
using System.Data;

namespace DalviVik
{
    /// <summary>
    /// Holds one OLE DB connection to a folder of CSV files; DBNAME keeps that folder so that file
    /// paths and CREATE TABLE targets can be built from a bare table name.
    /// </summary>
    public class OLEDBManager
    {
        /// <summary>
        /// String helper created in OpenDatabase; RETURNTABLENAME, RETURNSingleTABLENAME and
        /// TarihCorrector call it, so they need OpenDatabase to have run first.
        /// </summary>
        StrIsl strisl1;

        System.Data.OleDb.OleDbConnection conn;

        /// <summary>
        /// Folder given as the Data Source; it stays empty until OpenDatabase succeeds and is
        /// emptied again by DbManagarClose, after which CheckTable builds paths from an empty
        /// prefix.
        /// </summary>
        string DBNAME = "";

        public OLEDBManager()
        {

        }

        /// <summary>
        /// Opens a Jet text-driver connection whose Data Source is the tb_dbname folder; HDR=Yes
        /// reads each file's first line as column names and FMT=Delimited(;) splits fields on
        /// semicolons. Any failure is replaced by one generic exception, and DBNAME is set only
        /// after Open succeeds.
        /// </summary>
        public void OpenDatabase(string tb_host, string tb_port, string tb_dbname,string tb_user,string tb_password,string tb_dbtimeout)
        {
            // Created before the connection attempt, so the helper exists even when opening
            // throws.
            strisl1 = new StrIsl();
            try
            {
                conn = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=\"" + tb_dbname + "\";Extended Properties='text;HDR=Yes;FMT=Delimited(;)';");
                conn.Open();

                DBNAME = tb_dbname;



            }
            catch
            {
                throw new System.Exception("OLEDB Veri Tabanı Hatası");
            }
        }
        /// <summary>
        /// Runs one statement in its own transaction and returns true only after commit. Every
        /// exception is caught, including the one raised when no connection was opened: the
        /// transaction is rolled back if it was begun, a rollback failure is ignored, and false is
        /// returned, so callers must check the result.
        /// </summary>
        public bool ExecuteNonQueryRun(string commandtext)
        {
            bool DBO = false;
            OleDbTransaction transaction = null;
            try
            {

                transaction = conn.BeginTransaction();
                System.Data.OleDb.OleDbCommand sqlcomm = new System.Data.OleDb.OleDbCommand();
                sqlcomm.Connection = conn;
                sqlcomm.Transaction = transaction;
                sqlcomm.CommandText = commandtext;
                sqlcomm.ExecuteNonQuery();
                transaction.Commit();

                sqlcomm.Dispose();


                DBO = true;
            }
            catch
            {
                try
                {
                    if (transaction != null) { transaction.Rollback(); }
                }
                catch { }

                DBO = false;

            }
            return DBO;
        }

        /// <summary>
        /// Same transaction pattern for a single-value query. The result is cast straight to int,
        /// so a null result or a boxed long or double makes the cast throw, which yields false and
        /// leaves commandresult unchanged.
        /// </summary>
        public bool ExecuteScalarRun(string commandtext, ref int commandresult)
        {
            bool DBO = false;
            OleDbTransaction transaction = null;

            try
            {
                transaction = conn.BeginTransaction();
                System.Data.OleDb.OleDbCommand sqlcomm = new System.Data.OleDb.OleDbCommand();
                sqlcomm.Connection = conn;
                sqlcomm.Transaction = transaction;

                sqlcomm.CommandText = commandtext;
                commandresult = (int)sqlcomm.ExecuteScalar();
                transaction.Commit();

                sqlcomm.Dispose();


                DBO = true;
            }
            catch
            {
                try
                {
                    if (transaction != null) { transaction.Rollback(); }
                }
                catch { }

                DBO = false;

            }
            return DBO;
        }

        /// <summary>
        /// Fills the caller's DataSet through an adapter over a transacted command; rows are added
        /// to the set passed in rather than to a new one. Returns false after a rollback attempt on
        /// any exception.
        /// </summary>
        public bool ExecuteDataTableFill(string commandtext, ref System.Data.DataSet commandresult)
        {

            bool DBO = false;
            OleDbTransaction transaction = null;
            try
            {


                transaction = conn.BeginTransaction();
                OleDbDataAdapter da;
                System.Data.OleDb.OleDbCommand sqlcomm = new System.Data.OleDb.OleDbCommand();
                sqlcomm.Connection = conn;

                sqlcomm.Transaction = transaction;



                sqlcomm.CommandText = commandtext;

                da = new OleDbDataAdapter(sqlcomm);
                da.Fill(commandresult);
                transaction.Commit();

                sqlcomm.Dispose();
                da.Dispose();

                DBO = true;
            }
            catch
            {

                try
                {
                    if (transaction != null) { transaction.Rollback(); }
                }
                catch { }
                DBO = false;


            }
            return DBO;

        }


        /// <summary>
        /// Returns the connection state's name, such as Open or Closed, or the text "false" if
        /// OpenDatabase never assigned a connection; after a failed open the object exists, so this
        /// reads Closed.
        /// </summary>
        public string DbManagarState()
        {
            string State = "false";

            if (conn != null)
            {
                State = conn.State.ToString();
            }

            return State;
        }

        /// <summary>
        /// Closes the connection and forgets the folder; conn must have been created by
        /// OpenDatabase first.
        /// </summary>
        public void DbManagarClose()
        {

            conn.Close();
            DBNAME = "";
        }

        /// <summary>
        /// Checks whether a table exists by looking for its CSV file in the folder: 1 if the file
        /// is there, 0 if not, -1 if the check throws. For example, folder D and table T1 give the
        /// path D\T1.CSV.
        /// </summary>
        public int CheckTable(string tb_table)
        {
            int DBO= -2;
          

            try
            {

            

                if (System.IO.File.Exists(DBNAME+"\\"+tb_table+".CSV"))
                {

                    DBO = 1;

                }
                else
                {
                    DBO = 0;
        }

                

            }
            catch
            {
                DBO = -1;
            }
            return DBO;
        }

        /// <summary>
        /// Creates a new CSV file in the folder by running CREATE TABLE through the text driver,
        /// with the caller naming the columns. With TYPEA the columns are tb_ucid INTEGER, TARIH
        /// CHAR(23) and tb_degerid FLOAT; otherwise an INTEGER tb_degerturuid column comes before
        /// the float. Returns 1 when the statement committed and 0 otherwise.
        /// </summary>
        public int CreateTable(string tb_table, string tb_ucid, string tb_degerid, string tb_degerturuid, bool TYPEA)
        {

            int DBO = -2;
            string querytouse = "";


            if (TYPEA)
            {
                querytouse= "create table ["+DBNAME+"\\"+tb_table + ".CSV] (" + tb_ucid + " INTEGER, TARIH CHAR(23), " + tb_degerid + " FLOAT)";
            }
            else
            {
               querytouse = "create table [" + DBNAME + "\\" + tb_table + ".CSV] (" + tb_ucid + " INTEGER, TARIH CHAR(23), " + tb_degerturuid + " INTEGER, " + tb_degerid + " FLOAT)";
            }

            // ExecuteNonQueryRun has already swallowed any exception, so the caller learns only
            // success or failure, not the cause.
            if (ExecuteNonQueryRun(querytouse))
            {

                DBO = 1;

            }
            else
            {
                DBO = 0;
            }

            return DBO;

        }
        /// <summary>
        /// Builds a name of the form
        /// UC&lt;UCVAL&gt;_VR&lt;DATAVAL&gt;_&lt;day&gt;&lt;month&gt;&lt;year&gt;. The date comes
        /// from dtcur unless TimeStampType is 1, 2 or 3, in which case it is parsed from
        /// tb_timestamp. Example: UCVAL 7, DATAVAL 2, day 5 and month 3 give UC7_VR2_0503 followed
        /// by the year.
        /// </summary>
        string RETURNTABLENAME(System.DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL, string DATAVAL)
        {
            string YIL, AY, GUN, CIKTI;

            string[] TMPTP, TMPTP2;
            string TSYIL, TSAY, TSGUN;

            YIL = dtcur.Year.ToString();
            // The 00 format pads month and day to two digits, so 3 becomes 03; the year is used as
            // is.
            AY = string.Format("{0:00}", dtcur.Month);
            GUN = string.Format("{0:00}", dtcur.Day);
            CIKTI = "UC" + UCVAL + "_VR" + DATAVAL + "_" + GUN + AY + YIL;




            switch (TimeStampType)
            {
                case 1:
                case 2:
                case 3:

                    // tb_timestamp is read as day.month.year, then a space and the time; only the
                    // text before the first space is used. Day and month go through
                    // Convert.ToInt32 and are padded again, so 5 and 05 both become 05. If the
                    // split gives fewer than three parts, indexing throws, and a non-numeric day
                    // or month makes the conversion throw.
                    TMPTP = strisl1.SplitByString(tb_timestamp, " ");
                    TMPTP2 = strisl1.SplitByString(TMPTP[0], ".");

                    TSYIL = TMPTP2[2];
                    TSAY = string.Format("{0:00}", Convert.ToInt32(TMPTP2[1]));
                    TSGUN = string.Format("{0:00}", Convert.ToInt32(TMPTP2[0]));


                    CIKTI = "UC" + UCVAL + "_VR" + DATAVAL + "_" + TSGUN + TSAY + TSYIL;

                    break;





            }




            return CIKTI;
        }
        /// <summary>
        /// Same as RETURNTABLENAME without the _VR part: UCVAL 7, day 5 and month 3 give UC7_0503
        /// followed by the year.
        /// </summary>
        string RETURNSingleTABLENAME(System.DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL)
        {
            string YIL, AY, GUN, CIKTI;

            string[] TMPTP, TMPTP2;
            string TSYIL, TSAY, TSGUN;

            YIL = dtcur.Year.ToString();
            AY = string.Format("{0:00}", dtcur.Month);
            GUN = string.Format("{0:00}", dtcur.Day);
            CIKTI = "UC" + UCVAL + "_" + GUN + AY + YIL;




            switch (TimeStampType)
            {
                case 1:
                case 2:
                case 3:

                    TMPTP = strisl1.SplitByString(tb_timestamp, " ");
                    TMPTP2 = strisl1.SplitByString(TMPTP[0], ".");

                    TSYIL = TMPTP2[2];
                    TSAY = string.Format("{0:00}", Convert.ToInt32(TMPTP2[1]));
                    TSGUN = string.Format("{0:00}", Convert.ToInt32(TMPTP2[0]));


                    CIKTI = "UC" + UCVAL + "_" + TSGUN + TSAY + TSYIL;

                    break;






            }




            return CIKTI;
        }

        /// <summary>
        /// Rewrites a day.month.year date text into the layout numbered by datetimeformat, using
        /// the codes FindDateTimeFormat returns. Code 2 gives year.month.day, 3 and 4 use dashes
        /// day-first and year-first, and 5 and 6 use slashes day-first and year-first. Code 1 and
        /// unknown codes return the text unchanged. Example: DD.MM.YYYY hh:mm with code 4 becomes
        /// YYYY-MM-DD hh:mm.
        /// </summary>
        string TarihCorrector(string tarih, int datetimeformat)
        {

            if (datetimeformat == 1) { return tarih; }

            string[] TARIH = strisl1.SplitByString(tarih, " ");
            string[] TARIH2 = strisl1.SplitByString(TARIH[0], ".");
            // Text with no space has no time part, so the rebuilt value ends in a trailing space
            // after the date.
            string SAAT = TARIH.Length > 1 ? TARIH[1] : "";

            switch (datetimeformat)
            {
                case 2:


                    return TARIH2[2] + "." + TARIH2[1] + "." + TARIH2[0] + " " + SAAT;

                case 3:

                    return TARIH2[0] + "-" + TARIH2[1] + "-" + TARIH2[2] + " " + SAAT;

                case 4:

                    return TARIH2[2] + "-" + TARIH2[1] + "-" + TARIH2[0] + " " + SAAT;

                case 5:

                    return TARIH2[0] + "/" + TARIH2[1] + "/" + TARIH2[2] + " " + SAAT;

                case 6:

                    return TARIH2[2] + "/" + TARIH2[1] + "/" + TARIH2[0] + " " + SAAT;

                default:

                    return tarih;
            }

        }

        /// <summary>
        /// Doubles each single quote so that a quote inside the value stays part of the SQL string
        /// literal; null passes through unchanged.
        /// </summary>
        static string SqlQuote(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Converts both bounds with TarihCorrector, then reads every row of tablename whose TARIH
        /// lies between them, inclusive, sorted by TARIH. In tables made by CreateTable, TARIH is
        /// CHAR(23), so the comparison is on text and the bounds must match the stored layout. A
        /// failed read throws instead of returning an empty set.
        /// </summary>
        public System.Data.DataSet RETURNSingleTable(string tarihbottom, string tarihtop, string tablename, int datetimeformat)
        {
            System.Data.DataSet Tmp = new DataSet();

            tarihbottom = TarihCorrector(tarihbottom, datetimeformat);
            tarihtop = TarihCorrector(tarihtop, datetimeformat);

            // Only the two bounds pass through SqlQuote; tablename is inserted as written.
            string Query = "Select * From " + tablename + " where TARIH BETWEEN '" + SqlQuote(tarihbottom) + "' AND '" + SqlQuote(tarihtop) + "' ORDER BY TARIH";

            if (!ExecuteDataTableFill(Query, ref Tmp))

            {

                throw new System.Exception("OLEDB Hatası - Tablodan Okuma Hatası.");


            }
            else
            {


                return Tmp;

            }
        }
     

    }

    /// <summary>
    /// Offers the same methods as OLEDBManager over a Firebird connection, where tables live inside
    /// the database and their existence is checked in its system tables.
    /// </summary>
    public class FIREBIRDManager
    {

        StrIsl strisl1;

        FirebirdSql.Data.FirebirdClient.FbConnection conn;


        public FIREBIRDManager()
        {
               
        }

        /// <summary>
        /// Builds a Firebird connection string from the parts and opens it. For any host other than
        /// localhost, compared case-insensitively, the host is put into the database value as
        /// host:path; for localhost it is given under the server key instead. Any failure,
        /// including a null tb_host, becomes one generic exception.
        /// </summary>
        public void OpenDatabase(string tb_host, string tb_port, string tb_dbname,string tb_user,string tb_password,string tb_dbtimeout)
        {

            strisl1 = new StrIsl();
            try
            {
                if (tb_host.ToLower() != "localhost")
                {
                    conn = new FirebirdSql.Data.FirebirdClient.FbConnection("database="+tb_host+":"+tb_dbname+";user="+tb_user+";password="+tb_password+";port="+tb_port+";connection timeout="+tb_dbtimeout+" ");
                }
                else
                {
                    conn = new FirebirdSql.Data.FirebirdClient.FbConnection("server=" + tb_host + ";database=" + tb_dbname + ";user=" + tb_user + ";password=" + tb_password + ";port=" + tb_port + ";connection timeout=" + tb_dbtimeout + " ");

                }
                conn.Open();





            }
            catch
            {
                throw new System.Exception("FIREBIRD Veri Tabanı Hatası");
            }
        }

        /// <summary>
        /// Runs one statement in its own transaction and commits. A failure triggers a best-effort
        /// rollback and returns false, and the finally block disposes the command on both paths.
        /// </summary>
        public bool ExecuteNonQueryRun(string commandtext)
        {
            bool DBO = false;
            FirebirdSql.Data.FirebirdClient.FbTransaction transaction = null;
            FirebirdSql.Data.FirebirdClient.FbCommand sqlcomm = null;
            try
            {

                transaction = conn.BeginTransaction();
                sqlcomm = new FirebirdSql.Data.FirebirdClient.FbCommand();
                sqlcomm.Connection = conn;
                sqlcomm.Transaction = transaction;

                sqlcomm.CommandText = commandtext;
                sqlcomm.ExecuteNonQuery();
                transaction.Commit();



                DBO = true;
            }
            catch
            {
                try
                {
                    if (transaction != null) { transaction.Rollback(); }
                }
                catch { }

                DBO = false;

            }
            finally
            {
                if (sqlcomm != null) { sqlcomm.Dispose(); }
            }
            return DBO;
        }

        /// <summary>
        /// Runs a single-value query in a transaction and stores the value through Convert.ToInt32,
        /// so any numeric type is accepted and a null result becomes 0. A value that cannot be
        /// converted throws inside the try and gives false.
        /// </summary>
        public bool ExecuteScalarRun(string commandtext, ref int commandresult)
        {
            bool DBO = false;
            FirebirdSql.Data.FirebirdClient.FbTransaction transaction = null;

            try
            {
                transaction = conn.BeginTransaction();
                FirebirdSql.Data.FirebirdClient.FbCommand sqlcomm = new FirebirdSql.Data.FirebirdClient.FbCommand();
                sqlcomm.Connection = conn;
                sqlcomm.Transaction = transaction;

                sqlcomm.CommandText = commandtext;
                commandresult = Convert.ToInt32(sqlcomm.ExecuteScalar());
                transaction.Commit();

                sqlcomm.Dispose();


                DBO = true;
            }
            catch
            {
                try
                {
                    if (transaction != null) { transaction.Rollback(); }
                }
                catch { }

                DBO = false;

            }
            return DBO;
        }

        /// <summary>
        /// Fills the caller's DataSet from the query inside a transaction, which is committed even
        /// though it only reads; any exception rolls back and returns false.
        /// </summary>
        public bool ExecuteDataTableFill(string commandtext, ref System.Data.DataSet commandresult)
        {

             bool DBO = false;
            FirebirdSql.Data.FirebirdClient.FbTransaction transaction = null;
            try
            {


                transaction = conn.BeginTransaction();
                FirebirdSql.Data.FirebirdClient.FbDataAdapter da;
                FirebirdSql.Data.FirebirdClient.FbCommand sqlcomm = new FirebirdSql.Data.FirebirdClient.FbCommand();
                sqlcomm.Connection = conn;

                sqlcomm.Transaction = transaction;



                sqlcomm.CommandText = commandtext;

                da = new FirebirdSql.Data.FirebirdClient.FbDataAdapter(sqlcomm);
                da.Fill(commandresult);
                transaction.Commit();

                sqlcomm.Dispose();
                da.Dispose();

                DBO = true;
            }
            catch
            {

                try
                {
                    if (transaction != null) { transaction.Rollback(); }
                }
                catch { }
                DBO = false;


            }
            return DBO;

        }

       
        /// <summary>
        /// Finds which date text layout the server accepts for a TIMESTAMP. It creates a scratch
        /// table TEST_DATETIME, or reuses one that already exists, then tries the same instant in
        /// six layouts until an INSERT succeeds. Returns 1 for day.month.year, 2 for
        /// year.month.day, 3 and 4 for dashes day-first and year-first, 5 and 6 for slashes
        /// day-first and year-first, 0 if none is accepted, -8 if the create fails and -7 if the
        /// existence check fails.
        /// </summary>
        public int FindDateTimeFormat()
        {
        
                strisl1 = new StrIsl();
                int DBO = -9;
                bool IS = false;
                int tablestate = this.CheckTable("TEST_DATETIME");


               if (tablestate == 1)
                {
                    IS = true;
                }

                
                // Reached only when CheckTable found no table; a failed create returns -8 at once,
                // with no drop.
                if (tablestate == 0)
                {
                    if (this.ExecuteNonQueryRun("CREATE TABLE TEST_DATETIME (TIMEVAL TIMESTAMP)"))
                    { IS = true; }
                    else
                    {
                        DBO = -8;
                        return DBO;
                    }
                }

                // Each attempt commits its own row on success, and the chain stops at the first
                // success, so at most one probe row is written.
                if (IS)
                {
                    if (this.ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23.01.2010 11:00:00.100')"))
                    {
                        DBO = 1;
                    }
                    else
                    {
                        DBO = 0;
                        if (this.ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010.01.23 11:00:00.100')"))
                        {
                            DBO = 2;
                        }
                        else
                        {
                            DBO = 0;
                            if (this.ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23-01-2010 11:00:00.100')"))
                            {
                                DBO = 3;
                            }
                            else
                            {
                                DBO = 0;
                                if (this.ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010-01-23 11:00:00.100')"))
                                {
                                    DBO = 4;
                                }
                                else
                                {
                                    DBO = 0;
                                    if (this.ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23/01/2010 11:00:00.100')"))
                                    {
                                        DBO = 5;
                                    }
                                    else
                                    {
                                        DBO = 0;
                                        if (this.ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010/01/23 11:00:00.100')"))
                                        {
                                            DBO = 6;
                                        }
                                        else
                                        {
                                            DBO = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }





                }
                else
                {
                    DBO = -7;
                }

                // Drops the table whenever it was usable, including one that existed before the
                // call; the result of the drop is ignored.
                if (IS)
                {
                    this.ExecuteNonQueryRun("DROP TABLE TEST_DATETIME");
                }
                return DBO;
        }




        /// <summary>
        /// Returns the connection state's name, or "false" when no connection object was ever
        /// assigned.
        /// </summary>
        public string DbManagarState()
        {
            string State = "false";

            if (conn != null)
            {
                State = conn.State.ToString();
            }

            return State;
        }

        /// <summary>
        /// Closes the connection; unlike the OLE DB version there is no folder to forget, and conn
        /// must already exist.
        /// </summary>
        public void DbManagarClose()
        {

            conn.Close();

        }

        /// <summary>
        /// Counts rows in the Firebird system table RDB$RELATIONS whose name equals tb_table: 1 if
        /// any, 0 if none, -1 if the query fails. The match is exact, and Firebird stores unquoted
        /// names in upper case, so tables created unquoted must be passed in capitals, as
        /// FindDateTimeFormat does.
        /// </summary>
        public int CheckTable(string tb_table)
        {
            int DBO = -2;
            int cres = -1;

            string checkingquery = "SELECT Count(*) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = '"+SqlQuote(tb_table)+"'";

            if (this.ExecuteScalarRun(checkingquery, ref cres))
            {

                if (cres == 0)
                {
                    DBO = 0;
                }
                else
                {
                    DBO = 1;
                }

            }
            else
            {
                DBO = -1;
            }

            return DBO;
        }

        /// <summary>
        /// Firebird copy of the name builder: UC&lt;UCVAL&gt;_VR&lt;DATAVAL&gt;_ followed by a
        /// two-digit day, a two-digit month and the year, taken from tb_timestamp when
        /// TimeStampType is 1 to 3 and from dtcur otherwise.
        /// </summary>
        string RETURNTABLENAME(System.DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL, string DATAVAL)
        {
            string YIL, AY, GUN, CIKTI;

            string[] TMPTP, TMPTP2;
            string TSYIL, TSAY, TSGUN;

            YIL = dtcur.Year.ToString();
            AY = string.Format("{0:00}", dtcur.Month);
            GUN = string.Format("{0:00}", dtcur.Day);
            CIKTI = "UC" + UCVAL + "_VR" + DATAVAL + "_" + GUN + AY + YIL;




            switch (TimeStampType)
            {
                case 1:
                case 2:
                case 3:

                    // Only the text before the first space is parsed, as day.month.year; this
                    // needs strisl1 from OpenDatabase.
                    TMPTP = strisl1.SplitByString(tb_timestamp, " ");
                    TMPTP2 = strisl1.SplitByString(TMPTP[0], ".");

                    TSYIL = TMPTP2[2];
                    TSAY = string.Format("{0:00}", Convert.ToInt32(TMPTP2[1]));
                    TSGUN = string.Format("{0:00}", Convert.ToInt32(TMPTP2[0]));


                    CIKTI = "UC" + UCVAL + "_VR" + DATAVAL + "_" + TSGUN + TSAY + TSYIL;

                    break;





            }




            return CIKTI;
        }
        /// <summary>
        /// Same without the _VR part: UCVAL 12, day 9 and month 11 give UC12_0911 followed by the
        /// year.
        /// </summary>
        string RETURNSingleTABLENAME(System.DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL)
        {
            string YIL, AY, GUN, CIKTI;

            string[] TMPTP, TMPTP2;
            string TSYIL, TSAY, TSGUN;

            YIL = dtcur.Year.ToString();
            AY = string.Format("{0:00}", dtcur.Month);
            GUN = string.Format("{0:00}", dtcur.Day);
            CIKTI = "UC" + UCVAL + "_" + GUN + AY + YIL;




            switch (TimeStampType)
            {
                case 1:
                case 2:
                case 3:

                    TMPTP = strisl1.SplitByString(tb_timestamp, " ");
                    TMPTP2 = strisl1.SplitByString(TMPTP[0], ".");

                    TSYIL = TMPTP2[2];
                    TSAY = string.Format("{0:00}", Convert.ToInt32(TMPTP2[1]));
                    TSGUN = string.Format("{0:00}", Convert.ToInt32(TMPTP2[0]));


                    CIKTI = "UC" + UCVAL + "_" + TSGUN + TSAY + TSYIL;

                    break;






            }




            return CIKTI;
        }

        /// <summary>
        /// Reorders the dotted day-first date into the layout code from FindDateTimeFormat and
        /// keeps any time after the first space; code 1 and unknown codes pass through. Example:
        /// DD.MM.YYYY hh:mm with code 5 gives DD/MM/YYYY hh:mm.
        /// </summary>
        string TarihCorrector(string tarih, int datetimeformat)
        {

            if (datetimeformat == 1) { return tarih; }

            string[] TARIH = strisl1.SplitByString(tarih, " ");
            string[] TARIH2 = strisl1.SplitByString(TARIH[0], ".");
            string SAAT = TARIH.Length > 1 ? TARIH[1] : "";

            switch (datetimeformat)
            {
                case 2:


                    return TARIH2[2] + "." + TARIH2[1] + "." + TARIH2[0] + " " + SAAT;

                case 3:

                    return TARIH2[0] + "-" + TARIH2[1] + "-" + TARIH2[2] + " " + SAAT;

                case 4:

                    return TARIH2[2] + "-" + TARIH2[1] + "-" + TARIH2[0] + " " + SAAT;

                case 5:

                    return TARIH2[0] + "/" + TARIH2[1] + "/" + TARIH2[2] + " " + SAAT;

                case 6:

                    return TARIH2[2] + "/" + TARIH2[1] + "/" + TARIH2[0] + " " + SAAT;

                default:

                    return tarih;
            }

        }

        /// <summary>
        /// Doubles single quotes; used for CheckTable's name and for the range bounds.
        /// </summary>
        static string SqlQuote(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Converts both bounds to the layout the server accepted, then selects rows whose TARIH
        /// lies between them, inclusive, ordered by TARIH. The table name is inserted as written,
        /// and a failed read raises a generic exception instead of returning an empty set.
        /// </summary>
        public System.Data.DataSet RETURNSingleTable(string tarihbottom, string tarihtop, string tablename, int datetimeformat)
        {
            System.Data.DataSet Tmp = new DataSet();

            tarihbottom = TarihCorrector(tarihbottom, datetimeformat);
            tarihtop = TarihCorrector(tarihtop, datetimeformat);

            string Query = "Select * From " + tablename + " where TARIH BETWEEN '" + SqlQuote(tarihbottom) + "' AND '" + SqlQuote(tarihtop) + "' ORDER BY TARIH";

            if (!ExecuteDataTableFill(Query, ref Tmp))

            {

                throw new System.Exception("FIREBIRD Hatası - Tablodan Okuma Hatası.");


            }
            else
            {


                return Tmp;

            }
        }


    }




}
