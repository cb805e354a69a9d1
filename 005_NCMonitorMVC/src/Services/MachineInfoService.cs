/*
 * Reads machine rows from the registermcn table of msettingDBContext and copies each one into a
 * MachineName. GetMachineInfo fetches a single row by ID, and GetMachineInfoList filters all rows
 * by main and sub category in C_sno order. GetMachineIdList reuses that list to return only the
 * IDs. GetMenuMachineInfo returns menu data that CreateMachineInfoData loads once per instance and
 * keeps in the protected fields. Methods that return an int give 1 on success and -1 on failure.
 */
namespace NCMonitorMVC.Services
{
    using NCMonitorMVC.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class MachineInfoService
    {
        /// <summary>
        /// Stays 0 until CreateMachineInfoData finishes a full load, then becomes 1; nothing shown
        /// resets it.
        /// </summary>
        protected int CreateFlg;
        /// <summary>
        /// These cached lists are handed to callers by reference, so a caller that edits them
        /// changes what later calls return.
        /// </summary>
        protected List<MachineName> AllMachineNameList;
        protected List<string> Group1List;
        protected List<string> Group2List;

        /**
        * @brief 機械IDから該当する機械情報を生成する
        * @param[in] MachineId 機械識別用のID
        * @param[out] MachineN 機械情報
        * @return 処理結果 
        */
        public int GetMachineInfo(int MachineId, out MachineName MachineN)
        {
            // The out parameter is set before any return, so a failed lookup still gives
            // machine_id 0 and an empty name.
            MachineN = new MachineName();
            MachineN.machine_id = 0;
            MachineN.macine_name = "";
   
            msettingDBContext Db = new msettingDBContext();
            try
            {
                var registermcn = from p in Db.registermcn where p.C_id == MachineId select p;
                // No match and duplicate IDs both fail; for example, an ID that is not in the
                // table gives a count of 0 and returns -1.
                if (registermcn.Count() != 1)
                {
                    return -1;
                }
                var data = registermcn.First();
                MachineN.machine_id = data.C_id;
                MachineN.macine_name = data.C_name;
                MachineN.group_name = data.C_group;
                MachineN.group2_name = data.C_group2;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                Db.Dispose();
            }
            return 1;
        }

        /**
        * @brief グループに合致した機械情報を生成する
        * @param[in] Group1Name 大カテゴリー 
        * @param[in] Group2Name 中カテゴリー 
        * @param[out] McList 機械情報のリスト
        * @return 処理結果 
        */
        public int GetMachineInfoList(string Group1Name,string Group2Name,ref List<MachineName> McList)
        {
            
            msettingDBContext Db = new msettingDBContext();
            try
            {
                // Because the variable is IEnumerable, the later where and OrderBy clauses run in
                // memory over the rows this query returns.
                IEnumerable<registermcn> data = from p in Db.registermcn orderby p.C_sno select p;
                // A null category means no filter at that level, so passing null for both returns
                // every machine.
                if (Group1Name != null)
                {
                    data = from p in data.OrderBy(p => p.C_sno) where p.C_group == Group1Name select p;
                }
                if(Group2Name != null)
                {
                    data = from p in data.OrderBy(p => p.C_sno) where p.C_group2 == Group2Name select p;
                }

                // The list is replaced only after the query is built; an exception inside the loop
                // leaves it partly filled while the method returns -1.
                McList = new List<MachineName>();
                foreach ( var p in data)
                {
                    MachineName mn = new MachineName();
                    mn.machine_id = p.C_id;
                    mn.macine_name = p.C_name;
                    mn.group_name = p.C_group;
                    mn.group2_name = p.C_group2;
                    McList.Add(mn);
                }
            }
            catch (Exception e)
            {
                string text = e.InnerException?.Message;
                return -1;
            }
            finally
            {
                Db.Dispose();
            }
            return 1;
        }

        /**
        * @brief グループの中に含まれる機械情報を生成する
        * @param[in] Group1Name 大カテゴリー 
        * @param[in] Group2Name 中カテゴリー 
        * @return 機械識別用のリスト
        */
        public List<int> GetMachineIdList(string Group1Name,string Group2Name)
        {
            var MachineIdList = new List<int>();

            var MachineList = new List<MachineName>();
            // On failure the result stays empty, so callers cannot tell a failed query from a
            // category with no machines.
            if (GetMachineInfoList(Group1Name,Group2Name,ref MachineList) > 0)
            {
                foreach (var data in MachineList)
                {
                    MachineIdList.Add(data.machine_id);
                }
                
            }
            return MachineIdList;
        }

        /**
        * @brief 機械情報を取得（初回生成内容から）
        * @param[out] G1List 大カテゴリーリスト
        * @param[out] G2List 中カテゴリーリスト
        * @param[out] McList 全機械リスト
        * @return 処理結果 
        */
        public int GetMenuMachineInfo(out List<string> G1List, out List<string> G2List, out List<MachineName> McList)
        {
            int res = 1; 

            // 未生成
            if (CreateFlg != 1)
            {
                // On later calls the cached lists are returned without a database query.
                res = CreateMachineInfoData();
            }
            if (res == 1)
            {
                G1List = Group1List;
                G2List = Group2List;
                McList = AllMachineNameList;
            }
            else
            {
                // On failure all three outputs are null, so callers must check the result before
                // using them.
                G1List = null;
                G2List = null;
                McList = null;
                return -1;
            }
            return 1;
        }

        /**
        * @brief 全機械情報を生成
        * @return 処理結果 
        */
        protected int CreateMachineInfoData()
        {
            // 未生成
            if (CreateFlg == 0)
            {
                // The lists are rebuilt from empty on each attempt, and a failed attempt leaves
                // CreateFlg at 0, so the next call starts over.
                AllMachineNameList = new List<MachineName>();
                Group1List = new List<string>();
                Group2List = new List<string>();

                msettingDBContext Db = new msettingDBContext();

                try
                {
                    // Rows are read in C_sno order, so each category is listed where its first
                    // machine appears; groups A, B, A give a main list of A, B.
                    foreach (var data in from p in Db.registermcn orderby p.C_sno select p)
                    {
                        MachineName mn = new MachineName();
                        mn.machine_id = data.C_id;
                        mn.macine_name = data.C_name;
                        mn.group_name = data.C_group;
                        mn.group2_name = data.C_group2;
                        AllMachineNameList.Add(mn);
                        // 大カテゴリ
                        if ((mn.group_name != "") && (Group1List.Find(n => n == mn.group_name) == null))
                        {
                            Group1List.Add(mn.group_name);
                        }
                        // 中カテゴリ
                        if ((mn.group2_name != "") && (Group2List.Find(n => n == mn.group2_name) == null))
                        {
                            Group2List.Add(mn.group2_name);
                        }
                    }
                    // The flag is set only after the whole loop succeeds.
                    CreateFlg = 1;
                }
                catch (Exception e)
                {
                    string text = e.InnerException?.Message;
                    return -1;
                }
                finally
                {
                    Db.Dispose();
                }

            }
            // Also returns 1 when the data was already built, without touching the lists.
            return 1;

        }
    }
}
