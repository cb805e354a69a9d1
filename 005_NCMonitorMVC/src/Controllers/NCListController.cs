/*
 * Serves a machine status dashboard page and the JSON endpoints its script polls. Index turns
 * stored display settings into view flags, header labels, a header colour and a power-data flag.
 * The status endpoints share one per-user TempData cache: the full status list, the time it was
 * last loaded, a group-update flag, a defective start time and the group-filtered machine id list.
 * A full load refills that cache. The group, flag and filter actions then read it with Keep or
 * Peek so it survives into later requests. Group filter choices come from two cookies and are
 * cached as machine ids until SetGroupFilter drops them.
 */
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace NCMonitorMVC.Controllers
{
    public class NCListController : Controller
    {
        /// <summary>
        /// Every field below is reassigned in Index before it is read, so these starting values
        /// never reach the view; flags hold 0 or 1.
        /// </summary>
        protected int VisProgress = 1;
        protected int VisAchivement = 1;
        protected int VisProgramName;
        protected int VisWkplnR1;
        protected int VisCycletime = 1;
        protected int VisMcCount;
        protected int PageChangeTime = 10;  //表示ページ１面あたりの表示時間
        protected int VisWkplnR2;
        protected int VisComplTime;
        protected int VisGroup1 = 1;               //始発１:表示判定
        protected int VisGroup2 = 1;               //始発２:表示判定
        protected int VisOnecycleStop = 1;         //一旦停止:表示判定
        protected int VisTarget;                   //目標:表示判定
        protected int InvOnecycleStop;             //加工一旦停止:表示リバース
        protected int MnRemainTimeType;            //残時間:0は残時間、1は総残時間
        protected int MnPlanRunRateDa;             //日別:0は日別稼働率にもとづく、1は日別にもとづく
        protected int VisDiff;                     //差異機台:表示判定
        protected int MnPresetColor;               //見出し色:0黒色,1灰色,2橙色,3青色,4黄緑色,5マゼンダ色

        public ActionResult Index()
        {
            // Each setting is read with 0 as the fallback, then reduced to 0 or 1, so any stored
            // value other than 1 (for example 2 or -1) hides its item.
            PageSettingService svSetting = new PageSettingService();

            //Javascript側で動かす項目の表示・非表示状態をモニタ設定から取得
            int visprogress = svSetting.GetItemSetting("NCListVisProgress", 0);
            // 進捗の最小値は0を指定
            VisProgress = visprogress == 1 ? 1 : 0;

            int visachivement = svSetting.GetItemSetting("NCListVisAchive", 0);
            // 達成率の最小値は0を指定
            VisAchivement = visachivement == 1 ? 1 : 0;

            int visprogramname = svSetting.GetItemSetting("NCListVisProgramName", 0);
            VisProgramName = visprogramname == 1 ? 1 : 0;

            int viswkplnR1 = svSetting.GetItemSetting("NCListVisWkplnR1", 0);
            VisWkplnR1 = viswkplnR1 == 1 ? 1 : 0;

            int viscycletime = svSetting.GetItemSetting("NCListVisCycletime", 0);
            VisCycletime = viscycletime == 1 ? 1 : 0;

            int visMcCount = svSetting.GetItemSetting("NCListVisMcCount", 0);
            VisMcCount = visMcCount == 1 ? 1 : 0;

            // Seconds per page: a value of 1 or more is kept, anything below becomes 0. Index
            // multiplies it by 1000 for the view, so 10 becomes 10000 ms.
            int NLpageTime = svSetting.GetItemSetting("NCListPageChangeTime", 0);
            // 表示ページ１面あたりの表示時間の最小値は0を指定
            PageChangeTime = NLpageTime >= 1 ? NLpageTime : 0;

            int viswkplnR2 = svSetting.GetItemSetting("NCListVisWkplnR2", 0);
            VisWkplnR2 = viswkplnR2 == 1 ? 1 : 0;

            int viscompltime = svSetting.GetItemSetting("NCListVisComplTime", 0);
            VisComplTime = viscompltime == 1 ? 1 : 0;

            int visGroup1 = svSetting.GetItemSetting("NCListVisGroup1", 0);       //始発１:表示判定
            VisGroup1 = visGroup1 == 1 ? 1 : 0;

            int visGroup2 = svSetting.GetItemSetting("NCListVisGroup2", 0);       //始発２:表示判定
            VisGroup2 = visGroup2 == 1 ? 1 : 0;

            int visOnecycleStop = svSetting.GetItemSetting("NCListVisOnecycleStop", 0);    //一旦停止:表示判定
            VisOnecycleStop = visOnecycleStop == 1 ? 1 : 0;

            int invOnecycleStop = svSetting.GetItemSetting("NCListInvOnecycleStop", 0);    //一旦停止:リバース
            InvOnecycleStop = invOnecycleStop == 1 ? 1 : 0;

            int visTarget = svSetting.GetItemSetting("NCListVisTarget", 0);    //目標:表示判定
            VisTarget = visTarget == 1 ? 1 : 0;
            // 残時間の最小値は0を指定
            int mnRemainTimeType = svSetting.GetItemSetting("MonitorRemainTimeType", 0);
            // Unlike the flags, these four keep any non-negative value and clamp only negatives to
            // 0, so a stored 2 survives here.
            MnRemainTimeType = mnRemainTimeType >= 0 ? mnRemainTimeType : 0; //残時間:0は残時間、1は総残時間
            // 日別の最小値は0を指定
            int mnPlanRunRateDa = svSetting.GetItemSetting("MonitorPlanRunRateDaily", 0);
            MnPlanRunRateDa = mnPlanRunRateDa >= 0 ? mnPlanRunRateDa : 0;       //日別:0は日別稼働率にもとづく、1は日別にもとづく
            // 差異機台の最小値は0を指定
            int visDiff = svSetting.GetItemSetting("NCListVisDiff", 0);
            // A stored VisDiff of 2 passes this clamp, but ViewBag.VisDiff is true only for
            // exactly 1, so 2 still hides the column.
            VisDiff  = visDiff >= 0 ? visDiff : 0;     //差異機台:0は無し、1は有り
            // 見出し色の最小値は0を指定
            int mnPresetColor = svSetting.GetItemSetting("MonitorPresetColor", 0);
            MnPresetColor = mnPresetColor >= 0 ? mnPresetColor : 0;     //見出し色:0黒色,1灰色,2橙色,3青色,4黄緑色,5マゼンダ色
            
            // The view receives booleans rather than the 0/1 integers.
            ViewBag.VisProgress = (VisProgress == 1 ? true : false);
            ViewBag.VisAchivement = (VisAchivement == 1 ? true : false);
            ViewBag.VisProgramName = (VisProgramName == 1 ? true : false);
            ViewBag.VisWkplnR1 = (VisWkplnR1 == 1 ? true : false);
            ViewBag.VisCycletime = (VisCycletime == 1 ? true : false);
            ViewBag.VisMcCount = (VisMcCount == 1 ? true : false);
            // Converted to milliseconds for the client, e.g. 10 s gives 10000; 0 gives 0.
            ViewBag.NextPageTime = (PageChangeTime * 1000);
            ViewBag.VisWkplnR2 = (VisWkplnR2 == 1 ? true : false);
            ViewBag.VisComplTime = (VisComplTime == 1 ? true : false);
            ViewBag.VisGroup1 = (VisGroup1 == 1 ? true : false);                 //始発１:（true/false）=（表示/非表示）
            ViewBag.VisGroup2 = (VisGroup2 == 1 ? true : false);                 //始発２:（true/false）=（表示/非表示）
            ViewBag.VisOnecycleStop = (VisOnecycleStop == 1 ? true : false);     //一旦停止:（true/false）=（表示/非表示）
            ViewBag.VisTarget = (VisTarget == 1 ? true : false);                 //目標:（true/false）=（表示/非表示）
            ViewBag.VisDiff = (VisDiff == 1 ? true : false);                     //差異機台:（true/false）=（表示/非表示）

            //  ライン表示用の見出し色。
            string Color = "black";
            // Preset numbers outside 1 to 5, including 0 and large values, fall to the default and
            // give black.
            switch (MnPresetColor)
            {
                case 5: Color = "magenta"; break;
                case 4: Color = "limegreen"; break;
                case 3: Color = "dodgerblue"; break;
                case 2: Color = "darkorange"; break;
                case 1: Color = "darkgray"; break;
                default: Color = "black"; break;
            }
            ViewBag.Preset1dColer = Color;        //見出し色
            
            CustomItemNameService svCItm = new CustomItemNameService();            //カスタムアイテム名

            // Custom display names for the "workplans" items are passed straight to the view as a
            // dictionary.
            Dictionary<string, string> cItem = svCItm.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = cItem;

            // Any value above 0 picks the plan cycle time label, so 2 behaves like 1. The
            // remain-time label below switches only on exactly 1, so 2 there shows the plain
            // remain label.
            ViewBag.ItnTdPlan = (MnPlanRunRateDa > 0 ? @NCMonitorMVC.Resources.SharedString.NCListPlanCycleTm : @NCMonitorMVC.Resources.SharedString.McnPlan); //「計画数」または「計画サイクル時間」
            ViewBag.ItnRemain = (MnRemainTimeType == 1 ? @NCMonitorMVC.Resources.SharedString.NCListTotalRemain : @NCMonitorMVC.Resources.SharedString.NCListRemain); //「残時間」または「総残時間」
            ViewBag.ItnOS = (InvOnecycleStop == 1 ? @NCMonitorMVC.Resources.SharedString.NCListOSTi : @NCMonitorMVC.Resources.SharedString.McnOneCycleStop); //「OS開始予定時間」または「一旦停止」
            // The one-cycle-stop label and its colour are both switched by the same reverse flag,
            // so they always change together.
            ViewBag.OnOSCol = (InvOnecycleStop == 1 ? "lime" : "lightgreen");      //色。
            ViewBag.InvOS = InvOnecycleStop;

            //パワーモニタの項目を表示可能かどうか取得
            List<power> listPower;
            using (mstatusDBContext db = new mstatusDBContext())
            {
                listPower = db.power.ToList();
            }
            bool powerSupport = false;
            foreach (var power in listPower)
            {
                // Once a row sets the flag to true, later rows cannot clear it, because a failing
                // row keeps the current value.
                powerSupport = power.C_seteco > -1 ? true : powerSupport;
            }
            ViewBag.PowerSupport = powerSupport;
            
            return View();
        }
        public ActionResult NCListGroupTable()
        {
            return PartialView("_NCListGroupTable");
        }

        /// <summary>
        /// Refreshes the cached full status list through NCStatuListService and returns just the
        /// NCStatus parts; null means the service failed or the client left.
        /// </summary>
        public List<NCStatus> GetAllNCStatus()
        {
            List<NCStatus> StatusList = new List<NCStatus>();
            List<NCStatusData> ListNCSts = new List<NCStatusData>();

            // Reading TempData through the indexer marks the entry for removal at the end of the
            // request. It survives only because both values are written back below; an early
            // return null leaves the cache dropped.
            if (TempData.ContainsKey("ListNCSts"))
            {
                ListNCSts = (TempData["ListNCSts"] as IEnumerable<NCStatusData>).ToList();
            }
            // When no start time is cached, default(DateTimeOffset) is passed in. The service may
            // replace it through ref, and the result is stored for the next call.
            DateTimeOffset StartTime = new DateTimeOffset();
            StartTime = default(DateTimeOffset);
            if (TempData.ContainsKey("DefectiveStart"))
            {
                StartTime = (DateTimeOffset)TempData["DefectiveStart"];
            }
            List<int> MachineIdList;
            // Limits the refresh to the machines matching the current group filter; the list may
            // be null when no filter applies.
            GetGroupFilterMachineList(out MachineIdList);
            NCStatuListService Service = new NCStatuListService();
            // The service updates the cached list in place through ref; a negative result is
            // treated as failure.
            if(Service.UpdateAllNCStatusData(ref ListNCSts, ref StartTime, MachineIdList) < 0)
            {
                return null;
            }
            TempData["ListNCSts"] = ListNCSts;
            // Read by GetNCStatusUpdateFlg to decide whether a full reload is more than one minute
            // old.
            TempData["LoadAllNCStsTime"] = DateTimeOffset.Now;
            foreach (NCStatusData NCStsDt in ListNCSts)
            {
                StatusList.Add(NCStsDt.Status);
            }
            // The list and load time are already saved, but a disconnected client skips storing
            // the start time, so the next call starts from the default.
            if (!Response.IsClientConnected)
            {
                return null;
            }
            TempData["DefectiveStart"] = StartTime;
            return StatusList;
        }

        /// <summary>
        /// Marks group data as stale so the group flag reports an update. On failure it returns a
        /// single empty NCStatus instead of a list, so the client must accept either shape.
        /// </summary>
        public ActionResult LoadAllNCStatusData()
        {
            List<NCStatus> StatusList = GetAllNCStatus();
            TempData["UpdateGroupSts"] = true;
            if(StatusList == null)
            {
                NCStatus ErrorStatus = new NCStatus();
                return Json(new { data = ErrorStatus }, JsonRequestBehavior.AllowGet);
            }
            return Json(new { data = StatusList}, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Dropping the cached list makes the next GetAllNCStatus start from an empty list, so
        /// every status is rebuilt.
        /// </summary>
        public void ClearTempData()
        {
            if(TempData.ContainsKey("ListNCSts"))
            {
                TempData.Remove("ListNCSts");
            }
        }
        /// <summary>
        /// Builds group results from the cached full list without reloading machines; with no
        /// cache, an empty list goes to the service.
        /// </summary>
        public ActionResult LoadGroupNCStatusData()
        {
            List<NCStatus> ListNCSts = new List<NCStatus>();
            List<NCStatus> StatusList = new List<NCStatus>();

            if (TempData.ContainsKey("ListNCSts"))
            {
                IEnumerable<NCStatusData> TempNCSts = TempData["ListNCSts"] as IEnumerable<NCStatusData>;
                if(TempNCSts != null)
                {
                    foreach (NCStatusData NCStsDt in TempNCSts)
                    {
                        ListNCSts.Add(NCStsDt.Status);
                    }
                }
                // Keep preserves the cached list after it has been read here, so later polls still
                // see it.
                TempData.Keep("ListNCSts");
            }
            NCStatuListService Service = new NCStatuListService();
            Service.GetGroupNCStatusData(ref ListNCSts, out StatusList);
            // Clears the stale marker set by LoadAllNCStatusData, so GetGropuUpdateFlg returns
            // false until the next full load.
            TempData["UpdateGroupSts"] = false;
            if (StatusList == null)
            {
                NCStatus ErrorStatus = new NCStatus();
                return Json(new { data = ErrorStatus }, JsonRequestBehavior.AllowGet);
            }
            return Json(new { data = StatusList }, JsonRequestBehavior.AllowGet);
        }
        // 状態が更新されているかどうかのフラグを返す
        public ActionResult GetNCStatusUpdateFlg()
        {
            List<NCStatusData> ListNCSts = new List<NCStatusData>();
            // 全台の状態リストをTempから抜いて、ListNCStsに入れる
            if (TempData.ContainsKey("ListNCSts"))
            {
                // Reads the cached list and keeps it, then asks the service to compare it with
                // current data for the filtered machines.
                ListNCSts = (TempData["ListNCSts"] as IEnumerable<NCStatusData>).ToList();
                TempData.Keep("ListNCSts");
            }
            List<int> MachineIdList = null;
            if (TempData.ContainsKey("FilterMachineList"))
            {
                // Peek reads the filter without marking it for removal.
                MachineIdList = (List<int>)TempData.Peek("FilterMachineList");
            }
            NCStatuListService Service = new NCStatuListService();
            NCStatusUpdateFlag UpdateFlag = null;
            Service.IsStatusUpdate(ref ListNCSts, out UpdateFlag, MachineIdList);
            // NCStatusUpdateFlagクラスが返ってきていないことを確認
            if(UpdateFlag == null)
            {
                UpdateFlag = new NCStatusUpdateFlag();
            }
            // JSからの状態情報取得時間が1分以上過ぎたかを確認
            if(TempData.ContainsKey("LoadAllNCStsTime"))
            {
                DateTimeOffset LoadTime = (DateTimeOffset)TempData["LoadAllNCStsTime"];
                // 1分の間隔を指定
                TimeSpan span = new TimeSpan(0, 1, 0);
                TempData.Keep("LoadAllNCStsTime");
                // For example, if the last full load was at 10:00:00, a poll at 10:01:05 sets Time
                // to 1, but a poll at 10:00:59 does not.
                if (DateTimeOffset.Now - LoadTime > span)
                {
                    UpdateFlag.Time = 1;
                }
            }
            // 始発データが更新されていることを確認
            if(GetGropuUpdateFlg())
            {
                UpdateFlag.Group = 1;
            }

            return Json(new { data = UpdateFlag}, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// True only when a full list is cached and the last full load came after the last group
        /// load. The marker is kept only in that case; when it is false, the indexer read lets
        /// TempData drop it.
        /// </summary>
        protected bool GetGropuUpdateFlg()
        {
            bool UpdateFlg = false;
            if (TempData.ContainsKey("UpdateGroupSts"))
            {
                // NCStatusが全台取得されているかを確認
                if (TempData.ContainsKey("ListNCSts") && (bool)TempData["UpdateGroupSts"])
                {
                    UpdateFlg = true;
                    TempData.Keep("UpdateGroupSts");
                }
            }
            return UpdateFlg;
        }

        public ActionResult GetGroupNCStatusUpdateFlg()
        {
            bool Flg = GetGropuUpdateFlg();
            return Json(new { update = Flg }, JsonRequestBehavior.AllowGet);
        }

        // 始発候補リストを取得
        protected int GetGroupList(out List<string> G1List, out List<string> G2List)
        {
            MachineInfoService Service = new MachineInfoService();
            G1List = new List<string> { "" };
            G2List = new List<string> { "" };
            List<string> TempG1List  = null, TempG2List = null;
            List<MachineName> CMachineList = new List<MachineName>();
            int Suc = Service.GetMenuMachineInfo(out TempG1List, out TempG2List, out CMachineList);
            if(Suc == 1)
            {
                G1List.AddRange(TempG1List);
                G2List.AddRange(TempG2List);
            }
            return Suc;
        }

        // 始発候補のフィルタのCookieから、Indexメソッドと同じ順で要素が返ってくるように値を取得
        protected int GetGroupFilterName(out string[] Group)
        {
            // Index 0 is group 1 and index 1 is group 2. A missing cookie leaves "", and the
            // method always returns 1.
            string[] List = new string[2] { "", ""};
            HttpCookie CookieG1Name = Request.Cookies["MonitorGroup1Name"];
            HttpCookie CookieG2Name = Request.Cookies["MonitorGroup2Name"];
            if(CookieG1Name != null)
            {
                // Cookie values are URL-decoded, so encoded group names come back readable.
                List[0] = HttpUtility.UrlDecode(CookieG1Name.Value);
            }
            if(CookieG2Name != null)
            {
                List[1] = HttpUtility.UrlDecode(CookieG2Name.Value);
            }
            Group = List;
            return 1;
        }

        // 始発のフィルタで絞り込んだNCStatus識別番号のリストを取得
        protected int GetGroupFilterMachineList(out List<int> MachineId)
        {
            int Suc = 1;
            List<int> ListMachineId = null;
            if (TempData.ContainsKey("FilterMachineList"))
            {
                // Peek keeps the cached list alive without rewriting it.
                ListMachineId = (List<int>)TempData.Peek("FilterMachineList");
            }
            else
            {
                string[] StG;
                Suc = GetGroupFilterName(out StG);
                if(Suc == 1)
                {
                    // GetMachineIdList関数がnullだった場合は、リストの値は返ってこないのでnullを代入しておく
                    if(StG[0] == "")
                    {
                        StG[0] = null;
                    }
                    if(StG[1] == "")
                    {
                        StG[1] = null;
                    }
                    MachineInfoService Service = new MachineInfoService();
                    ListMachineId = Service.GetMachineIdList(StG[0], StG[1]);
                    // Cached even if the service returned null, so later calls reuse that result
                    // until SetGroupFilter removes it.
                    TempData["FilterMachineList"] = ListMachineId;
                }
            }

            MachineId = ListMachineId;
            return Suc;
        }

        [HttpPost]
        public ActionResult SetGroupFilter(string Group1, string Group2)
        {
            if (TempData.ContainsKey("FilterMachineList"))
            {
                TempData.Remove("FilterMachineList");
            }
            bool flg = true;
            return Json(new { data = flg }, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Fills the filter menu with the candidate lists and the current cookie selections; the
        /// results of both helpers are ignored.
        /// </summary>
        public ActionResult GroupFilter()
        {
            List<string> GroupList, SubList;
            GetGroupList(out GroupList, out SubList);
            ViewBag.Group1List = GroupList;
            ViewBag.Group2List = SubList;
            string[] PreSelect;
            GetGroupFilterName(out PreSelect);
            ViewBag.SelGroup = PreSelect;
            return PartialView("_GroupFilterMenu");
        }
    }
}
