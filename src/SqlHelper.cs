/*
 * Supplies the SQLite connection string, reading KINGSHOP_DB on every access so a test can switch
 * files by setting the variable.
 */
using System;

namespace Torvoza.Kingshop.Dal
{
    public static class SqlHelper
    {
        /// <summary>
        /// 数据库连接字符串：环境变量 KINGSHOP_DB，默认 Data Source=kingshop.db
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                string connectionString = Environment.GetEnvironmentVariable("KINGSHOP_DB");
                // A blank or whitespace value falls back to kingshop.db, resolved against the
                // working directory.
                return string.IsNullOrWhiteSpace(connectionString) ? "Data Source=kingshop.db" : connectionString;
            }
        }
    }
}
