/*
 * Runs a demonstration in two parts. First it encrypts the receiver fields of two sample orders,
 * computes the index of one keyword and decrypts the orders, printing each result. Then it starts
 * a local LogServer and seeds the SQLite database from schema.sql, with that server's URL as
 * customer C1's upload address. It sends one login log and one order log through SafeLog and
 * prints the SendJson stored for each KS2_SafeLog row. Every database access here uses
 * SqlHelper.ConnectionString, so KINGSHOP_DB decides which file is read and written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using Stubs;
using Torvoza.Kingshop.Api.VIPMarketPlaceSafe;
using Torvoza.Kingshop.Dal;

namespace Example
{
    public class Program
    {
        public static void Main()
        {
            const string sessionKey = "example-session";
            List<orderSensitiveInfo> orders = new List<orderSensitiveInfo>
            {
                new orderSensitiveInfo { eorderid = "E1001", receiver_name = "张三", receiver_address = "北京市海淀区1号", receiver_mobile = "13800000001", receiver_telephone = "010-1234567" },
                new orderSensitiveInfo { eorderid = "E1002", receiver_name = "李四", receiver_address = "上海市浦东新区2号", receiver_mobile = "13900000002" }
            };
            OrderDecrypt orderDecrypt = new OrderDecrypt("example-key", "example-secret", "");

            Print("加密", orderDecrypt.EncryptValue(sessionKey, orders));
            List<orderSensitiveInfo> keywords = orderDecrypt.CalculateStringIndex(sessionKey, new List<orderSensitiveInfo> { new orderSensitiveInfo { keyword = "连衣裙" } });
            // Prints only the index part of the returned keyword; the tests expect equal keywords
            // to give equal indexes.
            Console.WriteLine("关键字 连衣裙 的index: " + ApiEncryptClient.GetIndexData(keywords[0].keyword));
            Print("解密", orderDecrypt.DecryptValue(sessionKey, orders));

            using (LogServer server = new LogServer())
            {
                // Creates the tables from the schema.sql copied next to the executable; the empty
                // value only fills the @value parameter that Execute always binds.
                Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), "");
                // INSERT OR REPLACE lets the example run again against the same file without
                // conflicts on existing keys. It also resets SendJson of logs 1 and 2 to NULL, so
                // the final printout shows only this run's sends. The server URL is bound as
                // @value into ApiUrl.
                Execute("INSERT OR REPLACE INTO KS2_ApiInfo (KSCustomer_ID, AppKey, SellerNo, ApiUrl) VALUES ('C1', 'example-key', 'seller-1', @value);"
                    + "INSERT OR REPLACE INTO KS2_SafeLog (ID, SendJson) VALUES (1, NULL), (2, NULL);", server.Url);

                SafeLog safeLog = new SafeLog("C1");
                // Log IDs 1 and 2 here must match the KS2_SafeLog rows seeded above.
                Console.WriteLine("登陆日志: " + safeLog.UpdateLoginLog(1, "admin", "127.0.0.1", "登陆", DateTime.Now, "00-11-22-33-44-55"));
                Console.WriteLine("订单日志: " + safeLog.UpdateOrderInfoLog(2, "admin", "127.0.0.1", "打印", DateTime.Now, "E1001,E1002", "http://127.0.0.1/print", "00-11-22-33-44-55"));
            }
            using (SqliteConnection conn = new SqliteConnection(SqlHelper.ConnectionString))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT ID, SendJson FROM KS2_SafeLog ORDER BY ID";
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Rows whose send did not store anything keep SendJson NULL, so IsDBNull
                        // guards GetString.
                        Console.WriteLine("KS2_SafeLog " + reader.GetInt32(0) + " SendJson: " + (reader.IsDBNull(1) ? "" : reader.GetString(1)));
                    }
                }
            }
        }

        private static void Print(string title, List<orderSensitiveInfo> orders)
        {
            Console.WriteLine(title + ":");
            foreach (orderSensitiveInfo order in orders)
            {
                Console.WriteLine("  " + order.eorderid + " " + order.receiver_name + " | " + order.receiver_address + " | " + order.receiver_mobile + " | " + order.receiver_telephone);
            }
        }

        private static void Execute(string sql, string value)
        {
            using (SqliteConnection conn = new SqliteConnection(SqlHelper.ConnectionString))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@value", value);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
