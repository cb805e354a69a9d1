/*
 * Holds the serializable data for alarm notification by mail: per-machine notification targets
 * with their retry state, named recipient groups, global send settings, and SMTP session
 * parameters. The machine and group records keep their string members non-null in three ways: the
 * default constructors start them as empty strings, the copy constructors turn null source values
 * into empty strings, and ChkStringNull repairs an existing instance in place. That in-place
 * repair matters for instances built by DataContractSerializer, which does not run constructors.
 * NotifySession can be duplicated either as a new shallow clone or by overwriting the members of
 * an existing instance.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using MailKit.Security;

namespace NotifyData
{
    /// <summary>
    /// 警報通知データクラス
    /// </summary>
    [DataContract]
    public class NotifyMachineData
    {
        #region メンバ

        /// <summary> 自動付与番号 </summary>
        [DataMember]
        public int id { get; set; }

        /// <summary> 通知先のメールアドレス </summary>
        [DataMember]
        public string addressto { get; set; }

        /// <summary> 通知先のグループ名 </summary>
        [DataMember]
        public string group { get; set; }

        /// <summary> 通知先のグループ２名 </summary>
        [DataMember]
        public string group2 { get; set; }

        /// <summary> 装置名 </summary>
        [DataMember]
        public string name { get; set; }

        /// <summary> IPアドレス </summary>
        [DataMember]
        public string ipaddress { get; set; }

        /// <summary> ポート番号 </summary>
        [DataMember]
        public int portno { get; set; }

        /// <summary> メーカ名 </summary>
        [DataMember]
        public string ncmaker { get; set; }

        /// <summary> 機種名 </summary>
        [DataMember]
        public string ncmodel { get; set; }


        /// <summary> ハンドル </summary>
        [DataMember]
        public ushort handle { get; set; }


        /// <summary> 通知判断値 </summary>
        [DataMember]
        public bool isNotify { get; set; }

        /// <summary> 前回送信先のメールアドレス記録用 </summary>
        [DataMember]
        public string addresstoSend { get; set; }

        /// <summary> 再送中フラグ </summary>
        [DataMember]
        public bool isRetry { get; set; }

        /// <summary> 再送カウント数 </summary>
        [DataMember]
        public short retryNum { get; set; }

        /// <summary> 最終送信日時 </summary>
        [DataMember]
        public DateTime retryLastSendDT { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NotifyMachineData()
        {
            // Every string member starts as an empty string, so callers can compare or concatenate
            // without null checks; id, portno and handle keep their default of 0.
            addressto = "";
            group = "";
            group2 = "";
            name = "";
            ipaddress = "";
            ncmaker = "";
            ncmodel = "";
            // A new machine entry is notified by default and has to be switched off explicitly.
            isNotify = true;                // 通知する
            addresstoSend = "";
            isRetry = false;
            retryNum = 0;
            // new DateTime() equals DateTime.MinValue, the earliest representable time, so any
            // elapsed-time calculation against it gives a very large span.
            retryLastSendDT = new DateTime();
        }

        /// <summary>
        /// メンバコピー
        /// </summary>
        public NotifyMachineData(NotifyMachineData source)
        {
            // Value-type members are copied directly, while each string goes through a
            // null-to-empty check, so the copy never holds null even when the source does. Sharing
            // the string references needs no deeper copy because strings are immutable.
            this.id = source.id;

            if (source.addressto == null)
            {
                this.addressto = "";
            }
            else
            {
                this.addressto = source.addressto;
            }

            if (source.group == null)
            {
                this.group = "";
            }
            else
            {
                this.group = source.group;
            }

            if (source.group2 == null)
            {
                this.group2 = "";
            }
            else
            {
                this.group2 = source.group2;
            }

            if (source.name == null)
            {
                this.name = "";
            }
            else
            {
                this.name = source.name;
            }

            if (source.ipaddress == null)
            {
                this.ipaddress = "";
            }
            else
            {
                this.ipaddress = source.ipaddress;
            }

            this.portno = source.portno;

            if (source.ncmaker == null)
            {
                this.ncmaker = "";
            }
            else
            {
                this.ncmaker = source.ncmaker;
            }

            if (source.ncmodel == null)
            {
                this.ncmodel = "";
            }
            else
            {
                this.ncmodel = source.ncmodel;
            }

            this.handle = source.handle;

            // The retry fields (isNotify, addresstoSend, isRetry, retryNum, retryLastSendDT) are
            // carried over unchanged, so the copy is at the same point in the retry sequence as
            // the source.
            this.isNotify = source.isNotify;

            if(source.addresstoSend == null)
            {
                this.addresstoSend = "";
            }
            else
            {
                this.addresstoSend = source.addresstoSend;
            }

            this.isRetry = source.isRetry;
            this.retryNum = source.retryNum;
            this.retryLastSendDT = source.retryLastSendDT;
        }
        #endregion

        /// <summary>
        /// Applies the copy constructor's null-to-empty rule in place to all eight string members
        /// and leaves the other members untouched. Calling it twice has no further effect.
        /// </summary>
        public void ChkStringNull()
        {
            if (this.addressto == null)
            {
                this.addressto = "";
            }

            if (this.group == null)
            {
                this.group = "";
            }

            if (this.group2 == null)
            {
                this.group2 = "";
            }

            if (this.name == null)
            {
                this.name = "";
            }

            if (this.ipaddress == null)
            {
                this.ipaddress = "";
            }

            if (this.ncmaker == null)
            {
                this.ncmaker = "";
            }

            if (this.ncmodel == null)
            {
                this.ncmodel = "";
            }

            if (this.addresstoSend == null)
            {
                this.addresstoSend = "";
            }
        }
    }

    /// <summary>
    /// 警報通知データクラス　グループ
    /// </summary>
    [DataContract]
    public class NotifyGroupData
    {
        #region メンバ
        /// <summary> 名前</summary>
        [DataMember]
        public string name { get; set; }

        /// <summary> 名前２</summary>
        [DataMember]
        public string name2 { get; set; }

        /// <summary> 通知先のメールアドレス </summary>
        [DataMember]
        public string addressto { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NotifyGroupData()
        {
            // As with the machine record, the strings start empty rather than null.
            name = "";
            name2 = "";
            addressto = "";
        }

        /// <summary>
        /// メンバコピー
        /// </summary>
        public NotifyGroupData(NotifyGroupData source)
        {
            // Each of the three strings is copied, with null replaced by an empty string, so a
            // copy of a partly filled group is still fully non-null.
            if (source.name == null)
            {
                this.name = "";
            }
            else
            {
                this.name = source.name;
            }

            if (source.name2 == null)
            {
                this.name2 = "";
            }
            else
            {
                this.name2 = source.name2;
            }

            if (source.addressto == null)
            {
                this.addressto = "";
            }
            else
            {
                this.addressto = source.addressto;
            }
        }

        #endregion

        /// <summary>
        /// This is the in-place counterpart of the copy constructor above, for instances whose
        /// strings may be null.
        /// </summary>
        public void ChkStringNull()
        {
            if (this.name == null)
            {
                this.name = "";
            }

            if (this.name2 == null)
            {
                this.name2 = "";
            }

            if (this.addressto == null)
            {
                this.addressto = "";
            }
        }
    }

    /// <summary>
    /// 警報通知データクラス
    /// </summary>
    [DataContract]
    public class NotifySettings
    {
        #region メンバ
        /// <summary> 通知するか </summary>
        [DataMember]
        public bool isEnableNotify { get; set; }

        /// <summary> 送信元アドレス </summary>
        [DataMember]
        public string from { get; set; }

        /// <summary> CC全アドレス </summary>
        [DataMember]
        public string toall { get; set; }

        /// <summary> 証明書チェックを行わない </summary>
        [DataMember]
        public bool isNoCheckCertification { get; set; }

        /// <summary> メール送信停止時間 </summary>
        [DataMember]
        public DateTime mailSendStart { get; set; }

        /// <summary> メール送信停止時間 </summary>
        [DataMember]
        public DateTime mailSendEnd { get; set; }

        /// <summary> 切断時間 </summary>
        [DataMember]
        public short disConTm { get; set; }

        /// <summary> 切断再送する </summary>
        [DataMember]
        public bool isMailCntup { get; set; }

        /// <summary> 切断再送回数 </summary>
        [DataMember]
        public short resendNum { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NotifySettings()
        {
            // Notification starts disabled. disConTm and resendNum both default to 15 and
            // isMailCntup to true. mailSendStart and mailSendEnd are not assigned here, so they
            // stay at DateTime.MinValue.
            isEnableNotify = false;
            from = "";
            toall = "";
            isNoCheckCertification = false;
            disConTm = 15;
            isMailCntup = true;
            resendNum = 15;
        }

        /// <summary>
        /// メンバコピー
        /// </summary>
        public NotifySettings(NotifySettings source)
        {
            // All nine members are copied exactly as they are. Unlike the other record classes, a
            // null from or toall in the source stays null in the copy.
            this.isEnableNotify = source.isEnableNotify;
            this.from = source.from;
            this.toall = source.toall;
            this.isNoCheckCertification = source.isNoCheckCertification;
            this.mailSendStart = source.mailSendStart;
            this.mailSendEnd = source.mailSendEnd;
            this.disConTm = source.disConTm;
            this.isMailCntup = source.isMailCntup;
            this.resendNum = source.resendNum;
        }
        #endregion
    }

    /// <summary>
    /// NotifySessionクラス
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class NotifySession
    {
        #region メンバ
        /// <summary> ホスト名</summary>
        [DataMember()]
        public string hostName { get; set; }

        /// <summary> ポート番号 </summary>
        [DataMember()]
        public int portNo { get; set; }

        /// <summary> タイムアウト </summary>
        [DataMember()]
        public int timeout { get; set; }

        /// <summary> ユーザー名 </summary>
        [DataMember()]
        public string userName { get; set; }

        /// <summary> パスワード </summary>
        [DataMember()]
        public string password { get; set; }

        /// <summary> ユーザー認証を行うか </summary>
        [DataMember()]
        public bool useAuthentication { get; set; }

        /// <summary> SSL接続 </summary>
        [DataMember()]
        public SecureSocketOptions socketOptions { get; set; }

        /// <summary> OAuth2通信有無 </summary>
        [DataMember()]
        public bool isOAuth2 { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NotifySession()
        {
            // The defaults are port 0, a timeout of -1, empty credentials, and no authentication
            // or OAuth2. SecureSocketOptions.None is the MailKit option that uses no SSL or TLS at
            // all.
            this.hostName = "";
            this.portNo = 0;
            this.timeout = -1;
            this.userName = "";
            this.password = "";
            this.useAuthentication = false;
            this.socketOptions = SecureSocketOptions.None;
            this.isOAuth2 = false;
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns></returns>
        public NotifySession Clone()
        {
            // MemberwiseClone makes a shallow copy. Every member is a string, int, bool or enum,
            // so the clone shares no mutable state with the original, and later changes to one do
            // not affect the other.
            return (NotifySession)this.MemberwiseClone();
        }

        /// <summary>
        /// メンバコピー用
        /// </summary>
        /// <param name="to"></param>
        public void MemberCopy(NotifySession to)
        {
            // Copies all eight members from this instance into an existing target, which is the
            // reverse direction of a copy constructor. The target keeps its identity, so any code
            // holding a reference to it sees the new values; a null target throws
            // NullReferenceException at the first assignment.
            to.hostName = this.hostName;
            to.portNo = this.portNo;
            to.timeout = this.timeout;
            to.userName = this.userName;
            to.password = this.password;
            to.useAuthentication = this.useAuthentication;
            to.socketOptions = this.socketOptions;
            to.isOAuth2 = this.isOAuth2;
        }
        #endregion
    }
}
