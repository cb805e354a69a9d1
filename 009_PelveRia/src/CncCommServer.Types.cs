/*
 * Defines the private data holders that the rest of CncCommServer fills and reads: per-connection
 * state, offset records, offset settings and a data-file header. Every constructor sets each
 * property to 0, false, an empty string or a new instance, so no property starts as null. Offset
 * values are wrapped in Ofs (integer) or Ofsf (double), and each wrapper pairs the value with an
 * isExist flag. This lets an absent value be told apart from a real 0.
 */
using System;
using Npgsql;
using MibeVio;
using StarGate;
using System.Runtime.ExceptionServices;
using System.ServiceModel;

namespace PelveRia
{
    /// <summary>
    /// CNC番組情報取得に関する処理
    /// </summary>
    public partial class CncCommServer
    {
        /// <summary>
        /// NC情報
        /// </summary>
        private class CommInfo
        {
            public bool isUsing { get; set; }
            public UInt16 commID { get; set; }
            public string ip { get; set; }
            public Int16 progress { get; set; }
            public bool cancel { get; set; }

            public CommInfo()
            {
                this.isUsing = false;
                this.commID = 0;
                this.ip = "";
                this.progress = 0;
                this.cancel = false;
            }
            /// <summary>
            /// Chains to the parameterless constructor first, so every other field is reset before
            /// commID is set.
            /// </summary>
            public CommInfo(UInt16 commID): this()
            {
                this.commID = commID;
            }

            /// <summary>
            /// 初期化
            /// </summary>
            public void Init()
            {
                // Clears the usage state but leaves commID untouched, so an entry can be released
                // and reused under the same ID.
                this.isUsing = false;
                this.ip = "";
                this.progress = 0;
                this.cancel = false;
            }
        }

        /// <summary>
        /// オフセットデータ1NC区
        /// </summary>
        private class OfsData
        {
            public int no { get; set; }
            public Ofs x { get; set; }
            public Ofs y { get; set; }
            public Ofs z { get; set; }
            public Ofs r { get; set; }
            public Ofs q { get; set; }
            
            public OfsData()
            {
                no = 0;
                // Each axis gets its own Ofs instance, so setting x.value does not change y, z, r
                // or q.
                x = new Ofs();
                y = new Ofs();
                z = new Ofs();
                r = new Ofs();
                q = new Ofs();
            }
        }

        /// <summary>
        /// ゼロオフセットデータ1NC区
        /// </summary>
        private class GOfsData
        {
            public int no { get; set; }         // 座標番号
            public int tNo { get; set; }        // 補正工具番号
            public int tId1 { get; set; }       // 補正工具継続用ID
            public Ofsf x { get; set; }
            public Ofsf y { get; set; }
            public Ofsf z { get; set; }
            /// <summary>
            /// q holds an integer Ofs, unlike the double-based Ofsf used for the other axes of
            /// GOfsData.
            /// </summary>
            public Ofs q { get; set; }          // 象限角データ
            public Ofsf a { get; set; }

            public GOfsData()
            {
                no = 0;
                tNo = 0;
                tId1 = 0;
                x = new Ofsf();
                y = new Ofsf();
                z = new Ofsf();
                q = new Ofs();
                a = new Ofsf();
            }
        }

        /// <summary>
        /// オフセットデータ
        /// </summary>
        private class Ofs
        {
            /// <summary>
            /// A value of 0 is meaningful only when isExist is true; freshly built instances report
            /// false.
            /// </summary>
            public bool isExist { get; set; }
            public int value { get; set; }

            public Ofs()
            {
                isExist = false;
                value = 0;
            }
        }

        /// <summary>
        /// ゼロオフセットデータ（浮動小数点版）
        /// </summary>
        private class Ofsf
        {
            public bool isExist { get; set; }
            public double value { get; set; }

            public Ofsf()
            {
                isExist = false;
                // The integer literal 0 converts implicitly to 0.0.
                value = 0;
            }
        }

        /// <summary>
        /// オフセット情報
        /// </summary>
        private class OfsInfoF
        {
            public Int16 digit { get; set; }
            public bool isInch { get; set; }
            public Int16 ofsEnable { get; set; }
            public Int16 useNum { get; set; }
            public Int16 ofsType { get; set; }
            public Int16 dataType { get; set; }
            public Int16 length { get; set; }

            public OfsInfoF()
            {
                // All settings start at 0 and isInch at false, until code elsewhere assigns them.
                digit = 0;
                isInch = false;
                ofsEnable = 0;
                useNum = 0;
                ofsType = 0;
                dataType = 0;
                length = 0;
            }
        }

        /// <summary>
        /// NCデータファイルヘッダー
        /// </summary>
        private class InfoPD
        {
            public byte composition { get; set; }   // ブロック構成
            /// <summary>
            /// The version is stored as a double, unlike the integer version fields below it.
            /// </summary>
            public double fileVer { get; set; }     // バージョン:ファイル種別
            public string model { get; set; }       // 機械型式
            public int serialNo { get; set; }       // シリアル番号
            public int modelCode { get; set; }      // 機械型式コード
            public int verNo { get; set; }          // バージョン番号
            public int classNo { get; set; }        // 分類番号
            public int modelCode2 { get; set; }     // 機械型式コード2
            public int modelCode3 { get; set; }     // 機械型式コード3
            public string note { get; set; }        // バージョンメモ

            public InfoPD()
            {
                composition = 0;
                fileVer = 0;
                // The text fields start as empty strings rather than null, so they can be
                // concatenated or compared without a null check.
                model = "";
                serialNo = 0;
                modelCode = 0;
                verNo = 0;
                classNo = 0;
                modelCode2 = 0;
                modelCode3 = 0;
                note = "";
            }
        }
    }
}
