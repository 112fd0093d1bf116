/*
 * Each test opens a manager on a local server and lets FillDay rebuild one table through the
 * manager's own ExecuteNonQueryRun. It then takes the manager's date format code and reads the day
 * back with RETURNSingleTable. AssertDay checks that rows outside the day are dropped and the rest
 * come back in time order.
 */
using System;
using System.Data;
using System.Linq;
using DalviVik;
using Xunit;

// The archive database managers as ProcessStart's db mode uses them: OpenDatabase,
// FindDateTimeFormat, RETURNSingleTable, DbManagarClose. tests/run.sh starts the servers.
public class DatabaseTests
{
    const string Table = "UC7_13122026";

    /// <summary>
    /// dateType is the column type each server needs for TARIH.
    /// </summary>
    static void FillDay(Func<string, bool> exec, string dateType)
    {
        exec("DROP TABLE IF EXISTS " + Table);
        exec("CREATE TABLE " + Table + " (V1 DOUBLE PRECISION, V2 DOUBLE PRECISION, TARIH " + dateType + ")");
        // The 9 rows lie just before and just after the day. The day's rows are inserted later
        // first, so their order in the result must come from the query.
        exec("INSERT INTO " + Table + " VALUES (9, 9, '2026-12-12 23:59:59')");
        exec("INSERT INTO " + Table + " VALUES (2, 20, '2026-12-13 00:00:02')");
        exec("INSERT INTO " + Table + " VALUES (1, 10, '2026-12-13 00:00:01')");
        exec("INSERT INTO " + Table + " VALUES (9, 9, '2026-12-14 00:00:01')");
    }

    static void AssertDay(DataSet ds)
    {
        var rows = ds.Tables[0].Rows.Cast<DataRow>().ToList();
        // 1 comes from 00:00:01 and 2 from 00:00:02, with no 9 row.
        Assert.Equal(new[] { 1.0, 2.0 }, rows.Select(r => Convert.ToDouble(r[0])));
        // The date column is last, whatever case the server gives its name.
        Assert.Equal("TARIH", ds.Tables[0].Columns[ds.Tables[0].Columns.Count - 1].ColumnName.ToUpperInvariant());
    }

    [Fact]
    public void MySqlReadsOnlyTheDaysRowsInOrder()
    {
        var m = new MYSQLManager("dvtest");
        m.OpenDatabase("127.0.0.1", "3306", "dv", "dvpass", "10");
        FillDay(m.ExecuteNonQueryRun, "DATETIME");
        int format = m.FindDateTimeFormat();
        Assert.InRange(format, 1, 6);
        AssertDay(m.RETURNSingleTable("13.12.2026 00:00:00", "13.12.2026 23:59:59", Table, format));
        m.DbManagarClose();
    }

    [Fact]
    public void OracleStandInReadsTheDayFromPostgres()
    {
        var m = new ORACLEManager();
        m.OpenDatabase("127.0.0.1", "5432", "dvtest", "dv", "dvpass");
        FillDay(m.ExecuteNonQueryRun, "TIMESTAMP");
        int format = m.FindDateTimeFormat();
        Assert.InRange(format, 1, 6);
        AssertDay(m.RETURNSingleTable("13.12.2026 00:00:00", "13.12.2026 23:59:59", Table, format));
        m.DbManagarClose();
    }

    [Fact]
    public void MissingTableThrowsTheManagersMessage()
    {
        var m = new MYSQLManager("dvtest");
        m.OpenDatabase("127.0.0.1", "3306", "dv", "dvpass", "10");
        int format = m.FindDateTimeFormat();
        // No FillDay here, so the day-named table does not exist and the read must throw.
        var e = Assert.Throws<Exception>(() => m.RETURNSingleTable("13.12.2026 00:00:00", "13.12.2026 23:59:59", "UC9_01011999", format));
        Assert.Equal("MYSQL Hatası - Tablodan Okuma Hatası.", e.Message);
        m.DbManagarClose();
    }
}
