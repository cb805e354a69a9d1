/*
 * Connects to FANUC and Mitsubishi NC controllers through two driver classes and hands out 16-bit
 * handles that identify each connection. Both ConnectNC overloads are serialized by mtx. Each
 * takes the number after Handle, asks the chosen driver to open a link under that number, and on
 * success records the handle with its NC type code in NCID. InitializeSG starts both drivers.
 * UninitializeSG disconnects every handle in NCID and shuts down the Mitsubishi driver. The Int16
 * overload selects by the NCType codes, and the Int32 overload selects by model constants whose
 * sign marks the OpenCNC variant.
 */
using System;
using System.Collections;
using System.Threading;
using StarGate.DeviceModel;

namespace StarGate
{

/// <summary>
/// StarGateクラス
/// </summary>
public static partial class SG
{
        /// <summary>
        /// Last handle handed out. It is 0 when none has been issued yet, so the first connection
        /// gets 1, and it moves only when a connection succeeds.
        /// </summary>
        private static UInt16 Handle = 0;						// ハンドルに使用する変数
        /// <summary>
        /// Maps each open handle, stored as a boxed UInt16, to the Int16 NCType code it was opened
        /// with. UninitializeSG unboxes keys as UInt16, so keys must keep that exact type.
        /// </summary>
        private static System.Collections.Hashtable NCID = new System.Collections.Hashtable();

        // NCへのアクセスを排他制御するMutex
        private static Mutex mtx = new Mutex();
        private static Mutex mtx2 = new Mutex();

        /// <summary>
        /// Set by InitializeSG once both drivers start and cleared by UninitializeSG. While it is
        /// set, repeated InitializeSG calls return 0 without touching the drivers.
        /// </summary>
        private static bool AlreadyInitialize = false;

#region Public Constant
#region NCへの接続可能なType
        public const int FANUCSERIES = 100;					// FANUCシリーズ
        public const int MELDAS700L = (5);					// MELDAS-M700シリーズ
        public const int MELDAS800L = (8);					// MELDAS-M800シリーズ

        /// <summary>
        /// Each OpenCNC constant is the negative of its plain counterpart. The Int32 ConnectNC
        /// picks the OpenCNC path by the sign and negates the value back before passing it to the
        /// Mitsubishi driver.
        /// </summary>
        public const int FANUCSERIES_OC = -100;				// FANUCシリーズ(OpenCNC)
        public const int MELDAS700L_OC = (-5);				// MELDAS-M700シリーズ(OpenCNC)
        public const int MELDAS800L_OC = (-8);				// MELDAS-M800シリーズ(OpenCNC)
#endregion

#region PCファイル I/O オプションフラグ
        public const int FILE_OPEN_READ = 1;				// 読み込み
        public const int FILE_OPEN_WRITE = 2;				// 書き込み
        public const int FILE_OPEN_OVERWRITE = 3;			// 上書き
#endregion

#region 指令データ情報
        public const int PRG_INFO_MAXNUM = 0;				// 指令データファイル最大数
        public const int PRG_INFO_CURNUM = 1;				// 現在選択中の指令データファイル番号
        public const int PRG_INFO_RESTNUM = 2;				// 残りの指令データファイル数
        public const int PRG_INFO_CHARNUM = 3;				// 現在選択中指令データ文字数
        public const int PRG_INFO_RESTCHARNUM = 4;			// 残りの指令データ文字数

        #endregion
        #region NCType
        /// <summary>
        /// These Int16 codes select the Int16 ConnectNC overload. They are also the values that
        /// both overloads store in NCID, whichever constant set the caller used.
        /// </summary>
        public const Int16 FANUC_NC = 1;				// FANUC
        public const Int16 MITSUBISHI_NC = 2;				// 三菱
        public const Int16 FANUC_NC_OC = 3;				// FANUC
        public const Int16 MITSUBISHI_NC_OC = 4;			// 三菱
        #endregion

        /// <summary>
        /// Handle is reset once it goes past this value, so issued handles run from 1 to 65001 and
        /// then start again at 1. With Handle at 65000 the next handle is 65001; the call after
        /// that resets Handle to 0 and hands out 1.
        /// </summary>
        public const UInt16 MAX_HANDLE = 65000;

#endregion  
        /// <summary>
        //  NCとの接続を開始します。
        //     ip :	NC - IP Address   
        //     port : NC - Port No
        //     timeout : タイムアウト値[ms]: 3000[ms] で設定
        //     NcType : S.G(StarGate)で利用可能なNC
        //                                      NcGateway.FANUC_NC         : FANUCシリーズ
        //                                      NcGateway.MITSUBISHI_NC    : 三菱メルダスシリーズ
        //                                      NcGateway.FANUC_NC_OC      : FANUCシリーズ(オペレーションチェックボックスオン状態)
        //                                      NcGateway.MITSUBISHI_NC_OC : 三菱メルダスシリーズ(オペレーションチェックボックスオン状態)
        //  OUTPUT  Hndl: NCハンドル値
        /// </summary>
        static public Int16 ConnectNC(string ip, UInt16 port, Int32 timeout, Int16 ncType, out UInt16 Hndl)
        {
            // 他と同時に呼べないように排他制御
            mtx.WaitOne();
            Int16 err;
            try
            {

            if (Handle > MAX_HANDLE)
            {
                Handle = 0;
            }
            // The new number is only proposed here. Handle keeps its old value until the driver
            // accepts the connection, so a failed attempt leaves the same number for the next
            // call.
            UInt16 newHndl = (UInt16)(Handle + 1);

            // Failures return 0 through Hndl, which is never an issued handle because numbering
            // starts at 1.
            Hndl = 0;
            switch (ncType)
            {
                case FANUC_NC:
                    err = FANUC.ConnectNC(ip, port, timeout, newHndl);
                    if (err == 0)
                    {
                        // Hashtable.Add throws if the key already exists, so after a wrap a handle
                        // that is still connected makes this call throw.
                        NCID.Add(newHndl, FANUC_NC);
                        Hndl = newHndl;
                        Handle = newHndl;
                    }
                    break;
                case MITSUBISHI_NC:
                    err = CncDataReader.ConnectNC(ip, port, timeout, newHndl);
                    if (err == 0)
                    {
                        NCID.Add(newHndl, MITSUBISHI_NC);
                        Hndl = newHndl;
                        Handle = newHndl;
                    }
                    break;
                case FANUC_NC_OC:
                    err = FANUC.ConnectNC_OC(ip, port, timeout, newHndl);
                    if (err == 0)
                    {
                        NCID.Add(newHndl, FANUC_NC_OC);
                        Hndl = newHndl;
                        Handle = newHndl;
                    }
                    break;
                case MITSUBISHI_NC_OC:
                    err = CncDataReader.ConnectNC_OC(ip, port, timeout, newHndl);
                    if (err == 0)
                    {
                        NCID.Add(newHndl, MITSUBISHI_NC_OC);
                        Hndl = newHndl;
                        Handle = newHndl;
                    }
                    break;
                default:
                    // An unknown ncType returns 213 without calling any driver, and nothing is
                    // recorded.
                    err = 213;
                    break;
            }
            }
            finally
            {
            // 同時呼び出し制限を解除
            mtx.ReleaseMutex();
            }

            // The driver's result is returned unchanged, and 0 means connected. If NCID.Add
            // throws, the finally block still frees mtx and the exception reaches the caller.
            return err;

        }

        /// <summary>
        //  NCとの接続を開始します。
        //     ip :	NCのIPアドレス      
        //     port : NCのポートナンバー
        //     timeout : タイムアウト値[ms]: 3000[ms] で設定
        //     NcType : S.G(StarGate)で利用可能なNC
        //              NcGateway.FANUCSERIES        : FANUCシリーズ
        //              NcGateway.MELDAS700L         : 三菱メルダスM700L
        //              NcGateway.MELDAS800L         : 三菱メルダスM800L    
        //              NcGateway.FANUCSERIES_OC      : FANUCシリーズ(オペレーションチェックボックスオン状態)
        //              NcGateway.MELDAS700L_OC       : 三菱メルダスM700L(オペレーションチェックボックスオン状態)
        //              NcGateway.MELDAS800L_OC       : 三菱メルダスM800L(オペレーションチェックボックスオン状態)  
        //  
        //  OUTPUT  Hndl: NCハンドル値 
        /// </summary>
        static public Int16 ConnectNC(string ip, UInt16 port, Int32 timeout, Int32 ncType, out UInt16 Hndl)
        {
            // 他と同時に呼べないように排他制御
            mtx.WaitOne();
            Int16 err;
            try
            {

            if (Handle > MAX_HANDLE)
            {
                Handle = 0;
            }
            UInt16 newHndl = (UInt16)(Handle + 1);

            Hndl = 0;

            // For example, 100 goes to FANUC.ConnectNC. Any other non-negative value, such as 5 or
            // 8, goes to the Mitsubishi driver with the model number and is recorded as
            // MITSUBISHI_NC.
            if (ncType >= 0)
            {
                if (ncType == FANUCSERIES)// FANUCSERIES
                {
                    err = FANUC.ConnectNC(ip, port, timeout, newHndl);
                    if (err == 0)
                    {
                        NCID.Add(newHndl, FANUC_NC);
                        Hndl = newHndl;
                        Handle = newHndl;
                    }
                }
                else
                {
                    err = CncDataReader.ConnectNC(ip, port, timeout, ncType, newHndl);
                    if (err == 0)
                    {
                        NCID.Add(newHndl, MITSUBISHI_NC);
                        Hndl = newHndl;
                        Handle = newHndl;
                    }
                }
            }
            else//<0 OpenCNC
            {
                if (ncType == FANUCSERIES_OC)// FANUCSERIES_OC
                {
                    err = FANUC.ConnectNC_OC(ip, port, timeout, newHndl);
                    if (err == 0)
                    {
                        NCID.Add(newHndl, FANUC_NC_OC);
                        Hndl = newHndl;
                        Handle = newHndl;
                    }
                }
                else
                {
                    // ncType is negated, so MELDAS700L_OC (-5) reaches the driver as 5. Any
                    // negative value other than -100 takes this path.
                    err = CncDataReader.ConnectNC_OC(ip, port, timeout, -ncType, newHndl);
                    if (err == 0)
                    {
                        NCID.Add(newHndl, MITSUBISHI_NC_OC);
                        Hndl = newHndl;
                        Handle = newHndl;
                    }
                }
            }
            }
            finally
            {
            // 同時呼び出し制限を解除
            mtx.ReleaseMutex();
            }
            // The same handle numbering and NCID bookkeeping as the Int16 overload apply, so
            // handles from both overloads share one sequence and one table.
            return err;
        }

        /// <summary>
        /// S.G(StarGate)の初期化を行います。
        /// </summary>
        static public short InitializeSG()
        {
            // This check and the flag are not guarded by mtx.
            if (AlreadyInitialize)
                return 0;

            // The Mitsubishi driver is started only if the FANUC driver returned 0, and the first
            // nonzero code is returned.
            Int16 err = FANUC.Initialize();
            if (err == 0)
            {
                err = CncDataReader.Initialize();
            }
            // The flag is set only when both drivers start, so a later call tries again after a failure.
            if (err == 0)
                AlreadyInitialize = true;

            return err;
        }

        /// <summary>
        /// S.G(StarGate)の終了処理を行います。
        /// </summary>
        static public void UninitializeSG()
        {
            Int16 i, j;
            // Keys are copied to an array before any disconnect, so changes that DisconnectNC may
            // make to NCID do not disturb the enumeration.
            UInt16[] list = new UInt16[NCID.Count];

            i = 0;

            foreach (object key in NCID.Keys)
            {
                UInt16 Hndl = (UInt16)key;
                list[i] = Hndl;
                i++;
            }

            j = 0;
            // With no open handles, this skips the do-while, which would otherwise read list[0] of
            // an empty array.
            if (0 < i)
            {
                do
                {
                    DisconnectNC(list[j]);
                    j++;
                }
                while (j < i);
            }
            // Only the Mitsubishi driver is shut down here; AlreadyInitialize is reset, so a
            // later InitializeSG starts the drivers again.
            CncDataReader.Uninitialize();
            AlreadyInitialize = false;
            return;
        }

        /// <summary>
        /// NCプログラムファイル受信開始の前に呼ぶ関数
        /// </summary>
        /// <param name="Hndl">NCハンドル値</param>	
        static public Int16 ResetGetNCFile(UInt16 Hndl)
        {
            // Passes the handle unchanged to ResetGetFileSize and returns its code.
            return ResetGetFileSize(Hndl);
        }
}
}
