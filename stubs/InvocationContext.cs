// 桩：代替唯品会开放平台 SDK 的调用上下文（Osp.Sdk.Context），只保存调用方设置的值
namespace Osp.Sdk.Context
{
    public class InvocationContext
    {
        internal string AppKey { get; private set; }
        internal string AppSecret { get; private set; }
        internal string AppURL { get; private set; }
        internal string AccessToken { get; private set; }
        internal int ConnectTimeOut { get; private set; }

        public void SetAppKey(string appKey) { AppKey = appKey; }
        public void SetAppSecret(string appSecret) { AppSecret = appSecret; }
        public void SetAppURL(string appURL) { AppURL = appURL; }
        public void SetAccessToken(string accessToken) { AccessToken = accessToken; }
        public void SetConnectTimeOut(int connectTimeOut) { ConnectTimeOut = connectTimeOut; }
    }

    public static class Factory
    {
        private static readonly InvocationContext instance = new InvocationContext();

        /// <summary>
        /// 共享的调用上下文
        /// </summary>
        public static InvocationContext GetInstance() { return instance; }
    }
}
