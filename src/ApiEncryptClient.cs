/*
 * Converts an order's receiver fields (name, address, mobile, telephone and, in one path, keyword)
 * between plain text and the cipher values of the vipapis delivery SDK. It rewrites the passed
 * orderSensitiveInfo objects in place and returns the same list. Each batch method first runs
 * InitApiUserInfo to put the caller's session key on the invocation context. It then sends one SDK
 * request for the whole list and maps the results back to each order by value. The ApiInfo
 * constructor serves a second use, posting JSON log records to apiInfo.ApiUrl through
 * ExecuteUploadListApi, and static helpers test for cipher strings, extract their index part and
 * turn times into Unix seconds.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Torvoza.Kingshop.Api.Interface;
using vipapis.marketplace.delivery;
using Osp.Sdk.Context;

namespace Torvoza.Kingshop.Api.VIPMarketPlaceSafe
{
    public class ApiEncryptClient
    {
        /// <summary>
        /// SDK invocation context holding key, secret, URL, timeout and, per call, the access
        /// token; it stays null after the ApiInfo constructor until InitApiUserInfo creates one.
        /// </summary>
        private InvocationContext instance;
        /// <summary>
        /// Read only by ExecuteUploadListApi, which posts to its ApiUrl; set only by the ApiInfo
        /// constructor.
        /// </summary>
        public ApiInfo apiInfo;

        //唯品会批量加解密服务地址
        private readonly string VIPMarketPlaceServiceUrl = "https://vop.vipapis.com/";
        //唯品会appkey
        private readonly string VIPMarketPlaceAppKey = "YOUR_APP_KEY";
        //唯品会appsecret
        private readonly string VIPMarketPlaceAppSecret = "YOUR_APP_SECRET";

        /// <summary>
        /// Delivery service client used by Decrypt, Encrypt and CalculateStringIndex; one is
        /// created per ApiEncryptClient instance.
        /// </summary>
        private readonly SovDeliveryServiceHelper.SovDeliveryServiceClient _client = new SovDeliveryServiceHelper.SovDeliveryServiceClient();

        /// <summary>
        /// 卖家中心API构造函数
        /// </summary>
        /// <param name="newVIPMarketPlaceAppKey"></param>
        /// <param name="newVIPMarketPlaceAppSecret"></param>
        /// <param name="newVIPMarketPlaceServiceUrl"></param>
        public ApiEncryptClient(string newVIPMarketPlaceAppKey, string newVIPMarketPlaceAppSecret, string newVIPMarketPlaceServiceUrl)
        {
            // Null, empty or whitespace arguments keep the field's built-in value, so callers may
            // override any subset; the readonly fields can still be assigned here because this is
            // a constructor.
            if (!string.IsNullOrWhiteSpace(newVIPMarketPlaceAppKey))
            {
                VIPMarketPlaceAppKey = newVIPMarketPlaceAppKey;
            }
            if (!string.IsNullOrWhiteSpace(newVIPMarketPlaceAppSecret))
            {
                VIPMarketPlaceAppSecret = newVIPMarketPlaceAppSecret;
            }
            if (!string.IsNullOrWhiteSpace(newVIPMarketPlaceServiceUrl))
            {
                VIPMarketPlaceServiceUrl = newVIPMarketPlaceServiceUrl;
            }

            #region vipshop
            // Configures the context once with the final key, secret and URL plus a connect
            // timeout of 15000; the access token is added later, per call.
            instance = Factory.GetInstance();
            instance.SetAppKey(VIPMarketPlaceAppKey);
            instance.SetAppSecret(VIPMarketPlaceAppSecret);
            instance.SetAppURL(VIPMarketPlaceServiceUrl);
            instance.SetConnectTimeOut(15000);
            #endregion
        }
        
        /// <summary>
        /// Runs at the start of every batch call. It creates the context if this object came from
        /// the ApiInfo constructor, then reapplies key and secret and sets the session key as
        /// access token. Only these three are set here, so URL and timeout come solely from the
        /// key/secret/URL constructor.
        /// </summary>
        private void InitApiUserInfo(string sessionKey)
        {
            if (instance == null)
            {
                #region vipshop
                instance = Factory.GetInstance();
                #endregion
            }
            #region vipshop
            instance.SetAppKey(VIPMarketPlaceAppKey);
            instance.SetAppSecret(VIPMarketPlaceAppSecret);
            instance.SetAccessToken(sessionKey);
            #endregion
        }

        //加密解码接口Api
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="orderSensitiveInfos"></param>
        /// <returns></returns>
        public List<orderSensitiveInfo> Decrypt(string sessionKey, List<orderSensitiveInfo> orderSensitiveInfos)
        {
            try
            {
                InitApiUserInfo(sessionKey);
                // Builds one EncryptData per order, in list order, holding that order's non-blank
                // cipher fields in the order telephone, mobile, name, address.
                List<EncryptData> encryptDatas = new List<EncryptData>();

                EncryptData encryptData;
                List<string> encryptCodes;
                foreach (var item in orderSensitiveInfos)
                {
                    encryptCodes = new List<string>();
                    if (!string.IsNullOrWhiteSpace(item.receiver_telephone))
                    {
                        encryptCodes.Add(item.receiver_telephone);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_mobile))
                    {
                        encryptCodes.Add(item.receiver_mobile);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_name))
                    {
                        encryptCodes.Add(item.receiver_name);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_address))
                    {
                        encryptCodes.Add(item.receiver_address);
                    }
                    // An order whose four fields are all blank still gets an entry, keyed by
                    // eorderid, with an empty code list.
                    encryptData = new EncryptData();
                    encryptData.SetOrder_id(item.eorderid);
                    encryptData.SetEncrypt_codes(encryptCodes);
                    encryptDatas.Add(encryptData);                    
                }
                DecryptRequest request = new DecryptRequest();
                request.SetEncrypt_datas(encryptDatas);
                // One request decrypts the whole batch; an exception from the client reaches the
                // caller before any order has been edited.
                List<DecryptData> response = _client.decrypt(request);

                foreach (var item in orderSensitiveInfos)
                {
                    // Result entries are matched to orders by order id, with surrounding
                    // whitespace trimmed on both sides; an order with no matching entry, or with
                    // null decrypt items, keeps its field values as they were.
                    DecryptData decryptData = response.Find(c => c.GetOrder_id().Trim() == item.eorderid.Trim());
                    if (decryptData != null)
                    {
                        List<DecryptItem> decryptItems = decryptData.GetDecrypt_items();
                        if (decryptItems != null)
                        {
                            // Each field is looked up by its current cipher value. State 1
                            // replaces it with the decrypted text; any other state, or no matching
                            // item, sets it to an empty string. Example: an address whose item has
                            // state 1 and decrypt code "abc" becomes "abc".
                            DecryptItem decryptItem = decryptItems.Find(c => c.GetEncrypt_code() == item.receiver_address);
                            if (decryptItem != null && decryptItem.GetState() == 1)
                            {
                                item.receiver_address = decryptItem.GetDecrypt_code();
                            }
                            else
                            {
                                item.receiver_address = "";
                            }

                            decryptItem = decryptItems.Find(c => c.GetEncrypt_code() == item.receiver_mobile);
                            if (decryptItem != null && decryptItem.GetState() == 1)
                            {
                                item.receiver_mobile = decryptItem.GetDecrypt_code();
                            }
                            else
                            {
                                item.receiver_mobile = "";
                            }

                            decryptItem = decryptItems.Find(c => c.GetEncrypt_code() == item.receiver_name);
                            if (decryptItem != null && decryptItem.GetState() == 1)
                            {
                                item.receiver_name = decryptItem.GetDecrypt_code();
                            }
                            else
                            {
                                item.receiver_name = "";
                            }

                            decryptItem = decryptItems.Find(c => c.GetEncrypt_code() == item.receiver_telephone);
                            if (decryptItem != null && decryptItem.GetState() == 1)
                            {
                                item.receiver_telephone = decryptItem.GetDecrypt_code();
                            }
                            else
                            {
                                item.receiver_telephone = "";
                            }

                            //发送时，剔除用作检索的关键字
                            List<DecryptItem> decryptList = decryptItems.FindAll(c => c.GetState() == 0);
                            // Items with state 0 are not written to any field; instead their
                            // encrypt codes are appended to KeyWordByText, each preceded by a
                            // comma.
                            if (decryptList.Count > 0)
                            {
                                foreach (DecryptItem decryptItem1 in decryptList)
                                {
                                    item.KeyWordByText = item.KeyWordByText + "," + decryptItem1.GetEncrypt_code();
                                }
                                // Drops the first character. When KeyWordByText started null or
                                // empty, codes A and B give ",A,B" and this leaves "A,B".
                                item.KeyWordByText = item.KeyWordByText.Remove(0, 1);
                            }
                        }
                    }
                }

                // Returns the same list that was passed in, now edited in place.
                return orderSensitiveInfos;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Vip接口Api
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="orderSensitiveInfos"></param>
        /// <returns></returns>
        public List<orderSensitiveInfo> Encrypt(string sessionKey,List<orderSensitiveInfo> orderSensitiveInfos)
        {
            try
            {
                InitApiUserInfo(sessionKey);
                // Collects the non-blank fields of all orders into one flat list (telephone,
                // mobile, name, address per order); equal values from different orders or fields
                // appear more than once.
                List<string> request = new List<string>();
                foreach (orderSensitiveInfo item in orderSensitiveInfos)
                {
                    if (!string.IsNullOrWhiteSpace(item.receiver_telephone))
                    {
                        request.Add(item.receiver_telephone);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_mobile))
                    {
                        request.Add(item.receiver_mobile);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_name))
                    {
                        request.Add(item.receiver_name);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_address))
                    {
                        request.Add(item.receiver_address);
                    }
                }
                EncryptRequest encryptRequest = new EncryptRequest();
                encryptRequest.SetContents(request);
                EncryptResponse response = _client.encrypt(encryptRequest);
                // The response map is keyed by the plain text that was sent, so results are found
                // by each field's current value rather than by position or order id.
                Dictionary<string, EncryptResultVo> dic = response.GetMap();
                foreach (orderSensitiveInfo item in orderSensitiveInfos)
                {
                    // A field is replaced by its cipher sign only when its value is a key in the
                    // map and success is 1; otherwise it keeps its plain text. Fields holding the
                    // same text receive the same cipher sign.
                    if (!string.IsNullOrWhiteSpace(item.receiver_name) && dic.ContainsKey(item.receiver_name))
                    {
                        if (dic[item.receiver_name].GetSuccess() == 1)
                        {
                            item.receiver_name = dic[item.receiver_name].GetCipher_sign();
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.receiver_address) && dic.ContainsKey(item.receiver_address))
                    {
                        if (dic[item.receiver_address].GetSuccess() == 1)
                        {
                            item.receiver_address = dic[item.receiver_address].GetCipher_sign();
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.receiver_mobile) && dic.ContainsKey(item.receiver_mobile))
                    {
                        if (dic[item.receiver_mobile].GetSuccess() == 1)
                        {
                            item.receiver_mobile = dic[item.receiver_mobile].GetCipher_sign();
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.receiver_telephone) && dic.ContainsKey(item.receiver_telephone))
                    {
                        if (dic[item.receiver_telephone].GetSuccess() == 1)
                        {
                            item.receiver_telephone = dic[item.receiver_telephone].GetCipher_sign();
                        }
                    }
                }
                return orderSensitiveInfos;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 计算关键字的index
        /// </summary>
        /// <param name="sessionKey"></param>
        /// <param name="orderSensitiveInfos"></param>
        /// <returns></returns>
        public List<orderSensitiveInfo> CalculateStringIndex(string sessionKey, List<orderSensitiveInfo> orderSensitiveInfos)
        {
            try
            {
                InitApiUserInfo(sessionKey);
                // Same request building as Encrypt, with the keyword field added last for each
                // order.
                List<string> request = new List<string>();
                foreach (orderSensitiveInfo item in orderSensitiveInfos)
                {
                    if (!string.IsNullOrWhiteSpace(item.receiver_telephone))
                    {
                        request.Add(item.receiver_telephone);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_mobile))
                    {
                        request.Add(item.receiver_mobile);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_name))
                    {
                        request.Add(item.receiver_name);
                    }
                    if (!string.IsNullOrWhiteSpace(item.receiver_address))
                    {
                        request.Add(item.receiver_address);
                    }
                    //商品名称
                    if (!string.IsNullOrWhiteSpace(item.keyword))
                    {
                        request.Add(item.keyword);
                    }
                }
                EncryptRequest encryptRequest = new EncryptRequest();
                encryptRequest.SetContents(request);
                // One encrypt call covers receiver fields and keywords together; results map back
                // through the same value-keyed lookup as in Encrypt.
                EncryptResponse response = _client.encrypt(encryptRequest);
                Dictionary<string, EncryptResultVo> dic = response.GetMap();
                foreach (orderSensitiveInfo item in orderSensitiveInfos)
                {
                    if (!string.IsNullOrWhiteSpace(item.receiver_name) && dic.ContainsKey(item.receiver_name))
                    {
                        if (dic[item.receiver_name].GetSuccess() == 1)
                        {
                            item.receiver_name = dic[item.receiver_name].GetCipher_sign();
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.receiver_address) && dic.ContainsKey(item.receiver_address))
                    {
                        if (dic[item.receiver_address].GetSuccess() == 1)
                        {
                            item.receiver_address = dic[item.receiver_address].GetCipher_sign();
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.receiver_mobile) && dic.ContainsKey(item.receiver_mobile))
                    {
                        if (dic[item.receiver_mobile].GetSuccess() == 1)
                        {
                            item.receiver_mobile = dic[item.receiver_mobile].GetCipher_sign();
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.receiver_telephone) && dic.ContainsKey(item.receiver_telephone))
                    {
                        if (dic[item.receiver_telephone].GetSuccess() == 1)
                        {
                            item.receiver_telephone = dic[item.receiver_telephone].GetCipher_sign();
                        }
                    }

                    //计算关键字index
                    if (!string.IsNullOrWhiteSpace(item.keyword) && dic.ContainsKey(item.keyword))
                    {
                        // The keyword is swapped for its cipher sign under the same rule as the
                        // other fields: it must be in the map with success equal to 1, otherwise
                        // it stays plain text.
                        if (dic[item.keyword].GetSuccess() == 1)
                        {
                            item.keyword = dic[item.keyword].GetCipher_sign();
                        }
                    }
                }
                return orderSensitiveInfos;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 判断数据是否为加密数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool isEncryptData(string data)
        {
            // Matches text that begins with "SV", then zero or more digits, then "@", with
            // anything after. Example: "SV12@ab" and "SV@" match, while "XSV1@a" and null return
            // false.
            string pattern = @"^SV\d*@.*";
            if (data == null || !System.Text.RegularExpressions.Regex.IsMatch(data, pattern))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 修改数据结果集中的加密数据为index数据
        /// </summary>
        /// <param name="encryptCode"></param>
        /// <returns></returns>
        public static string GetIndexData(string encryptCode)
        {
            if (isEncryptData(encryptCode))
            {
                // Splits on "##", dropping empty pieces, and returns the second piece when there
                // is one. Example: "SV1@a##b##c" gives "b". A matching string with no "##", or any
                // text failing isEncryptData, is returned as given.
                string[] sArray = encryptCode.Split("##", StringSplitOptions.RemoveEmptyEntries);
                if (sArray.Length > 1)
                {
                    return sArray[1];
                }
            }
            return encryptCode;
        }
        /// <summary>
        /// 日志卖家中心API构造函数
        /// </summary>
        /// <param name="apiInfo"></param>
        public ApiEncryptClient(ApiInfo apiInfo)
        {
            // Leaves instance null and key, secret and URL at their built-in values; this object
            // is used for log upload.
            this.apiInfo = apiInfo;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="data_type">数据类型：login代表登录日志，order订单日志</param>
        /// <param name="paramKeyValues">json格式数据</param>
        /// <param name="strRequest"></param>
        public void ExecuteUploadListApi(string data_type, IDictionary<string, object> paramKeyValues, out string strRequest)
        {
            
            // Assigned first so the out parameter has a value on every path out of the method.
            strRequest = string.Empty;
            try
            {
                // Wraps the single dictionary in a one-element array, e.g.
                // {"data_type":"login","data":[{"result":0,...}]}; the same string is handed back
                // through strRequest for the caller to store.
                strRequest = JsonSerializer.Serialize(new { data_type = data_type, data = new[] { paramKeyValues } });
                using (HttpClient httpClient = new HttpClient())
                {
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, apiInfo.ApiUrl);
                    request.Content = new StringContent(strRequest, Encoding.UTF8, "application/json");
                    // Sends synchronously; EnsureSuccessStatusCode throws for a non-success
                    // status, so a rejected upload reaches the caller as an exception rather than
                    // a return value.
                    httpClient.Send(request).EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 转换DateTime to timestap
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long ConvertTimeStamp(DateTime time)
        {
            // Whole seconds since the Unix epoch in UTC. A Local or Unspecified time is first
            // converted from local time, and Convert.ToInt64 rounds fractional seconds to the
            // nearest value, with halves going to even. Example: UnixEpoch plus 90.4 seconds gives
            // 90.
            return Convert.ToInt64((time.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds);
        }
    }

}
