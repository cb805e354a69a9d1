/*
 * Holds one machine's detail for output: its name, three program names, three comment fields, one
 * alarm row and one operator row. Init sets every string to empty and builds fresh alarm and
 * _operator objects. It then fills their numbered columns through reflection, building each
 * property name from the loop counters. Until Init runs, both lists stay null.
 */
namespace NCMonitorMVC.Models
{
    /// <summary>
    /// NC情報詳細(出力用)
    /// </summary>
    public class NCDetail
    {
        /// <summary>NC名称</summary>
        public string _name { get; set; }
        /// <summary>プログラム名1</summary>
        public string _prgname1 { get; set; }
        /// <summary>プログラム名2</summary>
        public string _prgname2 { get; set; }
        /// <summary>プログラム名3</summary>
        public string _prgname3 { get; set; }
        /// <summary>原因対策コメント</summary>
        public string C_comment1 { get; set; }
        /// <summary>原因対策振替1</summary>
        public string C_comment2 { get; set; }
        /// <summary>原因対策振替2</summary>
        public string C_comment3 { get; set; }

        // アラームメッセージグループ
        /// <summary>アラーム情報リスト</summary>
        public alarm AlarmList { get; set; }

        // オペレータメッセージグループ
        /// <summary>オペレータ情報リスト</summary>
        public _operator OperatorList { get; set; }

        public void Init()
        {
            _name = "";
            _prgname1 = "";
            _prgname2 = "";
            _prgname3 = "";
            C_comment1 = "";
            C_comment2 = "";
            C_comment3 = "";

            // アラーム初期値設定
            AlarmList = new alarm();
            // Three groups of five entries give 15 alarm slots, each with a number, a prefix and a
            // message. For i=2, j=4 the names are C_almp2no4, C_almp2prefix4 and C_almp2msg4.
            // GetProperty returns null for a name that alarm lacks, and the SetValue call on that
            // null then throws.
            for(short i = 1; i <= 3; i++)
            {
                for(short j = 1; j <= 5; j++)
                {
                    string AlarmColName = string.Format("C_almp{0}no{1}", i, j);
                    AlarmList.GetType().GetProperty(AlarmColName).SetValue(AlarmList, 0);
                    AlarmColName = string.Format("C_almp{0}prefix{1}", i, j);
                    AlarmList.GetType().GetProperty(AlarmColName).SetValue(AlarmList, "");
                    AlarmColName = string.Format("C_almp{0}msg{1}", i, j);
                    AlarmList.GetType().GetProperty(AlarmColName).SetValue(AlarmList, "");
                }
            }

            // オペレータメッセージ
            OperatorList = new _operator();
            // Declared as short because C_oprmno1..3 are short?. Reflection does not convert a
            // boxed int, so passing a literal 0 would throw ArgumentException.
            short int_val = 0;
            // Only slots 1 to 3 are reset; C_oprmno4/5 and C_oprmsg4/5 stay null.
            for (short j = 1; j <= 3; j++)
            {
                string OprName = string.Format("C_oprmno{0}", j);
                OperatorList.GetType().GetProperty(OprName).SetValue(this.OperatorList, int_val);
                OprName = string.Format("C_oprmsg{0}", j);
                OperatorList.GetType().GetProperty(OprName).SetValue(this.OperatorList, "");
            }
        }
    }
}
