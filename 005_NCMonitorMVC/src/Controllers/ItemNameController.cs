/*
 * Provides list, create, edit and delete pages for item-name display records through one database
 * context per controller instance, which Dispose releases. GET actions load a record by its key
 * and show a form. POST actions check the anti-forgery token and model state, write with
 * SaveChanges, then redirect to the list, so refreshing the browser does not resubmit the form.
 */
using System.Linq;
using System.Net;
using System.Web.Mvc;
using System.Collections.Generic;
using NCMonitorMVC.Models;

namespace NCMonitorMVC.Controllers
{
    /// <summary>
    /// 一覧クラスコントローラ
    /// </summary>
    public class ItemNameController : Controller
    {
        #region フィールド

        /// <summary>DBコンテキスト</summary>
        private msettingDBContext db = new msettingDBContext();

        #endregion

        #region メソッド

        /// <summary>
        /// 日一覧 クラス
        /// </summary>
        /// <returns>ビュー</returns>
        public ActionResult Index()
        {
            // The query is sorted by C_item_name and runs only when ToList materializes it, so the
            // view receives a fully loaded list rather than an open query.
            IEnumerable<itemname> itemlist = db.itemname.OrderBy(m => m.C_item_name);
            return View(itemlist.ToList());
        }

        /// <summary>
        /// 作成 クラス
        /// </summary>
        /// <returns>ビュー</returns>
        public ActionResult Create()
        {
            return View();
        }

        /// <summary>
        /// 作成 クラス
        /// </summary>
        /// <param name="itemname">一覧クラス</param>
        /// <returns>ビュー</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create([Bind(Include = "C_sno,C_page_name,C_item_name,C_item_value_jp,C_item_value_en,C_item_value_1,C_item_value_2,C_default_value,C_reserve1,C_reserve2,C_reserve3")] itemname itemname)
        {
            // If binding or validation fails, nothing is saved and the same form is shown again
            // with the posted values and their error messages.
            if (ModelState.IsValid)
            {
                db.itemname.Add(itemname);
                db.SaveChanges();
                return RedirectToAction("Index");
            }

            return View(itemname);
        }

        /// <summary>
        /// 編集 クラス
        /// </summary>
        /// <param name="id">ユニークキー</param>
        /// <returns>ビュー</returns>
        public ActionResult Edit(int? id)
        {
            // A missing id gives 400 and an unknown id gives 404, both before any view is
            // rendered.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }

            itemname itemname = db.itemname.Find(id);
            if (itemname == null)
            {
                return HttpNotFound();
            }

            return View(itemname);
        }

        /// <summary>
        /// 編集 クラス
        /// </summary>
        /// <param name="itemname">一覧クラス</param>
        /// <returns>ビュー</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit([Bind(Include = "C_sno,C_page_name,C_item_name,C_item_value_jp,C_item_value_en,C_item_value_1,C_item_value_2,C_default_value,C_reserve1,C_reserve2,C_reserve3")] itemname itemname)
        {
            if (ModelState.IsValid)
            {
                // The record is not read first: marking the bound object Modified makes
                // SaveChanges overwrite every mapped column of the row with the posted key, using
                // the values bound from the form.
                db.Entry(itemname).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("Index");
            }

            return View(itemname);
        }

        /// <summary>
        /// 削除 クラス
        /// </summary>
        /// <param name="id">ユニークキー</param>
        /// <returns>ビュー</returns>
        public ActionResult Delete(int? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }

            itemname itemname = db.itemname.Find(id);
            if (itemname == null)
            {
                return HttpNotFound();
            }

            return View(itemname);
        }

        /// <summary>
        /// 削除 クラス
        /// </summary>
        /// <param name="id">ユニークキー</param>
        /// <returns>ビュー</returns>
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(int id)
        {
            // The delete form posts back here under the action name Delete, and the record is
            // looked up again by id before it is removed.
            itemname itemname = db.itemname.Find(id);
            if (itemname == null)
            {
                return HttpNotFound();
            }

            db.itemname.Remove(itemname);
            db.SaveChanges();
            return RedirectToAction("Index");
        }

        /// <summary>
        /// 解放
        /// </summary>
        /// <param name="disposing">オブジェクトの解放が行われたかどうか</param>
        protected override void Dispose(bool disposing)
        {
            // The context is released only on an explicit dispose, while base cleanup runs in both
            // cases.
            if (disposing)
            {
                db.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
