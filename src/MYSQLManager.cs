/*
 * Wraps one MySQL connection to the schema named at construction. Statements run through helpers
 * that each begin and commit their own transaction and turn any error into a false result rather
 * than an exception. OpenDatabase must run first so that conn exists. CheckTable and
 * FindDateTimeFormat are built on those helpers, and FindDateTimeFormat finds which date literal
 * layout the server accepts by inserting into a scratch table. That probe also creates the shared
 * strisl1 splitter, so it has to run before RETURNSingleTable, whose bounds TarihCorrector
 * rewrites from dd.MM.yyyy into the detected layout before a parameterised range query fills a
 * DataSet.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace DalviVik
{
    public class MYSQLManager
    {
        /// <summary>
        /// Set by OpenDatabase and shared by every helper. While it is null the helpers return
        /// false, DbManagarState returns "false" and DbManagarClose throws NullReferenceException.
        /// </summary>
        private MySqlConnection conn;
        /// <summary>
        /// Created only in FindDateTimeFormat. TarihCorrector and both table name builders call
        /// SplitByString on it, so that method has to run before any of them.
        /// </summary>
        private StrIsl strisl1;
        /// <summary>
        /// Serves both as the Database of the connection string and as the table_schema that
        /// CheckTable filters on, so both always refer to the same schema.
        /// </summary>
        private string tb_dbname;

        public MYSQLManager(string tb_dbname_in)
        {
            // Only the name is stored; no connection is made until OpenDatabase.
            tb_dbname = tb_dbname_in;
        }


        ////// <summary>
        /// BAGLANTI ACAR
        /// </summary>
        /// <param name="tb_host"></param>
        /// <param name="tb_port"></param>
        /// <param name="tb_user"></param>
        /// <param name="tb_password"></param>
        /// <param name="tb_dbtimeout"></param>
        public void OpenDatabase(string tb_host, string tb_port, string tb_user, string tb_password, string tb_dbtimeout)
        {
            // The connection string is assembled by concatenating the given parts with the schema
            // name from the constructor. Connection Timeout is read in seconds, so "30" waits up
            // to 30 seconds for the server.
            conn = new MySqlConnection("Server=" + tb_host + ";Port= " + tb_port + ";Database=" + tb_dbname + ";Uid=" + tb_user + ";Pwd=" + tb_password + ";Connection Timeout=" + tb_dbtimeout + " ");

            // The connection is opened at once and stays open for all later calls. An exception
            // from Open is not caught here and reaches the caller, leaving conn assigned but not
            // open.
            conn.Open();
        }



        ////// <summary>
        /// EMIR ICIN
        /// </summary>
        /// <param name="commandtext"></param>
        /// <returns></returns>
        public bool ExecuteNonQueryRun(string commandtext)
        {
            // Runs one statement in its own transaction and commits it, returning true. Any
            // exception, including one from a null conn, is swallowed: the transaction is rolled
            // back if it was begun, and false comes back. Callers therefore see only success or
            // failure, never the error itself.
            bool returnval = false;
            MySqlTransaction myTrans = null;
            try
            {
                // If BeginTransaction throws, myTrans stays null and the rollback below is
                // skipped.
                myTrans = conn.BeginTransaction();
                MySqlCommand myCommand = new MySqlCommand();
                myCommand.Connection = conn;
                myCommand.Transaction = myTrans;
                myCommand.CommandText = commandtext;
                myCommand.ExecuteNonQuery();
                myTrans.Commit();
                myCommand.Dispose();
                returnval = true;
            }
            catch
            {
                // Errors from the rollback are ignored as well, so even a broken connection ends
                // in a plain false.
                try
                {
                    if (myTrans != null)
                    {
                        myTrans.Rollback();
                    }
                }
                catch
                {
                }
                returnval = false;
            }
            return returnval;
        }


        /// <summary>
        /// TEK BIR VALUE DONDUREN MENU ICIN
        /// </summary>
        /// <param name="commandtext"></param>
        /// <param name="commandresult"></param>
        /// <returns></returns>
        public bool ExecuteScalarRun(string commandtext, ref int commandresult)
        {
            // Overload without parameters; CheckTable uses the private overload with parameters.
            return ExecuteScalarRun(commandtext, ref commandresult, null);
        }

        /// <summary>
        /// Follows the same transaction and rollback pattern as ExecuteNonQueryRun, and adds the
        /// given parameters to the command in array order. A null array means the command runs
        /// without any.
        /// </summary>
        private bool ExecuteScalarRun(string commandtext, ref int commandresult, MySqlParameter[] parameters)
        {
            bool returnval = false;
            MySqlTransaction myTrans = null;
            try
            {
                myTrans = conn.BeginTransaction();
                MySqlCommand myCommand = new MySqlCommand();
                myCommand.Connection = conn;
                myCommand.Transaction = myTrans;
                myCommand.CommandText = commandtext;
                if (parameters != null)
                {
                    foreach (MySqlParameter parameter in parameters)
                    {
                        myCommand.Parameters.Add(parameter);
                    }
                }
                // Convert.ToInt32 turns the first column of the first row into an int. A null
                // result from an empty set becomes 0, and a COUNT(*) long of 3 becomes 3. DBNull
                // or a value outside the int range throws and is reported as false. On any failure
                // commandresult keeps the caller's value.
                commandresult = Convert.ToInt32(myCommand.ExecuteScalar());
                myTrans.Commit();
                myCommand.Dispose();
                returnval = true;
            }
            catch
            {
                try
                {
                    if (myTrans != null)
                    {
                        myTrans.Rollback();
                    }
                }
                catch
                {
                }
                returnval = false;
            }
            return returnval;
        }


        /// <summary>
        /// DATAGRIDI DOLDURMAK ICIN
        /// </summary>
        /// <param name="commandtext"></param>
        /// <param name="commandresult"></param>
        /// <returns></returns>
        public bool ExecuteDataTableFill(string commandtext, ref DataSet commandresult)
        {
            // Overload without parameters; RETURNSingleTable uses the private overload.
            return ExecuteDataTableFill(commandtext, ref commandresult, null);
        }

        /// <summary>
        /// Fills the caller's DataSet in place through a MySqlDataAdapter inside a transaction. The
        /// ref parameter is never reassigned, so the caller's own object receives the rows. Any
        /// error leads to a rollback attempt and a false result.
        /// </summary>
        private bool ExecuteDataTableFill(string commandtext, ref DataSet commandresult, MySqlParameter[] parameters)
        {
            bool returnval = false;
            MySqlTransaction myTrans = null;
            try
            {
                myTrans = conn.BeginTransaction();
                MySqlCommand myCommand = new MySqlCommand();
                myCommand.Connection = conn;
                myCommand.Transaction = myTrans;
                myCommand.CommandText = commandtext;
                if (parameters != null)
                {
                    foreach (MySqlParameter parameter in parameters)
                    {
                        myCommand.Parameters.Add(parameter);
                    }
                }

                MySqlDataAdapter da = new MySqlDataAdapter(myCommand);
                // Fill adds rows to the DataSet without clearing it first, so a reused DataSet
                // keeps what it already held.
                da.Fill(commandresult);
                myTrans.Commit();
                myCommand.Dispose();
                da.Dispose();
                returnval = true;
            }
            catch
            {
                try
                {
                    if (myTrans != null)
                    {
                        myTrans.Rollback();
                    }
                }
                catch
                {
                }
                returnval = false;
            }
            return returnval;
        }




        ////// <summary>
        /// DbManager Durumu Okuyan Fonksiyon
        /// </summary>
        /// <returns></returns>
        public string DbManagarState()
        {
            // Returns "false" when OpenDatabase has never created a connection, and otherwise the
            // ConnectionState name such as "Open" or "Closed".
            string db_state = "false";
            if (conn != null)
            {
                db_state = conn.State.ToString();
            }
            return db_state;
        }


        ////// <summary>
        /// DateTime Formatini Hesaplar
        /// </summary>
        /// <returns></returns>
        public int FindDateTimeFormat()
        {
            // Codes 1 to 6 name the first of the six literals below that the server stored. 0
            // means none was accepted, -8 means the probe table could not be created, and -7 means
            // CheckTable failed. All six literals give the same moment, 23 January 2010
            // 11:00:00.100, in different layouts.
            strisl1 = new StrIsl();
            int ret = -9;
            bool control = false;
            // CheckTable gives 1 when the table exists, 0 when it does not, and -1 when the lookup
            // failed. Only 1 and 0 lead to probing.
            int tablestate = CheckTable("TEST_DATETIME");


            if (tablestate == 1)
            {
                control = true;
            }
            else if (tablestate == 0)
            {
                // The probe table is created only when it is missing. An existing TEST_DATETIME is
                // reused as it stands and is still dropped at the end.
                if (ExecuteNonQueryRun("CREATE TABLE TEST_DATETIME (TIMEVAL DATETIME NULL)"))
                {
                    control = true;
                }
                else
                {
                    ret = -8;
                    // Jumps straight to the cleanup. Since control is still false there, no DROP
                    // is attempted.
                    goto myexit;
                }
            }

            // Each INSERT is its own committed transaction, and the chain stops at the first one
            // accepted. Layout 1 is day.month.year and 2 is year.month.day; 3 and 4 use '-' and 5
            // and 6 use '/' in the same two orders. A rejected insert only returns false and moves
            // on to the next layout.
            if (control)
            {

                //01
                if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23.01.2010 11:00:00.100')"))
                {
                    ret = 1;
                }
                else
                {
                    //eklenmemis

                    ret = 0;

                    //02
                    if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010.01.23 11:00:00.100')"))
                    {
                        ret = 2;
                    }
                    else
                    {
                        //eklenmemis
                        ret = 0;

                        //03
                        if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23-01-2010 11:00:00.100')"))
                        {
                            ret = 3;
                        }
                        else
                        {
                            //eklenmemis
                            ret = 0;

                            //04
                            if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010-01-23 11:00:00.100')"))
                            {
                                ret = 4;
                            }
                            else
                            {
                                //eklenmemis
                                ret = 0;

                                //05
                                if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('23/01/2010 11:00:00.100')"))
                                {
                                    ret = 5;
                                }
                                else
                                {
                                    //eklenmemis
                                    ret = 0;

                                    //06
                                    if (ExecuteNonQueryRun("INSERT INTO TEST_DATETIME (TIMEVAL) VALUES ('2010/01/23 11:00:00.100')"))
                                    {
                                        ret = 6;
                                    }
                                    else
                                    {
                                        //eklenmemis
                                        ret = 0;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            else
            {
                //hat
                ret = -7;
            }

        // Cleanup is reached on every path. When control is true the table is dropped, whether it
        // was created here or existed before, and the DROP result is ignored.
        myexit:
            if (control)
            {
                ExecuteNonQueryRun("DROP TABLE TEST_DATETIME");
            }

            return ret;
        }

        ////// <summary>
        /// DbManagari Kapat
        /// </summary>
        public void DbManagarClose()
        {
            // Requires OpenDatabase to have run first; with conn still null this throws.
            conn.Close();
        }


        ////// <summary>
        /// TABLO VAR MI YOK MU SORGULA
        /// </summary>
        /// <param name="tb_table"></param>
        /// <returns></returns>
        public int CheckTable(string tb_table)
        {
            // Counts the information_schema.tables rows that match this schema and table name,
            // with both values passed as parameters. Any count above 0 maps to 1, so finding
            // TEST_DATETIME once gives 1. The value -2 is only a starting value; each branch below
            // replaces it.
            int retval = -2;
            int comresult = -1;
            string command = "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema =@schema AND table_name=@table";
            // A null table name is sent as DBNull. That equals no row, so the count is 0 and the
            // result is 0.
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                new MySqlParameter("@schema", (object)tb_dbname ?? DBNull.Value),
                new MySqlParameter("@table", (object)tb_table ?? DBNull.Value)
            };

            if (ExecuteScalarRun(command, ref comresult, parameters))
            {
                if (comresult == 0)
                {
                    retval = 0;
                }
                else
                {
                    retval = 1;
                }

            }
            else
            {
                // -1 means the query itself failed, for example when there is no open connection.
                retval = -1;
            }

            return retval;
        }



        /// <summary>
        /// Same naming rules as the SQL Server version: UC&lt;unit&gt;_VR&lt;data&gt;_DDMMYYYY
        /// taken from the timestamp's date in the type's layout.
        /// </summary>
        private string RETURNTABLENAME(DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL, string DATAVAL)
        {
            //				1				2						3                
            //21.02.2010 11:00:10 AM			2010-01-24 11:00:00.100.0			23-01-2010 11:00:00.100.0
            string yil, ay, gun, tbl;
            string[] elma, armut;
            string yl, mm, ddss;
            // Builds the default name from dtcur, used for any type other than 1 to 3. With dtcur
            // on 23 January 2010, UCVAL "3" and DATAVAL "7" this gives UC3_VR7_23012010, with day
            // and month padded to two digits.
            yil = dtcur.Year.ToString();
            ay = string.Format("{0:00}", dtcur.Month);
            gun = string.Format("{0:00}", dtcur.Day);
            tbl = "UC" + UCVAL + "_VR" + DATAVAL + "_" + gun + ay + yil;
            switch (TimeStampType)
            {
                case 1:      //21.02.2010 11:00:10 AM
                case 2:      //2010-01-24 11:00:00.100.0
                case 3:      //23-01-2010 11:00:00.100.0
                    // The first piece of the timestamp split on spaces is split again into three
                    // date parts. Type 2 is year first, so the array is reversed to put the day at
                    // index 0: "2010-01-24" gives [2010,01,24], reversed to [24,01,2010], and the
                    // suffix 24012010.
                    elma = strisl1.SplitByString(tb_timestamp, " ");
                    armut = strisl1.SplitByString(elma[0], TimeStampType == 1 ? "." : "-");
                    if (TimeStampType == 2) { Array.Reverse(armut); }
                    // The year is copied as written, while month and day go through
                    // Convert.ToInt32 and are padded, so "1" becomes "01". A non-numeric part or a
                    // missing part throws.
                    yl = armut[2];
                    mm = string.Format("{0:00}", Convert.ToInt32(armut[1]));
                    ddss = string.Format("{0:00}", Convert.ToInt32(armut[0]));
                    tbl = "UC" + UCVAL + "_VR" + DATAVAL + "_" + ddss + mm + yl;
                    break;
            }
            return tbl;
        }

        /// <summary>
        /// Uses the same date rules as RETURNTABLENAME but leaves out the _VR part. UCVAL "3" with
        /// 24 January 2010 gives UC3_24012010.
        /// </summary>
        private string RETURNSingleTABLENAME(DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL)
        {
            //				1				2						3                
            //21.02.2010 11:00:10 AM			2010-01-24 11:00:00.100.0			23-01-2010 11:00:00.100.0
            string yil, ay, gun, tbl;
            string[] elma, armut;
            string yl, mm, ddss;
            yil = dtcur.Year.ToString();
            ay = string.Format("{0:00}", dtcur.Month);
            gun = string.Format("{0:00}", dtcur.Day);
            tbl = "UC" + UCVAL + "_" + gun + ay + yil;

            switch (TimeStampType)
            {
                case 1:      //21.02.2010 11:00:10 AM
                case 2:      //2010-01-24 11:00:00.100.0
                case 3:      //23-01-2010 11:00:00.100.0
                    elma = strisl1.SplitByString(tb_timestamp, " ");
                    armut = strisl1.SplitByString(elma[0], TimeStampType == 1 ? "." : "-");
                    if (TimeStampType == 2) { Array.Reverse(armut); }
                    yl = armut[2];
                    mm = string.Format("{0:00}", Convert.ToInt32(armut[1]));
                    ddss = string.Format("{0:00}", Convert.ToInt32(armut[0]));
                    tbl = "UC" + UCVAL + "_" + ddss + mm + yl;
                    break;
            }
            return tbl;
        }


        /// <summary>
        /// Rewrites a dd.MM.yyyy date followed by a time into the layout code returned by
        /// FindDateTimeFormat. Format 1 and any unknown code return the input unchanged. With
        /// format 4, "23.01.2010 11:00:00" becomes "2010-01-23 11:00:00"; with format 5 it becomes
        /// "23/01/2010 11:00:00".
        /// </summary>
        private string TarihCorrector(string tarih, int datetimeformat)
        {

            if (datetimeformat == 1)
            {
                return tarih;
            }


            // Only elma[0] and elma[1] go into the result. Input with no space, or a date with
            // fewer than three dotted parts, fails on the indexing with IndexOutOfRangeException.
            string[] elma, armut;
            elma = strisl1.SplitByString(tarih, " ");
            armut = strisl1.SplitByString(elma[0], ".");
            switch (datetimeformat)
            {
                case 2:
                    return armut[2] + "." + armut[1] + "." + armut[0] + " " + elma[1];
                case 3:
                    return armut[0] + "-" + armut[1] + "-" + armut[2] + " " + elma[1];
                case 4:
                    return armut[2] + "-" + armut[1] + "-" + armut[0] + " " + elma[1];
                case 5:
                    return armut[0] + "/" + armut[1] + "/" + armut[2] + " " + elma[1];
                case 6:
                    return armut[2] + "/" + armut[1] + "/" + armut[0] + " " + elma[1];
            }

            //hatali geldi
            return tarih;

        }




        /// <summary>
        /// Returns all columns of the rows whose TARIH lies between the two bounds, inclusive as
        /// BETWEEN is, ordered by TARIH. Unlike the helpers, it throws when the read fails instead
        /// of returning false.
        /// </summary>
        public DataSet RETURNSingleTable(string tarihbottom, string tarihtop, string tablename, int datetimeformat)
        {
            DataSet retval = new DataSet();
            // Both bounds are converted to the detected layout and then sent as string parameters,
            // so the server converts them when comparing with TARIH.
            tarihbottom = TarihCorrector(tarihbottom, datetimeformat);
            tarihtop = TarihCorrector(tarihtop, datetimeformat);

            // A table name cannot be a parameter, so it is wrapped in backticks with each backtick
            // doubled. "UC3_23012010" becomes `UC3_23012010`, and a null name gives the empty
            // identifier.
            string tumlist = "Select * From `" + (tablename ?? "").Replace("`", "``") + "` where TARIH BETWEEN @tarihbottom AND @tarihtop ORDER BY TARIH";
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                new MySqlParameter("@tarihbottom", (object)tarihbottom ?? DBNull.Value),
                new MySqlParameter("@tarihtop", (object)tarihtop ?? DBNull.Value)
            };

            if (!ExecuteDataTableFill(tumlist, ref retval, parameters))
            {
                // ExecuteDataTableFill has already swallowed the cause, so this message is all the
                // caller receives.
                throw new Exception("MYSQL Hatası - Tablodan Okuma Hatası.");
            }
            return retval;
        }
    }
}
