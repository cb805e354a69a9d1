/*
 * Serves a machine list and a per-machine tool panel as JSON. LoadData gets the machine filter,
 * which is cached in TempData, and loads one status row and one calculation row per machine from
 * the information table. For each machine it works out the time left on the production counter,
 * the nearest tool change taken from that machine's infotlc rows, and an expected stop time. It
 * caches each result in TempData until the machine's count changes. MakeJson turns these spans
 * into display text, minute-precision sort keys and highlight stages taken from page settings. The
 * helpers share CalcDataCountup objects by reference, so a cycle time cut in one helper stays cut
 * for later helpers and for the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;

namespace NCMonitorMVC.Controllers
{
    public class NCCountupListController : Controller
    {
        // GET: NCCountupList
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Returns only the partial view and passes it no model.
        /// </summary>
        public ActionResult NCCountupListTable()
        {
            return PartialView("_NCCountupListTable");
        }

        /// <summary>
        /// Builds the machine list JSON. num limits the work: when it parses, the loop stops after
        /// the entry at index num+1 among machines whose status is not -1. When it does not parse
        /// (null, empty or text), every machine is calculated. Every early return still passes the
        /// rows gathered so far through MakeJson, so the response always holds a data array, which
        /// may be empty.
        /// </summary>
        public ActionResult LoadData(string num)
        {
            List<NCCountupStatus> modelData = new List<NCCountupStatus>();
            List<CalcDataCountup> calcData = new List<CalcDataCountup>();
            List<int> machineId;

            /* グループ絞込み情報から機械のリストを取り出し */
            var result = GetGroupFilterMachineList(out machineId);
            // The filter counts as usable only when the lookup reports 1. Any other result sends
            // an empty list at once.
            if (result != 1)
            {
                return MakeJson(modelData);
            }

            /* informationテーブルデータを、機械リストに基づいて各リストに格納 */
            bool bres = GetInformationTableData(machineId, out modelData, out calcData);
            if (bres == false)
            {
                return MakeJson(modelData);
            }

            // The two lists are filled in step, one pair per matching row. If their lengths
            // differed, a machine would be paired with another machine's counters, so nothing is
            // calculated and only the base rows are sent.
            if (modelData.Count != calcData.Count)
            {
                return MakeJson(modelData);
            }

            int countnum;
            // Example: num "3" stops after index 4 has been processed, because 4 > 3, so up to
            // five entries are calculated. Entries after the break are sent with only their
            // identity and status fields, which MakeJson shows as "---".
            if (int.TryParse(num, out countnum) == false)
            {
                countnum = modelData.Count;
            }

            /* 各データに対して計算 */
            for (int i = 0; i < modelData.Count; i++)
            {
                // Stops as soon as the browser has disconnected. The rows already calculated are
                // still serialized and returned.
                if (!Response.IsClientConnected)
                {
                    /* 接続が切れている場合 */
                    return MakeJson(modelData);
                }

                // Rows with status -1 keep their default values and so appear as "---". They are
                // also not counted by the num limit below.
                if (modelData[i].C_status != -1)
                {
                    // The key includes the machine id, so each machine's last result lives under
                    // its own TempData entry across requests.
                    string tempKey = "tempCountup" + modelData[i].C_id.ToString();

                    // The cached result is reused only while the machine's production count equals
                    // the count saved with it, and any new count forces a fresh calculation. Keep
                    // is needed because a TempData value that has been read is dropped at the end
                    // of the request unless it is kept.
                    if (TempData[tempKey] != null && ((CountupTempSave)TempData[tempKey]).count == calcData[i].count)
                    {
                        /* キャッシュから読み込み */
                        CountupTempSave cupLoad = (CountupTempSave)TempData[tempKey];

                        modelData[i].remaineCountUp = cupLoad.remaineCountUp;
                        modelData[i].remaineTlCountUp = cupLoad.remaineTlCountUp;
                        modelData[i].tlComment = cupLoad.tlComment;
                        modelData[i].stopDateTime = cupLoad.stopDateTime;
                        modelData[i].tlType = cupLoad.tlType;
                        modelData[i].tlNo = cupLoad.tlNo;
                        modelData[i].tlCount = cupLoad.tlCount;
                        modelData[i].tlIdNo = cupLoad.idNo;
                        modelData[i].tlIsBack = cupLoad.isBack;
                        modelData[i].tlPath = cupLoad.tlPath;
                        modelData[i].isTime = cupLoad.isTime;
                        modelData[i].isNotice = cupLoad.isNotice;
                        modelData[i].cycleTime = cupLoad.cycleTime;
                        modelData[i].cntChgDtTm = cupLoad.cntChgDtTm;
                        modelData[i].tlGroup = cupLoad.tlGroup;
                        modelData[i].tlDatNum = cupLoad.tlDatNum;

                        TempData.Keep(tempKey);
                    }
                    else
                    {
                        // The default DateTime means "no stop time". It stays that way when
                        // neither counter is usable, and MakeJson then prints "---" and an empty
                        // sort key.
                        DateTime stopTime = new DateTime();

                        /* 指令残時間、工具残時間を算出 */
                        TimeSpan remaineCountUp;
                        // On failure the model keeps its own remaining-time value, and a zero span
                        // is shown as "---" by MakeJson.
                        bool resCu = GetRemaineTimeCountUp(calcData[i], out remaineCountUp);
                        if (resCu == true)
                        {
                            modelData[i].remaineCountUp = remaineCountUp;
                        }

                        short tlType;
                        int tlNo;
                        int tlIdNo;
                        short tlBack;
                        short tlPath;
                        int tlCount;
                        short tlIsMaai;
                        int group;
                        int datnum;
                        TimeSpan remaineTlCountUp;

                        // Loads this machine's tool rows and picks the tool with the fewest
                        // remaining cycles. The night-stop outputs remaineTlnstp and
                        // datetimeTlnstp are filled only when ststlcnstp is 1; otherwise they stay
                        // at zero and the default DateTime.
                        bool resTlCu = GetRemaineTimeTlCountUp(calcData[i], modelData[i],
                                       out tlType, out tlNo, out tlIdNo, out tlBack, out tlPath, out tlCount, out tlIsMaai, out remaineTlCountUp,
                                       out TimeSpan remaineTlnstp, out DateTime datetimeTlnstp, out short isNotice,
                                       out group, out datnum);

                        // 0ならば正常値ではない
                        if (resTlCu && TimeSpan.Compare(remaineTlCountUp, new TimeSpan(0, 0, 0, 0, 0)) == 0)
                        {
                            // A zero tool time also comes back when the tool counter is switched
                            // off. It is treated as a failure here, which keeps it off the model
                            // and out of the stop-time choice below.
                            resTlCu = false;
                        }

                        if (resTlCu == true)
                        {
                            modelData[i].remaineTlCountUp = remaineTlCountUp;
                        }
                        // The tool identity fields are copied even when the calculation failed. In
                        // that case the JSON carries the defaults set by GetRemaineTimeTlCountUp:
                        // zeros, and 999999999 for tlCount.
                        modelData[i].tlType = tlType;
                        modelData[i].tlNo = tlNo;
                        modelData[i].tlIdNo = tlIdNo;
                        modelData[i].tlIsBack = tlBack;
                        modelData[i].tlPath = tlPath;
                        modelData[i].isTime = tlIsMaai;
                        modelData[i].tlGroup = group;
                        modelData[i].tlDatNum = datnum;
                        modelData[i].tlCount = tlCount;

                        modelData[i].isNotice = isNotice;

                        // The stop time is the earlier of the production-counter end and the
                        // tool-change end. Each side counts only when it was computed and its
                        // status flag is 1. Ties go to the tool side, because TimeSpan.Compare
                        // must return -1 for the counter to win. Example with no night stop:
                        // counter 40 min left and tool 25 min left give cntChgDtTm + 25 min.
                        if (resCu == true && calcData[i].stscntr == 1 &&
                            resTlCu == true && calcData[i].ststlcntr == 1)
                        {
                            // With the night stop on, the tool side uses the adjusted stop time
                            // and the span from the helper instead of the plain tool remaining
                            // time.
                            if (calcData[i].ststlcnstp == 1)
                            {
                                if (TimeSpan.Compare(remaineCountUp, remaineTlnstp) == -1)
                                {
                                    stopTime = CalcCompleteDateTime(calcData[i].cntChgDtTm, remaineCountUp);
                                }
                                else
                                {
                                    stopTime = datetimeTlnstp;
                                }
                            }
                            else
                            {
                                if (TimeSpan.Compare(remaineCountUp, remaineTlCountUp) == -1)
                                {
                                    stopTime = CalcCompleteDateTime(calcData[i].cntChgDtTm, remaineCountUp);
                                }
                                else
                                {
                                    stopTime = CalcCompleteDateTime(calcData[i].cntChgDtTm, remaineTlCountUp);
                                }
                            }
                        }
                        else if (resCu == true && calcData[i].stscntr == 1)
                        {
                            // Only the production counter is usable, so its end time is the stop
                            // time.
                            stopTime = CalcCompleteDateTime(calcData[i].cntChgDtTm, remaineCountUp);
                        }
                        else if (resTlCu == true && calcData[i].ststlcntr == 1)
                        {
                            // Only the tool counter is usable. The night-stop adjustment applies
                            // here exactly as above.
                            if (calcData[i].ststlcnstp == 1)
                            {
                                stopTime = datetimeTlnstp;
                            }
                            else
                            {
                                stopTime = CalcCompleteDateTime(calcData[i].cntChgDtTm, remaineTlCountUp);
                            }
                        }

                        modelData[i].stopDateTime = stopTime;
                        // This cycleTime may already be cut to tenths of a second, because the
                        // remaining-time helpers change the shared calcData object.
                        modelData[i].cycleTime = calcData[i].cycleTime;
                        modelData[i].cntChgDtTm = calcData[i].cntChgDtTm;

                        // キャッシュへの一時保存

                        CountupTempSave cupSave = new CountupTempSave();

                        // The count stored here is the validity key that the next request compares
                        // against.
                        cupSave.count = calcData[i].count;

                        cupSave.remaineCountUp = modelData[i].remaineCountUp;
                        cupSave.remaineTlCountUp = modelData[i].remaineTlCountUp;
                        cupSave.tlComment = modelData[i].tlComment;
                        cupSave.stopDateTime = modelData[i].stopDateTime;
                        cupSave.tlType = modelData[i].tlType;
                        cupSave.tlNo = modelData[i].tlNo;
                        cupSave.idNo = modelData[i].tlIdNo;
                        cupSave.isBack = modelData[i].tlIsBack;
                        cupSave.tlCount = modelData[i].tlCount;
                        cupSave.tlPath = modelData[i].tlPath;
                        cupSave.isTime = modelData[i].isTime;
                        cupSave.isNotice = modelData[i].isNotice;
                        cupSave.cycleTime = modelData[i].cycleTime;
                        cupSave.cntChgDtTm = modelData[i].cntChgDtTm;
                        cupSave.tlGroup = modelData[i].tlGroup;
                        cupSave.tlDatNum = modelData[i].tlDatNum;

                        // This write replaces any older entry for the machine. A freshly written
                        // TempData value survives into the next request without a call to Keep.
                        TempData[tempKey] = cupSave;
                    }

                    // The night-stop settings are copied from the current information row every
                    // time, whether or not the cache was used. They are never stored in the cache.
                    modelData[i].ststlcnstp = calcData[i].ststlcnstp;
                    modelData[i].tlcnstptms = calcData[i].tlcnstptms;
                    modelData[i].tlcnstptme = calcData[i].tlcnstptme;

                    // The check comes after the calculation, so the entry at index countnum+1 is
                    // still processed before the loop ends.
                    if (i > countnum)
                    {
                        break;
                    }
                }
            }

            return MakeJson(modelData);
        }

        /*--------------------
         * JSON化処理
         --------------------*/
        protected JsonResult MakeJson(List<NCCountupStatus> model)
        {
            // Turns each machine into one JSON object of display strings, minute-precision sort
            // keys and highlight stages. The three notice hours are read once and copied into
            // every row.
            List<object> jsonList = new List<object>();
            DateTimeStringService dtService = new DateTimeStringService();

            /* 短時間做業への強調表示判定処理 */
            int noticeHour1, noticeHour2, noticeHour3;
            // The notice hours are read again from page settings on every call, so a setting
            // change shows on the next refresh.
            GetNoticeHour(out noticeHour1, out noticeHour2, out noticeHour3);

            foreach (var data in model)
            {
                string remaineTimeTimeStr = "---";
                string remaineTimeTimeStrSort = "";
                short noticeClassTimeCu1 = 0;
                short noticeNumTimeCu = 0;

                // A stop time is shown only for machines in kadou_stop status. All other machines
                // get "---" and an empty sort key.
                if (data.C_status == (int)NCMonitorMVC.Commons.SmoossStatus.kadou_stop)
                {
                    DateTime remaineTime = data.stopDateTime;

                    if (DateTime.Compare(remaineTime, new DateTime()) != 0)
                    {
                        /* 完了時刻が登録されている場合 */
                        /* 保障時刻を超過している場合は計算を省略 */
                        if (TimeSpan.Compare((DateTime.Now - data.cntChgDtTm), (data.cycleTime + new TimeSpan(0, 5, 0))) == -1)
                        {
                            DateTime remaineCalc = data.stopDateTime;
                            // Adds one minute when the seconds are 30 or more, so the
                            // minute-precision text and sort key are rounded to the nearest
                            // minute. Example: 14:20:45 becomes 14:21:45, and its sort key ends in
                            // "1421".
                            if (data.stopDateTime.Second > 29)
                            {
                                remaineCalc += new TimeSpan(0, 1, 0);
                            }
                            /* 表示、強調処理 */
                            if (TimeSpan.Compare((remaineCalc - DateTime.Now), new TimeSpan(24, 0, 0)) == -1)
                            {
                                // The under-24-hours mark is measured against the current clock. A
                                // stop time that is already past gives a negative span and is
                                // marked as well.
                                noticeClassTimeCu1 = 1;
                            }
                            noticeNumTimeCu = CheckNoticeNum((remaineCalc - DateTime.Now), noticeHour1, noticeHour2, noticeHour3);

                            remaineTimeTimeStr = dtService.GetDateTimeString(remaineCalc, false, true);
                            // The en-US culture fixes the digits and calendar of the key whatever
                            // the server culture is. The key then sorts as text in time order.
                            remaineTimeTimeStrSort = remaineCalc.ToString("yyyyMMddHHmm", new System.Globalization.CultureInfo("en-US", false));
                        }
                    }
                }

                String remCuStr = "---";
                string remaineCountUpSort = "";
                short noticeClassCountUpCu1 = 0;
                short noticeNumCountupCu = 0;

                // The counter time is hidden for machines in noconnect status, even when a value
                // is stored.
                if (data.C_status != (int)NCMonitorMVC.Commons.SmoossStatus.noconnect)
                {
                    // A zero span means no time was computed, for example after a failure, with
                    // the counter off, or when the count has reached the preset. It is shown as
                    // "---".
                    if (TimeSpan.Compare(data.remaineCountUp, new TimeSpan(0, 0, 0, 0, 0)) != 0)
                    {
                        TimeSpan remaineCalc = data.remaineCountUp;
                        // Applies the same nearest-minute rounding as the stop time, using the
                        // seconds of the span. Example: 1 h 09 min 30 s becomes 1 h 10 min 30 s.
                        if (data.remaineCountUp.Seconds > 29)
                        {
                            remaineCalc += new TimeSpan(0, 1, 0);
                        }
                        /* 表示、強調処理 */
                        if (TimeSpan.Compare(remaineCalc, new TimeSpan(1, 0, 0, 0, 0)) == -1)
                        {
                            noticeClassCountUpCu1 = 1;
                        }
                        noticeNumCountupCu = CheckNoticeNum(remaineCalc, noticeHour1, noticeHour2, noticeHour3);

                        remCuStr = dtService.GetTimeSpanString(remaineCalc, true, false, false);
                        // Custom TimeSpan format: days padded to six digits, then two-digit hours
                        // and minutes; seconds are dropped. Example: 1 day 2 h 5 min gives
                        // "0000010205", so text order matches duration order.
                        remaineCountUpSort = remaineCalc.ToString("ddddddhhmm");
                    }
                }

                string remTlCuStr = "---";
                string remaineTL_CountUpSort = "";
                short noticeClassTlCountUpCu1 = 0;
                short noticeNumTlcountupCu = 0;

                string TlNo = "---";
                string TlNoSort = "";
                string TlCount = "---";
                string TlCountSort = "";
                if (data.C_status != (int)NCMonitorMVC.Commons.SmoossStatus.noconnect)
                {
                    // Unlike the counter time above, the tool time is not rounded to the nearest
                    // minute before display or sorting.
                    if (TimeSpan.Compare(data.remaineTlCountUp, new TimeSpan(0, 0, 0, 0, 0)) != 0)
                    {
                        /* 表示、強調処理 */
                        if (TimeSpan.Compare(data.remaineTlCountUp, new TimeSpan(1, 0, 0, 0, 0)) == -1)
                        {
                            noticeClassTlCountUpCu1 = 1;
                        }
                        noticeNumTlcountupCu = CheckNoticeNum(data.remaineTlCountUp, noticeHour1, noticeHour2, noticeHour3);

                        remTlCuStr = dtService.GetTimeSpanString(data.remaineTlCountUp, true, false, false);
                        remaineTL_CountUpSort = data.remaineTlCountUp.ToString("ddddddhhmm");
                        // The formatted tool number is also used as its own sort key.
                        MakeNoStr(data.tlType, data.tlNo, data.tlIdNo, data.tlIsBack, out TlNo);
                        TlNoSort = TlNo;
                        // The count is shown only for count-based tools. Time-based ones, with
                        // isTime 1, keep "---".
                        if (data.isTime == 0)
                        {
                            TlCount = data.tlCount.ToString();
                            TlCountSort = data.tlCount.ToString();
                        }
                    }
                }

                // The property names of this anonymous object become the JSON keys. The "%H"
                // format writes only the hour of the day-one DateTimes, without padding, so 6
                // gives "6".
                jsonList.Add(new
                {
                    C_sno = data.C_sno,
                    C_id = data.C_id,
                    C_status = data.C_status,
                    C_group = data.C_group,
                    C_group2 = data.C_group2,
                    C_name = data.C_name,
                    stopDateTime = remaineTimeTimeStr,
                    remaineCountUp = remCuStr,
                    remaineTlCountUp = remTlCuStr,
                    isMarkStrStop = noticeClassTimeCu1.ToString(),
                    isMarkStrRemaine = noticeClassCountUpCu1.ToString(),
                    isMarkStrRemaineTl = noticeClassTlCountUpCu1.ToString(),
                    noticeNumStrStop = noticeNumTimeCu,
                    noticeNumStrRemaine = noticeNumCountupCu,
                    noticeNumStrRemaineTl = noticeNumTlcountupCu,
                    noticeHour1 = noticeHour1,
                    noticeHour2 = noticeHour2,
                    noticeHour3 = noticeHour3,
                    strStopSort = remaineTimeTimeStrSort,
                    strRemaineSort = remaineCountUpSort,
                    strRemaineTlSort = remaineTL_CountUpSort,
                    isNotice = data.isNotice,
                    ststlcnstp = data.ststlcnstp.ToString(),
                    tlcnstptms = data.tlcnstptms.ToString("%H"),
                    tlcnstptme = data.tlcnstptme.ToString("%H"),
                    tlNo = TlNo,
                    strTlNoSort = TlNoSort,
                    tlCount = TlCount,
                    strTlCountSort = TlCountSort,
                    tlPath = data.tlPath,
                    tlGroup = data.tlGroup,
                    tlDatNum = data.tlDatNum,
                });
            }

            var jsonData = new
            {
                data = jsonList
            };
            // AllowGet lets the JSON be returned to a GET request, which MVC's Json otherwise
            // refuses.
            return Json(jsonData, JsonRequestBehavior.AllowGet);
        }

        /* 
         * void GetNoticeHour(out int, int, int)
         * 強調表示の経過時間境界を取得する処理
         * 
         * 引数
         * out hour1 : 1段階目の境界時刻[h]
         * out hour2 : 2段階目の境界時刻[h]
         * out hour3 : 3段階目の境界時刻[h]
         * 
         * 備考
         * データベースから値を読み込めなかったときは、
         * hour = 0として処理する。
         * 
         * 返り値
         * 無し
         */
        private void GetNoticeHour(out int hour1, out int hour2, out int hour3)
        {
            // GetItemSetting is given 0 as its fallback, so a missing setting gives 0. A first
            // boundary of 0 turns all highlighting off in CheckNoticeNum.
            var pset = new PageSettingService();
            hour1 = pset.GetItemSetting("NCCountupListNoticeHour1", 0);
            hour2 = pset.GetItemSetting("NCCountupListNoticeHour2", 0);
            hour3 = pset.GetItemSetting("NCCountupListNoticeHour3", 0);

            // A negative first boundary becomes 24 hours. Negative later boundaries become 0,
            // which CheckNoticeNum treats as "that stage is off".
            if (hour1 < 0)
            {
                hour1 = 24;
            }
            if (hour2 < 0)
            {
                hour2 = 0;
            }
            if (hour3 < 0)
            {
                hour3 = 0;
            }
        }

        /* 
         * short CheckNoticeNum(TimeSpan, int, int, int);
         * 強調表示の段階を判定する処理
         * 
         * 引数
         * time : 残時間[h]
         * noticeHour1 : 1段階目の境界時刻[h]
         * noticeHour2 : 2段階目の境界時刻[h]
         * noticeHour3 : 3段階目の境界時刻[h]
         * 
         * 返り値
         * クラスを表す数値を返す。
         * 0 : 強調表示無し
         * 1 : noticeClassCu1
         * 2 : noticeClassCu2
         * 3 : noticeClassCu3
         */
        private short CheckNoticeNum(TimeSpan time, int noticeHour1, int noticeHour2, int noticeHour3)
        {
            // The stages must rise: stage two is checked only when hour2 > hour1, and stage three
            // only when hour3 > hour2. Example with hours 2, 4, 8: 3 h left gives cu2, and 9 h
            // left gives none. With hours 2, 0, 8, 3 h left gives none, because stage two is off
            // and stage three is never reached.
            if (noticeHour1 < 1)
            {
                /* 0時間が指定された場合は、強調無しの指定 */
                return (int)(Commons.HighlightStr.none);
            }

            /* 1段階め */
            if (TimeSpan.Compare(time, new TimeSpan(0, noticeHour1, 0, 0, 0)) == -1)
            {
                return (int)(Commons.HighlightStr.cu1);
            }

            if (noticeHour2 <= noticeHour1)
            {
                /* 2段階目が有効でない */
                return (int)(Commons.HighlightStr.none);
            }

            /* 2段階め */
            if (TimeSpan.Compare(time, new TimeSpan(0, noticeHour2, 0, 0, 0)) == -1)
            {
                return (int)(Commons.HighlightStr.cu2);
            }

            if (noticeHour3 <= noticeHour2)
            {
                /* 3段階目が有効でない */
                return (int)(Commons.HighlightStr.none);
            }

            /* 3段階め */
            if (TimeSpan.Compare(time, new TimeSpan(0, noticeHour3, 0, 0, 0)) == -1)
            {
                return (int)(Commons.HighlightStr.cu3);
            }

            return (int)(Commons.HighlightStr.none);
        }

        /// <summary>
        /// GetRemaineTimeCountUp()
        /// 指令残時間を取得する
        /// </summary>
        protected bool GetRemaineTimeCountUp(CalcDataCountup calcData, out TimeSpan remaine)
        {
            // Starts at zero, so every failure path also leaves a zero span.
            remaine = new TimeSpan(0, 0, 0, 0, 0);

            /* カウンタ状態が0なら残時間は0 */
            if (calcData.stscntr == 0)
            {
                return true;
            }

            /* カウンタ値が取得できていないければ正常ではない */
            if (calcData.preset < 0 || calcData.count < 0)
            {
                // A value of -1 comes from a null database value or an unloaded default.
                return false;
            }

            /* カウントアップ済み */
            if (calcData.preset - calcData.count < 0)
            {
                /* DBの設定がありえない */
                return false;
            }
            /* Timeオブジェクトでmillisecカウンタは不改 */
            if (TimeSpan.Compare(calcData.barChgTime, new TimeSpan(0, 0, 0, 0, 0)) == 0)
            {
                // With no bar-change time, the cycle time is cut to tenths of a second using the
                // hundreds digit of its milliseconds. Example: 12.456 s becomes 12.400 s, and 12.000
                // s stays as it is. calcData is a class, so the cut value remains for later calls
                // and for the output. Cutting it a second time changes nothing.
                calcData.cycleTime = new TimeSpan(calcData.cycleTime.Days, calcData.cycleTime.Hours,
                    calcData.cycleTime.Minutes, calcData.cycleTime.Seconds,
                   calcData.cycleTime.Milliseconds / 100 * 100);
            }

            // Multiplying ticks keeps full precision. Example: preset 100, count 40 and a 30 s
            // cycle give 60 × 30 s = 30 min.
            remaine = new TimeSpan(calcData.cycleTime.Ticks * (calcData.preset - calcData.count));

            /* バー交換指示の計算 */
            int chgNum;
            // Bar changes are counted over the same number of parts still left on the counter.
            if (!CalcBarChangeNum(calcData, out chgNum))
            {
                return false;
            }

            // Continuing the example: 3 bar changes of 2 min each add 6 min, giving 36 min in
            // total.
            remaine += new TimeSpan(calcData.barChgTime.Ticks * chgNum);

            return true;
        }

        /// <summary>
        /// CalcBarChangeNum() override
        /// バー交換の指令回数を取得する
        /// </summary>
        protected bool CalcBarChangeNum(CalcDataCountup calcData, int partNum, out int chgNum)
        {
            // Counts how many bar changes fall within partNum more parts. A bar setting that is
            // missing, negative or near zero, including the -1 defaults, gives 0 changes. Every
            // path returns true.
            chgNum = 0;
            /* 微小な数値は0と見なす */
            if (calcData.barLength < 0.00001)
            {
                /* 条件を満たさなければ返り値0として正常終了 */
                return true;
            }

            if (calcData.remnant < 0.00001)
            {
                return true;
            }

            if (calcData.partLength < 0.00001)
            {
                return true;
            }

            if (calcData.cutoffWidth < 0.00001)
            {
                return true;
            }

            if (TimeSpan.Compare(calcData.barChgTime, new TimeSpan(0, 0, 0, 0, 1)) == -1)
            {
                return true;
            }

            if (partNum < 1)
            {
                return true;
            }

            // A positive numpart is used as the number of parts per bar. Otherwise it is worked
            // out from the usable bar length. Example: bar 1000, remnant 100, part 40, cutoff 5
            // give ceil(900 / 45) = 20 parts per bar.
            int chgCycle = calcData.numpart;
            if (chgCycle < 1)
            {
                chgCycle = (int)Math.Ceiling((calcData.barLength - calcData.remnant) / (calcData.partLength + calcData.cutoffWidth));
                if (chgCycle < 1)
                {
                    return true;
                }
            }

            // Integer division counts only completed bars: 60 parts at 20 per bar give 3 changes,
            // and 59 parts give 2.
            chgNum = partNum / chgCycle;

            return true;
        }

        protected bool CalcBarChangeNum(CalcDataCountup calcData, out int chgNum)
        {
            // Counts bar changes over the parts still left on the production counter, preset minus
            // count.
            return CalcBarChangeNum(calcData, calcData.preset - calcData.count, out chgNum);
        }

        protected bool GetInformationTableData(List<int> machineId,
           out List<NCCountupStatus> modelData, out List<CalcDataCountup> calcData)
        {
            // Returns true in every case, including an empty filter and a database connection
            // failure. The lists then hold whatever was added before the exception, so callers see
            // fewer machines rather than an error.
            modelData = new List<NCCountupStatus>();
            calcData = new List<CalcDataCountup>();

            /* 機械リストが空なら何もしない */
            if (machineId.Count < 1)
            {
                return true;
            }

            try
            {
                using (mstatusDBContext db = new mstatusDBContext())
                {
                    // The whole table is read and then sorted by C_sno in memory. The output
                    // order, and which entries the num limit reaches, therefore follow C_sno.
                    foreach (var inf in db.information.AsNoTracking().ToArray().OrderBy(item => item.C_sno))
                    {
                        /* 渡された機械リストに含まれているかチェック */
                        bool find = true;
                        // find becomes false once the id is found in the filter. Because the loop
                        // breaks on the first match, duplicate ids in the filter still add the row
                        // only once.
                        foreach (int id in machineId)
                        {
                            if (id == inf.C_id)
                            {
                                find = false;
                                break;
                            }
                        }

                        if (find == false)
                        {
                            /* モデルデータに情報を格納 */
                            NCCountupStatus cuMnc = new NCCountupStatus();
                            cuMnc.C_sno = inf.C_sno;
                            cuMnc.C_id = inf.C_id;
                            cuMnc.C_name = inf.C_name;
                            cuMnc.C_group = inf.C_group;
                            cuMnc.C_group2 = inf.C_group2;
                            cuMnc.C_status = inf.C_status;
                            modelData.Add(cuMnc);

                            /* 計算用データ集合に格納 */
                            CalcDataCountup cData = new CalcDataCountup();

                            cData.stscntr = inf.C_stscntr;
                            // A null preset or count becomes -1, which GetRemaineTimeCountUp then
                            // rejects.
                            cData.preset = (inf.C_preset != null) ? (int)inf.C_preset : -1;
                            cData.count = (inf.C_count != null) ? (int)inf.C_count : -1;
                            cData.barLength = inf.C_barlength;
                            cData.remnant = inf.C_remnant;
                            cData.partLength = inf.C_partlength;
                            cData.cutoffWidth = inf.C_cutoffwidth;
                            cData.numpart = inf.C_numpart;
                            cData.cycleTime = inf.C_cycletime;
                            cData.barChgTime = inf.C_barchgtime;
                            cData.ststlcntr = inf.C_ststlcntr;
                            cData.ststlcnstp = inf.C_ststlcnstp;
                            short hour = inf.C_tlcnstptms;
                            // Hours outside 0–23 become 0 so that the DateTime constructor cannot
                            // throw. Only the hour of these day-one DateTimes is used later.
                            if (hour < 0 || hour > 23)
                            {
                                hour = 0;
                            }
                            cData.tlcnstptms = new DateTime(1, 1, 1, hour, 0, 0);
                            hour = inf.C_tlcnstptme;
                            if (hour < 0 || hour > 23)
                            {
                                hour = 0;
                            }
                            cData.tlcnstptme = new DateTime(1, 1, 1, hour, 0, 0);
                            cData.cntChgDtTm = inf.C_cntchgdttm;

                            calcData.Add(cData);
                        }
                    }
                }
            }
            catch (System.Data.Entity.Core.EntityException)
            {
                /*  DBに接続できず */
                return true;
            }

            return true;
        }

        /// <summary>
        /// Loads one machine by id, matching on the text form of C_id, so "05" does not match 5. It
        /// fails when no row or more than one row matches. On a connection failure it returns true
        /// with default objects whose calculation count is -1.
        /// </summary>
        protected bool GetInformationTableData(String id, out NCCountupStatus modelData, out CalcDataCountup calcData)
        {
            /* timeオブジェクト初期化用 */
            short hour;

            short finded = 0;

            modelData = new NCCountupStatus();
            calcData = new CalcDataCountup();

            try
            {
                using (mstatusDBContext db = new mstatusDBContext())
                {
                    // The whole table is read and filtered in memory, so the cost grows with the
                    // number of machines.
                    foreach (var inf in db.information.AsNoTracking().ToArray().Where(item => item.C_id.ToString() == id))
                    {
                        if (finded == 1)
                        {
                            /* 2つ以上の機械データに一致していたら変なので終了 */
                            return false;
                        }
                        else
                        {
                            finded = 1;
                        }

                        modelData.C_sno = inf.C_sno;
                        modelData.C_id = inf.C_id;
                        modelData.C_name = inf.C_name;
                        modelData.C_group = inf.C_group;
                        modelData.C_group2 = inf.C_group2;
                        modelData.C_status = inf.C_status;

                        /* 計算用データ集合に格納 */
                        calcData.stscntr = inf.C_stscntr;
                        calcData.preset = (inf.C_preset != null) ? (int)inf.C_preset : -1;
                        calcData.count = (inf.C_count != null) ? (int)inf.C_count : -1;
                        calcData.barLength = inf.C_barlength;
                        calcData.remnant = inf.C_remnant;
                        calcData.partLength = inf.C_partlength;
                        calcData.cutoffWidth = inf.C_cutoffwidth;
                        calcData.numpart = inf.C_numpart;
                        calcData.cycleTime = inf.C_cycletime;
                        calcData.barChgTime = inf.C_barchgtime;
                        calcData.ststlcntr = inf.C_ststlcntr;
                        calcData.ststlcnstp = inf.C_ststlcnstp;
                        hour = inf.C_tlcnstptms;
                        if (hour < 0 || hour > 23)
                        {
                            hour = 0;
                        }
                        calcData.tlcnstptms = new DateTime(1, 1, 1, hour, 0, 0);
                        hour = inf.C_tlcnstptme;
                        if (hour < 0 || hour > 23)
                        {
                            hour = 0;
                        }
                        calcData.tlcnstptme = new DateTime(1, 1, 1, hour, 0, 0);
                        calcData.cntChgDtTm = inf.C_cntchgdttm;
                    }
                }
            }
            catch (System.Data.Entity.Core.EntityException)
            {
                /*  DBに接続できず */
                return true;
            }

            if (finded == 0)
            {
                /* 1つも該当が見つからなかった */
                return false;
            }

            return true;
        }

        /*
         * infotlcからのデータ読み込み処理
         * param : in id 台番号
         * param : out dat 取得データ
         * return : 処理成否
         */
        protected bool GetInfotlcTableData(String id, out List<InfotlcData> dat)
        {
            // Reads one machine's tool rows from a context built with that machine's id. The sort
            // by path, group, back, no and idno keeps each path/group block together, which the
            // group scans below depend on. On a connection failure it returns false.
            dat = new List<InfotlcData>();

            try
            {
                using (mstatusDBContext db = new mstatusDBContext(id))
                {
                    foreach (var tlc in db.infotlc.AsNoTracking().ToArray().OrderBy(item => item.C_pathno).ThenBy(item => item.C_groupno).ThenBy(item => item.C_back).ThenBy(item => item.C_no).ThenBy(item => item.C_idno))
                    {
                        InfotlcData infDat = new InfotlcData();
                        infDat.type = tlc.C_type;
                        infDat.no = tlc.C_no;
                        infDat.idno = tlc.C_idno;
                        infDat.back = tlc.C_back;
                        infDat.stscntr = tlc.C_stscntr;
                        infDat.preset = tlc.C_preset;
                        infDat.count = tlc.C_count;
                        infDat.presettime = tlc.C_presettime;
                        infDat.counttime = tlc.C_counttime;
                        infDat.timepercycle = tlc.C_timepercycle;
                        infDat.pathno = tlc.C_pathno;
                        infDat.stsnotice = tlc.C_stsnotice;
                        infDat.notice = tlc.C_notice;
                        infDat.numpercycle = tlc.C_numpercycle;
                        infDat.groupno = tlc.C_groupno;
                        infDat.toolinf = tlc.C_toolinf;
                        infDat.usetool = tlc.C_usetool;
                        infDat.fco = tlc.C_fco;

                        dat.Add(infDat);
                    }

                }
            }
            catch (System.Data.Entity.Core.EntityException)
            {
                /* DBに接続できず */
                return false;
            }

            return true;
        }

        /*
         * オペレーター情報テーブルからのデータ読み込み処理
         * param : out dat 取得データ
         * return : 処理成否
         */
        protected bool GetOperatorTableData(out List<OperatorData> dat)
        {
            // Reads the operator table ordered by id, with each null oprmno value stored as 0. On
            // a connection failure it returns true, like the other loaders.
            dat = new List<OperatorData>();

            try
            {
                using (mstatusDBContext db = new mstatusDBContext())
                {
                    foreach (var opr in db._operator.AsNoTracking().ToArray().OrderBy(item => item.C_id))
                    {
                        OperatorData oprDat = new OperatorData();
                        oprDat.id = opr.C_id;
                        oprDat.oprmno1 = (short)(opr.C_oprmno1 != null ? opr.C_oprmno1 : 0);
                        oprDat.oprmno2 = (short)(opr.C_oprmno2 != null ? opr.C_oprmno2 : 0);
                        oprDat.oprmno3 = (short)(opr.C_oprmno3 != null ? opr.C_oprmno3 : 0);
                        oprDat.oprmno4 = (short)(opr.C_oprmno4 != null ? opr.C_oprmno4 : 0);
                        oprDat.oprmno5 = (short)(opr.C_oprmno5 != null ? opr.C_oprmno5 : 0);

                        dat.Add(oprDat);
                    }

                }
            }
            catch (System.Data.Entity.Core.EntityException)
            {
                /* DBに接続できず */
                return true;
            }

            return true;
        }

        /*
         * GetRemaineTimeTlCountUp()
         * 工具交換指令残時間を取得する処理
         */
        protected bool GetRemaineTimeTlCountUp(CalcDataCountup calcData, NCCountupStatus modelData,
            out short type, out int no, out int idno, out short back, out short path, out int tlCount, out short isTime, out TimeSpan remaine,
            out TimeSpan remainenstp, out DateTime datetimenstp, out short isNotice, out int groupno, out int tlDatNum)
        {
            /* 初期化 */
            type = 0; no = 0; idno = 0; back = 0; path = 0; isTime = 0;
            remaine = new TimeSpan(0, 0, 0, 0, 0);
            remainenstp = new TimeSpan(0, 0, 0, 0, 0);
            datetimenstp = new DateTime();
            isNotice = 0;

            // 999999999 is the starting point for the search for the smallest cycle count. It is
            // left in place on the early returns.
            tlCount = 999999999;    // 正常であれば使われないはず

            groupno = 0;
            tlDatNum = 0;

            List<InfotlcData> tlcData;
            bool res = GetInfotlcTableData(modelData.C_id.ToString(), out tlcData);
            if (res == false)
            {
                return false;
            }

            // tlDatNum counts all tool rows, whether used or not, and it is set even when the
            // calculation below fails.
            tlDatNum = tlcData.Count;

            return GetRemaineTimeTlCountUp(ref calcData, ref tlcData, out type, out no, out idno, out back, out path, out tlCount, out isTime, out remaine, out remainenstp, out datetimenstp, out isNotice, out groupno);
        }

        /// <summary>
        /// Gives preset − count when that is positive. A zero or negative remainder returns false
        /// with diff −1. Examples: 100/40 gives 60, and 100/100 gives false.
        /// </summary>
        protected bool CalcDiff(int preset, int count, out int diff)
        {
            diff = -1;

            /* preset == 0, count == 0は許容する */
            if (preset < 0 || count < 0)
            {
                return false;
            }
            if (preset - count <= 0)
            {
                /* 正常終了だけどdiffの値は戻り値になしと明記 */
                return false;
            }

            diff = preset - count;

            return true;
        }

        /// <summary>
        /// Counts what remains in cycles, rounded up. Example: preset 100, count 37 and 4 per cycle
        /// give ceil(63 / 4) = 16 cycles. A per-cycle value of 0 or less fails before any division.
        /// </summary>
        protected bool CalcDiff(int preset, int count, int valuepercycle, out int diff)
        {
            diff = -1;

            if (preset < 0 || count < 0 || valuepercycle <= 0)
            {
                return false;
            }

            if (preset - count <= 0)
            {
                /* 正常終了だけどdiffの値は戻り値になしと明記 */
                return false;
            }

            diff = (int)Math.Ceiling((double)(preset - count) / (double)valuepercycle);

            return true;
        }

        /*
         * GetRemaineTimeTlCountUp()
         * 工具交換指令残時間を取得する処理
         * 
         * バー交換が歯抜けでないケースを正とする
         * 工具のCountに対して、DBの番号をソートした順番で、
         * プリセット値 - カウントを工具交換間隔で割った数の小さい順でピックアップするようにした
         */
        protected bool GetRemaineTimeTlCountUp(
            ref CalcDataCountup calcData, ref List<InfotlcData> tlcData,
            out short type, out int no, out int idno, out short back, out short path, out int tlCount, out short isTime,
            out TimeSpan remaine, out TimeSpan remainenstp, out DateTime datetimenstp,
            out short isNotice, out int groupno)
        {
            /* 初期化 */
            type = 0; no = 0; idno = 0; back = 0; path = 0;
            isTime = 0;
            remaine = new TimeSpan(0, 0, 0, 0, 0);
            remainenstp = new TimeSpan(0, 0, 0, 0, 0);
            datetimenstp = new DateTime();

            isNotice = 0;
            /* 初期化終了 */

            short tlIsMaai, tlIsNotice = 0;
            tlCount = 999999999;    // 正常であれば使われないはず
            groupno = 0;

            // With the tool counter off, the method succeeds with zero time, and LoadData then
            // treats that as a failure.
            if (calcData.ststlcntr == (int)Commons.WorkTypeTl.tlservicesw_off)
            {
                return true;
            }
            else if (tlcData.Count < 1)
            {
                /* 工具なしは失敗を返すのみ */
                return false;
            }
            else
            {
                /* 計算ベースを作る */
                if (TimeSpan.Compare(calcData.barChgTime, new TimeSpan(0, 0, 0, 0, 0)) == 0)
                {
                    // Applies the same cut to tenths of a second as GetRemaineTimeCountUp.
                    // Applying it twice does not change the value again.
                    calcData.cycleTime = new TimeSpan(calcData.cycleTime.Days, calcData.cycleTime.Hours,
                        calcData.cycleTime.Minutes, calcData.cycleTime.Seconds,
                       calcData.cycleTime.Milliseconds / 100 * 100);
                }
            }


            int barChgNum;

            // The first row decides the mode. Group tools are summed per path/group block;
            // otherwise each tool row is compared on its own.
            if (tlcData[0].type == (short)(Commons.ToolType.group))
            {
                if (CalcMinDiffGroup(ref tlcData, out tlCount, out path, out groupno, out no) == false)
                {
                    return false;
                }
                type = (int)Commons.ToolType.group;
            }
            else
            {
                int tempValue;
                foreach (InfotlcData tlc in tlcData)
                {
                    // Keeps the row with the fewest cycles left. On equal counts the earlier row
                    // in sort order wins, because the test is strict. isTime records whether the
                    // winning count came from the time counter.
                    if (CalcDiff(tlc, out tempValue, out tlIsMaai, out tlIsNotice) == true)
                    {
                        if (tempValue < tlCount)
                        {
                            tlCount = tempValue;
                            type = tlc.type;
                            no = tlc.no;
                            idno = tlc.idno;
                            back = tlc.back;
                            path = tlc.pathno;
                            isTime = tlIsMaai;
                            isNotice = tlIsNotice;
                        }
                    }
                }

                // no stays 0 when no row gave a valid count. A tool whose number is 0 is treated
                // the same way.
                if (no == 0)
                {
                    return false;
                }
            }

            /* 備考 defaultは0だが、その場合時刻は--表示になる */
            if (tlCount > 0)
            {
                /* 工具交換は確実に減るので,残時間計算可能 */
                remaine = new TimeSpan(calcData.cycleTime.Ticks * tlCount);
            }

            /* バー交換指示の回数 */
            if (!CalcBarChangeNum(calcData, tlCount, out barChgNum))
            {
                return false;
            }

            // tlCount is passed as the part count for bar changes. Example: 16 cycles with 20
            // parts per bar give 0 changes.
            remaine += new TimeSpan(calcData.barChgTime.Ticks * barChgNum);

            // When the night stop is on, checks whether the tool change lands inside the stop
            // window, comparing only times of day. ststlcnstp1 means the change is inside the
            // window. ststlcnstp2 means it is inside the part before midnight of a window that
            // crosses midnight.
            short ststlcnstp1, ststlcnstp2;
            DateTime nstp = new DateTime();

            ststlcnstp1 = ststlcnstp2 = 0;
            if (calcData.ststlcnstp == 1)
            {
                // Plain local addition is used here, unlike CalcCompleteDateTime, which adds the
                // span in UTC.
                nstp = calcData.cntChgDtTm + remaine;
                // A start later than the end means the window crosses midnight. Example for 22 to
                // 6: 23:30 is after 22:00, so both flags are set; 04:00 is before 06:00, so only
                // the first flag is set. Both bounds are exclusive, so exactly 22:00 or 06:00
                // falls outside.
                if (DateTime.Compare(calcData.tlcnstptms, calcData.tlcnstptme) > 0)
                {
                    /* 頭と尻分けた大小比較処理 */
                    if (nstp.TimeOfDay > calcData.tlcnstptms.TimeOfDay)
                    {
                        ststlcnstp1 = 1;
                        ststlcnstp2 = 1;
                    }
                    else if (nstp.TimeOfDay < calcData.tlcnstptme.TimeOfDay)
                    {
                        ststlcnstp1 = 1;
                    }
                }
                else
                {
                    // Same-day window, for example 12 to 13: 12:30 is inside and 13:00 is not.
                    // When start equals end, nothing is ever inside.
                    if (nstp.TimeOfDay > calcData.tlcnstptms.TimeOfDay && nstp.TimeOfDay < calcData.tlcnstptme.TimeOfDay)
                    {
                        ststlcnstp1 = 1;
                    }
                }

                if (ststlcnstp1 == 1)
                {
                    // Moves the change to the window's end hour on nstp's day, plus one day when
                    // it fell before midnight. Example: nstp at 23:30 on day D with a 22–6 window
                    // gives 06:00 on day D+1.
                    datetimenstp = new DateTime(nstp.Year, nstp.Month, nstp.Day, calcData.tlcnstptme.Hour,
                                                calcData.tlcnstptme.Minute, calcData.tlcnstptme.Second);
                    if (ststlcnstp2 == 1)
                    {
                        datetimenstp = datetimenstp.AddDays(1);
                    }
                    // This span is measured from now, whereas remaine is measured from the last
                    // counter change.
                    remainenstp = datetimenstp - DateTime.Now;
                }
                else
                {
                    // Outside the window, the plain remaining time and its completion time are
                    // used unchanged.
                    remainenstp = remaine;
                    datetimenstp = CalcCompleteDateTime(calcData.cntChgDtTm, remaine);
                }
            }

            return true;
        }

        /* グループ工具以外は並びがバラバラ */
        protected bool CalcMinDiffGroup(ref List<InfotlcData> tlcData, out int diff, out short pathNo, out int groupNo, out int minToolNo)
        {
            // Walks the tool rows one path/group block at a time and keeps the block with the
            // fewest cycles left. Only blocks with a tool in use count. Each CalcTotalDiffGroup
            // call covers at least its own first row, so datNum is at least 1 and index always
            // moves forward.
            diff = 0;
            pathNo = 0;
            groupNo = 0;
            minToolNo = 0;

            if (tlcData.Count < 1)
            {
                /* 正常だが返り値なしと注釈 */
                return false;
            }

            diff = 999999999;   // 現実ではありえない値で初期化

            int index = 0;
            do
            {
                int tempDiffCounter;
                int tempGroupNo;
                int tempMinToolNo;
                short tempPathNo;
                int datNum;

                // A block whose cycle count fails still moves index forward by datNum, so one bad
                // block does not stop the scan.
                if (CalcTotalDiffGroup(ref tlcData, ref index, out tempDiffCounter, out tempPathNo, out tempGroupNo, out tempMinToolNo, out datNum)
                    && tempMinToolNo > 0 && tempDiffCounter < diff)
                {
                    diff = tempDiffCounter;
                    pathNo = tempPathNo;
                    groupNo = tempGroupNo;
                    minToolNo = tempMinToolNo;
                }
                index += datNum;

            } while (index < tlcData.Count);

            // Fails when no block qualified, and also when the chosen path or group number is
            // below 1.
            if (pathNo < 1 || groupNo < 1 || minToolNo < 1)
            {
                return false;
            }

            return true;
        }

        /*
         * CalcTotalDiffGroup：工具交換時刻の演算に必要な情報の取得処理
         * param : in-out List<InfotlcData> 工具データ
         *         in-out index 走査済みのインデックス
         *         out diff 指令残値[回]
         *         out pathNo 経路番号
         *         out groupNo グループ番号
         *         out minToolNo 使用中の工具のNO
         *         out datNum 走査したデータ数
         * return : 工具残数算定成否
         */
        protected bool CalcTotalDiffGroup(ref List<InfotlcData> tlcData, ref int index, out int diff, out short pathNo, out int groupNo, out int minToolNo, out int datNum)
        {
            // Scans from index until the path or group changes. presetAll adds up the presets of
            // rows with toolinf 1, using the count or time preset according to stscntr. countAll
            // and the per-cycle value come from the row in use, the last one if there are several.
            // Example: three tools with preset 100, a tool in use at 250 and 2 per cycle give
            // ceil((300 − 250) / 2) = 25 cycles.
            int presetAll = 0;
            int countAll = 0;

            int firstMinTool = -1;
            int numpercycle = 0;

            diff = 0;
            pathNo = 0;
            groupNo = 0;
            minToolNo = 0;

            datNum = 0;

            if (tlcData.Count <= index)
            {
                /* 正常終了だが算出値の注釈 */
                return false;
            }

            pathNo = tlcData[index].pathno;
            groupNo = tlcData[index].groupno;

            for (int i = index; i < tlcData.Count; i++)
            {
                /* グループ、経路が違うなら集計せず終了する */
                if (groupNo != tlcData[i].groupno || pathNo != tlcData[i].pathno)
                {
                    // Without a tool in use, diff and minToolNo stay 0, and CalcMinDiffGroup skips
                    // the block.
                    if (firstMinTool > -1)
                    {
                        /* キリのいい値でない可能性を考慮して強制切上げ */
                        if (!CalcDiff(presetAll, countAll, numpercycle, out diff))
                        {
                            return false;
                        }
                    }
                    return true;
                }

                if (tlcData[i].toolinf == 1)
                {
                    /* 工具情報の集計 */
                    if (tlcData[i].stscntr == 1)
                    {
                        presetAll += tlcData[i].preset;
                    }
                    else if (tlcData[i].stscntr == 2)
                    {
                        presetAll += tlcData[i].presettime;
                    }
                }

                if (tlcData[i].usetool == 1)
                {
                    /* 最短交換の工具 */
                    firstMinTool = i;
                    minToolNo = tlcData[i].no;
                    if (tlcData[i].stscntr == 1)
                    {
                        countAll = tlcData[i].count;
                        numpercycle = tlcData[i].numpercycle;
                    }
                    else if (tlcData[i].stscntr == 2)
                    {
                        countAll = tlcData[i].counttime;
                        numpercycle = tlcData[i].timepercycle;
                    }
                }

                // datNum counts only the rows of this block, so the caller can jump straight to
                // the next block.
                datNum += 1;
            }

            // Reached when the last block runs to the end of the list.
            if (firstMinTool > -1)
            {
                /* 最後のグループも同様に算出する */
                if (!CalcDiff(presetAll, countAll, numpercycle, out diff))
                {
                    return false;
                }
            }

            return true;
        }

        /*
         * SetPercycleValueGroup())
         * 経路・グループ工具の交換間隔をセットする処理
         * 経路・グループ工具以外は計算上は何もしないで返す
         */
        protected bool SetPercycleValueGroup(List<InfotlcData> tlcData)
        {
            /* 処理なし */
            if (tlcData.Count < 1)
            {
                /* 正常だが返り値なしと注釈 */
                return false;
            }

            // Gives every row in a block the per-cycle values of the block's tool in use, or 0
            // when no tool is in use. The rows are objects, so the caller's list is changed in
            // place.
            int index = 0;
            do
            {
                int datNum, tempGroupNo, tempMinToolNo;
                int numpercycle;
                int timepercycle;
                short tempPathNo;

                if (FindPercycleValueGroup(ref tlcData, ref index, out tempPathNo, out tempGroupNo, out tempMinToolNo, out numpercycle, out timepercycle, out datNum) == false)
                {
                    numpercycle = 0;
                    timepercycle = 0;
                }

                // datNum is at least 1 here, because index is inside the list and its row always
                // belongs to its own block.
                for (int i = 0; i < datNum; i++)
                {
                    tlcData[index + i].numpercycle = numpercycle;
                    tlcData[index + i].timepercycle = timepercycle;
                }

                index += datNum;

            } while (index < tlcData.Count);

            return true;
        }

        /*
         * FindPercycleValueGroup()
         * 経路・グループ工具の交換間隔を調べる処理
         */
        protected bool FindPercycleValueGroup(ref List<InfotlcData> tlcData, ref int index,
            out short pathNo, out int groupNo, out int minToolNo, out int numpercycle, out int timepercycle, out int datNum)
        {
            // Performs the same block scan as CalcTotalDiffGroup without adding anything up. When
            // several rows are in use, the last one's values win. Returns true whenever index is
            // inside the list.
            datNum = 0;
            pathNo = 0;
            groupNo = 0;
            minToolNo = 0;
            numpercycle = 0;
            timepercycle = 0;

            if (tlcData.Count <= index)
            {
                /* 正常終了だが算出値の注釈 */
                return false;
            }

            pathNo = tlcData[index].pathno;
            groupNo = tlcData[index].groupno;

            for (int i = index; i < tlcData.Count; i++)
            {
                /* グループ、経路が違うなら集計せず終了する */
                if (groupNo != tlcData[i].groupno || pathNo != tlcData[i].pathno)
                {
                    return true;
                }

                if (tlcData[i].usetool == 1)
                {
                    /* 最短交換の工具 */
                    numpercycle = tlcData[i].numpercycle;
                    timepercycle = tlcData[i].timepercycle;
                    minToolNo = tlcData[i].no;
                }

                datNum += 1;
            }

            return true;
        }

        /* 完了予定時刻を相対時刻から演算して求める */
        protected DateTime CalcCompleteDateTime(DateTime localTime, TimeSpan remaine)
        {
            // Adds the span in UTC and converts back, so a daylight-saving change between the two
            // times is taken into account. ConvertTimeToUtc throws for a local time that does not
            // exist in the local zone. In that case the default DateTime is returned, which
            // MakeJson shows as "---".
            DateTime utcTime, stopTime;

            try
            {
                utcTime = TimeZoneInfo.ConvertTimeToUtc(localTime);
            }
            catch
            {
                /* DateTime.MinValueはエラー値 */
                stopTime = new DateTime();

                return stopTime;
            }
            utcTime += remaine;

            stopTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, TimeZoneInfo.Local);

            return stopTime;
        }

        /*
         * GetRemaineTimeTlCountUp()
         * 指令残時間を取得する処理
         */
        protected bool GetRemaineTimeTlCountUp(
            ref CalcDataCountup calcData, ref List<InfotlcData> tlcData)
        {
            /* 工具交換指示完了なら残時間は0 */
            if (calcData.ststlcntr == (int)Commons.WorkTypeTl.tlservicesw_off)
            {
                // With the counter off, nothing is set, so every row keeps a zero span.
                return true;
            }

            /* 計算ベースを作る */
            if (TimeSpan.Compare(calcData.barChgTime, new TimeSpan(0, 0, 0, 0, 0)) == 0)
            {
                calcData.cycleTime = new TimeSpan(calcData.cycleTime.Days, calcData.cycleTime.Hours,
                    calcData.cycleTime.Minutes, calcData.cycleTime.Seconds,
                   calcData.cycleTime.Milliseconds / 100 * 100);
            }

            // Gives each counting tool row its own remaining time: cycles left × cycle time, plus
            // bar changes over those cycles. Group rows not in use, and rows whose count fails,
            // keep a zero span, which MakeJson shows as "---".
            int tempValue;
            foreach (InfotlcData tlc in tlcData)
            {
                /* 使用中でないグループ管理工具はスキップ */
                if (!(tlc.type == (int)(Commons.ToolType.group) && tlc.usetool == (int)(Commons.ReUseToolFlag.off)))
                {
                    if (this.CalcDiff(tlc, out tempValue))
                    {
                        tlc.remaineCountup = new TimeSpan(calcData.cycleTime.Ticks * tempValue);

                        /* バー交換指示の計算 */
                        int barChgNum;
                        if (!CalcBarChangeNum(calcData, tempValue, out barChgNum))
                        {
                            return false;
                        }

                        tlc.remaineCountup += new TimeSpan(calcData.barChgTime.Ticks * barChgNum);
                    }
                }
            }

            return true;
        }

        /*
         * LoadMachineTlcInfo()
         * ぱねるに機械情報をロードする処理
         */
        public ActionResult LoadMachineTlcInfo(string id, string isAll)
        {
            // id must be numeric, because int.Parse throws on any other text. On a failure the
            // tool rows gathered so far are returned with status -1.
            List<InfotlcData> dat = new List<InfotlcData>();

            NCCountupStatus modelData = new NCCountupStatus();
            CalcDataCountup calcData = new CalcDataCountup();

            // The cache holds one machine only. These three TempData keys store the last id, its
            // production count and its tool rows, so switching to another machine always reloads.
            string dat_id = "tempTlcInfoID";
            string count_id = "tempTlcInfoCount";
            string dat_name = "tempTlcInfoData";

            // An id below 1 gets an answer at once. Only "0" gets the placeholder row in MakeJson;
            // any other value gets an empty list.
            if (int.Parse(id) < 1)
            {
                return MakeJson(id, dat, -1, isAll);
            }

            /* informationテーブルデータを、機械リストに基づいて各リストに格納 */
            bool bres = GetInformationTableData(id, out modelData, out calcData);
            if (bres == false)
            {
                return MakeJson(id, dat, -1, isAll);
            }

            // The cached rows are reused only for the same id and an unchanged production count.
            // All three entries are kept together so they stay in step.
            if (TempData[dat_id] != null && (string)(TempData[dat_id]) == id &&
                TempData[count_id] != null && (int)(TempData[count_id]) == calcData.count)
            {
                dat = (List<InfotlcData>)(TempData[dat_name]);
                TempData.Keep(dat_id);
                TempData.Keep(count_id);
                TempData.Keep(dat_name);
            }
            else
            {
                /* データとキャッシュが違うならデータを更新する */

                /* infotlcテーブルデータを読み込む */
                bres = GetInfotlcTableData(id, out dat);
                if (bres == false)
                {
                    return MakeJson(id, dat, -1, isAll);
                }

                // Group mode is decided by the first row, as it is for the machine list.
                if (dat.Count > 0 && dat[0].type == (int)(Commons.ToolType.group))
                {
                    /* 経路・グループ工具の交換間隔値は為念設定させとく */
                    if (SetPercycleValueGroup(dat) == false)
                    {
                        /* 何することなく返す */
                        return MakeJson(id, dat, -1, isAll);
                    }
                }

                /* 残時間を求める */
                if (this.GetRemaineTimeTlCountUp(ref calcData, ref dat) == false)
                {
                    return MakeJson(id, dat, -1, isAll);
                }

                /* あえてキャッシュに書く */
                TempData[dat_id] = id;
                TempData[count_id] = calcData.count;
                TempData[dat_name] = dat;
            }

            // The machine status is passed on so that a noconnect machine shows no remaining
            // times.
            return MakeJson(id, dat, modelData.C_status, isAll);
        }

        /* 
         * MakeJson())
         * データをJSONに直す 
         */
        protected JsonResult MakeJson(string id, List<InfotlcData> data, short mcnSts, string isAllTl)
        {
            // Builds one JSON object per tool. Display fields use "---" for values that do not
            // apply, and sort fields use empty strings.
            string TlNo;
            List<object> jsonList = new List<object>();
            DateTimeStringService dtService = new DateTimeStringService();

            /* 短時間做業への強調表示判定処理 */
            int noticeHour1, noticeHour2, noticeHour3;
            GetNoticeHour(out noticeHour1, out noticeHour2, out noticeHour3);

            // id "0" returns a single placeholder row with empty fields and type -1.
            if (id == "0")
            {
                jsonList.Add(new
                {
                    no = "",
                    idno = "",
                    back = "",
                    nodisp = "",
                    stscntr = "",
                    preset = "",
                    count = "",
                    presetDisp = "",
                    countDisp = "",
                    remaineDisp = "",
                    presettime = "",
                    counttime = "",
                    presettimedisp = "",
                    counttimedisp = "",
                    remCntupTm = "",
                    isMarkStrRemaineTl = "",
                    noticeNumStrRemaineTl = "",
                    strRemaineTlSort = "",
                    preStrSort = "",
                    cntStrSort = "",
                    remaineStrSort = "",
                    preTmStrSort = "",
                    cntTmStrSort = "",
                    pathno = "",
                    stsnotice = "",
                    notice = "",
                    isNotice = "",
                    groupno = 0,
                    type = -1,
                    noticeDisp = "",
                });

                var jsonDataNoExist = new
                {
                    data = jsonList
                };
                return Json(jsonDataNoExist, JsonRequestBehavior.AllowGet);
            }

            foreach (var tlc in data)
            {
                // Reset for each tool. Rows are skipped when isAllTl is "0" and the tool's counter
                // status is 0. Any other isAllTl, null included, lists every row.
                short noticeNumTimeTl = 0;

                /* 全工具表示でなければカウンタ無効の工具は除く */
                if (!(isAllTl == "0") || tlc.stscntr != 0)
                {
                    MakeNoStr(tlc.type, tlc.no, tlc.idno, tlc.back, out TlNo);

                    /*
                     * 数値を文字列に変換
                     * 対象外ならば"---"
                     */
                    string preset = "---";
                    string count = "---";
                    string diff = "---";
                    string presetnum = "";
                    string countnum = "";
                    string diffnum = "";
                    // Count values are shown for statuses 0, 1 and 3. The difference can be
                    // negative; for example, preset 100 and count 120 give "-20".
                    if (tlc.stscntr == 1 || tlc.stscntr == 3 || tlc.stscntr == 0)
                    {
                        preset = tlc.preset.ToString();
                        count = tlc.count.ToString();
                        diff = (tlc.preset - tlc.count).ToString();

                        presetnum = tlc.preset.ToString();
                        countnum = tlc.count.ToString();
                        diffnum = (tlc.preset - tlc.count).ToString();
                    }
                    string presettime = "---";
                    string counttime = "---";
                    string presetnum_tm = "";
                    string countnum_tm = "";
                    if (tlc.stscntr == 2 || tlc.stscntr == 3)
                    {
                        // For path 0 or group tools, the raw time is shown in minutes at 6000
                        // units per minute, on the scale MakeTimeStrM uses (360000 per hour). With
                        // fco on, one decimal is kept, so 45000 gives "7.5"; otherwise integer
                        // division gives "7".
                        if (tlc.pathno == 0 || tlc.type == (int)(Commons.ToolType.group))
                        {
                            if (tlc.fco == (short)(Commons.FcoStatus.fco_on))
                            {
                                presettime = (tlc.presettime / 6000.0).ToString("0.0");
                                counttime = (tlc.counttime / 6000.0).ToString("0.0");
                                presetnum_tm = (tlc.presettime / 6000.0).ToString("0.0");
                                countnum_tm = (tlc.counttime / 6000.0).ToString("0.0");
                            }
                            else
                            {
                                presettime = (tlc.presettime / 6000).ToString();
                                counttime = (tlc.counttime / 6000).ToString();
                                presetnum_tm = (tlc.presettime / 6000).ToString();
                                countnum_tm = (tlc.counttime / 6000).ToString();
                            }
                        }
                        else
                        {
                            // Other tools show the time as h:m:s; their sort keys stay in raw
                            // units.
                            MakeTimeStrM(tlc.presettime, out presettime);
                            MakeTimeStrM(tlc.counttime, out counttime);
                            presetnum_tm = tlc.presettime.ToString();
                            countnum_tm = tlc.counttime.ToString();
                        }
                    }
                    string remainCountTimeStr = "---";
                    string remainCountTimeSortStr = "";
                    short remainCountTimeIsTimer = 0;

                    if (mcnSts != (int)(NCMonitorMVC.Commons.SmoossStatus.noconnect))
                    {
                        // A zero span means no remaining time was computed for this tool and is
                        // shown as "---". A noconnect machine hides the time as well.
                        if (TimeSpan.Compare(tlc.remaineCountup, new TimeSpan(0, 0, 0, 0, 0)) != 0)
                        {
                            // Applies the same 24-hour mark and stage check as the machine list,
                            // but without rounding to the nearest minute.
                            if (TimeSpan.Compare(tlc.remaineCountup, new TimeSpan(24, 0, 0)) == -1)
                            {
                                remainCountTimeIsTimer = 1;
                            }

                            noticeNumTimeTl = this.CheckNoticeNum((tlc.remaineCountup), noticeHour1, noticeHour2, noticeHour3);

                            remainCountTimeStr = dtService.GetTimeSpanString(tlc.remaineCountup, true, false, false);
                            remainCountTimeSortStr = tlc.remaineCountup.ToString("ddddddhhmm");
                        }
                    }

                    short dispAlert = (short)(Commons.AlertFlagStr.none);
                    // The alert compares the units left with the notice threshold in the counter's
                    // own unit. Example: preset 100, count 92 and notice 10 give 8 ≤ 10, so the
                    // alert is set. Other statuses never set it.
                    if (tlc.stsnotice == (int)Commons.Onoffstr.flag_on && tlc.notice > 0)
                    {
                        if (tlc.stscntr == (int)Commons.WorkType.countup)
                        {
                            if (tlc.preset - tlc.count <= tlc.notice)
                            {
                                dispAlert = 1;
                            }
                        }
                        else if (tlc.stscntr == (int)Commons.WorkType.countup_time)
                        {
                            if (tlc.presettime - tlc.counttime <= tlc.notice)
                            {
                                dispAlert = 1;
                            }
                        }
                    }

                    string noticeStr = "---";
                    // A notice of −1, the default, shows "---". Time thresholds go through the
                    // same minute conversion as the time fields.
                    if (tlc.notice > -1)
                    {
                        if (tlc.stscntr == (int)Commons.WorkType.countup_time)
                        {
                            if (tlc.fco == (short)(Commons.FcoStatus.fco_on))
                            {
                                noticeStr = (tlc.notice / 6000.0).ToString("0.0");
                            }
                            else
                            {
                                noticeStr = (tlc.notice / 6000).ToString();
                            }
                        }
                        else
                        {
                            noticeStr = tlc.notice.ToString();
                        }
                    }
                    jsonList.Add(new
                    {
                        no = tlc.no,
                        idno = tlc.idno,
                        back = tlc.back,
                        nodisp = TlNo,
                        stscntr = tlc.stscntr,
                        preset = tlc.preset,
                        count = tlc.count,
                        presetDisp = preset,
                        countDisp = count,
                        remaineDisp = diff,
                        presettime = tlc.presettime,
                        counttime = tlc.counttime,
                        presettimedisp = presettime,
                        counttimedisp = counttime,
                        remCntupTm = remainCountTimeStr,     // 工具交換指令残時間
                        isMarkStrRemaineTl = remainCountTimeIsTimer,
                        noticeNumStrRemaineTl = noticeNumTimeTl,
                        strRemaineTlSort = remainCountTimeSortStr,
                        preStrSort = presetnum,         /* ソート用に実装 */
                        cntStrSort = countnum,
                        remaineStrSort = diffnum,
                        preTmStrSort = presetnum_tm,
                        cntTmStrSort = countnum_tm,
                        pathno = tlc.pathno,
                        stsnotice = tlc.stsnotice,
                        notice = tlc.notice,
                        isNotice = dispAlert,      /* 強調表示有無 */
                        groupno = tlc.groupno,
                        type = tlc.type,
                        noticeDisp = noticeStr,
                    });
                }
            }

            var jsonData = new
            {
                data = jsonList
            };
            return Json(jsonData, JsonRequestBehavior.AllowGet);
        }

        /* 
         * MakeNoStr()
         * 工具番号を整形する処理 
         *  */
        protected void MakeNoStr(short type, int no, int idno, short back, out string str)
        {
            // For the tool type: the number with "00" appended, then "B" for back, then idno + 1
            // in brackets when idno is not 0. Example: no 12, back, idno 1 gives "1200B(2)". For
            // the group type: idno + 1, then no in brackets, so idno 0 and no 5 give "1(5)". Any
            // other type gives the number alone.
            if (type == (int)(Commons.ToolType.tool))
            {
                str = no.ToString() + "00";
                if (back == (int)(Commons.BackType.back))
                {
                    str += "B";
                }
                if (idno != 0)
                {
                    str += "(";
                    str += (idno + 1).ToString();
                    str += ")";
                }
            }
            else if (type == (int)(Commons.ToolType.group))
            {
                /* グループ工具の場合、先頭に工具NOが表示されるので、その並び */
                str = (idno + 1).ToString();
                str += "(";
                str += no.ToString();
                str += ")";
            }
            else
            {
                str = no.ToString();
            }
        }

        /* 
         * MakeTimeStr()
         * 時間値を整形する処理 
         */
        protected void MakeTimeStrM(int time, out string str)
        {
            // Reads the time as hundredths of a second and writes h:m:s without padding. Example:
            // 366150 gives 1 h, leaves 6150 for 1 min, and 150 for 1 s, so the result is "1:1:1".
            str = "";
            int hour = time / (60 * 60 * 100);
            int tmp = time % (60 * 60 * 100);
            int minute = tmp / (60 * 100);
            int second = (tmp % (60 * 100)) / 100;

            str = hour.ToString() + ":" + minute.ToString() + ":" + second.ToString();
        }

        /* 
         * CalcDiff():InfotlcData.cs
         * 工具残数の運算割り出し処理 */
        protected bool CalcDiff(InfotlcData tlc, out int diff)
        {
            short calcTime, notice;
            // Shorthand that drops the time flag and the notice level.
            return this.CalcDiff(tlc, out diff, out calcTime, out notice);
        }

        /* 
         * CalcDiff(InfotlcData, out int, out short, out short)
         * 工具残数の運算割り出し処理 */
        protected bool CalcDiff(InfotlcData tlc, out int diff, out short calcTime, out short notice)
        {
            // Returns the cycles left for one tool according to its counter status. Statuses
            // outside countup..countup_count fail. countup uses counts and can raise the notice.
            // countup_count computes both counters, takes the smaller and lets the count win ties.
            // Any other status in the range uses time. calcTime is 1 when the time counter
            // decided; for example, count 16 and time 12 give 12 with calcTime 1.
            diff = 0;
            calcTime = 0;
            notice = (short)(Commons.NoticeStr.none);

            short stscntr = tlc.stscntr;
            if (stscntr < (short)(Commons.WorkType.countup) || stscntr > (short)(Commons.WorkType.countup_count))
            {
                return false;
            }
            else if (stscntr == (short)(Commons.WorkType.countup))
            {
                if (this.CalcDiff(tlc.preset, tlc.count, tlc.numpercycle, out diff) == false)
                {
                    return false;
                }

                calcTime = 0;

                // The notice compares the cycles left, already divided by the per-cycle value,
                // with the threshold. No notice is raised when the threshold is 0 or less.
                if (tlc.notice > 0)
                {
                    if (diff <= tlc.notice)
                    {
                        notice = (int)Commons.NoticeStr.cu;
                    }
                    else
                    {
                        notice = (int)Commons.NoticeStr.none;
                    }
                }
            }
            else if (stscntr == (short)(Commons.WorkType.countup_count))
            {
                int diffCountup, diffTime;
                bool cCountup = CalcDiff(tlc.preset, tlc.count, tlc.numpercycle, out diffCountup);
                bool cTime = CalcDiff(tlc.presettime, tlc.counttime, tlc.timepercycle, out diffTime);

                if (cCountup == false && cTime == false)
                {
                    return false;
                }
                else if (cCountup == false)
                {
                    diff = diffTime; calcTime = 1;
                }
                else if (cTime == false)
                {
                    diff = diffCountup; calcTime = 0;
                }
                else if (diffCountup <= diffTime)
                {
                    diff = diffCountup; calcTime = 0;
                }
                else
                {
                    diff = diffTime; calcTime = 1;
                }

                notice = (int)Commons.NoticeStr.none;
            }
            else
            {
                if (this.CalcDiff(tlc.presettime, tlc.counttime, tlc.timepercycle, out diff) == false)
                {
                    return false;
                }

                calcTime = 1;

                notice = (int)Commons.NoticeStr.none;
            }

            return true;
        }

        /// <summary>
        /// Reports only whether the collector service is in error, as a single JSON flag.
        /// </summary>
        public ActionResult GetStatus()
        {
            NCStatuListService statusService = new NCStatuListService();
            object jsonData = new
            {
                isCollectorError = statusService.IsCollectorError()
            };
            return Json(jsonData, JsonRequestBehavior.AllowGet);
        }

        /*
         * グループ絞込み名をクッキーから取得する処理
         */
        protected int GetGroupFilterName(out string[] Group)
        {
            // Reads both group filters from cookies, URL-decoded, using "" for a missing cookie.
            // It always reports 1.
            string[] groupName = new string[] { "", "" };
            HttpCookie group1Cookie = Request.Cookies["MonitorGroup1Name"];
            HttpCookie group2Cookie = Request.Cookies["MonitorGroup2Name"];
            if (group1Cookie != null)
            {
                groupName[0] = HttpUtility.UrlDecode(group1Cookie.Value);
            }
            if (group2Cookie != null)
            {
                groupName[1] = HttpUtility.UrlDecode(group2Cookie.Value);
            }
            Group = groupName;
            return 1;
        }

        /*
         * グループ絞込み情報から機械IDのリストを取得する処理
         */
        protected int GetGroupFilterMachineList(out List<int> MachineId)
        {
            // TempData.Peek reads without marking the entry for deletion. Once built, the filtered
            // list is therefore reused on later requests, and cookie changes are not read while it
            // exists. Otherwise empty group names are passed to the service as null, and the
            // result is stored for next time.
            int result = 1;
            List<int> machineList = null;
            if (TempData.ContainsKey("FilterMachineList"))
            {
                machineList = (List<int>)TempData.Peek("FilterMachineList");
            }
            else
            {
                string[] groupName;
                result = GetGroupFilterName(out groupName);
                if (result == 1)
                {
                    if (groupName[0] == "")
                    {
                        groupName[0] = null;
                    }
                    if (groupName[1] == "")
                    {
                        groupName[1] = null;
                    }
                    MachineInfoService machineService = new MachineInfoService();
                    machineList = machineService.GetMachineIdList(groupName[0], groupName[1]);
                    TempData["FilterMachineList"] = machineList;
                }
            }
            MachineId = machineList;
            return result;
        }

        /// <summary>
        /// Holds the per-machine input for the calculations, filled from one information row. The
        /// -1 defaults mean "not loaded": a negative preset or count makes the counter time fail,
        /// and negative bar values give no bar changes. tlcnstptms and tlcnstptme carry only an
        /// hour on day one.
        /// </summary>
        public class CalcDataCountup
        {
            public short stscntr { get; set; }
            public int preset { get; set; }
            public int count { get; set; }
            public double barLength { get; set; }
            public double remnant { get; set; }
            public double partLength { get; set; }
            public double cutoffWidth { get; set; }
            public int numpart { get; set; }
            public TimeSpan cycleTime { get; set; }
            public TimeSpan barChgTime { get; set; }
            public short ststlcntr { get; set; }

            public short ststlcnstp { get; set; }
            public DateTime tlcnstptms { get; set; }
            public DateTime tlcnstptme { get; set; }

            public DateTime cntChgDtTm { get; set; }

            public CalcDataCountup()
            {
                stscntr = 0;
                preset = -1;
                count = -1;
                barLength = -1.0;
                remnant = -1.0;
                partLength = -1.0;
                cutoffWidth = -1.0;
                numpart = -1;
                cycleTime = new TimeSpan(0, 0, 0, 0, 0);
                barChgTime = new TimeSpan(0, 0, 0, 0, 0);
                ststlcntr = 0;
                ststlcnstp = 0;
                tlcnstptms = new DateTime();
                tlcnstptme = new DateTime();
                cntChgDtTm = new DateTime();
            }
        }

        /// <summary>
        /// Holds one infotlc tool row plus the computed remaineCountup, where a zero span means
        /// nothing was computed. pathno, stsnotice and notice default to -1, so a default notice
        /// shows "---" and never raises an alert.
        /// </summary>
        public class InfotlcData
        {
            public short type
            {
                get;
                set;
            }
            public int no
            {
                get;
                set;
            }
            public int idno
            {
                get;
                set;
            }
            public short back
            {
                get;
                set;
            }
            public short stscntr
            {
                get;
                set;
            }
            public int preset
            {
                get;
                set;
            }
            public int count
            {
                get;
                set;
            }
            public int presettime
            {
                get;
                set;
            }
            public int counttime
            {
                get;
                set;
            }
            public int timepercycle
            {
                get;
                set;
            }
            public int remaineCounter
            {
                get;
                set;
            }
            public TimeSpan remaineCountup
            {
                get;
                set;
            }
            public short pathno
            {
                get;
                set;
            }
            public short stsnotice
            {
                get;
                set;
            }
            public int notice
            {
                get;
                set;
            }
            public int numpercycle
            {
                get;
                set;
            }
            public int groupno
            {
                get;
                set;
            }
            public int toolinf
            {
                get;
                set;
            }
            public short usetool
            {
                get;
                set;
            }
            public short fco
            {
                get;
                set;
            }

            public InfotlcData()
            {
                type = 0;
                no = 0;
                idno = 0;
                back = 0;
                stscntr = 0;
                preset = 0;
                count = 0;
                presettime = 0;
                counttime = 0;
                timepercycle = 0;
                remaineCounter = -1;
                remaineCountup = new TimeSpan(0, 0, 0, 0, 0);
                pathno = -1;
                stsnotice = -1;
                notice = -1;
                numpercycle = 0;
                groupno = 0;
                toolinf = 0;
                usetool = 0;
                fco = 0;
            }
        }

        /*
         * DB情報テーブル（_operator）と同じデータを扱うクラス
         */
        public class OperatorData
        {
            public int id
            {
                get;
                set;
            }
            public short oprmno1
            {
                get;
                set;
            }
            public short oprmno2
            {
                get;
                set;
            }
            public short oprmno3
            {
                get;
                set;
            }
            public short oprmno4
            {
                get;
                set;
            }
            public short oprmno5
            {
                get;
                set;
            }

            public OperatorData()
            {
                id = 0;
                oprmno1 = 0;
                oprmno2 = 0;
                oprmno3 = 0;
                oprmno4 = 0;
                oprmno5 = 0;
            }
        }

        /*
         * カウントアップ計算結果の一時保存用クラス
         */
        public class CountupTempSave
        {
            /// <summary>
            /// The production count at save time. LoadData reuses the other fields only while the
            /// current count equals it.
            /// </summary>
            public int count { get; set; }

            public TimeSpan remaineCountUp { get; set; }
            public TimeSpan remaineTlCountUp { get; set; }

            public string tlComment { get; set; }

            public DateTime stopDateTime { get; set; }

            /* 工具交換指示に関する情報 */
            public int tlNo { get; set; }
            public int tlCount { get; set; }
            public int idNo { get; set; }
            public short isBack { get; set; }
            public short tlType { get; set; }
            public short tlPath { get; set; }
            public short isTime { get; set; }
            public short isNotice { get; set; }

            public TimeSpan cycleTime { get; set; }
            public DateTime cntChgDtTm { get; set; }

            public int tlGroup { get; set; }
            public int tlDatNum { get; set; }

            public CountupTempSave() { }
        }
    }
}
