/*
 * Tests SafeLog end to end against a local LogServer and a throwaway SQLite file. xUnit builds a
 * new instance per test, so each test gets its own database holding customer C1, whose upload URL
 * is this server, and log row 1 with only its ID. The tests parse the JSON stored in SendJson to
 * check the record that was sent. They also check that a failed send returns false and stores
 * nothing.
 */
using System;
using System.IO;
using System.Text.Json;
using Microsoft.Data.Sqlite;
using Stubs;
using Torvoza.Kingshop.Api.VIPMarketPlaceSafe;
using Xunit;

namespace Torvoza.Kingshop.Api.VIPMarketPlaceSafe.Tests
{
    public class SafeLogTests : IDisposable
    {
        /// <summary>
        /// A GUID file name per test instance, so tests never share rows.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly LogServer server = new LogServer();
        /// <summary>
        /// A fixed UTC time keeps the expected Unix time_stamp of 1767323045 seconds independent of
        /// the machine's clock and time zone.
        /// </summary>
        private readonly DateTime operationTime = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);

        public SafeLogTests()
        {
            // Must be set before any SafeLog call so that SqlHelper.ConnectionString points the
            // code under test at this file.
            Environment.SetEnvironmentVariable("KINGSHOP_DB", "Data Source=" + dbFile);
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
            // Row 1 gets no SendJson, so SendJson() returns null until a send stores something.
            Execute("INSERT INTO KS2_ApiInfo (KSCustomer_ID, AppKey, SellerNo, ApiUrl) VALUES ('C1', 'app-key', 'seller-1', @url);"
                + "INSERT INTO KS2_SafeLog (ID) VALUES (1);", server.Url);
        }

        private void Execute(string sql, string url = "")
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + dbFile))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@url", url);
                cmd.ExecuteNonQuery();
            }
        }

        private string SendJson()
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + dbFile))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT SendJson FROM KS2_SafeLog WHERE ID = 1";
                // `as string` turns both a NULL column (DBNull) and a missing row into null.
                return cmd.ExecuteScalar() as string;
            }
        }

        [Fact]
        public void UpdateLoginLog_SendsAndStoresTheRecord()
        {
            Assert.True(new SafeLog("C1").UpdateLoginLog(1, "user1", "127.0.0.1", "登陆", operationTime, "mac"));

            JsonElement root = JsonDocument.Parse(SendJson()).RootElement;
            JsonElement record = root.GetProperty("data")[0];
            Assert.Equal("login", root.GetProperty("data_type").GetString());
            Assert.Equal("user1", record.GetProperty("user_id").GetString());
            Assert.Equal("127.0.0.1", record.GetProperty("user_ip").GetString());
            Assert.Equal("app-key", record.GetProperty("AppKey").GetString());
            Assert.Equal("seller-1", record.GetProperty("vip_id").GetString());
            Assert.Equal(1767323045, record.GetProperty("time_stamp").GetInt64());
        }

        [Fact]
        public void UpdateOrderInfoLog_SendsPrintOperationWithoutFileMD5()
        {
            Assert.True(new SafeLog("C1").UpdateOrderInfoLog(1, "user1", "127.0.0.1", "打印", operationTime, "E1,E2", "http://ks/", "mac"));

            JsonElement root = JsonDocument.Parse(SendJson()).RootElement;
            JsonElement record = root.GetProperty("data")[0];
            Assert.Equal("order", root.GetProperty("data_type").GetString());
            // The print operation is expected to go out as code "6", and the overload without an
            // MD5 to send the literal text NULL.
            Assert.Equal("6", record.GetProperty("operation").GetString());
            Assert.Equal("NULL", record.GetProperty("file_md5").GetString());
            Assert.Equal("E1,E2", record.GetProperty("order_ids").GetString());
        }

        [Fact]
        public void UpdateLoginLog_ReturnsFalseAndStoresNothing_WhenEndpointIsDown()
        {
            // Closing the listener first makes the send fail, so the call must return false and
            // leave SendJson unwritten.
            server.Dispose();

            Assert.False(new SafeLog("C1").UpdateLoginLog(1, "user1", "127.0.0.1", "登陆", operationTime, "mac"));
            Assert.Null(SendJson());
        }

        public void Dispose()
        {
            server.Dispose();
            // Releases pooled connections that keep the file open, so File.Delete can remove it.
            SqliteConnection.ClearAllPools();
            File.Delete(dbFile);
        }
    }
}
