/*
 * Reads a customer's AppKey, seller number and log upload URL from the KS2_ApiInfo table.
 */
using System;
using Microsoft.Data.Sqlite;
using Torvoza.Kingshop.Api.Interface;
using Torvoza.Kingshop.Dal;

namespace Torvoza.Kingshop.Api.Common
{
    public class Common
    {
        /// <summary>
        /// 读取客户的API信息，未知客户返回空值
        /// </summary>
        /// <param name="kSCustomer_ID">客户ID</param>
        /// <returns></returns>
        public ApiInfo GetApiInfo(string kSCustomer_ID)
        {
            // Empty-string defaults mean an unknown customer, or a NULL column, yields empty
            // values rather than null properties.
            ApiInfo apiInfo = new ApiInfo { AppKey = "", SellerNo = "", ApiUrl = "" };
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlHelper.ConnectionString))
                {
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT AppKey, SellerNo, ApiUrl FROM KS2_ApiInfo WHERE KSCustomer_ID = @KSCustomer_ID";
                    cmd.Parameters.AddWithValue("@KSCustomer_ID", kSCustomer_ID);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first matching row is read.
                        if (reader.Read())
                        {
                            apiInfo.AppKey = reader.IsDBNull(0) ? "" : reader.GetString(0);
                            apiInfo.SellerNo = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            apiInfo.ApiUrl = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        }
                    }
                }
                return apiInfo;
            }
            catch (Exception ex)
            {
                // Database errors reach the caller instead of turning into empty values.
                throw ex;
            }
        }
    }
}
