/*
 * Shared helpers for notification. They hold the SMTP session kept in a DataContract file under
 * the common application data folder, write log lines through CollectorCommServer.WriteLog, and
 * build and send mail with MailKit. MakeMesaageHeader checks the sender and recipients and
 * produces a MimeMessage with its headers, and MailSend checks the session fields before it
 * connects, authenticates and sends. Both report failures as NotifyDefine codes instead of
 * throwing, and both return 1 on success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using NotifyData;

namespace CollectorService
{
    /// <summary>
    /// 通知の共通処理(ログ、あて先、メール作成と送信、SMTPセッション)
    /// </summary>
    class NotifyCommon
    {
        /// <summary>
        /// Set from SetNotifySettings. MailSend does not read this property; it takes the flag as a
        /// parameter.
        /// </summary>
        public bool isNoCheckCertification { get; set; }

        // SMTPセッション (起動時にセッションファイルから読む。保存はSaveSession)
        public NotifySession nSession { get; set; }

        public NotifyCommon()
        {
            // A missing or unreadable session file gives a default NotifySession, and a read
            // failure is only logged.
            nSession = LoadSession();
        }

        internal static string DataFolder()
        {
            // The folder is CommonApplicationData\FldrNameCo\FldrNameApp\FileNameAppData. The
            // session file and the OAuth2 data folder both sit under it.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                Constants.FldrNameCo, Constants.FldrNameApp, Constants.FileNameAppData);
        }

        private static string SessionFile()
        {
            return Path.Combine(DataFolder(), NotifyDefine.FILENAME_SMTP_SESSION);
        }

        private NotifySession LoadSession()
        {
            try
            {
                if (File.Exists(SessionFile()))
                {
                    using (FileStream fs = File.OpenRead(SessionFile()))
                    {
                        return (NotifySession)new DataContractSerializer(typeof(NotifySession)).ReadObject(fs);
                    }
                }
            }
            catch (Exception e)
            {
                DoLog("Failed to read session file " + e.Message);
            }
            return new NotifySession();
        }

        // セッションファイルへ保存する
        public void SaveSession()
        {
            try
            {
                // Creates the folder on first save and does nothing if it already exists.
                // File.Create overwrites an earlier file, and errors are only logged, so callers
                // are not told about them.
                Directory.CreateDirectory(DataFolder());
                using (FileStream fs = File.Create(SessionFile()))
                {
                    new DataContractSerializer(typeof(NotifySession)).WriteObject(fs, nSession);
                }
            }
            catch (Exception e)
            {
                DoLog("Failed to write session file " + e.Message);
            }
        }

        public void DoLog(string msg)
        {
            CollectorCommServer.WriteLog(NotifyDefine.FILENAME_LOG, msg);
        }

        public void DoLogNpgsqlException(string method, string msg, string sql, string db)
        {
            DoLog("NpgsqlException Method=" + method + " DB=" + db + " SQL=" + sql + " Message=" + msg);
        }

        // カンマ・空白で区切ったアドレスをリストに追加する
        public void SpritStringCommaSpace(string str, ref List<string> list)
        {
            if (str == null) return;
            foreach (string s in str.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(s.Trim());
            }
        }

        // 日本語ならiso-2022-jp、それ以外はUTF-8
        public Encoding GetEMailEncoding()
        {
            // Depends on the UI culture of the calling thread, so different threads may pick
            // different encodings.
            if (Thread.CurrentThread.CurrentUICulture.LCID == Constants.lcidJA)
            {
                return Encoding.GetEncoding("iso-2022-jp");
            }
            return Encoding.UTF8;
        }

        // メールヘッダ作成: 1=正常 ERR_ADR_FROM/ERR_ADR_TO=アドレス不正
        public short MakeMesaageHeader(Encoding enc, string from, string to, string subject, out MimeMessage message)
        {
            message = new MimeMessage();
            MailboxAddress addrFrom;
            InternetAddressList addrTo;
            // Cloned so that setting CharsetEncoding does not change MimeKit's shared default
            // options.
            ParserOptions opt = ParserOptions.Default.Clone();
            opt.CharsetEncoding = enc;

            if (string.IsNullOrEmpty(from) || !MailboxAddress.TryParse(opt, from, out addrFrom))
            {
                return NotifyDefine.ERR_ADR_FROM;
            }
            List<string> toList = new List<string>();
            SpritStringCommaSpace(to, ref toList);
            // Recipients are joined again with commas, so "a@x b@y" is parsed as the list
            // "a@x,b@y". On any address error the out message is an empty MimeMessage, not null.
            if (toList.Count == 0 || !InternetAddressList.TryParse(opt, string.Join(",", toList), out addrTo))
            {
                return NotifyDefine.ERR_ADR_TO;
            }
            message.From.Add(addrFrom);
            message.To.AddRange(addrTo);
            message.Headers.Replace(HeaderId.Subject, enc, subject);
            message.Date = DateTimeOffset.Now;
            return 1;
        }

        // SMTP送信: 1=正常、設定不正・例外はNotifyDefineのエラーコード
        public short MailSend(MimeMessage message, bool isNoCheckCert)
        {
            // The checks run in order and the first failure returns its code without connecting. A
            // timeout of -1 is accepted and leaves the client's default in place, while 0 or below
            // -1 is rejected. With OAuth2 no password is needed.
            NotifySession s = nSession;
            if (string.IsNullOrEmpty(s.hostName)) return NotifyDefine.ERR_SMTP_HOST;
            if (s.portNo < 1 || s.portNo > 65535) return NotifyDefine.ERR_SMTP_PORT;
            if (s.useAuthentication && string.IsNullOrEmpty(s.userName)) return NotifyDefine.ERR_SMTP_ACCOUNT;
            if (s.useAuthentication && !s.isOAuth2 && string.IsNullOrEmpty(s.password)) return NotifyDefine.ERR_SMTP_PASSWORD;
            if (s.timeout == 0 || s.timeout < -1) return NotifyDefine.ERR_SMTP_TIMEOUT;

            try
            {
                using (SmtpClient client = new SmtpClient())
                {
                    if (s.timeout > 0) client.Timeout = s.timeout;
                    if (isNoCheckCert)
                    {
                        // When set, every server certificate is accepted regardless of validation
                        // errors.
                        client.ServerCertificateValidationCallback = (sender, cert, chain, errors) => true;
                    }
                    client.Connect(s.hostName, s.portNo, s.socketOptions);
                    if (s.useAuthentication)
                    {
                        if (s.isOAuth2)
                        {
                            // A token is fetched for each send, using the account name and the
                            // auth data folder under DataFolder.
                            string token = GoogleOAuth2.GetAccessToken(NotifyDefine.GOOGLE_OAUTH2_CLIENTID, NotifyDefine.GOOGLE_OAUTH2_CLIENTSECRET,
                                                                       s.userName, Path.Combine(DataFolder(), NotifyDefine.OAUTH2_AUTHDATA_FOLDER));
                            client.Authenticate(new SaslMechanismOAuth2(s.userName, token));
                        }
                        else
                        {
                            client.Authenticate(s.userName, s.password);
                        }
                    }
                    client.Send(message);
                    client.Disconnect(true);
                }
            }
            catch (Exception e)
            {
                DoLog(e.GetType().FullName + " Method=MailSend Exception Message=" + e.Message);
                // Any exception from connect, authentication or send is logged with its type name,
                // and ToErrorCode maps it to the returned code.
                return ToErrorCode(e);
            }
            return 1;
        }

        // 送信時の例外をエラーコードへ
        internal static short ToErrorCode(Exception e)
        {
            // Checks run top to bottom and the first match wins. A SocketException gives
            // HOSTNOTFOUND only for HostNotFound and SOCKET for any other error. Types that match
            // no check give ERR_SMTP_EXP_OTHER.
            SocketException se = e as SocketException;
            if (se != null)
            {
                return se.SocketErrorCode == SocketError.HostNotFound ? NotifyDefine.ERR_SMTP_HOSTNOTFOUND : NotifyDefine.ERR_SMTP_EXP_SOCKET;
            }
            if (e is AuthenticationException) return NotifyDefine.ERR_SMTP_EXP_AUTHENTICATION;
            if (e is SmtpCommandException) return NotifyDefine.ERR_SMTP_EXP_PIPELINESEND;
            if (e is ProtocolException) return NotifyDefine.ERR_SMTP_EXP_PROTOCOL;
            if (e is FormatException || e is ParseException) return NotifyDefine.ERR_SMTP_EXP_FORMAT;
            if (e is IOException) return NotifyDefine.ERR_SMTP_EXP_IO;
            return NotifyDefine.ERR_SMTP_EXP_OTHER;
        }
    }
}
