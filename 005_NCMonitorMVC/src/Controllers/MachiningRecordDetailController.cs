/*
 * Builds one machine's production-run detail page for the chosen period, or redirects to the
 * multi-machine page when no machine is selected. Index loads the per-program runs, then scans the
 * NC status records in each idle gap around the runs for the first MEM-run entry. Those gap times,
 * or the runs' own start and end times as the page settings choose, bound a per-run status-record
 * query. The results go to the view in run order, along with the median-or-average cycle-time
 * flags and the page condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using NCMonitorMVC.ViewModels;
using NCMonitorMVC.Models;
using NCMonitorMVC.Enums;
using NCMonitorMVC.Functions;
using NCMonitorMVC.Logger;
using NCMonitorMVC.Services;
using NCMonitorMVC.Message;
using NCMonitorMVC.Filters;
using NCMonitorMVC.Resources;
using NCMonitorMVC.Common;

namespace NCMonitorMVC.Controllers
{
    public class MachiningRecordDetailController : Controller
    {
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem)
        {
            // st and et are reused by both loops: first as the bounds of each idle gap, then as
            // the bounds of each run's status window.
            DateTimeOffset st;
            DateTimeOffset et;
            // A value of 0 makes a window bound use the first MEM-run time from a gap; any other
            // value uses the run's own Start_time or End_time. A negative setting leaves the
            // default of 0.
            int StartType = 0;
            int EndType = 0;

            //設備が選択されていない場合、複数設備稼働実績へ
            if (PageItem.MachineId == -1)
                return RedirectToAction("Index", "PluralMachiningRecord", PageItem);

            PageSettingService pageSetteingService = new PageSettingService();
            int itemSetting;

            itemSetting = pageSetteingService.GetItemSetting("MachiningRecDetailStartType", 0);
            if (itemSetting >= 0) StartType = itemSetting;

            itemSetting = pageSetteingService.GetItemSetting("MachiningRecDetailEndType", 0);
            if (itemSetting >= 0) EndType = itemSetting;

            MachiningRecordService machiningRecordService = new MachiningRecordService(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime, PageItem.SpanTime);

            MachiningRecordDetail mcnRecordDetail = new MachiningRecordDetail();

            //プログラム稼働実績データセット
            mcnRecordDetail.mcnRcd = machiningRecordService.GetProgramMachiningRecord();

            // A null run list yields a 404, so the code below can rely on MachiningRecords.
            if (mcnRecordDetail.mcnRcd == null)
            {
                return HttpNotFound();
            }

            // 表示サイクルタイプを取得
            int displayCycleTimeType = 1;
            // Only a positive type replaces the default of 1 (median); only 2 switches the view to
            // the average.
            int cycleType = machiningRecordService.GetDisplayCycleTimeType();
            if (cycleType > 0) displayCycleTimeType = cycleType;

            // 中央値表示フラグ「CTMed」セット
            ViewBag.CTMed = "true";

            // 平均値表示フラグ「CTAvg」セット
            ViewBag.CTAvg = "false";

            // 中央値と平均値どちらを表示するか(表示サイクルタイプ = 2：CTAvg)
            if (displayCycleTimeType == 2)
            {
                ViewBag.CTMed = "false";
                ViewBag.CTAvg = "true";
            }

             //パネルタイトル用にグループ名をViewBagにセットする
            ViewBag.Group1Name = PageItem.Group1Name;
            ViewBag.Group2Name = PageItem.Group2Name;

            // NC状態記録
            NCStatusRecordService nscrService = new NCStatusRecordService(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime);
            List<NCStatusRecordData> statusRecords = nscrService.GetNCStatusRecordDataList();
            DateTimeOffset time;
            // After the first loop this holds Count + 1 times, one for each gap before, between
            // and after the runs.
            List<DateTimeOffset> lastStartDts = new List<DateTimeOffset>();

            //各系列情報の集合日時絞込み
            // lastStartDt  =  系列[n].制御シーケンス番号 <= NC状態記録[系列[n].制御シーケンス番号].工程毎に記録した単Time Where NC状態記録[系列[n].制御シーケンス番号].制御モード = 1(MEM運転)
            for (int I = 0; I <= mcnRecordDetail.mcnRcd.MachiningRecords.Count; I++)
            {  //要素数が7なら0～6を走査（この7は（工程数＋１）です。）
                if (I == 0)
                    st = PageItem.StartDateTime;
                else
                    st = mcnRecordDetail.mcnRcd.MachiningRecords[I - 1].End_time;
                if (I == mcnRecordDetail.mcnRcd.MachiningRecords.Count)
                    et = PageItem.EndDateTime;
                else
                    et = mcnRecordDetail.mcnRcd.MachiningRecords[I].Start_time;

                // This is ordered by C_chgtmsno, not C_time, so First() gives the entry with the
                // lowest sequence number in the gap.
                IEnumerable<NCStatusRecordData> dts =
                        from m in statusRecords
                        orderby m.C_chgtmsno
                        where m.C_time >= st && m.C_time <= et && m.C_ctrlmode == 1 //NCStatus.MemRun
                        select m;

                // A gap with no MEM-run entry falls back to its own end time.
                if (dts.Count() > 0)
                    time = dts.First().C_time;
                else
                    time = et;

                lastStartDts.Add(time);
            }

            //NC状況記録モデルに値をセット
            short IdCnt = 0;
            for (int i = 0; i < mcnRecordDetail.mcnRcd.MachiningRecords.Count; i++)
            {
                // With both types 0, period 9:00–12:00, runs 10:00–10:30 and 11:00–11:20, and
                // MEM-run found only at 9:50, lastStartDts is [9:50, 11:00, 12:00]. Run 0 then
                // gets the window 9:50–11:00 and run 1 gets 11:00–12:00.
                if (StartType == 0)
                    st = lastStartDts[i];
                else
                    st = mcnRecordDetail.mcnRcd.MachiningRecords[i].Start_time;
                if (EndType == 0)
                    et = lastStartDts[i + 1];
                else
                    et = mcnRecordDetail.mcnRcd.MachiningRecords[i].End_time;

                //制御シーケンス番号毎に抜き取りをする様に変更

                NCStatusRecordService nscrServiceIndividual = new NCStatusRecordService(PageItem.MachineId, st, et);
                NCStatusRecordContext qAryMachineIndividual = nscrServiceIndividual.GetStatusRecord(false);
                // RecordId is the run's zero-based position, so each status record lines up with
                // the run of the same index.
                qAryMachineIndividual.RecordId = IdCnt;
                mcnRecordDetail.stsRcds.Add(qAryMachineIndividual);
                IdCnt++;

            }
            // If the status list doesn't match the runs one to one, the view gets an empty model
            // instead.
            if (mcnRecordDetail.mcnRcd.MachiningRecords.Count != mcnRecordDetail.stsRcds.Count)
                //値取得に失敗の場合は、新たに生成
                return View(new MachiningRecordDetail());

            //ページ条件をViewBagに保存
            ViewBag.PageItem = PageItem;

            return View(mcnRecordDetail);
        }

        /// <summary>
        /// ページ条件から離れます。
        /// PageConditionPageへ遷移します。
        /// </summary>
        public ActionResult JumpToPageConditionPage()
        {
            // The flags tell the condition page to show the machine-group, machine-name and
            // date-time inputs, but not the span-time or download inputs.
            return RedirectToAction(
                "Index", "PageCondition",
                new
                {
                    PageTitle = SharedString.TitleMachiningRecord,
                    PageName = "MachiningRecordDetail",
                    ActionName = "Index",
                    BMachineGroup = true,
                    BMachineName = true,
                    BDateTime = true,
                    BSpanTime = false,
                    Bdownload = false,
                    BMultiMachine = true
                }
            );
        }

    }
}
