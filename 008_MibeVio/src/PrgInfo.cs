using System;
using System.Runtime.Serialization;

namespace MibeVio
{
    /// <summary>
    /// NC 上のプログラム情報
    /// </summary>
    [DataContract]
    public class PrgInfo : IEquatable<PrgInfo>
    {
        /// <summary>
        /// プログラム名
        /// </summary>
        [DataMember]
        public string name { get; set; }

        /// <summary>
        /// メインプログラムのコメント文字列(先頭1行のみ)
        /// サブプログラム時は空
        /// </summary>
        [DataMember]
        public string comment { get; set; }

        /// <summary>
        /// パス番号
        /// </summary>
        [DataMember]
        public short pathNo { get; set; }

        /// <summary>
        /// サイズ(byte)
        /// </summary>
        [DataMember]
        public long size { get; set; }

        /// <summary>
        /// NC 登録日時
        /// </summary>
        [DataMember]
        public DateTime dateTime { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrgInfo()
        {
            // Defaults keep name and comment non-null, so Equals and GetHashCode work on a fresh
            // instance; size stays 0 by default.
            name = "";
            comment = "";
            pathNo = 0;
            dateTime = new DateTime();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="src">コピー元</param>
        public PrgInfo(PrgInfo src)
        {
            // The source must not be null. Strings are immutable, so sharing the references is
            // enough for an independent copy.
            this.name = src.name;
            this.comment = src.comment;
            this.pathNo = src.pathNo;
            this.size = src.size;
            // Rebuilding from Ticks and Kind keeps both the instant and the Kind the source had.
            this.dateTime = new DateTime(src.dateTime.Ticks, src.dateTime.Kind);
        }

        /// <summary>
        /// 同一判定
        /// </summary>
        /// <param name="other">比較要素</param>
        /// <returns>判定結果</returns>
        public bool Equals(PrgInfo other)
        {
            // Identity is the program name only, compared case-insensitively. Two entries on
            // different paths, or with a different size or date, still count as equal, so
            // collections treat them as duplicates.
            if (other == null)
            {
                return (false);
            }

            // String.Equals with two null names returns true.
            return(String.Equals(name, other.name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 同一判定
        /// </summary>
        /// <param name="obj">比較要素</param>
        /// <returns>判定結果</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return (false);
            }

            // A non-PrgInfo object becomes null through "as", which the typed overload turns into
            // false.
            return (Equals(obj as PrgInfo));
        }

        /// <summary>
        /// Hash値
        /// </summary>
        /// <returns>Hash値</returns>
        public override int GetHashCode()
        {
            // This must use the same comparer as Equals so that names differing only in case hash
            // alike. StringComparer throws on a null name, so name must be set before the object
            // goes into a hash-based collection.
            return (StringComparer.OrdinalIgnoreCase.GetHashCode(name));
        }
    }
}
