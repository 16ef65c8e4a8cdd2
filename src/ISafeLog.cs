/*
 * Declares the operations that send a login record or an order operation record for a given log ID
 * and return a bool. The two order overloads differ only in the extra file MD5 argument.
 */
using System;

namespace Torvoza.Kingshop.Api.Interface
{
    public interface ISafeLog
    {
        /// <summary>
        /// 发送登陆日志
        /// </summary>
        bool UpdateLoginLog(int logID, string user_id, string user_ip, string operationContent, DateTime operationTime, string macAddress);

        /// <summary>
        /// 发送订单日志
        /// </summary>
        bool UpdateOrderInfoLog(int logID, string user_id, string user_ip, string operationContent, DateTime operationTime, string order_ids, string ksServerUrl, string macAddress);

        /// <summary>
        /// 发送订单日志（含文件MD5）
        /// </summary>
        bool UpdateOrderInfoLog(int logID, string user_id, string user_ip, string operationContent, DateTime operationTime, string order_ids, string ksServerUrl, string macAddress, string fileMD5);
    }
}
