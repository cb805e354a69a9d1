/*
 * Drives the live tile overview. Index restores the display mode from cookies into session and
 * puts the progress type and a preset colour name in TempData. The page then polls CurrentTiling
 * over ajax. Each poll steps the mode and sub-mode, refreshes the status list kept in TempData
 * from the last poll, limits it to machines of the groups named in cookies, and returns one of
 * three partial views. Cookies keep the mode, the group names and the alarm counter and filter
 * state across visits.
 */
using NCMonitorMVC.Models;
using NCMonitorMVC.Resources;
using NCMonitorMVC.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace NCMonitorMVC.Controllers {
    public class NCStatusTilingController : Controller {
        #region View

        /// <summary>
        /// NC状態タイリングメイン画面
        /// </summary>
        /// <returns></returns>
        public ActionResult Index() {

            // A missing cookie gives mode 0, and writing the value back renews the cookie for
            // another month on every visit.
            Session["tileView"] = ((GetCookieValueByKey("TileViewNo") != null) ? GetCookieValueByKey("TileViewNo") : "0");
            SetCookie("TileViewNo", Convert.ToString(Session["tileView"]));

            Session["tileViewSub"] = ((GetCookieValueByKey("TileViewSubNo") != null) ? GetCookieValueByKey("TileViewSubNo") : "0");
            SetCookie("TileViewSubNo", Convert.ToString(Session["tileViewSub"]));

            PageSettingService pageService = new PageSettingService();

            int ProgType = 0;
            int item = pageService.GetItemSetting("TileProgressType", 0);
            ProgType = (item == 1) ? item : 0;
            TempData["ProgressType"] = ProgType;

            item = pageService.GetItemSetting("MonitorPresetColor", 0);
            // Negative settings become 0 and values above 5 fall to default, so both give black.
            int presetcolor = (item >= 0) ? item : 0;
            string Preset1dColer = "black";
            switch (presetcolor) {
                case 5:
                    Preset1dColer = "magenta";
                    break;
                case 4:
                    Preset1dColer = "limegreen";
                    break;
                case 3:
                    Preset1dColer = "dodgerblue";
                    break;
                case 2:
                    Preset1dColer = "darkorange";
                    break;
                case 1:
                    Preset1dColer = "darkgray";
                    break;
                case 0:
                default:
                    Preset1dColer = "black";
                    break;
            }
            TempData["Preset1dColer"] = Preset1dColer;

            return View();
        }

        /// <summary>
        /// モニタリング情報取得(ajax対応)
        /// </summary>
        /// <returns></returns>
        public ActionResult CurrentTiling(int add) {

            // When the session has lost the mode, the cookie value is used; if that is missing
            // too, Convert.ToInt32 turns the null into 0 below.
            if (Session["tileView"] == null) {
                Session["tileView"] = GetCookieValueByKey("TileViewNo");
            }

            if (Session["tileViewSub"] == null) {
                Session["tileViewSub"] = GetCookieValueByKey("TileViewSubNo");
            }


            /* タイリング表示モードの変更
             * 0～3: 現在情報
             * 4: タコメータータイリング
             * 5: 液面レベルタイリング
             */
            int val1 = (add == (int)TubingShowState.BackOne) ? -1 : ((add == (int)TubingShowState.AheadOn) ? 1 : 0);
            int val2 = (add == (int)TubingShowState.BackTwo) ? -1 : ((add == (int)TubingShowState.AheadTwo) ? 1 : 0);

            // Adding 6 before the modulo keeps the result in 0..5 when stepping back from 0. Mode
            // 0 with BackOne gives (0+6-1)%6 = 5, and mode 5 with AheadOn gives 0.
            int tileview = (Convert.ToInt32(Session["tileView"]) + 6 + val1) % 6;

            /* タイリング詳細表示モードの変更
             */
            int tileviewsub = (Convert.ToInt32(Session["tileViewSub"]) + 4 + val2) % 4;
            // Modes 0 to 3 use only sub-modes 0 and 1, so sub-mode 3 under mode 2 becomes 1, while
            // modes 4 and 5 keep 0..3.
            tileviewsub = (tileview > 3) ? tileviewsub : (tileviewsub % 2);

            Session["tileView"] = tileview.ToString();
            Session["tileViewSub"] = tileviewsub.ToString();
            Session["changeView"] = (add == (int)TubingShowState.Noshow) ? "0" : "1";

            SetCookie("TileViewNo", tileview.ToString());
            SetCookie("TileViewSubNo", tileviewsub.ToString());

            List<NCStatusData> listStatus = new List<NCStatusData>();
            // TempData entries read in a request are dropped afterwards unless written again, so
            // the list from the last poll survives only because it is stored back below.
            if (TempData.ContainsKey("ListNCSts")) {
                listStatus = (TempData["ListNCSts"] as IEnumerable<NCStatusData>).ToList();
            }

            DateTimeOffset defectiveStart = new DateTimeOffset();
            if (TempData.ContainsKey("DefectiveStart")) {
                defectiveStart = (DateTimeOffset)TempData["DefectiveStart"];
            }

            List<int> MachineIdList;
            GetGroupFilterMachineList(out MachineIdList);
            NCStatuListService statusService = new NCStatuListService();
            // The list and the start time are updated in place. A negative result leaves
            // ListNCStatus empty, yet the updated list is still kept for the next poll.
            int result = statusService.UpdateAllNCStatusData(ref listStatus, ref defectiveStart, MachineIdList);

            List<NCStatus> ListNCStatus = new List<NCStatus>();
            if (0 <= result) {
                foreach (NCStatusData statusItem in listStatus) {
                    ListNCStatus.Add(statusItem.Status);
                }
            }

            ControlAlarmFilter(ListNCStatus);

            TempData["ListNCSts"] = listStatus;
            TempData["DefectiveStart"] = defectiveStart;

            // Modes below 4 use the current-status tiles, 4 the tachometer tiles and 5 the
            // water-level tiles.
            string PartialName = (tileview < 4) ? "_NCCurrentTiling" : ((tileview == 4) ? "_NCTachoMeterTiling" : "_NCWaterlevelTiling");

            int progType = 0;
            string preset = "black";
            if (TempData.ContainsKey("ProgressType")) {
                // Keep retains the entry past this request. When TempData holds neither entry, 0
                // and black are used.
                TempData.Keep("ProgressType");
                progType = (int)TempData["ProgressType"];
            }

            ViewBag.Prgress = progType;

            if (TempData.ContainsKey("Preset1dColer")) {
                preset = (string)TempData.Peek("Preset1dColer");
            }
            
            ViewBag.Preset1dColer = preset;

            return PartialView(PartialName, ListNCStatus);
        }
        #endregion

        /// <summary>
        /// Cookieから値を取得する
        /// 指定されたキーが存在しない場合はnullを返す
        /// </summary>
        /// <param name="key">Cookieへ格納されたキー</param>
        /// <returns>Cookieから取得した値</returns>
        private string GetCookieValueByKey(string key) {
            HttpCookie cookie = Request.Cookies[key];
            if (cookie == null) { return null; }
            return cookie.Value;
        }

        /// <summary>
        /// Cookieへ値を格納する
        /// </summary>
        /// <param name="key">Cookieへ格納するキー</param>
        /// <param name="value">キーへ格納する値</param>
        private void SetCookie(string key, string value) {
            HttpCookie cookie = new HttpCookie(key);
            cookie.Value = value;
            // HttpOnly false leaves the cookie readable by browser script, and the expiry is one
            // month from the server's local time.
            cookie.HttpOnly = false;
            cookie.Expires = DateTime.Now.AddMonths(1);
            Response.Cookies.Add(cookie);
        }


        /// <summary>
        /// 機番グループの絞込情報をCookieから取得し機番リストを生成する
        /// </summary>
        /// <returns>処理結果</returns>
        protected int GetGroupFilterMachineList(out List<int> MachineId) {

            int result = (int)ServiceResult.SUCCESSFUL;

            //一度生成した機番リストは再利用する
            List<int> MachineIdList = null;
            // Peek reads without marking the entry for removal, so the list is built once and
            // reused by later polls. Group cookies changed in the meantime take effect only once
            // the entry is gone.
            if (TempData.ContainsKey("FilterMachineList")) {

                //TempData再設定
                MachineIdList = (List<int>)TempData.Peek("FilterMachineList");

            } else {
                // 機番Id絞込影リスト内の機番Id文字列のリストを取得
                string[] strGroup;
                result = GetGroupFilterName(out strGroup);

                if (result == (int)ServiceResult.SUCCESSFUL) {
                    if ("" == strGroup[0]) { strGroup[0] = null; }
                    if ("" == strGroup[1]) { strGroup[1] = null; }
                    MachineInfoService MCService = new MachineInfoService();
                    MachineIdList = MCService.GetMachineIdList(strGroup[0], strGroup[1]);

                    TempData["FilterMachineList"] = MachineIdList;
                }
            }

            MachineId = MachineIdList;

            return result;
        }

        /// <summary>
        /// Cookieから機器グループ名一覧を取得する
        /// </summary>
        /// <param name="Group">機番グループの文字列配列[0]=NCMonitor-Group01文字列 [1]=NCMonitor-Group02文字列</param>
        /// <returns>処理結果</returns>
        protected int GetGroupFilterName(out string[] Group) {
            // A missing cookie leaves its slot as an empty string; present values are URL-decoded,
            // and the caller turns empty names into null.
            string[] strGroup = { "", "" };

            //Cookieから取得
            HttpCookie cookie = Request.Cookies["MonitorGroup1Name"];
            HttpCookie cookie2 = Request.Cookies["MonitorGroup2Name"];
            if (cookie != null) {
                strGroup[0] = System.Web.HttpUtility.UrlDecode(cookie.Value);
            }
            if (cookie2 != null) {
                strGroup[1] = System.Web.HttpUtility.UrlDecode(cookie2.Value);
            }

            Group = strGroup;
            return (int)ServiceResult.SUCCESSFUL;
        }

        private void ControlAlarmFilter(List<NCStatus> listNCStatus) {
            // Counts statuses with C_status 10 or 11 and compares that count with the one stored
            // in the NCListAlarmCounter cookie.
            var alarmCount = listNCStatus.Count(ncstatus => ncstatus.C_status == 10 || ncstatus.C_status == 11);

            // With none, the filter turns off and the counter resets to 0.
            if (alarmCount == 0) {
                ChangeFilter(false);
                SetCookie("NCListAlarmCounter", "0");
                return;
            }


            var saveAlarmCountStr = GetCookieValueByKey("NCListAlarmCounter");
            // A missing counter counts as int.MaxValue, so no count exceeds it and the stored
            // filter state is kept. The counter cookie is first written only when a poll finds
            // none.
            var saveAlarmCount = (null == saveAlarmCountStr) ? int.MaxValue : int.Parse(saveAlarmCountStr);
            // Only a rise forces the filter on. For example, with counter 3, a count of 2 keeps
            // the current state and the counter stays 3; a later 4 turns the filter on and stores
            // 4.
            if (alarmCount > saveAlarmCount) {
                ChangeFilter(true);
                SetCookie("NCListAlarmCounter", alarmCount.ToString());
                return;
            }
            // Otherwise the last state in the NCListAlarmFilter cookie stands, defaulting to off,
            // and ChangeFilter writes it back for the next poll.
            var currentStateStr = GetCookieValueByKey("NCListAlarmFilter") ?? "false";
            ChangeFilter(currentStateStr == "true");
        }

        private void ChangeFilter(bool enabled) {
            if (enabled) {
                ViewBag.alarmFilter = true;
                SetCookie("NCListAlarmFilter", "true");
            } else {
                ViewBag.alarmFilter = false;
                SetCookie("NCListAlarmFilter", "false");
            }
        }
    }
}
