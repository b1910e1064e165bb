/*
 * Runs SQL text against a PostgreSQL database through Npgsql, using a connection string read from
 * an ini setting. Each method opens its own connection, runs one statement and closes the
 * connection in finally. Failures of type NpgsqlException are logged with the SQL text and
 * message, and a fallback value is returned instead of the exception: -1, null or an empty
 * DataSet. Other exception types are not caught and reach the caller.
 */
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Npgsql;
using SeldaTec.Commons;

namespace SeldaTec.MapBasic
{
    public class NpgsqlHelper
    {
        /// <summary>
        /// Static, so it is read once when the type is first used; later edits to the setting are
        /// not seen by this process.
        /// </summary>
        private static string ConStr = IniHelper.Read(IniHelper.KEY_ConfigsNpgsql_PATH, "");

        public NpgsqlHelper()
        { }

        /// <summary>
        /// 执行增删改操作
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>-1 执行失败 其他的数值表明受影响的行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            // Stays -1 when opening or executing throws an NpgsqlException, so callers test for -1
            // to detect failure.
            int iAffectCount = -1;
            using (NpgsqlConnection conn = new NpgsqlConnection(ConStr))
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
                {
                    try
                    {
                        conn.Open();
                        iAffectCount = cmd.ExecuteNonQuery();
                    }
                    catch (NpgsqlException ex)
                    {
                        // The SQL text is written into the log message in full, so the log shows
                        // exactly which statement failed.
                        LogHelper.Error(string.Format("执行SQL[{0}]出错，详细信息为：{1}", sql, ex.Message));
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            return iAffectCount;
        }

        /// <summary>
        /// 返回一条记录
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sql)
        {
            // Null comes back both on a logged failure and when the query returns no rows, so the
            // two cases cannot be told apart; a database NULL in the first cell comes back as
            // DBNull.Value instead.
            object oReturnValue = null;
            using (NpgsqlConnection conn = new NpgsqlConnection(ConStr))
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
                {
                    try
                    {
                        conn.Open();
                        oReturnValue = cmd.ExecuteScalar();
                    }
                    catch (NpgsqlException ex)
                    {
                        LogHelper.Error(string.Format("执行SQL[{0}]出错，详细信息为：{1}", sql, ex.Message));
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            return oReturnValue;
        }

        public DataSet ExecuteQuery(string sql)
        {
            // Created before the try, so a failed query returns an empty DataSet with no tables
            // rather than null; callers should check Tables.Count before reading Tables[0].
            DataSet ds = new DataSet();
            using (NpgsqlConnection conn = new NpgsqlConnection(ConStr))
            {
                using (NpgsqlDataAdapter sqlda = new NpgsqlDataAdapter(sql, conn))
                {
                    try
                    {
                        conn.Open();
                        // Fill adds one DataTable per result set the SQL text produces.
                        sqlda.Fill(ds);
                    }
                    catch (NpgsqlException ex)
                    {
                        LogHelper.Error(string.Format("执行SQL【{0}】出错，详细信息为：{1}", sql, ex.Message));
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            return ds;
        }
    }
}
