/*
 * These tests run NpgsqlHelper and ComsStatic's database calls against the live PostgreSQL named
 * by the ini file's Npgsql key. They check both normal results and the sentinel values returned on
 * failure, and confirm that failures are logged. Insert seeds rows directly through Npgsql,
 * independent of the helper under test.
 */
using System.Data;
using System.IO;
using Npgsql;
using SeldaTec.Commons;
using Xunit;

namespace SeldaTec.MapBasic.Tests
{
    /// <summary>
    /// Against the PostgreSQL that .ci/run starts, with the schema and the ini file's connection.
    /// </summary>
    public class PostgresTests
    {
        static void Insert(string table, params string[] bsms)
        {
            // Each Insert call opens its own connection, and the using block closes it.
            using (NpgsqlConnection conn = new NpgsqlConnection(IniHelper.Read(IniHelper.KEY_ConfigsNpgsql_PATH, "")))
            {
                conn.Open();
                foreach (string bsm in bsms)
                {
                    // Only the table name is concatenated into the SQL; bsm is passed as a
                    // parameter.
                    using (NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO " + table + " (bsm) VALUES (@bsm)", conn))
                    {
                        cmd.Parameters.AddWithValue("bsm", bsm);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        [Fact]
        public void HelperRunsStatementsAndQueries()
        {
            NpgsqlHelper helper = new NpgsqlHelper();
            helper.ExecuteNonQuery("DELETE FROM dvsc");
            Insert("dvsc", "S2", "S1");
            // count(*) is a bigint in PostgreSQL, so the scalar is a long 2L, not an int.
            Assert.Equal(2L, helper.ExecuteScalar("SELECT count(*) FROM dvsc"));
            DataSet ds = helper.ExecuteQuery("SELECT bsm FROM dvsc ORDER BY bsm");
            Assert.Equal("S1", ds.Tables[0].Rows[0]["bsm"]);
            // ExecuteNonQuery returns the number of rows affected: the two just inserted.
            Assert.Equal(2, helper.ExecuteNonQuery("DELETE FROM dvsc"));
        }

        [Fact]
        public void HelperFailuresGiveSentinelsAndAreLogged()
        {
            NpgsqlHelper helper = new NpgsqlHelper();
            // On failure, ExecuteNonQuery gives -1, ExecuteScalar gives null and ExecuteQuery
            // gives a DataSet with no tables. Each failing SQL is written to the log.
            Assert.Equal(-1, helper.ExecuteNonQuery("DELETE FROM no_such_table_a"));
            Assert.Null(helper.ExecuteScalar("SELECT * FROM no_such_table_b"));
            Assert.Empty(helper.ExecuteQuery("SELECT * FROM no_such_table_c").Tables);
            string log = File.ReadAllText(LogHelper.LogPath);
            Assert.Contains("no_such_table_a", log);
            Assert.Contains("no_such_table_b", log);
            Assert.Contains("no_such_table_c", log);
        }

        [Fact]
        public void LoginLogAndPointDelete()
        {
            NpgsqlHelper helper = new NpgsqlHelper();
            Ui.Do(() =>
            {
                ComsStatic.pgAddLogin("O'Neil" + new string('n', 60), "127.0.0.1;", "cpu");
                ComsStatic.ShowOKLog("导出成功", "log13");
            });
            int id = ComsStatic.LoginID;
            // LoginID is reset before the asserts, so a failed assert cannot leave it set.
            ComsStatic.Instance.SetLoginID(0);
            Assert.True(id > 0);
            Assert.Equal("O'Neil" + new string('n', 60), helper.ExecuteScalar("SELECT lgname FROM userlogin ORDER BY id DESC LIMIT 1"));
            // The userloginm row points back to the login through lgid, and its czms is the text,
            // a dot and the detail.
            Assert.Equal(id, helper.ExecuteScalar("SELECT lgid FROM userloginm ORDER BY id DESC LIMIT 1"));
            Assert.Equal("导出成功.log13", helper.ExecuteScalar("SELECT czms FROM userloginm ORDER BY id DESC LIMIT 1"));

            Insert("dvfm", "F9");
            // True when the point's row was deleted, and false once no such row is left.
            Assert.True(ComsStatic.pgDeleteGuanDian("dvFM", "F9"));
            Assert.False(ComsStatic.pgDeleteGuanDian("dvFM", "F9"));
        }
    }
}
