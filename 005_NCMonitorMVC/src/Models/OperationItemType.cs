/*
 * Defines the input kinds an operation item can take. Numbering starts at 1, so a default enum
 * value of 0 names no kind.
 */
using System.Web;
using System.Web.UI;
using System.Web.Mvc;


namespace NCMonitorMVC.Models
{
    public enum OperationItemType
    {
        /// <summary>
        /// チェックボックス
        /// </summary>
        Check = 1,
        /// <summary>
        /// 整数入力
        /// </summary>
        NumberI,
        /// <summary>
        /// 小数入力
        /// </summary>
        NumberD,
        /// <summary>
        /// テキスト入力
        /// </summary>
        Text
    }

}
