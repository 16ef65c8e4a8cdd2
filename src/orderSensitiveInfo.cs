namespace Torvoza.Kingshop.Api.VIPMarketPlaceSafe
{
    /// <summary>
    /// One order's receiver data. The receiver fields hold plaintext or ciphertext depending on
    /// which ApiEncryptClient call last ran, since those calls overwrite them in place. Decrypt
    /// fills KeyWordByText with a comma-separated list of codes. CalculateStringIndex replaces
    /// keyword with its cipher sign.
    /// </summary>
    public class orderSensitiveInfo
    {
        #region Properties

        /// <summary>
        /// 订单信息
        /// </summary>
        public string orders_no { get; set; }
        /// <summary>
        /// 子订单
        /// </summary>
        public string eorderid { get; set; }
        /// <summary>
        /// 收件人省份
        /// </summary>
        public string receiver_province { get; set; }
        /// <summary>
        /// 收件人城市
        /// </summary>
        public string receiver_city { get; set; }
        /// <summary>
        /// 收件人地区
        /// </summary>
        public string receiver_district { get; set; }
        /// <summary>
        /// 收件人地址
        /// </summary>
        public string receiver_address { get; set; }

        /// <summary>
        /// 收件人姓名
        /// </summary>
        public string receiver_name { get; set; }

        /// <summary>
        /// 收件人手机
        /// </summary>
        public string receiver_mobile { get; set; }

        /// <summary>
        /// 收件人电话
        /// </summary>
        public string receiver_telephone { get; set; }

        /// <summary>
        /// 备用：商品名称
        /// </summary>
        public string keyword { get; set; }

        /// <summary>
        /// 检索时，记录合法的电话号码
        /// </summary>
        public string KeyWordByPhone { get; set; }

        /// <summary>
        /// 记录合法的信息
        /// </summary>
        public string KeyWordByText { get; set; }
        #endregion
    }
}
