namespace Torvoza.Kingshop.Api.Interface
{
    public class ApiInfo
    {
        #region Properties

        /// <summary>
        /// 店铺的AppKey
        /// </summary>
        public string AppKey { get; set; }

        /// <summary>
        /// 卖家编号
        /// </summary>
        public string SellerNo { get; set; }

        /// <summary>
        /// 日志上传地址
        /// </summary>
        public string ApiUrl { get; set; }
        #endregion
    }
}
