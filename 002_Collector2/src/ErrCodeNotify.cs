/*
 * Gives the notification screen its result codes. Only OK (1) and FAIL (0) are defined here; every
 * SMTP error member takes its value from NotifyDefine, so an error code returned by the service
 * can be cast straight to this enum.
 */
namespace Collector2
{
    /// <summary>
    /// 通知設定画面とサービスのエラーコード(サービスの戻り値はNotifyDefineのエラーコード)
    /// </summary>
    public enum ErrCodeNotify : short
    {
        ERR_OK = 1,                                                         // 正常(サービスのメール送信成功)
        ERR_FAIL = 0,                                                       // 失敗(入力チェック)
        /// <summary>
        /// These values come from NotifyDefine, so changing a constant there changes the code this
        /// enum reports.
        /// </summary>
        ERR_SMTP_INVALID_ADRTO = NotifyDefine.ERR_ADR_TO,
        ERR_SMTP_INVALID_ADRFROM = NotifyDefine.ERR_ADR_FROM,
        ERR_SMTP_INVALID_SMTPNAME = NotifyDefine.ERR_SMTP_HOST,
        ERR_PORT_INVALID = NotifyDefine.ERR_SMTP_PORT,
        ERR_SMTP_INVALID_ACCOUNT = NotifyDefine.ERR_SMTP_ACCOUNT,
        ERR_SMTP_INVALID_PASSWORD = NotifyDefine.ERR_SMTP_PASSWORD,
        ERR_TIMEOUT = NotifyDefine.ERR_SMTP_TIMEOUT,
        ERR_SMTP_EXPPROTOCOL = NotifyDefine.ERR_SMTP_EXP_PROTOCOL,
        ERR_SMTP_EXPSOCKET = NotifyDefine.ERR_SMTP_EXP_SOCKET,
        ERR_SMTP_EXPFORMAT = NotifyDefine.ERR_SMTP_EXP_FORMAT,
        ERR_SMTP_EXPIO = NotifyDefine.ERR_SMTP_EXP_IO,
        ERR_SMTP_EXPAUTHENTICATION = NotifyDefine.ERR_SMTP_EXP_AUTHENTICATION,
        ERR_SMTP_EXPOTHER = NotifyDefine.ERR_SMTP_EXP_OTHER,
        ERR_SMTP_HOSTNOTFOUND = NotifyDefine.ERR_SMTP_HOSTNOTFOUND,
    }
}
