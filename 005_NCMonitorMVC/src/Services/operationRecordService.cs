/*
 * Loads the page and item titles for operator input pages from a Shift-JIS JSON file and keeps
 * them in the instance after the first read that passes validation. It also reads and writes
 * operation records in a user-input database whose context is chosen by page number. GetPageTitle
 * and GetPageTitleInfo both call ReadPageTitleInfo first and use the cached list only when it
 * returns 1. Each record method builds a new muserinputDBContext for the given PageNo. Each one
 * turns any exception into a null or 0 result, so callers must check return values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Runtime.Serialization.Json;
using System.IO;

using NCMonitorMVC.Models;

namespace NCMonitorMVC.Services
{
    public class operationRecordService
    {
        /// <summary>
        /// Cached title list. It stays null until a file read passes validation, so a failed read
        /// is tried again on the next call.
        /// </summary>
        protected List<operationTitle> PageTitle { get; set; }

        /// <summary>
        /// Returns 1 when the cache is already loaded or has just been loaded, and 0 on a read,
        /// parse or validation failure. Any page with a null ItemTitle or PageTitle or a PageNo of
        /// 0 or less rejects the whole file. So does any item with an ItemNo of 0 or less or a null
        /// ItemName.
        /// </summary>
        protected int ReadPageTitleInfo()
        {
            int result = 1;
            string FilePath;
            if (PageTitle == null)
            {
                FilePath = HttpContext.Current.Server.MapPath("~/App_Data/OperationPageTitle.json");

                try
                {
                    string JsonData;
                    // The file bytes are decoded as Shift-JIS here, and JsonUtility then receives
                    // plain text.
                    using (StreamReader reader = new StreamReader(FilePath, System.Text.Encoding.GetEncoding("shift-jis")))
                    {
                        JsonData = reader.ReadToEnd();
                    }

                    List<operationTitle> operTitleInfo = JsonUtility.Deserialize<List<operationTitle>>(JsonData);

                    foreach (operationTitle title in operTitleInfo)
                    {
                        if ((title.ItemTitle == null) || (title.PageNo <= 0) || (title.PageTitle == null))
                        {
                            return 0;
                        }
                        else
                        {
                            foreach (operationItemTitle item in title.ItemTitle)
                            {
                                if ((item.ItemNo <= 0) || (item.ItemName == null))
                                {
                                    return 0;
                                }
                            }
                        }
                    }
                    // The list is assigned only after every entry passes, so a partly valid list
                    // is never cached.
                    PageTitle = operTitleInfo;

                }
                catch (Exception ex)
                {
                    return 0;
                }
            }
            return result;
        }

        public List<operationPageTitle> GetPageTitle()
        {
            List<operationPageTitle> PageTitleList = new List<operationPageTitle>();
            
            if (ReadPageTitleInfo()==1) {
                foreach (operationTitle Title in PageTitle)
                {
                    PageTitleList.Add(new operationPageTitle { PageNo = Title.PageNo, PageSno = Title.PageSno, PageTitle = Title.PageTitle });
                }

                // Sorts by PageSno in ascending order with a subtraction comparator. For example,
                // PageSno 3 against 1 gives 2, so the page with 1 comes first.
                PageTitleList.Sort(delegate (operationPageTitle a, operationPageTitle b) {
                    return a.PageSno - b.PageSno;
                });
            }
            return PageTitleList;
        }

        public operationTitle GetPageTitleInfo(int PageNo)
        {
            operationTitle TitleInfo = null;

            if (ReadPageTitleInfo()==1) { 
                TitleInfo = PageTitle.Find(delegate (operationTitle title) {
                    return title.PageNo == PageNo;
                });
                if (TitleInfo != null) {
                    // Sorts the cached list in place, so the new order stays in PageTitle, and the
                    // returned object is the same one the cache holds.
                    TitleInfo.ItemTitle.Sort(delegate (operationItemTitle a, operationItemTitle b) {
                        return a.ItemSno - b.ItemSno;
                    });
                }
            }

            return TitleInfo;
        }

        /// <summary>
        /// Returns one machine's records with C_time in the inclusive range Start to End, oldest
        /// first. It returns null if the query fails.
        /// </summary>
        public List<operation> GetOperationList(int MachinId, DateTimeOffset Start, DateTimeOffset End,int PageNo)
        {
            muserinputDBContext UserinputContext = new muserinputDBContext(PageNo);
            var TargetRecord = from m in UserinputContext.operations where m.C_id == MachinId && m.C_time >= Start && m.C_time <= End orderby m.C_time select m;
            try
            {
                // Count runs as its own query before ToList, and its value is not used.
                int Count = TargetRecord.Count();
                return TargetRecord.ToList();
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                UserinputContext.Dispose();
            }
        }

        /// <summary>
        /// Looks up the record by primary key and returns null both when no row matches and when
        /// the lookup fails.
        /// </summary>
        public operation GetOperationRecord(int Id, int PageNo)
        {
            muserinputDBContext UserinputContext = new muserinputDBContext(PageNo);

            try
            {
                operation Record = UserinputContext.operations.Find(Id);
                return Record;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                UserinputContext.Dispose();
            }
        }

        public int SetOperationRecord(operation Record, int PageNo)
        {
            muserinputDBContext UserinputContext = new muserinputDBContext(PageNo);

            try
            {
                UserinputContext.operations.Add(Record);
                UserinputContext.SaveChanges();
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                UserinputContext.Dispose();
            }

            return 1;
        }

        /// <summary>
        /// Attaches the record as Modified, so every property is written back as given. Its key
        /// must match an existing row for the save to succeed.
        /// </summary>
        public int ModifyOperationRecord(operation Record, int PageNo)
        {
            muserinputDBContext UserinputContext = new muserinputDBContext(PageNo);

            try
            {                
                UserinputContext.Entry(Record).State = System.Data.Entity.EntityState.Modified;
                UserinputContext.SaveChanges();
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                UserinputContext.Dispose();
            }

            return 1;
        }

        /// <summary>
        /// If Find returns null, Remove throws and the method returns 0, so an unknown id gives 0.
        /// </summary>
        public int DeleteOperationRecord(int Id, int PageNo)
        {
            muserinputDBContext UserinputContext = new muserinputDBContext(PageNo);

            try
            {
                operation Record = UserinputContext.operations.Find(Id);

                UserinputContext.operations.Remove(Record);
                UserinputContext.SaveChanges();
                return 1;
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                UserinputContext.Dispose();
            }
        }
    }
}
