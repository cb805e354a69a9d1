/*
 * Builds one machine's detail panel. The action passes the nullable id to GetNCDetaiData, which
 * fills an NCDetail from the information, alarm and _operator tables, and the result is rendered
 * as the _NCDetaiTable partial view. The model is initialized first and then filled step by step,
 * so every early return still hands the view a complete object. Each query block catches its own
 * exceptions and returns what has been filled so far.
 */
namespace NCMonitorMVC.Controllers
{
    using Models;
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;

    public class NCDetailController : Controller
    {
        /// <summary>
        /// NCDetailTble
        /// </summary>
        /// <returns></returns>
        public ActionResult NCDetailTble(int?id)
        {
            ViewBag.machine_id = id;
        
            var NCList = GetNCDetaiData(id);
            // The id is kept in TempData for the next request only when _name is not empty, which
            // depends on what Init and the information row set.
            if(NCList._name != "")
            {
                this.TempData["MachineId"] = id;
            }
            // 取得したデータをNCDetaiTable_Viewに渡す
            return PartialView("_NCDetaiTable", NCList);
        }
        /// <summary>
        /// NCDetaiDataの繰り返し取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected NCDetail GetNCDetaiData(int? id)
        {

            // プロパティ設置_略名設置
            NCDetail NCList = new NCDetail();
            // Init runs before any return, so a null id or a failed query still gives the view a
            // model to render.
            NCList.Init();

            // idが取得されなかったらnullを返す
            if (id == null)
            {
                return NCList;
            }

            // DB作成
            using (mstatusDBContext db = new mstatusDBContext())
            {

            //名称設置

            try {
                // SQL文(ID指定で特定再取得)
                information information = (from p in db.information where p.C_id == id select p).FirstOrDefault();

                // 名前等の取得
                if (information != null)
                {
                    // 名前の取得
                    NCList._name = information.C_name;

                    // コメント取得
                    if (information.C_comment1 != "")
                    {
                        // A non-empty comment is wrapped in parentheses, e.g. "abc" becomes
                        // "(abc)"; an empty one leaves the field as Init set it.
                        NCList.C_comment1 = "(" + information.C_comment1 + ")";
                    }
                    if (information.C_comment2 != "")
                    {
                        NCList.C_comment2 = "(" + information.C_comment2 + ")";
                    }
                    if (information.C_comment3 != "")
                    {
                        NCList.C_comment3 = "(" + information.C_comment3 + ")";
                    }

                    // プログラム名の取得
                    NCList._prgname1 = information.C_prgname1;
                    NCList._prgname2 = information.C_prgname2;
                    NCList._prgname3 = information.C_prgname3;
                }
            }catch(Exception)
            {
                // A failure here returns before the alarm and operator tables are read, so their
                // lists keep their Init values.
                return NCList;
            }

            // 取得したアラームデータを作る
            try
            {
                var Alar = db.alarm.Where(a => a.C_id == id);
                alarm alarmlist = new alarm();
                alarmlist = Alar.FirstOrDefault();

                if (alarmlist != null)
                {
                    // A slot is cleared when any earlier slot is zero, so slots after the first
                    // empty one never show. Tracing 7,0,9,4,2: slots 5, 4 and 3 see slot 2 as zero
                    // and become 0, while slot 2 stays 0 because slot 1 is 7, giving 7,0,0,0,0.
                    if (alarmlist.C_almp1no4 == 0 || alarmlist.C_almp1no3 == 0 || alarmlist.C_almp1no2 == 0 || alarmlist.C_almp1no1 == 0)
                    {
                        alarmlist.C_almp1no5 = 0;
                    }
                    if (alarmlist.C_almp1no3 == 0 || alarmlist.C_almp1no2 == 0 || alarmlist.C_almp1no1 == 0)
                    {
                        alarmlist.C_almp1no4 = 0;
                    }
                    if (alarmlist.C_almp1no2 == 0 || alarmlist.C_almp1no1 == 0)
                    {
                        alarmlist.C_almp1no3 = 0;
                    }
                    if (alarmlist.C_almp1no1 == 0)
                    {
                        alarmlist.C_almp1no2 = 0;
                    }
                    // AlarmList is only replaced when a row exists for the id.
                    NCList.AlarmList = alarmlist;
                }
            }catch(Exception)
            {
                return NCList;
            }
            try
            {
                var Opera = db._operator.Where(a => a.C_id == id);
                _operator operatorlist = new _operator();
                operatorlist = Opera.FirstOrDefault();

                if (operatorlist != null)
                {
                    // Operator slots follow the same rule over three slots, e.g. 5,0,8 becomes
                    // 5,0,0.
                    if (operatorlist.C_oprmno2 == 0 || operatorlist.C_oprmno1 == 0)
                    {
                        operatorlist.C_oprmno3 = 0;
                    }
                    if (operatorlist.C_oprmno1 == 0)
                    {
                        operatorlist.C_oprmno2 = 0;
                    }

                    NCList.OperatorList = operatorlist;
                }
            }catch(Exception)
            {
                return NCList;
            }
            // 取得したデータを返す
            return NCList;
            }
        }
    }
}
