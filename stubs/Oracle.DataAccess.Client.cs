// Stand-in for Oracle.DataAccess.Client (Oracle's ODP.NET client), which cannot be had here.
// Only the members src/ORACLEManager.cs calls. It hands every call on to PostgreSQL through Npgsql:
// HOST, PORT, SID (as the database), uid and pwd are taken from the connection string that
// ORACLEManager.OpenDatabase builds. The SQL is passed on unchanged, so the PostgreSQL database
// must hold what Oracle would have, e.g. a view user_tables(table_name) with upper-case names.
using System.Data;
using System.Text.RegularExpressions;
using Npgsql;

namespace Oracle.DataAccess.Client
{
    public class OracleConnection
    {
        internal NpgsqlConnection c;

        public OracleConnection(string s)
        {
            c = new NpgsqlConnection(new NpgsqlConnectionStringBuilder
            {
                Host = Part(s, @"HOST=([^)]*)"),
                Port = int.Parse(Part(s, @"PORT=([^)]*)")),
                Database = Part(s, @"SID=([^)]*)"),
                Username = Part(s, @"uid=([^;]*)"),
                Password = Part(s, @"pwd=([^;]*)")
            }.ConnectionString);
        }

        static string Part(string s, string p)
        {
            return Regex.Match(s, p, RegexOptions.IgnoreCase).Groups[1].Value;
        }

        public ConnectionState State { get { return c.State; } }
        public void Open() { c.Open(); }
        public void Close() { c.Close(); }
        public OracleTransaction BeginTransaction() { return new OracleTransaction { t = c.BeginTransaction() }; }
    }

    public class OracleTransaction
    {
        internal NpgsqlTransaction t;
        public void Commit() { t.Commit(); }
        public void Rollback() { t.Rollback(); }
    }

    public class OracleCommand
    {
        internal NpgsqlCommand c = new NpgsqlCommand();
        public OracleConnection Connection { set { c.Connection = value.c; } }
        public OracleTransaction Transaction { set { c.Transaction = value.t; } }
        public string CommandText { get { return c.CommandText; } set { c.CommandText = value; } }
        public int ExecuteNonQuery() { return c.ExecuteNonQuery(); }
        public object ExecuteScalar() { return c.ExecuteScalar(); }
        public void Dispose() { c.Dispose(); }
    }

    public class OracleDataAdapter
    {
        NpgsqlDataAdapter a;
        public OracleDataAdapter(OracleCommand cmd) { a = new NpgsqlDataAdapter(cmd.c); }
        public int Fill(DataSet ds) { return a.Fill(ds); }
        public void Dispose() { a.Dispose(); }
    }
}
