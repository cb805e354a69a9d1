/*
 * CSV side of collection. Every interval, the loop reads the enabled rows of the csv settings
 * table. It parses each referenced data file through its definition file into CsvReadData rows and
 * writes each row with SetNCListInfoToDB. It then passes the positions it got back to
 * AlarmManagementCsv. A file that fails to read or parse is logged and skipped for that pass. The
 * loop ends when isRunning drops to 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Npgsql;

namespace CollectorService
{
    public partial class CollectorCommServer
    {
        // CSV機器の収集ループ (interval毎にmsetting.csvの有効な行を読む)
        private void CsvMonitoringLoop()
        {
            Stopwatch sw = new Stopwatch();
            while (isRunning == 1)
            {
                sw.Restart();
                SetCsvInfoToDB();
                // Same timing as MonitoringLoop: it waits the interval minus the time the pass
                // took.
                if (!SleepWhileRunning(interval - (int)sw.ElapsedMilliseconds)) break;
            }
        }

        // 1巡: 読めたCSVの各行を書き込み、今回更新の無かったCSV機器(読めなかったCSVの機器を含む)は未接続にする
        private void SetCsvInfoToDB()
        {
            List<int> updateIndex = new List<int>();
            foreach (string[] src in ReadCsvSetting())
            {
                List<CsvReadData> rows;
                try
                {
                    // Read type "1" picks the newest file in the folder; any other value uses the
                    // fixed file path. An empty folder makes First throw, which the catch logs
                    // before skipping this row.
                    rows = ReadCsvFile(src[0], src[1] == "1" ? NewestFile(src[2]) : src[3]);
                }
                catch (Exception ex)
                {
                    DoLog("Err read csv def=" + src[0] + " " + ex.Message);
                    continue;
                }
                foreach (CsvReadData csvData in rows)
                {
                    int index;
                    SetNCListInfoToDB(csvData, out index);
                    // Only indexes of 0 or more are passed on as updated.
                    if (index >= 0) updateIndex.Add(index);
                }
            }
            AlarmManagementCsv(updateIndex);
        }

        // msetting.csvの有効な行: 定義ファイル, 読込タイプ(1=フォルダ内の最新ファイル), フォルダ, ファイル
        private List<string[]> ReadCsvSetting()
        {
            // On a query error, the error is logged and an empty list is returned. The pass then
            // writes nothing, and only AlarmManagementCsv runs.
            List<string[]> list = new List<string[]>();
            string sql = "select " + Constants.ColDefFile + ", " + Constants.ColReadType + ", " + Constants.ColFolderPath + ", " + Constants.ColFilePath +
                         " from " + Constants.csvtbl_name + " where " + Constants.ColEnable + " order by " + Constants.ColCsvID;
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.setdb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                try
                {
                    conn.Open();
                    using (NpgsqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            list.Add(new string[] { dr[0].ToString(), dr[1].ToString(), dr[2].ToString(), dr[3].ToString() });
                        }
                    }
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                }
            }
            return list;
        }

        private static string NewestFile(string folder)
        {
            // Picks the newest file by last write time. It throws on a missing or empty folder.
            return new DirectoryInfo(folder).GetFiles().OrderByDescending(f => f.LastWriteTime).First().FullName;
        }

        /// <summary>
        /// 定義ファイルは「キー,値」の行: define,データの列順のキー…  header,1(先頭行は見出し)  identifier,id|ipaddress|name
        /// datetime,日時の書式。データは「,」区切りで、信号灯・段取りは1がON、cycletimeはhh:mm:ss。
        /// </summary>
        private List<CsvReadData> ReadCsvFile(string defFile, string dataFile)
        {
            // Each nonblank line maps its first field to the remaining trimmed fields; for
            // example, "header, 1" maps header to {"1"}. A repeated key makes ToDictionary throw,
            // and a missing define, datetime, identifier or header key throws at lookup. Either
            // way, the caller logs the error and skips the file.
            Dictionary<string, string[]> def = File.ReadAllLines(defFile).Where(l => l.Trim() != "")
                .Select(l => l.Split(',').Select(s => s.Trim()).ToArray()).ToDictionary(a => a[0], a => a.Skip(1).ToArray());
            string[] cols = def[Constants.CsvDefine];
            string format = def[Constants.CsvDatetime][0];
            // identifier is stored on the shared csvDefine, overwriting the value left by any
            // earlier file.
            csvDefine.identifier = def[Constants.CsvIdentifier][0];

            List<CsvReadData> rows = new List<CsvReadData>();
            // One leading line is skipped when header is "1".
            foreach (string line in File.ReadAllLines(dataFile).Skip(def[Constants.CsvHeader][0] == "1" ? 1 : 0))
            {
                if (line.Trim() == "") continue;
                string[] fields = line.Split(',');
                CsvReadData d = new CsvReadData();
                for (int i = 0; i < cols.Length; i++)
                {
                    // Fields are matched to the define keys by position. A line with fewer fields
                    // than keys throws, so the whole file is skipped. Extra fields and unknown
                    // keys are ignored.
                    string v = fields[i].Trim();
                    switch (cols[i])
                    {
                        case Constants.CsvDatetime: d.datetime = DateTime.ParseExact(v, format, CultureInfo.InvariantCulture); break;
                        case Constants.CsvId: d.id = int.Parse(v); break;
                        case Constants.CsvIpAddress: d.ipaddress = v; break;
                        case Constants.CsvName: d.name = v; break;
                        // Lamp and setting flags are true only for exactly "1".
                        case Constants.CsvStsRed: d.stsred = v == "1"; break;
                        case Constants.CsvStsYlw: d.stsylw = v == "1"; break;
                        case Constants.CsvStsGrn: d.stsgrn = v == "1"; break;
                        case Constants.CsvStsBl: d.stsbl = v == "1"; break;
                        case Constants.CsvStsWht: d.stswht = v == "1"; break;
                        case Constants.CsvStsSet: d.stsset = v == "1"; break;
                        case Constants.CsvStsConn: d.stsconn = int.Parse(v); break;
                        case Constants.CsvCount: d.count = int.Parse(v); break;
                        case Constants.CsvPrgname: d.prgname = v; break;
                        // For example, "01:02:03" parses to 1 h 2 min 3 s.
                        case Constants.CsvCycletime: d.cycletime = TimeSpan.Parse(v, CultureInfo.InvariantCulture); break;
                    }
                }
                rows.Add(d);
            }
            return rows;
        }
    }
}
