/*
 * Groups one program name with its per-path PrgInfo entries as a data contract and derives summary
 * values from them. The copy constructor deep-copies each entry, and the getters only read the
 * list.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace MibeVio
{
    /// <summary>
    /// マルチパスプログラム情報
    /// </summary>
    [DataContract]
    public class MltPrgInfo
    {
        /// <summary>
        /// プログラム名
        /// </summary>
        [DataMember]
        public string name { get; set; }

        /// <summary>
        /// プログラムリスト
        /// </summary>
        [DataMember]
        public List<PrgInfo> prg { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MltPrgInfo()
        {
            name = "";
            prg = new List<PrgInfo>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="src">コピー元</param>
        public MltPrgInfo(MltPrgInfo src)
        {
            this.name = src.name;
            this.prg = new List<PrgInfo>();
            foreach (PrgInfo pf in src.prg)
            {
                prg.Add(new PrgInfo(pf));
            }
        }

        /// <summary>
        /// メインプログラムコメント文字列取得(先頭1行)
        /// </summary>
        /// <returns>メインプログラムコメント文字列</returns>
        public string GetComment()
        {
            // The comment comes from the first entry whose pathNo is 1, whatever its position; any
            // later path-1 entries are ignored.
            foreach (PrgInfo pf in prg)
            {
                if (pf.pathNo == 1)
                {
                    return pf.comment;
                }
            }

            // With no path-1 entry, including an empty list, the result is an empty string rather
            // than null.
            return "";
        }

        /// <summary>
        /// プログラムサイズ取得(byte)
        /// </summary>
        /// <returns>プログラムサイズ</returns>
        public long GetSize()
        {
            long size = 0;

            // Sizes are summed across every path, so entries of 120 and 80 bytes give 200; an
            // empty list gives 0.
            foreach (PrgInfo pf in prg)
            {
                size += pf.size;
            }

            return size;
        }

        /// <summary>
        /// 更新日時取得
        /// </summary>
        /// <returns>更新日時</returns>
        public DateTime GetDateTime()
        {
            foreach (PrgInfo pf in prg)
            {
                if (pf.pathNo == 1)
                {
                    return pf.dateTime;
                }
            }

            // Without a path-1 entry this returns the default DateTime (DateTime.MinValue), not
            // another path's time.
            return new DateTime();
        }
    }
}
