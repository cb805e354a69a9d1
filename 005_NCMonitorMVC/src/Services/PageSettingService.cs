/*
 * Reads and writes integer page settings in the settings database, each keyed by a string and a
 * record id, and fills the table from two JSON files when a requested key is absent.
 * GetItemSetting looks up a row and falls back to InitDataBase. On a missing-table error it
 * creates the table and then runs InitDataBase. InitDataBase merges the default file and then the
 * site file into ItemSetting, and adds each pair through SetItemSetting, which only inserts rows
 * that do not exist yet. SeveItemSetting inserts a value or overwrites it. The static InitCount is
 * shared by all instances and stops a second InitDataBase pass from running while one is under
 * way.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Web;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;

using NCMonitorMVC.Models;

namespace NCMonitorMVC.Services
{
    public class PageSettingService
    {
        /// <summary>
        /// Settings merged from the JSON files. The outer key is the record id, and the inner
        /// dictionary maps each setting key to its value. The data stays on the instance across
        /// calls.
        /// </summary>
        protected Dictionary<int, Dictionary<string, int>> ItemSetting { get; set; }
        /// <summary>
        /// Static flag, shared by all instances, that is 1 while InitDataBase is running.
        /// </summary>
        private static int InitCount = 0;
        /// <summary>
        /// These field initializers use HttpContext.Current, so creating the service outside a
        /// request throws.
        /// </summary>
        private string ItemsFilePath = HttpContext.Current.Server.MapPath("~/App_Data/PageSettingItems.json");
        private string DefItemsFilePath = HttpContext.Current.Server.MapPath("~/App_Data/DefPageSettingItems2.json");

        /// <summary>
        /// One context per service instance, used by every method.
        /// </summary>
        private msettingDBContext MsettingDb = new msettingDBContext();

        /// <summary>
        /// Prefers a row with the given Id over the shared row with Id 0, because ordering by C_id
        /// descending puts the specific id first; for Id 5, a row with id 5 wins over a row with id
        /// 0. Returns -1 when the JSON files do not have the value either, or on an error other
        /// than a missing table.
        /// </summary>
        public int GetItemSetting(string Key, int Id = 0)
        {
            int retval = -1;
            try
            {
                int? value = (from p in MsettingDb.page where p.C_key == Key && (p.C_id == Id || p.C_id == 0) orderby p.C_id descending select p).FirstOrDefault()?.C_value;
                if (value != null)
                {
                    retval = (int)value;
                }
                else
                {
                    // When no row is found, the value comes from the files. This match prefers the
                    // exact Id and falls back to Id 0, and it gives -1 if neither entry
                    // exists.
                    retval = InitDataBase(Key, Id);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.Collections.IDictionary status = ex.InnerException.Data;
                    // 42P01 is the PostgreSQL SQLSTATE for an undefined table. In that case the
                    // table is created and the files are loaded again. Any error in this branch is
                    // swallowed, and the method returns -1.
                    if (status.Contains("SqlState") && (status["SqlState"].ToString() == "42P01"))
                    {
                        string sql = "CREATE TABLE IF NOT EXISTS public.page ( _sno SERIAL NOT NULL,  _id integer NOT NULL, _key text NOT NULL,  _value integer NOT NULL,  _reserve1 text,  _reserve2 text,  PRIMARY KEY(_sno)); ";
                        MsettingDb.Database.ExecuteSqlCommand(sql);
                        retval = InitDataBase(Key, Id);
                    }
                }
                catch (Exception ex1)
                {

                }
            }
                return retval;
        }

        /// <summary>
        /// Inserts a row only when no row with exactly this Key and Id exists. An existing row
        /// keeps its value even if Value differs. Returns 1 in both cases and -1 on failure.
        /// </summary>
        public int SetItemSetting(string Key, int Value, int Id = 0)
        {
            var user = (from p
                        in MsettingDb.page
                        where
                            p.C_key == Key && p.C_id == Id
                        orderby
                            p.C_id descending
                        select
                            p);

            try
            {
                if (user.Count() == 0)
                {
                    try
                    {
                        page input = new page();
                        input.C_id = Id;
                        input.C_key = Key;
                        input.C_value = Value;
                        MsettingDb.page.Add(input);
                        MsettingDb.SaveChanges();
                    }
                    catch
                    {
                        return -1;
                    }
                }
            }
            catch
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Uses the same lookup as SetItemSetting, but updates existing rows whose value differs.
        /// Each differing match is saved separately, so duplicate rows all receive Value.
        /// </summary>
        public int SeveItemSetting(string Key, int Value, int Id = 0)
        {
            var user = (from p
                        in MsettingDb.page
                        where
                            p.C_key == Key && p.C_id == Id
                        orderby
                            p.C_id descending
                        select
                            p);

            try
            {
                if (user.Count() == 0)
                {
                    try
                    {
                        page input = new page();
                        input.C_id = Id;
                        input.C_key = Key;
                        input.C_value = Value;
                        MsettingDb.page.Add(input);
                        MsettingDb.SaveChanges();
                    }
                    catch
                    {
                        return -1;
                    }
                }
                else
                {
                    foreach (page modify in user.ToList())
                    {
                        if (modify.C_value != Value)
                        {
                            try
                            {
                                modify.C_value = Value;
                                MsettingDb.Entry(modify).State = System.Data.Entity.EntityState.Modified;
                                MsettingDb.SaveChanges();
                            }
                            catch (Exception ex)
                            {
                                return -1;
                            }
                        }
                    }
                }
            }
            catch
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// While another pass is under way (InitCount above 0), it returns -1 without reading
        /// anything. Otherwise it returns the file value for Key under Id, else under Id 0, or -1
        /// if there is none.
        /// </summary>
        protected int InitDataBase(string Key, int Id)
        {
            int retval = -1;
            bool found = false;
            if(Interlocked.CompareExchange(ref InitCount, 1, 0) != 0) {
                return -1;
            }
            // The order matters: the second file overwrites the first for the same id and key, so
            // site values win over defaults.
            ReadItemSetting(DefItemsFilePath);
            ReadItemSetting(ItemsFilePath);
            if(ItemSetting != null)
            {
                foreach (KeyValuePair<int, Dictionary<string, int>> item in ItemSetting)
                {
                    int RecID = item.Key;
                    foreach (KeyValuePair<string, int> value in item.Value)
                    {
                        // The result is ignored, and rows that already exist keep their database
                        // values.
                        SetItemSetting(value.Key, value.Value, RecID);
                        if(value.Key == Key && RecID == Id)
                        {
                            retval = value.Value;
                            found = true;
                        }
                        else if(value.Key == Key && RecID == 0 && !found)
                        {
                            retval = value.Value;
                        }
                    }
                }
            }
            Interlocked.Exchange(ref InitCount, 0);
            return retval;
        }

        /// <summary>
        /// Returns -1 and leaves ItemSetting unchanged when the file can't be read or parsed. The
        /// first parsed file becomes ItemSetting, and later files merge into it key by key. For
        /// example, a default {1:{"a":2}} followed by a site {1:{"a":5,"b":3}} gives
        /// {1:{"a":5,"b":3}}.
        /// </summary>
        protected int ReadItemSetting(string FileName = "")
        {
            try
            {
                using (StreamReader reader = new StreamReader(FileName, System.Text.Encoding.GetEncoding("shift-jis")))
                {
                    string construction = reader.ReadToEnd();
                    if (construction != null)
                    {
                        Dictionary<int, Dictionary<string, int>> obj = new Dictionary<int, Dictionary<string, int>> { };
                        obj = JsonUtility.Deserialize<Dictionary<int, Dictionary<string, int>>>(construction);
                        if (ItemSetting == null)
                        {
                            ItemSetting = obj;
                        }
                        else
                        {
                            foreach (KeyValuePair<int, Dictionary<string, int>> pair in obj)
                            {
                                if (ItemSetting.ContainsKey(pair.Key))
                                {
                                    Dictionary<string, int> buf = ItemSetting[pair.Key];
                                    foreach (KeyValuePair<string, int> value in pair.Value)
                                    {
                                        if (buf.ContainsKey(value.Key))
                                        {
                                            buf[value.Key] = value.Value;
                                        }
                                        else
                                        {
                                            buf.Add(value.Key, value.Value);
                                        }
                                    }
                                }
                                else
                                {
                                    // The inner dictionary for a record id not seen before is
                                    // added as it is.
                                    ItemSetting.Add(pair.Key, pair.Value);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error ReadPageSettingFile");
                Trace.WriteLine(ex);
                return -1;
            }
            
            return 1;
        }
    }
}
