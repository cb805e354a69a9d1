/*
 * Lists, adds, edits and deletes production-count records for one machine, each stamped with a
 * time. Index needs a machine chosen on the page-condition screen and shows that machine's records
 * inside the chosen time range. The Create and Edit posts save a record, optionally with a date
 * and time typed by the operator, then widen the search range kept in TempData so the redirected
 * Index still covers the record. All actions share one muserinputDBContext, which Dispose
 * releases. Machine names for the page titles come from a separate settings context.
 */
using System;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using NCMonitorMVC.Filters;


namespace NCMonitorMVC.Controllers
{
    public class productionsController : Controller
    {
        /// <summary>
        /// Shared by every action of this controller instance and released in Dispose.
        /// </summary>
        private muserinputDBContext db = new muserinputDBContext();

        //
        // 生産数管理のレコードを作成した際、その年月日時の値に使用される
        private int CreateDayTime;
        //
        // 生産数管理のレコードを編集した際、検索範囲を更新する必要がある。
        // その時の検索範囲を更新する範囲。デフォルトは、±1時間である。
        // 「0」は、検索範囲を更新しない。
        private int EditDayTime = 1;

        #region View Action

        //
        // Indexページ用ビュー
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem)
        {
            // A MachineId of -1 means no machine has been chosen, so the user is sent to the
            // condition screen instead of getting an empty list.
            if (PageItem.MachineId == -1)
            {
                return JumpToPageConditionPage();
            }
            //
            SetPageTile(PageItem.MachineId);

            //
            // データベースファイルにカラムを追加する
            AddClum();

            //
            // index再表示時、表示したい部分を表示する為の入力値用
            List<production> ListProduction = new List<production>();

            //
            // productionレコードの取得条件
            try
            {
                // Records are sorted by time, and both ends of the range are inclusive: for
                // 10:00–11:00, records stamped exactly 10:00 and 11:00 both appear. A failing
                // query is ignored and the view gets an empty list.
                var query = db.productions.OrderBy(m => m.C_time);
                //
                ListProduction = query.Where(m => m.C_time >= PageItem.StartDateTime && m.C_time <= PageItem.EndDateTime)
                    .Where(m => m.C_id == PageItem.MachineId)
                    .ToList();
            }
            catch (Exception)
            {
            }
            //
            // カスタムアイテム名
            CustomItemNameService itemService = new CustomItemNameService();
            // Column labels for the productions table, passed to the view through ViewBag.
            Dictionary<string, string> CstItemDic = itemService.GetCstItemDictionaly("productions");
            ViewBag.ItemName = CstItemDic;
            //
            // 機械毎にタイトル表示の為ViewBagへ入れる
            ViewBag.MachineId = PageItem.MachineId;
            //
            return View(ListProduction);
        }

        /// <summary>
        /// 検索条件入力画面へのジャンプ
        /// </summary>
        /// <returns>分岐</returns>
        public ActionResult JumpToPageConditionPage()
        {
            // The flags tell the condition screen which inputs to show (machine group, machine
            // name, date-time and a today button, but no span, download or multi-machine choice).
            // PageName and ActionName tell it where to send the chosen condition back.
            return RedirectToAction("Index", "PageCondition"
                , new
                {
                    PageTitle = Resources.SharedString.TitleProduction,
                    PageName = "productions",
                    ActionName = "Index",
                    BMachineGroup = true,
                    BMachineName = true,
                    BDateTime = true,
                    BSpanTime = false,
                    BToday = true,
                    BDownload = false,
                    BMultiMachine = false
                });

        }
        //
        // 新規追加
        public ActionResult Create(int MachineId)
        {
            //引数がない場合はIndex表示
            if (MachineId == 0)
                return RedirectToAction("Index");
            //
            SetPageTile(MachineId, Resources.SharedString.LinkCreate);
            //
            // デフォルト値でProductionインスタンス作成
            production production = new production();
            // A new record starts with zero produced, the requested machine and empty reserve
            // texts, so the form never binds null strings.
            production.C_production_count = 0;
            production.C_id = MachineId;
            production.C_reserve1 = "";
            production.C_reserve2 = "";
            production.C_reserve3 = "";
            production.C_reserve4 = "";
            production.C_reserve5 = "";
            // The time defaults to now. The posted form decides whether it is kept or replaced.
            DateTimeOffset Dt = DateTimeOffset.Now;
            production.C_time = Dt;
            //
            //生産数の値生成で使用 +-1時
            PageSettingService pageset = new PageSettingService();
            // A negative setting value is ignored, which leaves CreateDayTime at 0. Any value of 0
            // or more is passed on to the view.
            int ctime = pageset.GetItemSetting("DefectCreateDayTime", 0);
            if(ctime >= 0) { CreateDayTime = ctime; };
            //
            ViewBag.CreateDayTime = CreateDayTime;
            //
            //カスタムアイテム名
            CustomItemNameService itemService = new CustomItemNameService();
            Dictionary<string, string> CstItemDic = itemService.GetCstItemDictionaly("productions");
            ViewBag.ItemName = CstItemDic;
            //
            return View(production);
        }

        /// <summary>
        /// Only the listed properties are bound. SetCtime equal to 1 means the operator typed a
        /// date and time; a null or any other value stamps the record with the current time.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create([Bind(Include = "C_sno,C_id,C_time,C_defective_count,C_production_count,C_reserve1,C_reserve2,C_reserve3,C_reserve4,C_reserve5")] production production
        , String OpDate, String OpTime, int? SetCtime)
        {
            if (ModelState.IsValid)
            {
                // 登録日を記録するか？
                if (SetCtime == 1)
                {
                    // 地域設定を日本にする
                    string pattern;
                    CultureInfo culture;
                    CultureInfo source = new CultureInfo("ja-JP");
                    // The input pattern follows the thread culture. A culture that compares like
                    // ja-JP reads "yyyy/MM/dd HH:mm", and any other culture reads "MM/dd/yyyy
                    // HH:mm" with US rules.
                    if (Thread.CurrentThread.CurrentCulture.CompareInfo == source.CompareInfo)
                    {
                        pattern = "yyyy/MM/dd HH:mm";
                        culture = new CultureInfo("ja-JP", false);
                    }
                    else
                    {
                        pattern = "MM/dd/yyyy HH:mm";
                        culture = new CultureInfo("en-US", false);
                    }
                    //
                    // date and Time生成
                    DateTimeOffset Dt;
                    // When the joined text does not match the pattern, the form is shown again.
                    // The text has no offset, so the local time zone's offset is applied.
                    if (!DateTimeOffset.TryParseExact(OpDate + " " + OpTime, pattern, culture, DateTimeStyles.None, out Dt))
                    {
                        return View(production);
                    }
                    //
                    production.C_time = Dt;

                }
                else
                {
                    // 登録年月日時を現在日時にする
                    DateTimeOffset Dt = DateTimeOffset.Now;
                    production.C_time = Dt;
                }
                //
                db.productions.Add(production);
                // Saved before the range update, so a save failure never widens the stored range.
                db.SaveChanges();
                //
                SetPageConditionDayTime(production.C_time, production.C_id);
                //
                return RedirectToAction("Index");
            }

            // An invalid model shows the form again with the values the user entered.
            return View(production);
        }

        //
        // 編集
        public ActionResult Edit(int? id)
        {
            if (id == null)
            {
                // A missing id gets 400, while an id with no record gets 404 below.
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            //
            production production = null;
            try
            {
                // A lookup that throws is treated the same as a record that does not exist.
                production = db.productions.Find(id);
            }
            catch (Exception) { }
            //
            if (production == null)
            {
                return HttpNotFound();
            }
            //
            SetPageTile(production.C_id, Resources.SharedString.LinkEdit);
            //
            // 0以上の場合、EditDayTimeとして使用する
            PageSettingService pageset = new PageSettingService();
            // A non-negative setting replaces the default of 1, so a stored 0 reaches the view as
            // 0. The default survives only when the lookup returns a negative value.
            int ctime = pageset.GetItemSetting("OperationEditDayTime", 0);
            if (ctime >= 0) { EditDayTime = ctime; };
            //
            ViewBag.EditDayTime = EditDayTime;
            //
            //カスタムアイテム名
            CustomItemNameService itemService = new CustomItemNameService();
            Dictionary<string, string> CstItemDic = itemService.GetCstItemDictionaly("productions");
            ViewBag.ItemName = CstItemDic;
            return View(production);
        }

        //
        // 編集（post）
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit([Bind(Include = "C_sno,C_id,C_time,C_defective_count,C_production_count,C_reserve1,C_reserve2,C_reserve3,C_reserve4,C_reserve5")] production production
        , String OpDate, String OpTime, int? EditCtime)
        {
            if (ModelState.IsValid)
            {
                // 登録日を記録するか？
                if (EditCtime == 1)
                {
                    // 地域設定を日本にする
                    string pattern;
                    CultureInfo culture;
                    CultureInfo source = new CultureInfo("ja-JP");
                    if (Thread.CurrentThread.CurrentCulture.CompareInfo == source.CompareInfo)
                    {
                        pattern = "yyyy/MM/dd HH:mm";
                        culture = new CultureInfo("ja-JP", false);
                    }
                    else
                    {
                        pattern = "MM/dd/yyyy HH:mm";
                        culture = new CultureInfo("en-US", false);
                    }
                    //
                    // date and Time生成
                    DateTimeOffset Dt;
                    if (!DateTimeOffset.TryParseExact(OpDate + " " + OpTime, pattern, culture, DateTimeStyles.None, out Dt))
                    {
                        return View(production);
                    }
                    //
                    production.C_time = Dt;
                    //
                    SetPageConditionDayTime(Dt, production.C_id);
                }
                try
                {
                    // Marking the whole entity as modified writes every bound column. A failed
                    // save shows the form again with the entered values.
                    db.Entry(production).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                }
                catch (Exception) { return View(production); }

                return RedirectToAction("Index");
            }
            return View(production);
        }

        //
        // 削除
        public ActionResult Delete(int? id)
        {
            if (id == null)
            {
                // Like Edit, a missing id gets 400 and a record that is not found gets 404.
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            production production = null;
            try
            {
                production = db.productions.Find(id);
            }
            catch (Exception) { }
            if (production == null)
            {
                return HttpNotFound();
            }
            //
            SetPageTile(production.C_id, Resources.SharedString.LinkDelete);
            //
            //カスタムアイテム名
            CustomItemNameService itemService = new CustomItemNameService();
            Dictionary<string, string> CstItemDic = itemService.GetCstItemDictionaly("productions");
            ViewBag.ItemName = CstItemDic;
            return View(production);
        }

        //
        // 削除（POST）
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(int id)
        {
            production production = null;
            try
            {
                // If the id no longer exists, Find returns null and 404 is returned.
                production = db.productions.Find(id);
                if (production == null)
                {
                    return HttpNotFound();
                }
                db.productions.Remove(production);
                db.SaveChanges();
            }
            catch (Exception) { throw; }

            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region funcion

        /// <summary>
        /// 機械名取得
        /// </summary>
        /// <param name="MachineId">機械ID</param>
        /// <returns>機械名</returns>
        public string GetMachineName(int MachineId)
        {
            // A name is returned only when exactly one registered machine has this id; no match or
            // several matches give an empty string.
            string MachineName = "";
            using (var db = new msettingDBContext())
            {
                //
                var query = db.registermcn.Where(p => p.C_id == MachineId).Select(p => p.C_name);
                //
                if (query.Count() == 1)
                {
                    MachineName = query.First();
                }
            }
            //
            return MachineName;
        }

        protected void SetPageTile(int MachineId, String PageName = "")
        {
            // 中央ナビゲーションバー文字列
            string WPageTitle = Resources.SharedString.TitleProduction;
            // The page name is appended after the production title. For example, Edit produces the
            // production title followed by "> " and the edit link text.
            if (PageName != "")
            {
                WPageTitle += "> " + PageName;
            }
            //
            ViewBag.PageTitle = WPageTitle;
            ViewBag.MachineName = GetMachineName(MachineId);
        }

        /// <summary>
        /// 年月日時など複数の入力がある時、検索の条件を保存する
        /// </summary>
        /// <param name="DayTime">入力された年月日時</param>
        /// <param name="MachineId">機械ID（0以上で検索可能）</param>
        protected void SetPageConditionDayTime(DateTimeOffset DayTime, int MachineId)
        {
            // 時分秒
            TimeSpan MinusDayTime = new TimeSpan(DayTime.Hour, DayTime.Minute, DayTime.Second);
            // 開始日時
            DateTimeOffset StartDateTime = DayTime - MinusDayTime;
            // 終了日時
            DateTimeOffset EndDateTime = DayTime.AddHours(1);

            PageConditionItem PageItem = new PageConditionItem();

            // TempDataにインスタンスがある場合は、初期化しない（PageItem.Machineは不要）
            // TempDataにインスタンスがある
            //
            // 最初のプロダクションページへの入場時は入場リンクからパラメータを受け取るので初期化不要
            if (TempData["StartDateTime"] != null && TempData["EndDateTime"] != null)
            {
                // Reading TempData marks these entries for removal, which is why they are written
                // back at the end of the method.
                PageItem.StartDateTime = (DateTimeOffset)TempData["StartDateTime"];
                PageItem.EndDateTime = (DateTimeOffset)TempData["EndDateTime"];
                //
                // 入力日が開始日時以前だった
                if (DayTime < PageItem.StartDateTime)
                {
                    PageItem.StartDateTime = StartDateTime;
                }
                // 入力日が終了日時以後だった
                if (DayTime > PageItem.EndDateTime)
                {
                    PageItem.EndDateTime = EndDateTime;
                }
            }
            else
            {
                // TempDateインスタンスが無い場合は、新規作成
                PageItem.StartDateTime = StartDateTime;
                PageItem.EndDateTime = EndDateTime;
            }
            //
            // 機械IDがある場合は、更新
            if (MachineId > 0)
            {
                // Ids of 0 or below leave any stored MachineId in TempData untouched.
                PageItem.MachineId = MachineId;
                //
                TempData["MachineId"] = PageItem.MachineId;    // 機械ID
            }
            //
            TempData["StartDateTime"] = PageItem.StartDateTime;    // 開始日時
            TempData["EndDateTime"] = PageItem.EndDateTime;        // 終了日時

        }

        /// <summary>
        /// データベースにカラムがない場合、カラムを追加する 
        /// </summary>
        protected void AddClum()
        {
            // Runs the production service's column check on every Index request, before the
            // records are queried.
            productionService service = new productionService();
            service.CheckDBColumn();
        }
        #endregion
    }
}
