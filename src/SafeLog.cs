/*
 * Sends login and order-access log records for one customer as JSON through
 * ApiEncryptClient.ExecuteUploadListApi. After each upload that does not throw, it saves the sent
 * JSON against the log row through KS2_SafeLog. The constructor looks up the customer's ApiInfo
 * once: its AppKey and SellerNo go into every record, and its ApiUrl is the upload target. The
 * upload methods report failure by returning false instead of throwing.
 */
using System;
using System.Collections.Generic;

using Torvoza.Kingshop.Api.Common;
using Torvoza.Kingshop.Api.Interface;
using Torvoza.Kingshop.Dal.Safe;

namespace Torvoza.Kingshop.Api.VIPMarketPlaceSafe
{
    public class SafeLog : ISafeLog
    {
        public string KSCustomer_ID { get; set; }
        private ApiInfo apiInfo;
        private KS2_SafeLog _DalSafe = new KS2_SafeLog();
        /// <summary>
        /// Order matters here: apiInfo must be loaded before the ApiEncryptClient is built from it,
        /// and apiClient is the field declared below.
        /// </summary>
        public SafeLog(string kSCustomer_ID)
        {
            KSCustomer_ID = kSCustomer_ID;
            apiInfo = new Torvoza.Kingshop.Api.Common.Common().GetApiInfo(KSCustomer_ID);
            apiClient = new ApiEncryptClient(apiInfo);
        }
        private ApiEncryptClient apiClient;

        #region 登陆日志安全
        /// <summary>
        /// 调用唯品会接口发送登陆日志 备用
        /// </summary>
        /// <param name="logID">日志ID</param>
        /// <param name="user_id">登陆用户账户</param>
        /// <param name="user_ip">远程登陆IP</param>
        /// <param name="operationContent">操作内容</param>
        /// <param name="operationTime"></param>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        public bool UpdateLoginLog(int logID, string user_id,string user_ip, string operationContent, DateTime operationTime, string macAddress)
        {    
            // Record fields for a login log; result is always 0 here and app_name is a fixed
            // string.
            IDictionary<string,object> dic = new Dictionary<string, object>();
            dic["result"] = 0;
            dic["user_ip"] = user_ip;
            dic["app_name"] = "星远KS";
            dic["AppKey"] = apiInfo.AppKey;
            dic["vip_id"] = apiInfo.SellerNo;
            dic["device_id"] = macAddress;
            dic["user_id"] = user_id;
            dic["message"] = operationContent;
            // Converted to Unix seconds through ApiEncryptClient.ConvertTimeStamp.
            dic["time_stamp"] = ApiEncryptClient.ConvertTimeStamp(operationTime);

            bool data = true;
            try
            {
                string strRequest;
                apiClient.ExecuteUploadListApi("login", dic, out strRequest);
                // Reached only when the upload did not throw, so a failed upload stores no JSON.
                if (!string.IsNullOrWhiteSpace(strRequest))
                {
                    _DalSafe.UpdateSafeLogSendJson(logID, strRequest);
                }
            }
            catch (Exception)
            {
                // Any exception, whether from serialization, the HTTP post or the database update,
                // makes the method return false; a database failure therefore reports false even
                // after the upload went through.
                data = false;
            }
            
            return data;
        }
        #endregion

        #region 订单信息安全
        /// <summary>
        /// 调用唯品会接口发送订单日志 备用
        /// </summary>
        /// <param name="logID">日志ID</param>
        /// <param name="user_id">登陆用户</param>
        /// <param name="user_ip">远程登陆IP</param>
        /// <param name="operationContent">操作内容</param>
        /// <param name="operationTime">操作时间</param>
        /// <param name="order_ids">包含订单号的参数</param>
        /// <param name="ksServerUrl">调用地址</param>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        public bool UpdateOrderInfoLog(int logID, string user_id,string user_ip, string operationContent, DateTime operationTime, string order_ids,string ksServerUrl, string macAddress)
        {
            // Same as the full overload with an empty fileMD5, which is then sent as the text
            // "NULL".
            return UpdateOrderInfoLog(logID, user_id, user_ip, operationContent, operationTime, order_ids, ksServerUrl, macAddress,"");
        }
        /// <summary>
        /// 调用唯品会接口发送订单日志
        /// </summary>
        /// <param name="logID">日志ID</param>
        /// <param name="user_id">登陆用户</param>
        /// <param name="user_ip">远程登陆IP</param>
        /// <param name="operationContent">操作内容</param>
        /// <param name="operationTime">操作时间</param>
        /// <param name="order_ids">包含订单号的参数</param>
        /// <param name="ksServerUrl">调用地址</param>
        /// <param name="macAddress"></param>
        /// <param name="fileMD5"></param>
        /// <returns></returns>
        public bool UpdateOrderInfoLog(int logID, string user_id, string user_ip, string operationContent, DateTime operationTime, string order_ids, string ksServerUrl, string macAddress,string fileMD5)
        {
            IDictionary<string, object> dic = new Dictionary<string, object>();
            dic["user_ip"] = user_ip;
            dic["app_name"] = "星远KS";
            dic["AppKey"] = apiInfo.AppKey;
            dic["vip_id"] = apiInfo.SellerNo;
            dic["device_id"] = macAddress;
            dic["user_id"] = user_id;
            // A blank fileMD5 becomes the literal string "NULL", not a JSON null.
            dic["file_md5"] = (string.IsNullOrWhiteSpace(fileMD5) ? "NULL" : fileMD5);
            dic["order_ids"] = order_ids;
            // The operation label is turned into a code string; an unrecognised label is sent as
            // an empty string.
            dic["operation"] = ConvertOperationType(operationContent);
            dic["url"] = ksServerUrl;
            dic["time_stamp"] = ApiEncryptClient.ConvertTimeStamp(operationTime);

            bool data = true;
            try
            {
                string strRequest;
                apiClient.ExecuteUploadListApi("order", dic, out strRequest);
                if (!string.IsNullOrWhiteSpace(strRequest))
                {
                    _DalSafe.UpdateSafeLogSendJson(logID, strRequest);
                }
            }
            catch (Exception)
            {
                data = false;
            }

            return data;
        }

        /// <summary>
        /// 操作类型转换
        /// </summary>
        /// <param name="operationContent"></param>
        /// <returns></returns>
        private string ConvertOperationType(string operationContent)
        {
            // Labels must match exactly. Two labels share code "6", and the default branch returns
            // "" for any other value, including null.
            string data = "";
            switch (operationContent)
            {
                case "打印":
                case "预览":
                    data = "6";
                    break;
                case "查询":
                    data = "5";
                    break;
                case "查询列表":
                    data = "1";
                    break;
                case "导出列表":
                    data = "3";
                    break;
                default:
                    data = "";
                    break;
            }
            return data;
        }
        #endregion
    }
}
