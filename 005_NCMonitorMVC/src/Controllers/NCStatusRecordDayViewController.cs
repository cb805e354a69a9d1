/*
 * Builds one operating-status record per production day for a single machine over the chosen
 * period and passes the list to the view. Index first sends requests for all machines to the
 * condition page. It then widens the period to whole days and runs both bounds through
 * ProductionTimeService's daylight-saving adjustment. Finally it walks the period one day at a
 * time, asking a new NCStatusRecordService for each slice.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;

using NCMonitorMVC.Models;
using NCMonitorMVC.Filters;
using NCMonitorMVC.Services;
using System.Collections.Generic;

namespace NCMonitorMVC.Controllers
{
    public class NCStatusRecordDayViewController : Controller
    {
        // GET: /NCStatusRecordDayView/
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem)
        {
            //全部つられることを避ける
            if (PageItem.MachineId == -1) return JumpToPageConditionPage();

            var ListNCStatus = new List<NCStatusRecordContext>();
            
            
            // Service情報生成
            var service = new ProductionTimeService(PageItem.MachineId);

            // 開始時間
            DateTimeOffset StartDateTime = PageItem.StartDateTime;

            // 終了時間(本日は最大00:00～)
            DateTimeOffset EndDateTime = PageItem.EndDateTime;

            // 1日
            TimeSpan onedayspan = new TimeSpan(24,0,0); //1days
            
            // 生産日に合わせる
            StartDateTime -= PageItem.StartDateTime.TimeOfDay;
            // The end is cut back to midnight and one day is added so the last chosen day is fully
            // included; for example, an end of 10:30 on the 5th becomes 00:00 on the 6th.
            EndDateTime = EndDateTime - PageItem.EndDateTime.TimeOfDay + onedayspan;

            //サマータイムの加減算
            StartDateTime = service.ChangeDSTDateTime(StartDateTime);
            // The adjustment runs after the bounds are cut to midnight, so it acts on the day
            // boundaries rather than on the chosen times of day.
            EndDateTime = service.ChangeDSTDateTime(EndDateTime);

            // 1日精算
            DateTimeOffset TempStartDateTime = StartDateTime;
            // The first slice's end is one day after its start, computed by the service rather
            // than by plain addition.
            DateTimeOffset TempEndDateTime = service.GetDSTDateTime(TempStartDateTime, onedayspan);
            short RecNumber = 0;
            // Each pass yields one record, so a three-day range gives three records unless the
            // check for a future start stops the loop early.
            while (TempStartDateTime < EndDateTime)
            {
                // NCStatusRecordServiceインスタンス生成
                var NCService = new NCStatusRecordService(PageItem.MachineId, TempStartDateTime, TempEndDateTime);

                // 稼動時間情報取得
                var NCStatus = NCService.GetStatusRecord(true);
                // Day records are numbered from 0 for the first day in the range, rising by one
                // per later day.
                NCStatus.RecordId = RecNumber; //各ビューで日付降順で見れるようにレコードIDを書き換え

                // 稼動時間比率情報取得
                /*
                 * 停止情報を初回稼動RecordRateのc_timeに代入
                */
                NCStatus.NCStatusRecordRates.ElementAt(0).C_time = NCStatus.NCStatusRecords.ElementAt(0).C_time;

                ListNCStatus.Add(NCStatus);

                // 1日加算して次へ(サマータイム考慮)
                TempStartDateTime = TempEndDateTime;
                // The loop stops before building a slice that starts after now, so today is the
                // last day shown even when the range runs further.
                if (TempStartDateTime > DateTimeOffset.Now) break;
                TempEndDateTime = service.GetDSTDateTime(TempEndDateTime, onedayspan);
                RecNumber++;
            }
            // The view receives the chosen conditions through ViewBag alongside the list of day
            // records.
            ViewBag.Pageitem = PageItem;

            return View(ListNCStatus);
        }

        /// <summary>
        /// 初期ページのリダイレクト処理
        /// </summary>
        /// <returns></returns>
        public ActionResult JumpToPageConditionPage()
        {
            // ページ条件選択ページへのリダイレクト条件の設定用整形データ
            var JumpControllPerm = new {
                PageTitle               = Resources.SharedString.TitleNCStatusRecordDayView,
                PageName                = "NCStatusRecordDayView",
                ActionName              = "Index",
                BMachineGroup           = true,
                BMachineName            = true,
                BDateTime               = true,
                BSpanTime               = false,
                BDownload               = false,
                BMultiMachine           = false,
                BTime                   = false
            };
            // The anonymous object's properties become route values, telling the condition page
            // which selectors to show and where to return.
            return RedirectToAction("Index",
                                    "PageCondition",
                                    JumpControllPerm);
        }
    }// class
}
