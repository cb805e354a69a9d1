/*
 * Aggregates NC alarms for a period, machine and groups, and renders them as a table, a pie chart
 * and a bar chart. Index fetches the aggregate list once and passes it with the page conditions as
 * a Tuple. NCAlertTable2, NCAlertPiGraph2 and NCAlertBarGraph2 each take that list, along with the
 * unit that selects whether percentages are by count (0) or by duration (1). The pie chart folds
 * small or trailing entries into one "Others" slice via ChangeToPiGraphData, using timeToString
 * and FractionRounding.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;

using NCMonitorMVC.Models;
using NCMonitorMVC.Filters;
using NCMonitorMVC.Services;

namespace NCMonitorMVC.Controllers
{
    public class NCAlertController : Controller
    {
        // GET: /NCAlert/

        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem,int? unit)
        {
            // A missing unit defaults to 0, so percentages are by occurrence count.
            int viewunit = unit == null ? 0 : (int)unit;
            ViewBag.c_unit = viewunit;

            var Service = new NCAlertRecordService();
            List<NCAlertStatus> NCAlertList;
            // A negative return from the service is treated as failure, and the page still
            // renders, with an empty list.
            if (Service.GetNCAlertAggregateList(PageItem.StartDateTime,
                                                 PageItem.EndDateTime,
                                                 PageItem.MachineId,
                                                 PageItem.Group1Name,
                                                 PageItem.Group2Name,
                                                 viewunit,
                                                 out NCAlertList) < 0)
            {
                NCAlertList = new List<NCAlertStatus>();
            }

            // 各ビューをTupleでモデルに渡す
            var model = new Tuple<PageConditionItem, IEnumerable<NCAlertStatus>>(PageItem, NCAlertList);

            return View(model);
        }

        /// <summary>
        /// 初期ページのリダイレクト処理
        /// </summary>
        /// <returns></returns>
        public ActionResult JumpToPageConditionPage()
        {
            // ページ条件選択ページへのリダイレクト条件の設定用整形データ
            var JumpControllPerm = new {
                PageTitle               = Resources.SharedString.TitleAlarmAnalysis,
                PageName                = "NCAlert",
                ActionName              = "Index",
                BMachineGroup           = true,
                BMachineName            = true,
                BDateTime               = true,
                BSpanTime               = false,
                BDownload               = true,
                BMultiMachine           = true
            };
            return RedirectToAction("Index",
                                    "PageCondition",
                                    JumpControllPerm);
        }
        
        /// <summary>
        /// NCアラートの表ビューの作成
        /// </summary>
        /// <param name="AlertList">NCアラートリスト</param>
        /// <returns></returns>
        public ActionResult NCAlertTable2(PageConditionItem PageItem,IEnumerable<NCAlertStatus> AlertList,int? unit)
        {
            // The unit is passed through unchanged here, so it may be null.
            ViewBag.c_unit = unit;

            // モデルの作成
            var CreatedModel = new List<NCAlertStatus>();
            // A null list gives an empty table rather than an error.
            if(AlertList != null) CreatedModel.AddRange(AlertList);

            var model = new Tuple<PageConditionItem, IEnumerable<NCAlertStatus>>(PageItem, CreatedModel);
            return PartialView("_NCAlertTable",model);
        }
        /// <summary>
        /// NCアラートの円グラフビューの作成
        /// </summary>
        /// <param name="AlertList">NCアラートリスト</param>
        /// <returns></returns>
        public ActionResult NCAlertPiGraph2(IEnumerable<NCAlertStatus> AlertList, int? unit)
        {
            ViewBag.c_unit = unit;

            if (AlertList != null)
            {
                // When there are no alarms, the action returns null, which MVC treats as an empty
                // result, so no chart is drawn.
                if (AlertList.Count() > 0)
                {
                    var model = ChangeToPiGraphData(AlertList.ToList(), unit);
                    return PartialView("_NCAlertPiGraph", model);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// NCアラートの棒グラフビューの作成
        /// </summary>
        /// <param name="AlertList">NCアラートリスト</param>
        /// <returns></returns>
        public ActionResult NCAlertBarGraph2(IEnumerable<NCAlertStatus> AlertList, int? unit)
        {
            ViewBag.c_unit = unit;

            if (AlertList == null)
            {
                return null;
            }

            var model = new List<NCAlertStatus>();
            // A blank zero entry is placed first, ahead of the real alarms.
            model.Add(new NCAlertStatus
                          {
                              Kind = " ",
                              Msg = " ",
                              Count = 0,
                              C_percent = 0.0,
                              Period = new TimeSpan(0, 0, 0),
                              P_string = " ",
                              P_percent = 0.0
                          });

            model.AddRange(AlertList);
            // With the blank entry counted, more than one item means at least one real alarm
            // exists; otherwise nothing is drawn.
            if (model.Count > 1)
            {
                return PartialView("_NCAlertBarGraph", model);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Converts ticks to text, folding days into hours; for example, 1 day 2 h 0 min 5 s gives
        /// "26" plus the hour unit followed by "5" plus the second unit. Zero-valued parts are
        /// skipped, so a duration under one second returns null.
        /// </summary>
        public static string timeToString(long t)
        {
            string result = null;
            if (TimeSpan.FromTicks(t).Days > 0 || TimeSpan.FromTicks(t).Hours > 0)
            {
                result = (TimeSpan.FromTicks(t).Days * 24 + TimeSpan.FromTicks(t).Hours) + NCMonitorMVC.Resources.SharedString.DatetimeHour;
            }
            if (TimeSpan.FromTicks(t).Minutes > 0)
            {
                result = result + TimeSpan.FromTicks(t).Minutes + NCMonitorMVC.Resources.SharedString.DatetimeMinute;
            }
            if (TimeSpan.FromTicks(t).Seconds > 0)
            {
                result = result + TimeSpan.FromTicks(t).Seconds + NCMonitorMVC.Resources.SharedString.DatetimeSecond;
            }
            return result;
        }

        /// <summary>
        /// Rounds to two decimal places for percentage display, midpoints away from zero as in
        /// NCAlertRecordService.
        /// </summary>
        public static double FractionRounding(double x)
        {
            return System.Math.Round(x,2,System.MidpointRounding.AwayFromZero);
        }

        protected List<NCAlertStatus> ChangeToPiGraphData(List<NCAlertStatus> AlertList,int? unit)
        {

            // With fewer than two entries there is nothing to fold, so the list is returned as is.
            if (AlertList == null) return null;
            if (AlertList.Count() < 2) return AlertList;
            var CreatedList = new List<NCAlertStatus>();

            //モーダル用に%値が低くなってしまう分を"Others"に入れるための変数
            int OtherCnt = 0;
            long OtherPeriod = 0;
            //％値計算のために必要
            long PeriodSum = AlertList.Sum(a => a.Period.Ticks);
            long CntSum = AlertList.Sum(a => a.Count);
            //AlertListの何件目を参照しているか調べるために必要
            int ListNum = 0;
            int ListCount = AlertList.Count();
            foreach (var al in AlertList)
            {
                // ListNum is 1-based, so with more than nine entries the ninth and later all go to
                // Others; for example, 12 entries leave at most 8 named slices. When unit is null,
                // only this position test can apply.
                ListNum++;
                //発生回数または時間の%が3未満のもの、及び9件目以降を"Others"にまとめる
                if ((unit == 0 && al.C_percent < 3)
                    ||(unit == 1 && al.P_percent < 3)
                    ||(ListNum>8 && ListCount>9))
                {
                    // Folded entries add both their count and their duration, whichever unit is
                    // displayed.
                    OtherCnt += al.Count;
                    OtherPeriod += al.Period.Ticks;
                }
                else
                {
                    CreatedList.Add(al);
                }
            }
            
            // An Others slice is added only when something was actually folded.
            if (OtherCnt > 0 || OtherPeriod > 0)
            {
                // For example, folding 3 of 60 occurrences gives a C_percent of 5.
                CreatedList.Add(new NCAlertStatus
                                    {
                                        Kind = "Others",
                                        Msg = "Other Total",
                                        Count = OtherCnt,
                                        C_percent = NCAlertController.FractionRounding((double)OtherCnt / (double)CntSum * 100.0),
                                        Period = TimeSpan.FromTicks(OtherPeriod),
                                        P_string = timeToString(OtherPeriod),
                                        P_percent = NCAlertController.FractionRounding((double)OtherPeriod / (double)PeriodSum * 100.0)
                                    });
            }
            return CreatedList;
        }

    } // public class
}
