/*
 * Exposes decrypt, encrypt and keyword-index operations by passing each call straight to one
 * ApiEncryptClient built in the constructor. It adds no logic of its own and returns the same
 * list, edited in place, that ApiEncryptClient returns.
 */
using System.Collections.Generic;

namespace Torvoza.Kingshop.Api.VIPMarketPlaceSafe
{
    public class OrderDecrypt
    {
        private ApiEncryptClient _apiClientEncrypt;

        /// <summary>
        /// The empty defaults make ApiEncryptClient keep its built-in key, secret and URL, since it
        /// ignores blank arguments.
        /// </summary>
        public OrderDecrypt(string newVIPMarketPlaceAppKey ="", string newVIPMarketPlaceAppSecret = "", string newVIPMarketPlaceServiceUrl = "")
        {
            _apiClientEncrypt = new ApiEncryptClient(newVIPMarketPlaceAppKey, newVIPMarketPlaceAppSecret, newVIPMarketPlaceServiceUrl);
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="orderSensitiveInfos"></param>
        /// <returns></returns>
        public List<orderSensitiveInfo> DecryptValue(string sessionKey, List<orderSensitiveInfo> orderSensitiveInfos)
        {
            return _apiClientEncrypt.Decrypt(sessionKey, orderSensitiveInfos);
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="orderSensitiveInfos"></param>
        /// <returns></returns>
        public List<orderSensitiveInfo> EncryptValue(string sessionKey, List<orderSensitiveInfo> orderSensitiveInfos)
        {
            return _apiClientEncrypt.Encrypt(sessionKey,orderSensitiveInfos);
        }

        /// <summary>
        /// 计算关键字的index
        /// </summary>
        /// <param name="orderSensitiveInfos"></param>
        /// <returns></returns>
        public List<orderSensitiveInfo> CalculateStringIndex(string sessionKey, List<orderSensitiveInfo> orderSensitiveInfos)
        { 
            return _apiClientEncrypt.CalculateStringIndex(sessionKey,orderSensitiveInfos);
        }
    }
}
