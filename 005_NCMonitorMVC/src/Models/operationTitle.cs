/*
 * Describes an operation log page for data-contract serialization: page number, serial, title and
 * item titles, where each item has a number, serial, name and type code. operationPageTitle
 * carries the same page fields without the items. GetItemTypeString maps an item's type code to
 * the string text, checkbox or number.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace NCMonitorMVC.Models
{
    [DataContract]
    public class operationTitle
    {
        [DataMember]
        public int PageNo { get; set; }

        [DataMember]
        public int PageSno { get; set; }

        [DataMember]
        public string PageTitle { get; set; }

        [DataMember]
        public List<operationItemTitle> ItemTitle { get; set; }

        public operationTitle()
        {
            // The list starts empty, so items can be added without a null check.
            this.ItemTitle = new List<operationItemTitle>();
        }
    }


    public class operationPageTitle
    {
        [DataMember]
        public int PageNo { get; set; }

        [DataMember]
        public int PageSno { get; set; }

        [DataMember]
        public string PageTitle { get; set; }
    }


    public class operationItemTitle
    {
        [DataMember]
        public int ItemNo { get; set; }

        [DataMember]
        public int ItemSno { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public int ItemType { get; set; }


        public string GetItemTypeString()
        {
            // オペレーションログ入力入力項目の数値説明
            // [0:Text/1:CheckBox/2:Number/3:入力不可]
            string ret = "text";
            // Code 3 returns number, the same as 2, and any unknown code falls back to text like
            // 0; for example, 7 gives text.
            switch (this.ItemType)
            {
                case 0:
                default:
                    ret = "text";
                    break;
                case 1:
                    ret = "checkbox";
                    break;
                case 2:
                case 3:
                    ret = "number";
                    break;
            }

            return ret;
        }


    }
}
