namespace MibeVio
{
    /// <summary>
    ///通信サービス
    /// </summary>
    public static class CncCommService
    {
        /// <summary>
        /// 通信サービスアドレス設定
        /// </summary>
        /// <returns>アドレス</returns>
        public static string GetAddress()
        {
            return Constants.BaseAddress + @"/" + Constants.Endpoint;
        }

        /// <summary>
        /// 通信サービスアドレスベース設定
        /// </summary>
        /// <returns>アドレス</returns>
        public static string GetBaseAddress()
        {
            // The base alone is what a host passes as its base address, with the endpoint added
            // relative to it.
            return Constants.BaseAddress;
        }

        /// <summary>
        /// エンドポイント名設定
        /// </summary>
        /// <returns>エンドポイント名</returns>
        public static string GetEndpoint()
        {
            // This is the relative endpoint name, used together with GetBaseAddress.
            return Constants.Endpoint;
        }
    }
}
