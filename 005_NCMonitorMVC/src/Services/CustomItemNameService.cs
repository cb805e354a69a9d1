/*
 * Names of a page's custom items (workplans: WorkplanReserve1-5, productions: ProductRemarks1-5).
 * Each name starts as the SharedString text of the same key in the current culture; a row of the
 * msetting itemname table for the page and key replaces it with its Japanese or English value, or
 * its default value when that is empty. A failed read leaves the resource texts.
 */
namespace NCMonitorMVC.Services
{
    using NCMonitorMVC.Models;
    using NCMonitorMVC.Resources;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;

    public class CustomItemNameService
    {
        public Dictionary<string, string> GetCstItemDictionaly(string page)
        {
            Dictionary<string, string> Dic = new Dictionary<string, string>();
            string prefix = page == "productions" ? "ProductRemarks" : "WorkplanReserve";
            var set = SharedString.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            foreach (DictionaryEntry entry in set)
            {
                string key = (string)entry.Key;
                if (key.StartsWith(prefix))
                {
                    Dic[key] = SharedString.ResourceManager.GetString(key, Thread.CurrentThread.CurrentUICulture);
                }
            }

            bool ja = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName != "en";
            try
            {
                msettingDBContext db = new msettingDBContext();
                foreach (itemname item in db.itemname.Where(m => m.C_page_name == page).ToList())
                {
                    string value = ja ? item.C_item_value_jp : item.C_item_value_en;
                    if (string.IsNullOrEmpty(value))
                    {
                        value = item.C_default_value;
                    }
                    if (item.C_item_name != null && !string.IsNullOrEmpty(value))
                    {
                        Dic[item.C_item_name] = value;
                    }
                }
            }
            catch (Exception)
            {
            }
            return Dic;
        }
    }
}
