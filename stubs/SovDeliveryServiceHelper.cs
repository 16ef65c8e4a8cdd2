// 桩：代替唯品会批量加解密服务及其 SDK 客户端，在进程内用 System.Security.Cryptography 完成加解密
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Osp.Sdk.Context;

namespace vipapis.marketplace.delivery
{
    public class SovDeliveryServiceHelper
    {
        public class SovDeliveryServiceClient
        {
            /// <summary>
            /// 加密：每个不同的内容得到 SV1@密文##index
            /// </summary>
            public EncryptResponse encrypt(EncryptRequest request)
            {
                byte[] key = GetKey();
                Dictionary<string, EncryptResultVo> map = new Dictionary<string, EncryptResultVo>();
                foreach (string content in request.GetContents())
                {
                    if (map.ContainsKey(content))
                    {
                        continue;
                    }
                    using (Aes aes = Aes.Create())
                    {
                        aes.Key = key;
                        byte[] iv = aes.IV;
                        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(content), iv);
                        byte[] data = new byte[iv.Length + cipher.Length];
                        iv.CopyTo(data, 0);
                        cipher.CopyTo(data, iv.Length);
                        EncryptResultVo vo = new EncryptResultVo();
                        vo.SetSuccess(1);
                        vo.SetCipher_sign("SV1@" + Convert.ToBase64String(data) + "##" + GetIndex(key, content));
                        map[content] = vo;
                    }
                }
                EncryptResponse response = new EncryptResponse();
                response.SetMap(map);
                return response;
            }

            /// <summary>
            /// 解密：能在本密钥下解开且index相符的密文 state 为 1，否则为 0
            /// </summary>
            public List<DecryptData> decrypt(DecryptRequest request)
            {
                byte[] key = GetKey();
                List<DecryptData> result = new List<DecryptData>();
                foreach (EncryptData encryptData in request.GetEncrypt_datas())
                {
                    List<DecryptItem> items = new List<DecryptItem>();
                    foreach (string code in encryptData.GetEncrypt_codes())
                    {
                        string text = Decode(key, code);
                        DecryptItem item = new DecryptItem();
                        item.SetEncrypt_code(code);
                        item.SetState(text == null ? 0 : 1);
                        item.SetDecrypt_code(text ?? "");
                        items.Add(item);
                    }
                    DecryptData decryptData = new DecryptData();
                    decryptData.SetOrder_id(encryptData.GetOrder_id());
                    decryptData.SetDecrypt_items(items);
                    result.Add(decryptData);
                }
                return result;
            }

            private static byte[] GetKey()
            {
                InvocationContext context = Factory.GetInstance();
                if (string.IsNullOrEmpty(context.AccessToken))
                {
                    throw new InvalidOperationException("access token (session key) is empty");
                }
                return SHA256.HashData(Encoding.UTF8.GetBytes(context.AppSecret + "\n" + context.AccessToken));
            }

            private static string GetIndex(byte[] key, string text)
            {
                return Convert.ToHexString(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
            }

            private static string Decode(byte[] key, string code)
            {
                int at = code.IndexOf('@');
                int sharp = code.LastIndexOf("##", StringComparison.Ordinal);
                if (!code.StartsWith("SV", StringComparison.Ordinal) || at < 0 || sharp < at)
                {
                    return null;
                }
                try
                {
                    byte[] data = Convert.FromBase64String(code.Substring(at + 1, sharp - at - 1));
                    using (Aes aes = Aes.Create())
                    {
                        aes.Key = key;
                        string text = Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
                        return GetIndex(key, text) == code.Substring(sharp + 2) ? text : null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
