/*
 * Checks three things about OrderDecrypt: filled receiver fields become cipher text while empty
 * ones stay empty, decryption restores the originals and moves a plain value to KeyWordByText, and
 * equal keywords yield equal indexes. Each test starts from new orders built by Orders() and
 * compares against another new copy.
 */
using System.Collections.Generic;
using Torvoza.Kingshop.Api.VIPMarketPlaceSafe;
using Xunit;

namespace Torvoza.Kingshop.Api.VIPMarketPlaceSafe.Tests
{
    public class OrderDecryptTests
    {
        private const string SessionKey = "session-key";
        private readonly OrderDecrypt orderDecrypt = new OrderDecrypt("app-key", "app-secret", "http://localhost/");

        private static List<orderSensitiveInfo> Orders()
        {
            // The second order's telephone is empty to cover the empty-field case.
            return new List<orderSensitiveInfo>
            {
                new orderSensitiveInfo { eorderid = "E1", receiver_name = "张三", receiver_address = "北京市海淀区1号", receiver_mobile = "13800000001", receiver_telephone = "010-1234567" },
                new orderSensitiveInfo { eorderid = "E2", receiver_name = "李四", receiver_address = "上海市浦东新区2号", receiver_mobile = "13900000002", receiver_telephone = "" }
            };
        }

        [Fact]
        public void EncryptValue_TurnsFilledFieldsIntoCipherSigns()
        {
            List<orderSensitiveInfo> orders = orderDecrypt.EncryptValue(SessionKey, Orders());

            foreach (orderSensitiveInfo order in orders)
            {
                Assert.True(ApiEncryptClient.isEncryptData(order.receiver_name));
                Assert.True(ApiEncryptClient.isEncryptData(order.receiver_address));
                Assert.True(ApiEncryptClient.isEncryptData(order.receiver_mobile));
            }
            // Only the filled telephone is expected to be encrypted; an empty one must come back
            // as an empty string, not cipher text or null.
            Assert.True(ApiEncryptClient.isEncryptData(orders[0].receiver_telephone));
            Assert.Equal("", orders[1].receiver_telephone);
        }

        [Fact]
        public void DecryptValue_GivesOriginalsBack_AndPlainTextGoesToKeyWordByText()
        {
            List<orderSensitiveInfo> orders = orderDecrypt.EncryptValue(SessionKey, Orders());
            // Puts plain text into one field to cover a value that was never encrypted.
            orders[1].receiver_address = "未加密地址";

            orders = orderDecrypt.DecryptValue(SessionKey, orders);

            List<orderSensitiveInfo> expected = Orders();
            Assert.Equal(expected[0].receiver_name, orders[0].receiver_name);
            Assert.Equal(expected[0].receiver_address, orders[0].receiver_address);
            Assert.Equal(expected[0].receiver_mobile, orders[0].receiver_mobile);
            Assert.Equal(expected[0].receiver_telephone, orders[0].receiver_telephone);
            // An order whose fields were all encrypted leaves KeyWordByText null.
            Assert.Null(orders[0].KeyWordByText);
            Assert.Equal(expected[1].receiver_name, orders[1].receiver_name);
            Assert.Equal(expected[1].receiver_mobile, orders[1].receiver_mobile);
            // The plain address is expected to be blanked and carried over in KeyWordByText
            // instead.
            Assert.Equal("", orders[1].receiver_address);
            Assert.Equal("未加密地址", orders[1].KeyWordByText);
        }

        [Fact]
        public void CalculateStringIndex_SameKeywordHasSameIndex()
        {
            List<orderSensitiveInfo> orders = Orders();
            // Both orders get the same keyword so their indexes can be compared.
            orders[0].keyword = "连衣裙";
            orders[1].keyword = "连衣裙";

            orders = orderDecrypt.CalculateStringIndex(SessionKey, orders);

            Assert.True(ApiEncryptClient.isEncryptData(orders[0].keyword));
            Assert.Equal(ApiEncryptClient.GetIndexData(orders[0].keyword), ApiEncryptClient.GetIndexData(orders[1].keyword));
            // The keyword comes back as cipher text whose index part differs from the whole value.
            // For a plain string, GetIndexData is expected to return the string unchanged.
            Assert.NotEqual(orders[0].keyword, ApiEncryptClient.GetIndexData(orders[0].keyword));
            Assert.Equal("连衣裙", ApiEncryptClient.GetIndexData("连衣裙"));
        }
    }
}
