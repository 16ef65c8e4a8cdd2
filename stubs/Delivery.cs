// 桩：代替唯品会开放平台 SDK 的批量加解密数据类型（vipapis.marketplace.delivery）
using System.Collections.Generic;

namespace vipapis.marketplace.delivery
{
    public class EncryptRequest
    {
        private List<string> contents;
        public List<string> GetContents() { return contents; }
        public void SetContents(List<string> value) { contents = value; }
    }

    public class EncryptResponse
    {
        private Dictionary<string, EncryptResultVo> map;
        public Dictionary<string, EncryptResultVo> GetMap() { return map; }
        public void SetMap(Dictionary<string, EncryptResultVo> value) { map = value; }
    }

    public class EncryptResultVo
    {
        private int success;
        private string cipher_sign;
        public int GetSuccess() { return success; }
        public void SetSuccess(int value) { success = value; }
        public string GetCipher_sign() { return cipher_sign; }
        public void SetCipher_sign(string value) { cipher_sign = value; }
    }

    public class DecryptRequest
    {
        private List<EncryptData> encrypt_datas;
        public List<EncryptData> GetEncrypt_datas() { return encrypt_datas; }
        public void SetEncrypt_datas(List<EncryptData> value) { encrypt_datas = value; }
    }

    public class EncryptData
    {
        private string order_id;
        private List<string> encrypt_codes;
        public string GetOrder_id() { return order_id; }
        public void SetOrder_id(string value) { order_id = value; }
        public List<string> GetEncrypt_codes() { return encrypt_codes; }
        public void SetEncrypt_codes(List<string> value) { encrypt_codes = value; }
    }

    public class DecryptData
    {
        private string order_id;
        private List<DecryptItem> decrypt_items;
        public string GetOrder_id() { return order_id; }
        public void SetOrder_id(string value) { order_id = value; }
        public List<DecryptItem> GetDecrypt_items() { return decrypt_items; }
        public void SetDecrypt_items(List<DecryptItem> value) { decrypt_items = value; }
    }

    public class DecryptItem
    {
        private string encrypt_code;
        private string decrypt_code;
        private int state;
        public string GetEncrypt_code() { return encrypt_code; }
        public void SetEncrypt_code(string value) { encrypt_code = value; }
        public string GetDecrypt_code() { return decrypt_code; }
        public void SetDecrypt_code(string value) { decrypt_code = value; }
        public int GetState() { return state; }
        public void SetState(int value) { state = value; }
    }
}
