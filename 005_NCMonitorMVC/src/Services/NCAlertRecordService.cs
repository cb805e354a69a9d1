/*
 * Builds a ranked alarm summary for one time window. It picks the target machines: one machine by
 * id, or every machine matching the two group names when the id is -1. It then gathers each
 * machine's alarm records, trims their messages, and groups them by alarm kind and message to get
 * counts, total durations, percentages and a duration string. GetNCAlertAggregateList forwards to
 * GetNCAlertRecordList, which runs GetNCAlertDetailList and then MakeNCAlertAggregateList. Each
 * method returns 1 on success and a negative value on failure, and a failed step stops the chain
 * with the out lists left null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NCMonitorMVC.Models;
using NCMonitorMVC.Resources;

namespace NCMonitorMVC.Services
{
   //----集計処理-----
   public class NCAlertRecordService
   {

       //  集計取得処理！！
       //返却情報 アラーム情報:AlertList
       //引数
       //  対象アラーム開始：Start、
       //  対象アラーム終了：End、
       //  対象機械ID：MachineId（-1:指定なし）、
       //  機械グループ：１：Group1Name、グループ２：Group2Name、
       //  集計区分：Unit
       public int GetNCAlertAggregateList(DateTimeOffset Start, DateTimeOffset End, int MachineId, string Group1Name, string Group2Name, int Unit, out List<NCAlertStatus> AlertList)
        {
            AlertList = null;
            List<NCAlertTmpStatus> DetailList = null;
            List<NCAlertStatus> ArgtList = null;

            //Aggregate
            int Ret = this.GetNCAlertRecordList( Start, End, MachineId, Group1Name, Group2Name, Unit, out ArgtList,out DetailList);

            // A negative status from a lower step is passed up unchanged, and AlertList stays
            // null.
            if (Ret < 0)
            {
                return Ret;
            }

            AlertList = ArgtList;
           
            // The per-record detail list is dropped here, so only the grouped summary reaches the
            // caller.
            return 1;
        }

       
       public int GetNCAlertRecordList(DateTimeOffset Start, DateTimeOffset End, int MachineId, string Group1Name, string Group2Name, int Unit, out List<NCAlertStatus> AlertList, out List<NCAlertTmpStatus> DetailList)


       {
            AlertList = null;               //焼き付き警告集計リスト
            DetailList = null;              //焼き付き警告リスト
            List<NCAlertTmpStatus> WorkList = null;
            int Ret = 1;

            //---01.検索NCアラーム記録リスト取得---
            Ret = this.GetNCAlertDetailList(Start, End, MachineId, Group1Name, Group2Name, out WorkList);
            if (Ret < 0)
            {
                return Ret;
            }
            //---02.検索NC履歴情報集計リスト取得-----
            List<NCAlertStatus> ArgtList;
            Ret = this.MakeNCAlertAggregateList(WorkList, Unit, out ArgtList);
            if (Ret < 0)
            {
                return Ret;
            }
            
           // Both out lists are set only after both steps succeed, so a caller gets both lists or
           // neither.
           AlertList = ArgtList;
           DetailList = WorkList;

           return 1;
       }

       protected int GetNCAlertDetailList(DateTimeOffset Start, DateTimeOffset End, int MachineId, string Group1Name, string Group2Name, out List<NCAlertTmpStatus> DetailList)
       {
          
           DetailList = null;

           MachineInfoService target = new MachineInfoService();

           List<MachineName> List = new List<MachineName>();

           //---検索IDリスト作成---
           //機械指定がない場合
           if (MachineId == -1)
           {
               // In the group branch, only a status below zero counts as failure.
               if (target.GetMachineInfoList(Group1Name, Group2Name, ref List) < 0)
               {
                   return -1;
               }
           }
           //機械指定がある場合
           else
           {
               MachineName item;
               //検索IDで該当する機械情報の読み込み
               if (target.GetMachineInfo(MachineId, out item) != 1)
               {
                   return -1;
               } 
               // Reached only when GetMachineInfo returned exactly 1, so the list holds that
               // single machine.
               List.Add(item);
           }

           //---検索処理---
            DetailList = new List<NCAlertTmpStatus>();

           foreach (var item in List)
            {
                // Each machine gets its own service over the same Start and End window. The
                // results are concatenated, so the same alarm on several machines later falls into
                // one group.
                NCStatusRecordService Service = new NCStatusRecordService(item.machine_id, Start, End);
                Service.SetMachineName(item.macine_name);
                List<NCAlertTmpStatus> wlist = Service.GetAlarmStatusList();
                if (wlist.Count() > 0)
                {
                    DetailList.AddRange(wlist);
                }
           }

            //---前後のゴミを除去---
            foreach (var item in DetailList)
            {
                // Trimming happens before grouping, so messages that differ only by surrounding
                // whitespace are counted together.
                item.C_almmsg = item.C_almmsg.Trim();
            }
           
            return 1;
        }

        protected int MakeNCAlertAggregateList(List<NCAlertTmpStatus> DetailList, int Unit, out List<NCAlertStatus> ArgtList)
        {
            ArgtList = new List<NCAlertStatus>();

            //重複情報のマルチカラムキーのTupleでグルーピング
            var query = DetailList.GroupBy(c => new { c.C_almident, c.C_almmsg }).Select(c => new { C_almident = c.Key.C_almident, C_almmsg = c.Key.C_almmsg, SubTotal = c.Sum(a => a.C_period.Ticks), Count = c.Count() });
            //時刻集計の場合
            if (Unit == 1)
            {
                // Unit 1 ranks by total duration and breaks ties by count. Any other Unit value
                // ranks by count and breaks ties by duration.
                query = query.OrderByDescending(c => c.SubTotal).ThenByDescending(c => c.Count);
            }
            //回数集計の場合
            else
            {
                query = query.OrderByDescending(c => c.Count).ThenByDescending(c => c.SubTotal);
            }

            // Both totals span every group, so each entry's percentage is its share of the whole
            // period.
            long TotalTime = query.Sum(a => a.SubTotal);                         //期間TotalTime

            int TotalCount = query.Sum(a => a.Count);                            //期間TotalCount
 
           //---NC稼働状態抽出---
            foreach (var item in query)
            {
                // For example, a group with 3 of 12 alarms gets C_percent 25. A group with 90
                // minutes out of 4 hours gets P_percent 37.5.
                ArgtList.Add(new NCAlertStatus
                {
                    Kind = item.C_almident,
                    Msg = item.C_almmsg,
                    Count = item.Count,
                    C_percent = FractionRounding((double)item.Count / (double)TotalCount * 100),
                    Period = TimeSpan.FromTicks(item.SubTotal),
                    P_string = timeToString(item.SubTotal),
                    P_percent = FractionRounding((double)item.SubTotal / (double)TotalTime * 100)
                });
            }

            return 1;
        }

        //小数値の第3桁目での四捨五入
        protected static double FractionRounding(double x)
        {
            // Math.Round here rounds midpoints away from zero, so 0.125 becomes 0.13.
            return Math.Round(x, 2, MidpointRounding.AwayFromZero);
        }

        //時間変換
        protected static String timeToString(long t)
        {
            String ret = null;
            // Days are folded into hours. A span of 1 day, 2 hours and 5 minutes gives 26 plus the
            // hour unit, then 5 plus the minute unit. Zero seconds are left out.
            if (TimeSpan.FromTicks(t).Days > 0 || TimeSpan.FromTicks(t).Hours > 0)
            {
                ret = (TimeSpan.FromTicks(t).Days * 24 + TimeSpan.FromTicks(t).Hours) + SharedString.DatetimeHour;
            }
            if (TimeSpan.FromTicks(t).Minutes > 0)
            {
                ret += TimeSpan.FromTicks(t).Minutes + SharedString.DatetimeMinute;
                
            }
            if (TimeSpan.FromTicks(t).Seconds > 0)
            {
                ret += TimeSpan.FromTicks(t).Seconds + SharedString.DatetimeSecond;
            }
            // If hours, minutes and seconds are all zero, for example a span under one second, the
            // result is null.
            return ret;
        }
   }
}
