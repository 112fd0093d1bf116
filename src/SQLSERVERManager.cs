/*
 * Wraps one SQL Server connection, with the database named when OpenDatabase is called. Every
 * statement goes through helpers that begin and commit their own transaction and report any error
 * as false rather than throwing. CheckTable and FindDateTimeFormat are built on those helpers; the
 * probe finds which date literal layout the server accepts and creates the strisl1 splitter. That
 * splitter is later needed by TarihCorrector, which RETURNSingleTable uses to convert its
 * dd.MM.yyyy bounds before a parameterised range query fills a DataSet. Table lookups here match a
 * name in any schema of the connected database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace DalviVik
{
    public class SQLSERVERManager
    {
        /// <summary>
        /// Set by OpenDatabase and used by every helper. Until then the helpers return false and
        /// DbManagarClose throws NullReferenceException.
        /// </summary>
        private SqlConnection conn;
        /// <summary>
        /// Created only by FindDateTimeFormat. TarihCorrector and both table name builders call it,
        /// so that method has to run before them.
        /// </summary>
        private StrIsl strisl1;
        /// <summary>
        /// Holds no settings; the database is named later in OpenDatabase.
        /// </summary>
        public SQLSERVERManager()
        {

        }

        public void OpenDatabase(string tb_host, string tb_dbname, string tb_user, string tb_password, string tb_dbtimeout)
        {
            // Built by concatenation using SQL Server key names; Connection Timeout is in seconds.
            conn = new SqlConnection("server=" + tb_host + ";database=" + tb_dbname + ";uid=" + tb_user + ";password=" + tb_password + ";Connection Timeout=" + tb_dbtimeout + " ");
            // Exceptions from Open are not caught and reach the caller.
            conn.Open();
        }


        public string DbManagarState()
        {
            // Returns "false" before any OpenDatabase call, and otherwise the ConnectionState name
            // such as "Open".
            string db_state = "false";
            if (conn != null)
            {
                db_state = conn.State.ToString();
            }
            return db_state;
        }

        public bool ExecuteNonQueryRun(string commandtext)
        {
            // Each call runs in its own committed transaction. Any exception leads to a rollback
            // attempt, whose own errors are ignored, and to a false result instead of a throw.
            bool returnval = false;
            SqlTransaction myTrans = null;
            try
            {
                myTrans = conn.BeginTransaction();
                SqlCommand myCommand = new SqlCommand();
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

        public bool ExecuteScalarRun(string commandtext, ref int commandresult)
        {
            // Overload without parameters; CheckTable uses the private overload.
            return ExecuteScalarRun(commandtext, ref commandresult, null);
        }

        private bool ExecuteScalarRun(string commandtext, ref int commandresult, SqlParameter[] parameters)
        {
            bool returnval = false;
            SqlTransaction myTrans = null;
            try
            {
                myTrans = conn.BeginTransaction();
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = conn;
                myCommand.Transaction = myTrans;
                myCommand.CommandText = commandtext;
                if (parameters != null)
                {
                    // All parameters are added in one call; a null array means the command runs
                    // without any.
                    myCommand.Parameters.AddRange(parameters);
                }
                // The cast unboxes the result directly, so only an int succeeds. A bigint or
                // decimal result throws InvalidCastException and an empty result throws
                // NullReferenceException; both come back as false with commandresult unchanged.
                // CheckTable's SELECT 1 or SELECT 0 yields an int, so it passes.
                commandresult = (int)myCommand.ExecuteScalar();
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

        public bool ExecuteDataTableFill(string commandtext, ref DataSet commandresult)
        {
            return ExecuteDataTableFill(commandtext, ref commandresult, null);
        }

        /// <summary>
        /// Fills the caller's DataSet in place inside a transaction, and returns false after a
        /// rollback attempt on any error. The ref parameter is never reassigned.
        /// </summary>
        private bool ExecuteDataTableFill(string commandtext, ref DataSet commandresult, SqlParameter[] parameters)
        {
            bool returnval = false;
            SqlTransaction myTrans = null;
            try
            {
                myTrans = conn.BeginTransaction();
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = conn;
                myCommand.Transaction = myTrans;
                myCommand.CommandText = commandtext;
                if (parameters != null)
                {
                    myCommand.Parameters.AddRange(parameters);
                }
                SqlDataAdapter da = new SqlDataAdapter(myCommand);

                // Fill adds rows to the DataSet without clearing it first.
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


        public int FindDateTimeFormat()
        {
            // Codes 1 to 6 name the first literal of 23 January 2010 11:00:00.100 that the server
            // stored. 0 means none was accepted, -8 that the table could not be created, and -7
            // that CheckTable failed. This line also creates the splitter that the date helpers
            // need.
            strisl1 = new StrIsl();
            int ret = -9;
            bool control = false;
            int tablestate = CheckTable("TEST_DATETIME");


            if (tablestate == 1)
            {
                control = true;
            }
            else if (tablestate == 0)
            {
                // Created only when CheckTable found no base table of that name. An existing one
                // is reused and still dropped afterwards.
                if (ExecuteNonQueryRun("CREATE TABLE TEST_DATETIME (TIMEVAL datetime)"))
                {
                    control = true;
                }
                else
                {
                    ret = -8;
                    goto myexit;
                }
            }

            // SQL Server reads such string literals according to the session's language and
            // DATEFORMAT settings, so the accepted layout can differ between logins. Each INSERT
            // commits on its own, and the chain stops at the first success.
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

        // Drops the table whenever control is true, including one that existed before; the DROP
        // result is not checked.
        myexit:
            if (control)
            {
                ExecuteNonQueryRun("DROP TABLE TEST_DATETIME");
            }

            return ret;
        }

        public void DbManagarClose()
        {
            // Requires OpenDatabase to have run first.
            conn.Close();
        }

        public int CheckTable(string tb_table)
        {
            // Returns 1 if a base table of that name exists in the connected database, 0 if not,
            // and -1 if the query failed. Views do not count, and the name may be in any schema.
            int retval = -2;
            int comresult = -1;

            string command = "IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE='BASE TABLE' AND TABLE_NAME=@table) SELECT 1 AS res ELSE SELECT 0 AS res";
            // A null name becomes DBNull, which equals no row, so EXISTS is false and the result
            // is 0.
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@table", (object)tb_table ?? DBNull.Value) };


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
                retval = -1;
            }


            return retval;
        }



        /// <summary>
        /// For any type other than 1 to 3 the name comes from dtcur: 23 January 2010 with UCVAL "3"
        /// and DATAVAL "7" gives UC3_VR7_23012010.
        /// </summary>
        private string RETURNTABLENAME(DateTime dtcur, string tb_timestamp, int TimeStampType, string UCVAL, string DATAVAL)
        {
            //				1				2						3                
            //21.02.2010 11:00:10 AM			2010-01-24 11:00:00.100.0			23-01-2010 11:00:00.100.0
            string yil, ay, gun, tbl;
            string[] elma, armut;
            string yl, mm, ddss;
            yil = dtcur.Year.ToString();
            ay = string.Format("{0:00}", dtcur.Month);
            gun = string.Format("{0:00}", dtcur.Day);
            tbl = "UC" + UCVAL + "_VR" + DATAVAL + "_" + gun + ay + yil;
            // For types 1 to 3 the date is taken from the timestamp text, not from dtcur. It is
            // split on the space and then on '.' (type 1, day.month.year) or '-' (type 2
            // year-month-day, type 3 day-month-year); "21.02.2010 11:00:10 AM" gives 21022010.
            switch (TimeStampType)
            {
                case 1:      //21.02.2010 11:00:10 AM
                case 2:      //2010-01-24 11:00:00.100.0
                case 3:      //23-01-2010 11:00:00.100.0
                    elma = strisl1.SplitByString(tb_timestamp, " ");
                    armut = strisl1.SplitByString(elma[0], TimeStampType == 1 ? "." : "-");
                    // Type 2 is year first, so reversing puts the day at index 0: "2010-01-24"
                    // gives [24,01,2010].
                    if (TimeStampType == 2) { Array.Reverse(armut); }
                    // The year is copied as written, while month and day are parsed and padded, so
                    // "1" becomes "01". A non-numeric part throws.
                    yl = armut[2];
                    mm = string.Format("{0:00}", Convert.ToInt32(armut[1]));
                    ddss = string.Format("{0:00}", Convert.ToInt32(armut[0]));
                    tbl = "UC" + UCVAL + "_VR" + DATAVAL + "_" + ddss + mm + yl;
                    break;
            }
            return tbl;
        }

        /// <summary>
        /// Uses the same date rules as RETURNTABLENAME without the _VR part; UCVAL "3" with 24
        /// January 2010 gives UC3_24012010.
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
        /// Reorders a dd.MM.yyyy date followed by a time into layout 2 to 6 as found by
        /// FindDateTimeFormat; 1 and any other code keep the input. With 6, "23.01.2010 11:00:00"
        /// becomes "2010/01/23 11:00:00".
        /// </summary>
        private string TarihCorrector(string tarih, int datetimeformat)
        {
            if (datetimeformat == 1)
            {
                return tarih;
            }


            string[] elma, armut;
            elma = strisl1.SplitByString(tarih, " ");
            // Only the first two pieces split on spaces are used, and the date must split into
            // three dotted parts, or the indexing throws IndexOutOfRangeException.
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
        /// Returns every column of the rows whose TARIH lies within both bounds inclusive, ordered
        /// by TARIH, and throws when the read fails.
        /// </summary>
        public DataSet RETURNSingleTable(string tarihbottom, string tarihtop, string tablename, int datetimeformat)
        {
            DataSet retval = new DataSet();
            tarihbottom = TarihCorrector(tarihbottom, datetimeformat);
            tarihtop = TarihCorrector(tarihtop, datetimeformat);

            // Names cannot be parameters, so the table name is bracketed with each ] doubled.
            // "UC3_23012010" becomes [UC3_23012010], and a null name gives [].
            string tumlist = "Select * From [" + (tablename ?? "").Replace("]", "]]") + "] where TARIH BETWEEN @tarihbottom AND @tarihtop ORDER BY TARIH";
            SqlParameter[] parameters = new SqlParameter[]
            {
                new SqlParameter("@tarihbottom", (object)tarihbottom ?? DBNull.Value),
                new SqlParameter("@tarihtop", (object)tarihtop ?? DBNull.Value)
            };

            // ExecuteDataTableFill has already swallowed the cause, so only this message reaches
            // the caller.
            if (!ExecuteDataTableFill(tumlist, ref retval, parameters))
            {
                throw new Exception("SQLSERVER Hatası - Tablodan Okuma Hatası.");
            }
            return retval;
        }

    }
}
