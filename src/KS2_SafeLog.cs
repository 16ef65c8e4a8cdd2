/*
 * Records the JSON that was sent for a log entry in the SendJson column of the KS2_SafeLog row
 * with that ID.
 */
using System;
using Microsoft.Data.Sqlite;

namespace Torvoza.Kingshop.Dal.Safe
{
    public class KS2_SafeLog
    {
        /// <summary>
        /// 记录发送的日志内容
        /// </summary>
        /// <param name="logID">日志ID</param>
        /// <param name="sendJson">发送的json</param>
        public void UpdateSafeLogSendJson(int logID, string sendJson)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlHelper.ConnectionString))
                {
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    // An ID with no row updates nothing and raises no error, so the row must
                    // already exist; the example and the tests insert it first.
                    cmd.CommandText = "UPDATE KS2_SafeLog SET SendJson = @SendJson WHERE ID = @ID";
                    cmd.Parameters.AddWithValue("@SendJson", sendJson);
                    cmd.Parameters.AddWithValue("@ID", logID);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Failures propagate to the caller.
                throw ex;
            }
        }
    }
}
