/*
 * Reads CNC machine data through static helpers. It loads a series table and several device-number
 * tables from SGDB_M.txt into static Hashtables, then reads parameters, axis data, device bits and
 * words, alarm texts, counters and run times for a connection handle. Many status and counter
 * readers look up the handle's MID record in MachineID, pick a [TABLE] row by its SeriesKey with
 * "00" as fallback, use one column of that row as a row number into one Info table, and read the
 * device numbers stored there. Initialize must have run before those readers, or their lookups
 * return 209; an unknown handle gives 212. Overloads taking pathNo call SetCurrentPath when it is
 * positive and then delegate to the overload without pathNo, and every method returns a short
 * status with 0 meaning success.
 */
using System;
using System.IO;
using System.Collections;

public partial class CncDataReader
{
    private static byte uniMachineNo = 0;
    /// <summary>
    /// Maps a connection handle to its MID record. Every lookup below indexes it with a UInt16
    /// handle, and a boxed UInt16 only equals another boxed UInt16, so entries must be keyed with
    /// UInt16 values to be found. A missing entry makes the readers return 212.
    /// </summary>
    private static Hashtable MachineID = new Hashtable();

    /// <summary>
    /// Maps a two-character series key to seven Int16 values. Column 0 keys Info1, 1 keys Info2, 2
    /// keys Info4, 3 keys Info5, 4 keys Info6 and also switches CheckMemoryMode, 5 keys Info12, and
    /// 6 keys Info14. Row "00" is added before the file is read and is the fallback when a
    /// machine's key has no row.
    /// </summary>
    private static Hashtable InfoType = new Hashtable();
    /// <summary>
    /// Each Info table maps an Int16 row number from the file to that row's Int32 device numbers.
    /// The keys are boxed Int16, the same type as the InfoType values used to look them up; a boxed
    /// Int32 with the same number would not match as a Hashtable key.
    /// </summary>
    private static Hashtable Info1 = new Hashtable();
    private static Hashtable Info2 = new Hashtable();
    private static Hashtable Info4 = new Hashtable();
    private static Hashtable Info5 = new Hashtable();
    private static Hashtable Info6 = new Hashtable();
    private static Hashtable Info12 = new Hashtable();
    private static Hashtable Info14 = new Hashtable();

    /// <summary>
    /// Per-connection record reached through MachineID. Of its fields, the methods below read
    /// SeriesKey, CncType, UnitMNo and IP.
    /// </summary>
    private class MID
    {
        /// <summary>
        /// Unmanaged interface pointers kept per connection. Declaring them requires an unsafe
        /// context, and the garbage collector does not track what they point to.
        /// </summary>
        public unsafe IEZNcCommunication3* EZComm;
        public unsafe IEZNcSystem2* EZSys;
        public unsafe IEZNcProgram2* EZPrg;
        public unsafe IEZNcFile6* EZFile;
        public unsafe IEZNcTool3* EZTool;
        public unsafe IEZNcParameter3* EZPrm;
        public unsafe IEZNcDevice* EZDev;
        public unsafe IEZNcGeneric2* EZGen;

        public int CncType;
        public int UnitMNo;

        /// <summary>
        /// Compared with the two-character [TABLE] keys. When no row matches, the readers fall back
        /// to row "00".
        /// </summary>
        public string SeriesKey;       // SGDB_M.txtを参照する指示語

        public string IP;
        //インスタンスごとのアドレス値をまとめ構造体管理
        public unsafe MID()
        {
            EZComm = null;
            EZSys = null;
            EZPrg = null;
            EZFile = null;
            EZTool = null;
            EZPrm = null;
            EZDev = null;
            EZGen = null;
        }
    }

    #region 初期処理

    /// <summary>
    /// Rebuilds every lookup table from SGDB_M.txt. It returns 0 on success, 210 when the file is
    /// not found, and 211 for a malformed row or any other exception. Because the tables are
    /// cleared up front and filled row by row, an error leaves them holding whatever rows were
    /// added before the failure.
    /// </summary>
    public static short Initialize()
    {
        // The path is built from the process working directory with a literal backslash, so the
        // result follows the working directory rather than the executable's folder and uses the
        // Windows separator.
        string path = System.IO.Directory.GetCurrentDirectory();
        path = path + "\\";
        path = path + "SGDB_M.txt";

        // Default series row "00". It sends columns 0, 1, 3, 4, 5 and 6 to row 1 of their tables
        // and column 2 to row 2 of Info4. Because column 4 is 1, CheckMemoryMode takes its
        // byte-device branch for machines that use this default.
        Int16[] infoType = new Int16[7];
        infoType[0] = 1;
        infoType[1] = 1;
        infoType[2] = 2;
        infoType[3] = 1;
        infoType[4] = 1;
        infoType[5] = 1;
        infoType[6] = 1;
        // Clearing before loading makes a repeat call start over. "00" is added right after, so a
        // [TABLE] row keyed 00 is a duplicate: Add throws and the catch reports 211.
        InfoType.Clear();
        Info1.Clear();
        Info2.Clear();
        Info4.Clear();
        Info5.Clear();
        Info6.Clear();
        Info12.Clear();
        Info14.Clear();
        InfoType.Add("00", infoType);

        Int16[] info;
        String LS_Name;
        Int16 LS_No;
        StreamReader file = null;
        char[] separator = { ',' };
        string buf;
        string[] parsedBuf;
        string tag;
        Int16 tagMode;

        LS_Name = null;
        buf = null;
        parsedBuf = null;
        tag = null;
        info = null;

        Int32[] info1 = null;
        Int32[] info2 = null;
        Int32[] info4 = null;
        Int32[] info5 = null;
        Int32[] info6 = null;
        Int32[] info12 = null;
        Int32[] info14 = null;

        try
        {
            // File.OpenText decodes the text as UTF-8. A FileNotFoundException from this call
            // becomes 210 below, while a missing directory raises a different exception type and
            // becomes 211.
            file = System.IO.File.OpenText(path);

            // -1 means no recognised section yet. Data rows before the first header, or under an
            // unknown header, match no case in the switch and are ignored.
            tagMode = -1;

            while (true)
            {
                // ReadLine returns null at end of file, which is the only normal way out of the
                // loop.
                buf = file.ReadLine();
                if (buf == null)
                    break;

                // A line containing '[' anywhere, not only at its start, is taken as a section
                // header. A bracketed name other than the ones listed sets tagMode to -1, so the
                // rows beneath it are skipped.
                if (buf.IndexOf('[') >= 0)
                {
                    if (buf.IndexOf("[TABLE]") >= 0)
                        tagMode = 0;
                    else if (buf.IndexOf("[INFO1]") >= 0)
                        tagMode = 1;
                    else if (buf.IndexOf("[INFO2]") >= 0)
                        tagMode = 2;
                    else if (buf.IndexOf("[INFO4]") >= 0)
                        tagMode = 4;
                    else if (buf.IndexOf("[INFO5]") >= 0)
                        tagMode = 5;
                    else if (buf.IndexOf("[INFO6]") >= 0)
                        tagMode = 6;
                    else if (buf.IndexOf("[INFO12]") >= 0)
                        tagMode = 12;
                    else if (buf.IndexOf("[INFO14]") >= 0)
                        tagMode = 14;
                    else
                        tagMode = -1;
                }
                else
                {
                    // Only commas separate fields, and each field is trimmed before parsing. A
                    // blank line, or a line starting with a comma, yields an empty first field and
                    // is skipped.
                    parsedBuf = buf.Split(separator);
                    tag = parsedBuf[0].Trim();
                    if (tag.Length == 0)
                        continue; // 先頭が区切り文字から始まっていた場合

                    switch (tagMode)
                    {
                        // [TABLE] row: field 0 is the series key and must be exactly two
                        // characters, and each remaining field must parse as Int16. For example,
                        // "A1, 3, 3, 4, 2, 1, 5, 2" stores {3,3,4,2,1,5,2} under "A1". The row
                        // length is not checked here, but the readers index columns 0 to 6, so a
                        // shorter row makes them throw.
                        case 0:
                            {
                                LS_Name = tag;
                                if (tag.Length != 2)
                                {
                                    return 211;
                                }
                                // The value array is one shorter than the field list because field
                                // 0 is the key. A row holding only a key gives an empty array.
                                info = new Int16[parsedBuf.GetLength(0) - 1];
                                for (Int16 i = 1; i < parsedBuf.GetLength(0); i++)
                                {
                                    tag = parsedBuf[i].Trim();
                                    if (Int16.TryParse(tag, out info[i - 1]) == false)
                                    {
                                        return 211;
                                    }
                                }
                                // Add, unlike the indexer, throws on a repeated key. The catch
                                // below turns that into 211.
                                InfoType.Add(LS_Name, info);
                                break;
                            }
                        // [INFO1] rows are an Int16 row number followed by Int32 device numbers.
                        // ReadSignalStatus reads columns 0 to 2, so the rows it uses need at least
                        // three values.
                        case 1:
                            {
                                // [No,退避中１デバイスNo,信号トレースデバイスNo,模擬運転中デバイスNo]
                                if (Int16.TryParse(tag, out LS_No) == false)
                                {
                                    return 211;
                                }
                                // A new array per row is required because each array is stored in
                                // the table by reference. Reusing one buffer would leave every row
                                // holding the last row's values.
                                info1 = new Int32[parsedBuf.GetLength(0) - 1];
                                for (Int16 i = 1; i < parsedBuf.GetLength(0); i++)
                                {
                                    tag = parsedBuf[i].Trim();
                                    if (Int32.TryParse(tag, out info1[i - 1]) == false)
                                    {
                                        return 211;
                                    }
                                }
                                Info1.Add(LS_No, info1);
                                break;
                            }
                        // [INFO2] rows feed the counter readers. Column 0 is read by the
                        // three-output ReadCounterDat, column 1 by both ReadCounterDat overloads,
                        // column 2 by the three-output one, column 3 by CheckCounterFunc, and
                        // column 4 by GetTLDataDevice, which alone checks the row length.
                        case 2:
                            {
                                // [No,プリセットカウンタ値,パートカウンタ加工数,パートカウンタ加工数＋空運転数＋模擬数,カウンタ設定数指示]
                                // 5番目: 工具寿命・材料交換データの先頭デバイスNo（GetTLDataDevice）
                                if (Int16.TryParse(tag, out LS_No) == false)
                                {
                                    return 211;
                                }
                                info2 = new Int32[parsedBuf.GetLength(0) - 1];
                                for (Int16 i = 1; i < parsedBuf.GetLength(0); i++)
                                {
                                    tag = parsedBuf[i].Trim();
                                    if (Int32.TryParse(tag, out info2[i - 1]) == false)
                                    {
                                        return 211;
                                    }
                                }
                                Info2.Add(LS_No, info2);
                                break;
                            }
                        case 3:
                            {
                                break;
                            }
                        // [INFO4] rows: CheckSettingMode reads only column 0, a bit device number.
                        case 4:
                            {
                                // [LS,No,設定モード許可][設定モードの取得指示]
                                if (Int16.TryParse(tag, out LS_No) == false)
                                {
                                    return 211;
                                }
                                info4 = new Int32[parsedBuf.GetLength(0) - 1];
                                for (Int16 i = 1; i < parsedBuf.GetLength(0); i++)
                                {
                                    tag = parsedBuf[i].Trim();
                                    if (Int32.TryParse(tag, out info4[i - 1]) == false)
                                    {
                                        return 211;
                                    }
                                }
                                Info4.Add(LS_No, info4);
                                break;
                            }
                        // [INFO5] rows: CheckMemoryMode reads columns 0 to 2 as three bit device
                        // numbers, but only when series column 4 is not 1.
                        case 5:
                            {
                                // [LS,No,メモリ運転中,補助・累積履歴データ収集中,稼働データ収集中]
                                if (Int16.TryParse(tag, out LS_No) == false)
                                {
                                    return 211;
                                }
                                info5 = new Int32[parsedBuf.GetLength(0) - 1];
                                for (Int16 i = 1; i < parsedBuf.GetLength(0); i++)
                                {
                                    tag = parsedBuf[i].Trim();
                                    if (Int32.TryParse(tag, out info5[i - 1]) == false)
                                    {
                                        return 211;
                                    }
                                }
                                Info5.Add(LS_No, info5);
                                break;
                            }
                        // [INFO6] rows: ReadCycleTime reads only column 3, the first of two 32-bit
                        // devices, so these rows need at least four values.
                        case 6:
                            {
                                // [LS,No,サイクルタイムデータ処理中ビット,サイクルタイムタイマデバイスNo]
                                if (Int16.TryParse(tag, out LS_No) == false)
                                {
                                    return 211;
                                }
                                info6 = new Int32[parsedBuf.GetLength(0) - 1];
                                for (Int16 i = 1; i < parsedBuf.GetLength(0); i++)
                                {
                                    tag = parsedBuf[i].Trim();
                                    if (Int32.TryParse(tag, out info6[i - 1]) == false)
                                    {
                                        return 211;
                                    }
                                }
                                Info6.Add(LS_No, info6);
                                break;
                            }
                        case 7:
                            {
                                break;
                            }
                        case 8:
                            {
                                break;
                            }
                        case 9:
                            {
                                break;
                            }
                        case 10:
                            {
                                break;
                            }
                        case 11:
                            {
                                break;
                            }
                        // [INFO12] rows: ReadRunningTime reads only column 2, so these rows need
                        // at least three values.
                        case 12:
                            {
                                // [LS,No,自動運転アキュムレータデバイスNo]
                                if (Int16.TryParse(tag, out LS_No) == false)
                                {
                                    return 211;
                                }
                                info12 = new Int32[parsedBuf.GetLength(0) - 1];
                                for (Int16 i = 1; i < parsedBuf.GetLength(0); i++)
                                {
                                    tag = parsedBuf[i].Trim();
                                    if (Int32.TryParse(tag, out info12[i - 1]) == false)
                                    {
                                        return 211;
                                    }
                                }
                                Info12.Add(LS_No, info12);
                                break;
                            }
                        case 13:
                            {
                                break;
                            }
                        // [INFO14] rows: CheckOneCycleStopSignal reads only column 0.
                        case 14:
                            {
                                // [LS,No,指令停止ビット,指令停止設定レジスタのデバイスNo]
                                if (Int16.TryParse(tag, out LS_No) == false)
                                {
                                    return 211;
                                }
                                info14 = new Int32[parsedBuf.GetLength(0) - 1];
                                for (Int16 i = 1; i < parsedBuf.GetLength(0); i++)
                                {
                                    tag = parsedBuf[i].Trim();
                                    if (Int32.TryParse(tag, out info14[i - 1]) == false)
                                    {
                                        return 211;
                                    }
                                }
                                Info14.Add(LS_No, info14);
                                break;
                            }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Every exception ends here, including those from duplicate keys and from reading the
            // stream. Only FileNotFoundException is told apart, as 210.
            if (ex is System.IO.FileNotFoundException)
            {
                return 210;
            }
            else
            {
                return 211;
            }
        }
        finally
        {
            // The finally block also runs for the early 211 returns inside the loop, so the reader
            // is closed on every path that opened it.
            if (file != null)
                file.Close();
        }
        // The tables are static and cleared at the start, so calling Initialize a second time
        // reloads them.
        return 0;
    }

    /// <summary>
    /// プログラム終了時に呼び出す。
    /// </summary>
    public static void Uninitialize()
    {
    }

    #endregion

    #region その他

    // 加工パス切換は各関数内で行います。

    /// <summary>
    /// PLCパラメータ取得
    /// バイト型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="sNo">取得開始番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    /// <returns></returns>
    public static short ReadParameterByte(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, SByte[] dat)
    {
        // Only a positive pathNo calls SetCurrentPath; 0, the value for single-spindle machines,
        // and negative values skip it. A failed switch returns its status without reading, so dat
        // keeps the caller's contents.
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        // Overload resolution picks the four-argument ReadParameterByte without pathNo, so this is
        // not a recursive call.
        return ReadParameterByte(Hndl, sNo, num, dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// 整数型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="sNo">取得開始番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadParameterInt16(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, Int16[] dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadParameterInt16(Hndl, sNo, num, dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// ロングワード型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="sNo">取得開始番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadParameterInt32(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, Int32[] dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadParameterInt32(Hndl, sNo, num, dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// 実数型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="sNo">取得開始番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadParameterDouble(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, Double[] dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadParameterDouble(Hndl, sNo, num, dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// 文字列型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="sNo">取得開始番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    /// <returns></returns>
    public static short ReadParameterString(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, String[] dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadParameterString(Hndl, sNo, num, dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// バイト型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    /// <returns></returns>
    public static short ReadParameterByte(UInt16 Hndl, Int16 pathNo, UInt16 no, out SByte dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                // An out parameter must be assigned on every return path, so a failed switch
                // reports 0 here. Callers must check the status to tell this 0 from a real
                // reading.
                dat = 0;
                return ret;
            }
        }
        return ReadParameterByte(Hndl, no, out dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// 整数型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    /// <returns></returns>
    public static short ReadParameterInt16(UInt16 Hndl, Int16 pathNo, UInt16 no, out Int16 dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadParameterInt16(Hndl, no, out dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// ロングワード型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    /// <returns></returns>
    public static short ReadParameterInt32(UInt16 Hndl, Int16 pathNo, UInt16 no, out Int32 dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadParameterInt32(Hndl, no, out dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// 実数型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    /// <returns></returns>
    public static short ReadParameterDouble(UInt16 Hndl, Int16 pathNo, UInt16 no, out Double dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadParameterDouble(Hndl, no, out dat);
    }

    /// <summary>
    /// PLCパラメータ取得
    /// 文字列型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br />主軸1台機代に対しては、0を指定</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    /// <returns></returns>
    public static short ReadParameterString(UInt16 Hndl, Int16 pathNo, UInt16 no, out String dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                // String outputs fall back to null rather than 0 when the path switch fails.
                dat = null;
                return ret;
            }
        }
        return ReadParameterString(Hndl, no, out dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// バイト型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="sNo">取得開始パラメータ番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterByte(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, Int16 axis, SByte[] dat)
    {
        // Axis reads use the same path handling. axis is passed unchanged to the overload without
        // pathNo, and it is not range-checked here.
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadAxisParameterByte(Hndl, sNo, num, axis, dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// 整数型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="sNo">取得開始パラメータ番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterInt16(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, Int16 axis, Int16[] dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadAxisParameterInt16(Hndl, sNo, num, axis, dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// ロングワード型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="sNo">取得開始パラメータ番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterInt32(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, Int16 axis, Int32[] dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadAxisParameterInt32(Hndl, sNo, num, axis, dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// 実数型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="sNo">取得開始パラメータ番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterDouble(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, Int16 axis, Double[] dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadAxisParameterDouble(Hndl, sNo, num, axis, dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// 文字列型
    /// 一括取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="sNo">取得開始パラメータ番号</param>
    /// <param name="num">取得パラメータ数</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterString(UInt16 Hndl, Int16 pathNo, UInt16 sNo, UInt16 num, Int16 axis, String[] dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        return ReadAxisParameterString(Hndl, sNo, num, axis, dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// バイト型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">dat	パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterByte(UInt16 Hndl, Int16 pathNo, UInt16 no, Int16 axis, out SByte dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                // As with the plain parameter readers, the out value is forced to 0 when
                // SetCurrentPath fails.
                dat = 0;
                return ret;
            }
        }
        return ReadAxisParameterByte(Hndl, no, axis, out dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// 整数型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterInt16(UInt16 Hndl, Int16 pathNo, UInt16 no, Int16 axis, out Int16 dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisParameterInt16(Hndl, no, axis, out dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// ロングワード型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterInt32(UInt16 Hndl, Int16 pathNo, UInt16 no, Int16 axis, out Int32 dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisParameterInt32(Hndl, no, axis, out dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// 実数型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterDouble(UInt16 Hndl, Int16 pathNo, UInt16 no, Int16 axis, out Double dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisParameterDouble(Hndl, no, axis, out dat);
    }

    /// <summary>
    /// 指定軸のPLCパラメータ取得
    /// 文字列型
    /// 単発取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="no">パラメータ番号</param>
    /// <param name="axis">取得する動作軸番号(1～n)</param>
    /// <param name="dat">パラメータ値格納バッファの先頭アドレス</param>
    public static short ReadAxisParameterString(UInt16 Hndl, Int16 pathNo, UInt16 no, Int16 axis, out String dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = null;
                return ret;
            }
        }
        return ReadAxisParameterString(Hndl, no, axis, out dat);
    }

    /// <summary>
    ///	一次アラームメッセージ取得(＋二次アラームメッセージ)
    ///	[ EZNCIsam_System のメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br /> 主軸1台機代に対しては、0を指定</param>
    /// <param name="num">アラームメッセージ用配列数</param>
    /// <param name="alarmMsg1">1次アラームメッセージ情報</param>
    /// <param name="alarmMsg2">1次アラームメッセージ情報</param>
    /// <param name="alarmMsg3">1次アラームメッセージ情報</param>
    /// <param name="alarmMsg4">1次アラームメッセージ情報</param>
    public static short ReadAlarmMessage(UInt16 Hndl, Int16 pathNo, ref UInt16 num, String[] alarmMsg1, String[] alarmMsg2, String[] alarmMsg3, String[] alarmMsg4)
    {
        // The only difference from the ReadOperatorMessage overloads is the third argument: 0
        // here, 1024 there. num is passed by ref, so any count the callee writes back reaches the
        // caller.
        return ReadAlarmMessage(Hndl, pathNo, 0, ref num, alarmMsg1, alarmMsg2, alarmMsg3, alarmMsg4);
    }

    /// <summary>
    /// 一次アラームメッセージ取得(＋二次アラームメッセージ)
	///	[EZNCIsam_System のメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～）<br /> 主軸1台機代に対しては、0を指定</param>
    /// <param name="num">配列数</param>
    /// <param name="almNo">アラーム番号配列</param>
    /// <param name="prefix">アラームプレフィックスのポインタ配列</param>
    /// <param name="alarmMsg">アラーム本文のポインタ配列</param>
    /// <param name="addMsg1">付加メッセージ１のポインタ配列</param>
    /// <param name="addMsg2">付加メッセージ２のポインタ配列</param>
    public static short ReadAlarmMessage(UInt16 Hndl, Int16 pathNo, ref UInt16 num, Int32[] almNo, String[] prefix, String[] alarmMsg, String[] addMsg1, String[] addMsg2)
    {
        // Numbered form of the alarm read, passing 0 as the third argument like the overload
        // above.
        return ReadAlarmMessage(Hndl, pathNo, 0, ref num, almNo, prefix, alarmMsg, addMsg1, addMsg2);
    }

    /// <summary>
    /// オペレーターメッセージ情報取得(＋メッセージ２)
	///	[EZNCIsam_System のメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br /> 主軸1台機代に対しては、0を指定</param>
    /// <param name="num">オペレータメッセージ用配列数</param>
    /// <param name="opeMsg1">オペレーターメッセージ情報</param>
    /// <param name="opeMsg2">オペレーターメッセージ情報</param>
    public static short ReadOperatorMessage(UInt16 Hndl, Int16 pathNo, ref UInt16 num, String[] opeMsg1, String[] opeMsg2)
    {
		// The callee takes four message arrays but operator messages fill two. These ten-element
		// buffers take the other two slots, and their contents are dropped on return.
		string[] buf1 = new String[10];
		string[] buf2 = new String[10];
        return ReadAlarmMessage(Hndl, pathNo, 1024, ref num, opeMsg1, opeMsg2, buf1, buf2);
    }
    /// <summary>
    /// オペレーターメッセージ情報取得(＋メッセージ２)
    /// [EZNCIsam_System のメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">加工パス番号（1～n）<br /> 主軸1台機代に対しては、0を指定</param>
    /// <param name="num">オペレータメッセージ用配列数</param>
    /// <param name="opeNo">オペレーターメッセージ番号</param>
    /// <param name="prefix">オペレーターメッセージプレフィックスのポインタ配列</param>
    /// <param name="opeMsg">オペレーターメッセージ情報</param>
    public static short ReadOperatorMessage(UInt16 Hndl, Int16 pathNo, ref UInt16 num, Int32[] opeNo, String[] prefix, String[] opeMsg)
    {
		// In the numbered form, buf1 and buf2 take the two extra message slots, and their contents
		// are discarded the same way.
		string[] buf1 = new String[10];
		string[] buf2 = new String[10];
        return ReadAlarmMessage(Hndl, pathNo, 1024, ref num, opeNo, prefix, opeMsg, buf1, buf2);
    }

    /// <summary>
    /// 運転ステータス取得１（NC運転状態取得）	用途: 運転終了通知に使用する
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="run">
    /// 	NC運転状態
	/// ビット0		:ON=退避中１
	/// ビット1		:ON=信号トレース
	/// ビット2		:ON=模擬運転中
	/// ビット3～15	:未使用
	/// </param>
    public static short ReadSignalStatus(UInt16 Hndl, out UInt16 run)
    {
		// Builds the run bitmask from three bit devices named by the machine's [INFO1] row:
		// columns 0, 1 and 2 give the devices for bits 0x01, 0x02 and 0x04. The reads run in the
		// order 0x04, 0x01, 0x02 and stop at the first nonzero status. That status is returned
		// with only the bits gathered so far set in run.
		int[] D;
		byte[] B_Dat;
		Int16 cfg;

		run = 0;

		// The Hashtable returns null for a missing handle, and casting null to MID succeeds, so
		// the check below is what catches unknown handles.
		MID machineID = (MID)MachineID[Hndl];

		if (machineID == null)
			return 212;

		Int16[] s;

		// The fallback row "00" is added before the file is opened, so it is absent only if
		// Initialize has never run. A null SeriesKey makes the Hashtable indexer throw
		// ArgumentNullException instead of falling back.
		s = (Int16[])InfoType[machineID.SeriesKey];
		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{
				return 209;
			}
		}
		
		// With the default row, s[0] is 1, so the [INFO1] row numbered 1 supplies the three device
		// numbers.
		D = (int[])Info1[s[0]];

		if (D == null)
		{
			return 209;
		}
		
		Int32 sagari1;
		Int32 trace;
		Int32 run1;
		
		sagari1 = D[0];
		trace = D[1];
		run1 = D[2];

		//模擬運転中
		B_Dat = new byte[1];

		// Each read fetches one bit of device type 9, and any nonzero byte counts as ON. The Int32
		// device numbers are narrowed to UInt16 without a check, so numbers above 65535 wrap.
		cfg = ReadDeviceDataBit(Hndl, (short)9, (ushort)run1, (ushort)1, B_Dat);

		if (cfg == 0)
		{
			byte rt;
			rt = B_Dat[0];
			
			if (rt != 0)
			{
				run = (UInt16)(run | 0x04);
			}
		}
		else
		{
			return cfg;
		}
		
		//退避中１
		B_Dat = new byte[1];
		cfg = ReadDeviceDataBit(Hndl, (short)9, (ushort)sagari1, (ushort)1, B_Dat);

		if (cfg == 0)
		{
			byte t1;
			t1 = B_Dat[0];
			if (t1 != 0)
			{
				run = (UInt16)(run | 0x01);
			}
		}
		else
		{
			return cfg;
		}

		//信号トレース
		B_Dat = new byte[1];
		cfg = ReadDeviceDataBit(Hndl, (short)9, (ushort)trace, (ushort)1, B_Dat);


		if (cfg == 0)
		{
			byte t2;
			t2 = B_Dat[0];
			if (t2 != 0)
			{
				run = (UInt16)(run | 0x02);
			}
		}
		else
		{
			return cfg;
		}
		return 0;
    }

    /// <summary>
    /// 運転ステータス取得２（無視するケースの運転状態取得）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="run">
    ///	0:Cycle Stop
    /// 1:Auto
    /// 2:One Cycle Stop
    /// 3:Not Running
    /// </param>
    public static short ReadSignalStatus(UInt16 Hndl, out Int16 run)
    {

		// Reduces the bitmask from the UInt16 overload to one code. With bit 0x04 clear, 0x01
		// gives 1, otherwise 0x02 gives 2, otherwise 0. With 0x04 set, the result starts at 3 and
		// changes only when other low bits are also set and no path's type-21 flag is on: then
		// 0x01 gives 1 and 0x02 gives 2. For example, mask 0x05 with every flag off gives 1, and
		// mask 0x04 alone gives 3.
		UInt16 kadourun;
		Int16 cfg;
		byte[] rt;
		Int16 I;
		Int16 flag;

		run = 0;
		
		cfg = ReadSignalStatus(Hndl, out kadourun);

		if (cfg != 0)
		{
			return (Int16)cfg;
		}
		
		//先頭ビット==1は運転、（先頭ビット)&0x04==1は模擬運転
		if ((kadourun & 4) != 0)
		{
			run = 3;
			
			//上記信号以外
			if ((kadourun & 0xFB) != 0)
			{
				sbyte path;
				{
					// This is the same read GetPathNumber returns as its path count: axis 0,
					// section 2, one subsection. A zero or negative value skips the per-path loop
					// below.
					cfg = ReadAxisDataByte(Hndl, 0, 2, 1, out path);
					
					if (cfg == 0)
					{
						I = path;
					}
					else
					{
						return cfg;
					}
				}
				
				flag = 0;

				for (; flag < I; flag++)
				{
					rt = new byte[1];
					// Each path's flag sits 320 devices after the previous one, starting at 3091:
					// index 0 reads 3091, index 1 reads 3411, index 2 reads 3731. The product is
					// computed as int and then cast to UInt16.
					cfg = ReadDeviceDataBit(Hndl, (short)21, (ushort)((flag) * 320 + 3091), (ushort)1, rt);

					if (cfg != 0)
					{
						return cfg;
					}
					
					if (rt[0] != 0)
					{
						run = 3;
						return 0;
					}
				}
				
				//Process
				if ((kadourun & 1) != 0)
				{
					run = 1;
				}
				else
				{
					if ((kadourun & 2) != 0)
					{
						run = 2;
					}
				}
			}
		}
		else
		{
			if ((kadourun & 1) != 0)
			{
				run = 1;
			}
			else
			{
				// kadourun & 2 is either 0 or 2, so this single assignment yields code 2 when bit
				// 0x02 is set and 0 otherwise.
				run = (Int16)(kadourun & 2);
			}
		}

		return 0;
    }

    /// <summary>
    /// カウンタ設定数指示確認
    /// 用途: 初期化して起動時に最初実施する
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="on">カウンタ設定数指示 0:ON 1:OFF</param>
    public static short CheckCounterFunc(UInt16 Hndl, out Int16 on)
    {
		// Reads one 16-bit value of device type 11 at the number in column 3 of the [INFO2] row
		// chosen by series column 1, and returns it as on. With the default series row, s[1] is 1,
		// so [INFO2] row 1 supplies the device number. A row with fewer than four values throws
		// IndexOutOfRangeException here.
		Int16[] s;
		Int16 cfg;
		Int16[] D;
		Int32[] I;

		on = 0;

		MID machineID;
		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;
		
		//すでに初期化されているかを
		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{			
				return 209;
			}
		}

		I = (Int32[])Info2[s[1]];
		if (I == null)
		{
			return 209;
		}

		//パートカウンタ（アドレス11）
		Int32 number = I[3];
		D = new Int16[1];
		// The (UInt16) cast narrows the Int32 device number without a range check, so numbers
		// above 65535 wrap.
		cfg = ReadDeviceDataInt16(Hndl, (Int16)11, (UInt16)number, (UInt16)1, D);
		
		if (cfg == 0)
		{
			on = D[0];
		}
		else
		{
			return cfg;
		}

		return 0;
    }

    /// <summary>
    /// カウンタデータ取得（カウンタ情報を１回だけ取得する場合に使用）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="count">加工パート数</param>
    public static short ReadCounterDat(UInt16 Hndl, out Int32 count)
    {
		// Reads the one 32-bit device at [INFO2] column 1 and returns that read's status directly.
		// count stays 0 on failure because the single-value Int32 reader assigns it only on
		// success.
		Int16[] s;
		Int16 cfg;
		Int32[] I;

		count = 0;

		MID machineID;
		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;
		
		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{			
				return 209;
			}
		}

		// Column 1 is the same column the three-output overload reads into count, so both
		// overloads report the same part count.
		I = (Int32[])Info2[s[1]];
		if (I == null)
		{
			return 209;
		}

		Int32 number = I[1];

		cfg = ReadDeviceDataInt32(Hndl,(Int16)11,(UInt16)number,out count);

		return cfg;

    }

    /// <summary>
    /// カウンタデータ取得（カウンタ情報を１回だけ取得する場合に使用）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="preset">プリセットカウンタ値</param>
    /// <param name="count">加工パート数</param>
    /// <param name="total">加工パート数＋空運転パート数＋模擬加工パート数</param>
    public static short ReadCounterDat(UInt16 Hndl, out Int32 preset, out Int32 count, out Int32 total)
    {
		// Reads three 32-bit devices from [INFO2] columns 0, 1 and 2, one call each, so the three
		// device numbers need not be adjacent. A failure stops the sequence: outputs already read
		// keep their values, the rest stay 0, and the failing status is returned.
		Int16[] s;
		Int16 cfg;
		Int32[] I;

		preset = 0;
		count = 0;
		total = 0;

		MID machineID;
		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;
		
		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{			
				return 209;
			}
		}

		I = (Int32[])Info2[s[1]];
		if (I == null)
		{
			return 209;
		}

		Int32 Number_1 = I[0]; //"プリセットカウンタ値",
		Int32 Number_2 = I[1]; //"パートカウンタ加工数",
		Int32 Count_3 = I[2]; // "パートカウンタ加工数＋空運転数＋模擬数"

		//プリセットカウンタ値
		cfg = ReadDeviceDataInt32(Hndl,(short)11,(UInt16)Number_1,out preset);

		if (cfg != 0)
		{
			return cfg;
		}

		cfg = ReadDeviceDataInt32(Hndl, (Int16)11, (UInt16)Number_2, out count);
		if (cfg != 0)
		{
			return cfg;
		}
		
		cfg = ReadDeviceDataInt32(Hndl, (Int16)11, (UInt16)Count_3, out total);

		//total
		//加工パート数＋空運転パート数＋模擬加工パート数
		
		return cfg;
    }

    /// <summary>
    /// 工具寿命カウンタ設定数指示確認
    /// （初期化して起動時に最初実施する場合に使用）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="on">カウンタ設定数指示 0:ON 1:OFF</param>
    public static short CheckTLCounterFunc(UInt16 Hndl, out Int16 on)
    {
		// Reads the 32-bit value at axis 0, section 126, subsection 103 and narrows it to Int16.
		// No path switch and no series table are involved.
		short cfg;
		int work;
		on = 0;
		cfg = ReadAxisDataInt32(Hndl, 0, 126, 103, out work);
		if (cfg == 0)
		{
			on = (short)work;
		}
		return cfg;
    }

    /// <summary>
    /// 工具寿命カウンタ番号取得（使用カウンタ番号を取得する場合に使用）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="num">使用カウンタ番号</param>
    public static short ReadTLCounterNumber(UInt16 Hndl, Int16 pathNo, out UInt16 num)
    {
		// Switches to pathNo when it is positive, then reads axis 0, section 19, subsection 1000
		// as the counter number.
		Int32 work;
		short cfg;

		num = 0;
		
		if (pathNo > 0)
		{
			short cfga = SetCurrentPath(Hndl, pathNo);
			if (cfga != 0)
			{
				return cfga;
			}
		}

		cfg = ReadAxisDataInt32(Hndl, 0, 19, 1000, out work);

		if (cfg == 0)
		{
			// The cast to UInt16 turns a negative reading into a large number: -1 becomes 65535.
			num = (UInt16)work;
		}
		return cfg;
    }

    /// <summary>
    /// 工具寿命・材料交換データの先頭デバイス番号（[INFO2]の5番目の値）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="top">先頭デバイス番号（ロングワードは2番号分）</param>
    private static short GetTLDataDevice(UInt16 Hndl, out Int32 top)
    {
		// Returns the base device number that ReadTLCounterStopTime, ReadBarChgData and
		// ReadTLCounterData add their fixed offsets to. Unlike the other [INFO2] readers, it
		// returns 209 for a row with fewer than five values instead of throwing.
		Int16[] s;
		Int32[] I;

		top = 0;

		MID machineID;
		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;

		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{
				return 209;
			}
		}

		I = (Int32[])Info2[s[1]];
		if (I == null || I.Length < 5)
		{
			return 209;
		}

		top = I[4];
		return 0;
    }

    /// <summary>
    /// 工具交換停止（夜間停止）設定取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="on">交換停止 0:OFF 1:ON</param>
    /// <param name="startHour">停止開始時</param>
    /// <param name="endHour">停止終了時</param>
    public static short ReadTLCounterStopTime(UInt16 Hndl, out Int16 on, out Int16 startHour, out Int16 endHour)
    {
		// The status from GetTLDataDevice is carried through, so a lookup failure skips the device
		// read and is returned unchanged. The block starts at top + 4; with top 1000 the bulk read
		// begins at 1004 and yields three values for on, startHour and endHour, each cast to
		// Int16.
		Int32 top;
		Int32[] D = new Int32[3];

		on = 0;
		startHour = 0;
		endHour = 0;

		short cfg = GetTLDataDevice(Hndl, out top);
		if (cfg == 0)
		{
			cfg = ReadDeviceDataInt32(Hndl, (Int16)11, (UInt16)(top + 4), (UInt16)3, D);
		}
		if (cfg == 0)
		{
			on = (Int16)D[0];
			startHour = (Int16)D[1];
			endHour = (Int16)D[2];
		}
		return cfg;
    }

    /// <summary>
    /// 材料交換データ取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="barLength">材料長[mm]（デバイスは0.001mm単位）</param>
    /// <param name="remnant">残材長[mm]</param>
    /// <param name="partLength">製品長[mm]</param>
    /// <param name="cutoffWidth">突切り幅[mm]</param>
    /// <param name="numPart">1本あたりの製品数</param>
    /// <param name="chgTime">材料交換時間[0.01s]</param>
    public static short ReadBarChgData(UInt16 Hndl, out Double barLength, out Double remnant, out Double partLength, out Double cutoffWidth, out Int32 numPart, out Int32 chgTime)
    {
		// Reads six 32-bit values starting at top + 10. The first four are divided by 1000.0 to
		// turn the device unit of 0.001 mm into mm, so 2500000 becomes 2500.0. Dividing by 1000.0
		// rather than 1000 keeps the fraction, and the last two values are returned unscaled.
		Int32 top;
		Int32[] D = new Int32[6];

		barLength = remnant = partLength = cutoffWidth = 0;
		numPart = chgTime = 0;

		short cfg = GetTLDataDevice(Hndl, out top);
		if (cfg == 0)
		{
			cfg = ReadDeviceDataInt32(Hndl, (Int16)11, (UInt16)(top + 10), (UInt16)6, D);
		}
		if (cfg == 0)
		{
			barLength = D[0] / 1000.0;
			remnant = D[1] / 1000.0;
			partLength = D[2] / 1000.0;
			cutoffWidth = D[3] / 1000.0;
			numPart = D[4];
			chgTime = D[5];
		}
		return cfg;
    }

    /// <summary>
    /// 工具寿命カウンタデータ取得（カウンタ1個分17ワード）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">系統番号（1～3)</param>
    /// <param name="no">カウンタ番号（1～50)</param>
    /// <param name="data">種別,裏,カウンタ状態,予告有無,使用中,FCO,工具番号,ID番号,プリセット,カウント,
    /// プリセット時間,カウント時間,1サイクル時間,予告値,1サイクル数,グループ番号,工具情報</param>
    public static short ReadTLCounterData(UInt16 Hndl, Int16 pathNo, UInt16 no, Int32[] data)
    {
		// pathNo only shifts the device address. SetCurrentPath is not called, and data must hold
		// at least 17 elements.
		Int32 top;

		short cfg = GetTLDataDevice(Hndl, out top);
		if (cfg != 0)
		{
			return cfg;
		}
		// Each path owns 2500 devices and each counter 50 of them, after a 500-device offset from
		// the base. For top 1000, pathNo 2 and no 3, the start is 1000 + 500 + 2500 + 100 = 4100.
		// pathNo 0 or no 0 moves the start one block lower, and the result wraps when cast to
		// UInt16 if it exceeds 65535.
		return ReadDeviceDataInt32(Hndl, (Int16)11, (UInt16)(top + 500 + (pathNo - 1) * 2500 + (no - 1) * 50), (UInt16)17, data);
    }

    /// <summary>
    /// 自動運転中指令確認（運転サイクル中か、１度確認すればよい）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="on">確認時のON/OFF	0 = OFF 1 = ON</param>
    public static short CheckSettingMode(UInt16 Hndl, out Int16 on)
    {
		// Series column 2 picks the [INFO4] row, and that row's column 0 names a bit of device
		// type 21; any nonzero byte becomes 1. With the default series row, column 2 is 2, so
		// [INFO4] row 2 must exist, whereas the other tables default to row 1.
		Int16[] s;
		Int16 cfg;
		byte[] D;
		Int32[] I;
		MID machineID;

		on = 0;

		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;
		
		//すでに初期化されているかを
		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{			
				return 209;
			}
		}

		I = (Int32[])Info4[s[2]];
		if (I == null)
		{
			return 209;
		}

		UInt16 number = (UInt16)I[0];

		D = new byte[1];
		
		cfg = ReadDeviceDataBit(Hndl, (Int16)21, number, (UInt16)1, D);

		if (cfg == 0)
		{
			Int16 value;
			
			byte t1;
			t1 = D[0];
		
			if (t1 == 0x00)
			{
				value = 0;
			}
			else
			{
				value = 1;
			}
			
			on = value;
		}
		else
		{
			return cfg;
		}

		return 0;

    }

    /// <summary>
    /// メモリ運転中確認
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="on"></param>
    public static short CheckMemoryMode(UInt16 Hndl, out Int16 on)
    {
		// Series column 4 chooses one of two methods. When it is 1, as in the default row, one
		// byte of device 72, type 9, is read and masked. Otherwise column 3 selects an [INFO5] row
		// whose three bit devices are read in turn, and any nonzero bit gives 1. Column 4 is also
		// the [INFO6] key in ReadCycleTime, so one value serves both readers.
		Int16[] s;
		Int16 cfg;
		Int32[] I;
		MID machineID;

		on = 0;

		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;
		
		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{			
				return 209;
			}
		}

		if (s[4] == 1)
		{
			sbyte[] D;
			D = new sbyte[1];
			cfg = ReadDeviceDataByte(Hndl, (Int16)9, 72, (UInt16)1, D);
			
			if (cfg == 0)
			{
				sbyte t;
				t = D[0];
				short value;
				// 0x0E keeps bits 1 to 3, so a byte of 0x04 gives 1 and a byte of 0x01 gives 0.
				if ((t & 0x0E) == 0)
				{
					value = 0;
				}
				else
				{
					value = 1;
				}
			
				on = value;
			}
			else
			{
				return cfg;
			}

		}
		else
		{
			
			I = (int[])Info5[s[3]];
			if (I == null)
			{
				return 209;
			} 
			
			Int32 kisuuun;
			Int32 susenmuryoukanr;
			Int32 vpointdk;
			
			kisuuun = I[0];
			susenmuryoukanr = I[1];
			vpointdk = I[2];
			
			Int16 cfg1;
			Int16 cfg2;
			Int16 cfg3;
			
			byte[] D;
			D = new byte[1];
			// All three reads must succeed before on is set. The first failing status is returned
			// and on stays 0.
			cfg1 = ReadDeviceDataBit(Hndl, (Int16)9,(UInt16)kisuuun, (UInt16)1, D);
			byte t1;
			if (cfg1 == 0)
			{
				t1 = D[0];
				
			}
			else
			{
				return cfg1;
			}

			byte[] D2;
			D2 = new byte[1];
			cfg2 = ReadDeviceDataBit(Hndl, (Int16)9, (UInt16)susenmuryoukanr, (UInt16)1, D2);
			byte t2;
			if (cfg2 == 0)
			{
				t2 = D2[0];
			}
			else
			{
				return cfg2;
			}
			
			byte[] D3;
			D3 = new byte[1];
			cfg3 = ReadDeviceDataBit(Hndl, (Int16)9, (UInt16)vpointdk, (UInt16)1, D3);
			byte t3;

			Int16 on2;

			if (cfg3 == 0)
			{
				t3 = D3[0];

				if (t1 == 0x00 && t2 == 0x00 && t3 == 0x00) 
				{
					on2 = 0;
				}
				else
				{
					on2 = 1;
				}
				
				on = on2;
				
			}
			else
			{
				return cfg3;
			}

		}
		
		return 0;
    }

    /// <summary>
    /// サイクルタイム取得（起動終了に使用）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="hour">時間</param>
    /// <param name="min">分</param>
    /// <param name="sec">秒</param>
    /// <param name="msec">ミリ秒</param>
    public static short ReadCycleTime(UInt16 Hndl, out Int16 hour, out Int16 min, out Int16 sec, out Int16 msec)
	{
		// Series column 4 picks the [INFO6] row. The second value read is split into hours and
		// minutes by 60, and the first into seconds and milliseconds by 1000. For example, D[1] =
		// 135 gives 2 h 15 min, and D[0] = 4250 gives 4 s 250 ms.
		hour=0;
		min=0;
		sec=0;
		msec=0;
		Int16[] s;
		Int16 cfg;
		Int32[] I;
		MID machineID;
		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;
		
		//すでに初期化されているかを
		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{			
				return 209;
			}
		}

		I = (Int32[])Info6[s[4]];
		if (I == null)
		{
			return 209;
		}
		
		Int32 number = I[3];
		Int32[] D;
		D = new Int32[2];

		// ReadDeviceData is called directly with type code 24, the code ReadDeviceDataInt32 uses,
		// fetching both values starting at the device in [INFO6] column 3 in one call.
		cfg = ReadDeviceData(Hndl, 11, 24, (UInt16)number, 2, D);
		if (cfg != 0)
		{
			return cfg;
		}
		
		short value;
		value = (short)(D[1] / (Int32)60);
		
		hour = value;
		min = (short)(D[1] - (value * 60));
		
		// Seconds are not reduced modulo 60, so D[0] = 75000 yields sec 75. Each part is cast to
		// short, and totals above 32767 wrap.
		value = (short)(D[0] / 1000);

		sec = value;
		msec = (short)(D[0] - (value * 1000));

		return 0;

    }

    /// <summary>
    /// 自動運転積算時間（起動終了に使用）	用途: 起動時と終了時に取得する
    /// 自動運転積算時間　H.Min
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="hour">時間</param>
    /// <param name="min">分</param>
    /// <param name="sec">秒</param>
    /// <param name="msec">ミリ秒</param>
    /// <returns></returns>
    public static short ReadRunningTime(UInt16 Hndl, out Int32 hour, out Int16 min, out Int16 sec, out Int16 msec)
    {
		// Series column 5 picks the [INFO12] row, and its column 2 starts a two-value 32-bit read.
		// D[1] becomes hour and D[0] becomes min, while sec and msec are never filled and stay 0.
		hour=0;
		min=0;
		sec=0;
		msec=0;
		Int16[] s;
		Int16 cfg;
		Int32[] D;
		Int32[] I;
		MID machineID;
		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;
		
		//すでに初期化されているかを
		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{			
				return 209;
			}
		}

		I = (Int32[])Info12[s[5]];
		if (I == null)
		{
			return 209;
		}
		
		Int32 number = I[2];
		D = new Int32[2];
		cfg = ReadDeviceData(Hndl, 11, 24, (UInt16)number, 2, D);

		if (cfg != 0)
		{
			return cfg;
		}

		// Only the minute value is narrowed to short; hour keeps the full 32-bit count.
		hour = D[1];
		min = (short)D[0];
		
		return 0;
		
    }

    /// <summary>
    /// 指令停止信号確認（運転サイクル中か、１度確認すればよい）
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="on">停止信号の取得 0 = OFF 1 = ON</param>
    public static short CheckOneCycleStopSignal(UInt16 Hndl, out Int16 on)
    {
		// Series column 6 picks the [INFO14] row, and its column 0 names a bit of device type 9. A
		// zero byte gives 0 and any other byte gives 1; a failed read returns its status with on
		// left at 0.
		Int16[] s;
		Int16 cfg;
		byte[] D;
		Int32[] I;
		MID machineID;

		on = 0;

		machineID = (MID)MachineID[Hndl];
		if (machineID == null)
			return 212;
		
		//すでに初期化されているかを
		s = (Int16[])InfoType[machineID.SeriesKey];

		if (s == null)
		{
			s = (Int16[])InfoType["00"];
			if (s == null)
			{			
				return 209;
			}
		}

		I = (Int32[])Info14[s[6]];
		if (I == null)
		{
			return 209;
		}

		UInt16 number = (UInt16)I[0];

		D = new byte[1];
		
		cfg = ReadDeviceDataBit(Hndl, (Int16)9, number, (UInt16)1, D);

		if (cfg == 0)
		{
			byte t;
			
			t = D[0];
			
			if (t == 0x00)
			{
				on = 0;
			}
			else
			{
				on = 1;
			}
		}
		else
		{
			return cfg;
		}

		return 0;

    }

	/// <summary>
	/// カウンタデータ取得　標準取得版（カウンタ情報を１回だけ取得する場合に使用）
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="count">パートカウンタ加工数</param>
    public static short ReadCounterDatStd(UInt16 Hndl, out Int32 count)
    {
		// Reads parameter 8002 on path 1 rather than using InfoType or the Info tables. cfg2
		// carries either the switch failure or the read status, and count is set only when that
		// status is 0.
		Int16 cfg;
		Int16 cfg2;

		count = 0;
		
		// Path 1 is used no matter how many paths the machine has.
		cfg = SetCurrentPath(Hndl, 1);
		
		Int32 cnt = 0;
		
		if (cfg != 0)
		{
			cfg2 = cfg;
		}
		else
		{
			// The three-argument ReadParameterInt32 without pathNo is chosen here, since the path
			// was just set to 1.
			cfg2 = ReadParameterInt32(Hndl,(UInt16)8002,out cnt);
		}
		
		if (cfg2 != 0)
		{
			return cfg2;
		}
		
		count = cnt;
		return 0;
	}

	/// <summary>
	/// カウンタデータ取得　標準取得版（カウンタ情報を１回だけ取得する場合に使用）
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="preset">プリセットカウンタ値</param>
	/// <param name="count">パートカウンタ加工数</param>
	/// <param name="total">未取得の為未使用</param>
    public static short ReadCounterDatStd(UInt16 Hndl, out Int32 preset, out Int32 count, out Int32 total)
    {
		// Bulk-reads two parameters starting at 8002: the first goes to count and the second to
		// preset, the reverse of the output order. On success total is set to -1, which differs
		// from the 0 it keeps after a failure.
		Int16 cfg;
		Int16 cfg2;

		preset = 0;
		count = 0;
		total = 0;

		Int32[] cnt;
		cnt = new Int32[2];
		
		cfg = SetCurrentPath(Hndl, 1);

		if (cfg != 0)
		{
			cfg2 = cfg;
		}
		else
		{
			cfg2 = ReadParameterInt32(Hndl, (UInt16)8002, (UInt16)2, cnt);
		}
		
		if (cfg2 != 0)
		{
			return cfg2;
		}
		
		count = cnt[0];
		preset = cnt[1];
		total = -1;
		
		return 0;

    }

    #endregion

    #region 拡張データデバイス情報取得

    /// <summary>
    /// 指定軸のバイトデータ取得機能の拡張版
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="axisNo">取得する動作軸番号(1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadAxisDataByte(UInt16 Hndl, Int16 pathNo, Int32 axisNo, Int32 secNum, Int32 subSecNum, out SByte dat)
    {
        // The extended axis readers handle paths the same way as the parameter readers and pass
        // axisNo, secNum and subSecNum unchanged to the overload without pathNo.
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisDataByte(Hndl, axisNo, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸のワードデータ取得機能の拡張版
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="axisNo">取得する動作軸番号(1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadAxisDataInt16(UInt16 Hndl, Int16 pathNo, Int32 axisNo, Int32 secNum, Int32 subSecNum, out Int16 dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisDataInt16(Hndl, axisNo, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸のロングワードデータ取得機能の拡張版
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="axisNo">取得する動作軸番号(1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadAxisDataInt32(UInt16 Hndl, Int16 pathNo, Int32 axisNo, Int32 secNum, Int32 subSecNum, out Int32 dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisDataInt32(Hndl, axisNo, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸の実数型データ取得機能の拡張版
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="axisNo">取得する動作軸番号(1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadAxisDataDouble(UInt16 Hndl, Int16 pathNo, Int32 axisNo, Int32 secNum, Int32 subSecNum, out Double dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisDataDouble(Hndl, axisNo, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸の文字列型データ取得機能の拡張版
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="axisNo">取得する動作軸番号(1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadAxisDataString(UInt16 Hndl, Int16 pathNo, Int32 axisNo, Int32 secNum, Int32 subSecNum, out String dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = null;
                return ret;
            }
        }
        return ReadAxisDataString(Hndl, axisNo, secNum, subSecNum, out dat);
    }

    /// <summary>
    ///	指定軸のバイトデータ取得機能
    ///一括取得
	///	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataByte(UInt16 Hndl, Int16 pathNo, Int32 secNum, Int32 subSecNum, out SByte dat)
    {
        // The whole-path data readers pass axis 0 to the axis overloads. The forms taking pathNo
        // switch paths first, and the forms without it call straight through.
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisDataByte(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸のバイトデータ取得機能
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataByte(UInt16 Hndl, Int32 secNum, Int32 subSecNum, out SByte dat)
    {
        // With section 2 and one subsection, this is the read GetPathNumber makes.
        return ReadAxisDataByte(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸のワードデータ取得機能
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataInt16(UInt16 Hndl, Int16 pathNo, Int32 secNum, Int32 subSecNum, out Int16 dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisDataInt16(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸のワードデータ取得機能
	///一括取得
	///	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataInt16(UInt16 Hndl, Int32 secNum, Int32 subSecNum, out Int16 dat)
    {
        return ReadAxisDataInt16(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸のロングワードデータ取得機能
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataInt32(UInt16 Hndl, Int16 pathNo, Int32 secNum, Int32 subSecNum, out Int32 dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisDataInt32(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸のロングワードデータ取得機能
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataInt32(UInt16 Hndl, Int32 secNum, Int32 subSecNum, out Int32 dat)
    {
        return ReadAxisDataInt32(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸の実数型データ取得機能
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataDouble(UInt16 Hndl, Int16 pathNo, Int32 secNum, Int32 subSecNum, out Double dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = 0;
                return ret;
            }
        }
        return ReadAxisDataDouble(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸の実数型データ取得機能
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataDouble(UInt16 Hndl, Int32 secNum, Int32 subSecNum, out Double dat)
    {
        return ReadAxisDataDouble(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸の文字列型データ取得機能
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param> 
	/// <param name="pathNo">取得した動作軸が属する系統番号（1～n)</param>
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataString(UInt16 Hndl, Int16 pathNo, Int32 secNum, Int32 subSecNum, out String dat)
    {
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
            {
                dat = null;
                return ret;
            }
        }
        return ReadAxisDataString(Hndl, 0, secNum, subSecNum, out dat);
    }

    /// <summary>
    /// 指定軸の文字列型データ取得機能
    /// 一括取得
	/// 	[EZNCIsam_System クラスのメソッド]
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param> 
    /// <param name="secNum">取得開始サブセクション番号</param>
    /// <param name="subSecNum">取得サブセクション数</param>
    /// <param name="dat">取得バッファ配列の先頭アドレス</param>
    public static short ReadDataString(UInt16 Hndl, Int32 secNum, Int32 subSecNum, out String dat)
    {
        return ReadAxisDataString(Hndl, 0, secNum, subSecNum, out dat);
    }
	#endregion

	#region デバイス情報取得

	/// <summary>
	/// 指定デバイスのビット型データ取得
	/// 一括取得
	/// 	[EZNCIsam_Device クラスのメソッド]
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="devType">取得対象のデバイスタイプ</param>
	/// <param name="sNo">取得開始デバイス番号</param>
	/// <param name="num">取得デバイス数</param>
	/// <param name="dat">取得データ格納用バッファの先頭アドレス</param>
	public static short ReadDeviceDataBit(UInt16 Hndl, Int16 devType, UInt16 sNo, UInt16 num, Byte[] dat)
	{
		// Reads num bit devices into an int buffer through ReadDeviceData with type code 17, then
		// copies each value into dat by narrowing to byte. Nothing is copied on failure, so dat
		// keeps its earlier contents. dat needs at least num elements or the copy throws
		// IndexOutOfRangeException; num 0 gives an empty buffer and no copy.
		Int16 count;

		int[] D2 = new int[num];
		short cnf;

		cnf = ReadDeviceData(Hndl, devType, 17, sNo, num, D2);

		if (cnf == 0)
		{

			count = 0;

			for (; count < num; count++)
			{
				// The byte cast keeps the low eight bits, so a stored 0x1FF arrives as 0xFF.
				dat[count] = (byte)D2[count];
			}

		}
		return cnf;
	}

	/// <summary>
	/// 指定デバイスのビット型データ取得
	/// 単発取得
	/// 	[EZNCIsam_Device クラスのメソッド]
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="devType">取得対象のデバイスタイプ</param>
	/// <param name="no">取得デバイス番号</param>
	/// <param name="dat">取得データ格納用バッファの先頭アドレス</param>
	public static short ReadDeviceDataBit(UInt16 Hndl, Int16 devType, UInt16 no, out Byte dat)
	{
		// Delegates to the bulk form with num 1. dat is 0 on failure because an out parameter
		// needs a value on every path.
		short cnf;
		byte[] D2 = new byte[1];

		dat = 0;

		cnf = ReadDeviceDataBit(Hndl, devType, no, 1, D2);
		
		if (cnf == 0)
		{
			dat = D2[0];
		}

    	return cnf;
	}

	/// <summary>
	///	指定デバイスのバイト型データ取得
	///	一括取得
	///	[EZNCIsam_Device クラスのメソッド]
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="devType">取得対象のデバイスタイプ</param>
	/// <param name="sNo">取得開始デバイス番号</param>
	/// <param name="num">取得デバイス数</param>
	/// <param name="dat">取得データ格納用バッファの先頭アドレス</param>
	public static short ReadDeviceDataByte(UInt16 Hndl, Int16 devType, UInt16 sNo, UInt16 num, SByte[] dat)
	{
		// Same shape as the bit reader, with type code 18 and narrowing to SByte, so values 128 to
		// 255 come back negative: 200 becomes -56.
		Int16 count;

		Int32[] D2 = new Int32[num];
		short cnf;

		cnf = ReadDeviceData(Hndl, devType, 18, sNo, num, D2);

		if (cnf == 0)
		{
			count = 0;
			
			for (; count < num; count++)
			{
               	dat[count] = (SByte)D2[count];
			}
		}
		return cnf;
	}

	/// <summary>
	///指定デバイスのバイト型データ取得
    ///単発取得
	///	[EZNCIsam_Device クラスのメソッド]
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="devType">取得対象のデバイスタイプ</param>
	/// <param name="no">取得デバイス番号</param>
    /// <param name="dat">取得データ格納用バッファの先頭アドレス</param>
	public static short ReadDeviceDataByte(UInt16 Hndl, Int16 devType, UInt16 no, out SByte dat)
	{
		short cnf;
		sbyte[] D2 = new SByte[1];

		dat = 0;
		
		cnf = ReadDeviceDataByte(Hndl, devType, no, 1, D2);

		if (cnf == 0)
		{
			dat = D2[0];
		}
    	return cnf;
	}


	/// <summary>
	///	指定デバイスのワード型データ取得
	///	一括取得
	///	[EZNCIsam_Device クラスのメソッド]
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="devType">取得対象のデバイスタイプ</param>
	/// <param name="sNo">取得開始デバイス番号</param>
	/// <param name="num">取得デバイス数</param>
	/// <param name="dat">取得データ格納用バッファの先頭アドレス</param>
	public static short ReadDeviceDataInt16(UInt16 Hndl, Int16 devType, UInt16 sNo, UInt16 num, Int16[] dat)
	{
		// Type code 20, narrowed to short: a stored 40000 comes back as -25536.
		Int16 count;

		int[] D2 = new int[num];
		short cnf;

		cnf =  ReadDeviceData(Hndl, devType, 20, sNo, num, D2);

		if (cnf == 0)
		{
			count = 0;
			for (; count < num; count++)
			{
				dat[count] = (short)D2[count];
			}
		}
		return cnf;

	}

	/// <summary>
	/// 指定デバイスのワード型データ取得
    /// 単発取得
	/// 	[EZNCIsam_Device クラスのメソッド]
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="devType">取得対象のデバイスタイプ</param>
	/// <param name="no">取得デバイス番号</param>
    /// <param name="dat">取得データ格納用バッファの先頭アドレス</param>
	public static short ReadDeviceDataInt16(UInt16 Hndl, Int16 devType, UInt16 no, out Int16 dat)
	{
		// Goes through the bulk overload with a one-element short buffer and copies the element
		// out only on success.
		short cnf;
		short[] D2 = new short[1];

		dat = 0;

		cnf =  ReadDeviceDataInt16(Hndl, devType, no, 1, D2);

		if (cnf == 0)
		{
			dat = D2[0];
		}

    	return cnf;
	
	}

	/// <summary>
	///	指定デバイスのロングワード型データ取得
	///	一括取得
	///	[EZNCIsam_Device クラスのメソッド]
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="devType">取得対象のデバイスタイプ</param>
	/// <param name="sNo">取得開始デバイス番号</param>
	/// <param name="num">取得デバイス数</param>
	/// <param name="dat">取得データ格納用バッファの先頭アドレス</param>
	public static short ReadDeviceDataInt32(UInt16 Hndl, Int16 devType, UInt16 sNo, UInt16 num, Int32[] dat)
	{
		// No intermediate buffer is needed because dat already has the Int32 element type
		// ReadDeviceData fills.
		return ReadDeviceData(Hndl, devType, 24, sNo, num, dat);
    }

	/// <summary>
	/// 指定デバイスのロングワード型データ取得
    /// 単発取得
	/// 	[EZNCIsam_Device クラスのメソッド]
	/// </summary>
	/// <param name="Hndl">接続機器のハンドル</param>
	/// <param name="devType">取得対象のデバイスタイプ</param>
	/// <param name="no">取得デバイス番号</param>
    /// <param name="dat">取得データ格納用バッファの先頭アドレス</param>
	public static short ReadDeviceDataInt32(UInt16 Hndl, Int16 devType, UInt16 no, out Int32 dat)
	{
		short cnf;
		int[] D2 = new int[1];

		dat = 0;
		
		// Calls ReadDeviceData directly rather than the bulk Int32 overload, and copies the value
		// into dat only on success.
		cnf =  ReadDeviceData(Hndl, devType, 24, no, 1, D2);

		if (cnf == 0)
		{
			dat = D2[0];
		}

    	return cnf;
	
	}

	#endregion

    #region マシング情報取得

    /// <summary>
    /// 加工パス数取得取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="pathNum">加工パス数</param>
    public static short GetPathNumber(UInt16 Hndl, out Int16 pathNum)
    {
        // Reads axis 0, section 2, one subsection as a signed byte and widens it to Int16, so
        // values above 127 arrive negative. ReadSignalStatus with an Int16 output makes the same
        // read to size its per-path loop.
        short cnf;
        sbyte D;

        pathNum = 0;

        cnf = ReadAxisDataByte(Hndl, 0, 2, 1, out D);
        
        if (cnf == 0)
        {
            pathNum = D;
        }
        return cnf;
    }

    /// <summary>
    /// CNC種別取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="cncType">CNC種別	0xFFFFFFFF = error</param>
    public static short GetCncType(UInt16 Hndl, out Int32 cncType)
    {
		// Returns the value stored in the MID record without any device read. An unknown handle
		// gives 212 with cncType left at 0.
		MID mid;
		cncType = 0;
		mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;

        cncType = mid.CncType;

        return 0;
    }

    /// <summary>
    /// NC制御ユニットIPアドレス取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="ip">NC制御ユニットIPアドレス</param>
    public static short GetIPAddress(UInt16 Hndl, out String ip)
    {
		// Returns the IP string stored in the MID record. An unknown handle gives 212 with ip left
		// null.
		MID mid ;
		ip = null;
		mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;

        ip = mid.IP;

        return 0;

    }

    /// <summary>
    /// NC制御ユニットが持つ切替システム情報 資源NoのUnit認識の資源No取得
    /// </summary>
    /// <param name="Hndl">接続機器のハンドル</param>
    /// <param name="unitNo">NC制御ユニットの資源No</param>
    public static short GetNCControlUnitNumber(UInt16 Hndl, out Int32 unitNo)
    {
		// Returns the stored UnitMNo without any device read. An unknown handle gives 212 with
		// unitNo left at 0.
		MID mid;
		unitNo = 0;
		mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;

        unitNo = mid.UnitMNo;

        return 0;
    }

    #endregion
}
