/*
 * Routes each call to FANUC or CncDataReader by the NC type that NCID holds for the handle. Calls
 * both kinds serve go to FANUC when IsFanuc holds and to CncDataReader otherwise, so a handle with
 * no NCID entry goes to CncDataReader. FANUC-only calls refuse only handles for which IsMitsubishi
 * holds. Mitsubishi-only calls refuse only handles for which IsFanuc holds, so an unregistered
 * handle reaches FANUC in the first group and CncDataReader in the second. Out parameters get
 * default values before each refusal.
 */
using System;
using StarGate.DeviceModel;

namespace StarGate
{
    /// <summary>
    /// The calls of StarGate, dispatched by the handle's NC type: FANUC (1, 3) to the FANUC class,
    /// Mitsubishi (2, 4) to CncDataReader. A call the handle's type does not serve returns 213.
    /// </summary>
    public static partial class SG
    {
        private static bool IsFanuc(UInt16 Hndl)
        {
            object t = NCID[Hndl];
            // The (Int16) unboxing requires NCID to hold boxed Int16 values; any other boxed type
            // throws InvalidCastException. A missing entry gives false.
            return t != null && ((Int16)t == FANUC_NC || (Int16)t == FANUC_NC_OC);
        }

        private static bool IsMitsubishi(UInt16 Hndl)
        {
            object t = NCID[Hndl];
            // IsFanuc and IsMitsubishi can both be false for one handle. That is why the
            // FANUC-only and Mitsubishi-only regions route unregistered handles differently.
            return t != null && ((Int16)t == MITSUBISHI_NC || (Int16)t == MITSUBISHI_NC_OC);
        }

        /// <summary>NCとの接続を終了します。</summary>
        static public Int16 DisconnectNC(UInt16 Hndl)
        {
            // The type must be read before NCID loses the entry; after removal IsFanuc would be
            // false and the call would go to CncDataReader.
            bool fanuc = IsFanuc(Hndl);
            mtx.WaitOne();
            NCID.Remove(Hndl);
            mtx.ReleaseMutex();
            // The NCID entry is removed before the library disconnect runs, so a failing
            // disconnect still leaves the handle unregistered here.
            return fanuc ? FANUC.DisconnectNC(Hndl) : CncDataReader.Disconnect(Hndl);
        }

        private static Int16 ResetGetFileSize(UInt16 Hndl)
        {
            // Refuses FANUC handles with 213 and hands every other handle, registered or not, to
            // CncDataReader.
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.ResetGetNCFile(Hndl);
        }

        #region FANUC / Mitsubishi
        static public Int16 GetPathNumber(UInt16 Hndl, out Int16 pathNum)
        {
            // On FANUC only the second value of cnc_getpath comes back; the first is dropped.
            return IsFanuc(Hndl) ? FANUC.GetPathNumber(Hndl, out pathNum) : CncDataReader.GetPathNumber(Hndl, out pathNum);
        }

        /// <summary>CNC種別: FANUC the series number (30, 31, 18, 16, 0 …), Mitsubishi the model (5, 8 …).</summary>
        static public Int16 GetCncType(UInt16 Hndl, out Int32 cncType)
        {
            // On FANUC only the leading digits of the series string survive, so a string with no
            // leading digit gives 0.
            return IsFanuc(Hndl) ? FANUC.GetCncType(Hndl, out cncType) : CncDataReader.GetCncType(Hndl, out cncType);
        }

        static public Int16 SetCurrentPath(UInt16 Hndl, Int16 pathNo)
        {
            // On FANUC this changes the library's current path, which ReadProgramName,
            // ReadAlarmMessage and ReadOperatorMessage also change and do not restore.
            return IsFanuc(Hndl) ? FANUC.SetCurrentPath(Hndl, pathNo) : CncDataReader.SetCurrentPath(Hndl, pathNo);
        }

        static public Int16 ReadParameterByte(UInt16 Hndl, UInt16 no, out SByte dat)
        {
            if (!IsFanuc(Hndl))
                return CncDataReader.ReadParameterByte(Hndl, no, out dat);
            double v;
            short ret = FANUC.ReadParameter(Hndl, no, out v);
            // Only the FANUC branch converts here: the double is truncated to int and then to its
            // low byte, so 300 becomes 44 and -1 stays -1.
            dat = (SByte)(int)v;
            return ret;
        }

        static public Int16 ReadProgramName(UInt16 Hndl, Int16 pathNo, out string name)
        {
            return IsFanuc(Hndl) ? FANUC.ReadProgramName(Hndl, pathNo, out name) : CncDataReader.ReadProgramName(Hndl, pathNo, out name);
        }

        static public Int16 ReadCycleTime(UInt16 Hndl, out Int16 hour, out Int16 min, out Int16 sec, out Int16 msec)
        {
            // This call and the two that follow pass their outputs straight through. The FANUC
            // side derives hours as minutes / 60 and seconds as milliseconds / 1000.
            return IsFanuc(Hndl) ? FANUC.ReadCycleTime(Hndl, out hour, out min, out sec, out msec) : CncDataReader.ReadCycleTime(Hndl, out hour, out min, out sec, out msec);
        }

        static public Int16 ReadCounterDat(UInt16 Hndl, out Int32 preset, out Int32 count, out Int32 total)
        {
            return IsFanuc(Hndl) ? FANUC.ReadCounterDat(Hndl, out preset, out count, out total) : CncDataReader.ReadCounterDat(Hndl, out preset, out count, out total);
        }

        static public Int16 ReadRunningTime(UInt16 Hndl, out Int32 hour, out Int16 min, out Int16 sec, out Int16 msec)
        {
            return IsFanuc(Hndl) ? FANUC.ReadRunningTime(Hndl, out hour, out min, out sec, out msec) : CncDataReader.ReadRunningTime(Hndl, out hour, out min, out sec, out msec);
        }
        static public Int16 ReadSignalStatus(UInt16 Hndl, out Int16 run)
        {
            // Both branches report run status on one scale; the FANUC side converts the library's
            // run state to CncDataReader's numbering.
            return IsFanuc(Hndl) ? FANUC.ReadSignalStatus(Hndl, out run) : CncDataReader.ReadSignalStatus(Hndl, out run);
        }

        static public Int16 CheckSettingMode(UInt16 Hndl, out Int16 on)
        {
            return IsFanuc(Hndl) ? FANUC.CheckSettingMode(Hndl, out on) : CncDataReader.CheckSettingMode(Hndl, out on);
        }

        static public Int16 CheckMemoryMode(UInt16 Hndl, out Int16 on)
        {
            // The FANUC side compares the raw library mode with MEM, while GetCncMode maps the
            // same value through a table.
            return IsFanuc(Hndl) ? FANUC.CheckMemoryMode(Hndl, out on) : CncDataReader.CheckMemoryMode(Hndl, out on);
        }

        static public Int16 GetCncMode(UInt16 Hndl, out Int16 mode)
        {
            return IsFanuc(Hndl) ? FANUC.GetCncMode(Hndl, out mode) : CncDataReader.GetCncMode(Hndl, out mode);
        }

        static public Int16 ReadProgramComment(UInt16 Hndl, Int16 pathNo, string prgName, out string comment)
        {
            // On FANUC, prgName matches O-numbers by value and other names case-insensitively.
            return IsFanuc(Hndl) ? FANUC.ReadProgramComment(Hndl, pathNo, prgName, out comment) : CncDataReader.ReadProgramComment(Hndl, pathNo, prgName, out comment);
        }

        static public Int16 ReadAlarmMessage(UInt16 Hndl, Int16 pathNo, ref UInt16 num, Int32[] almNo, String[] prefix, String[] alarmMsg, String[] addMsg1, String[] addMsg2)
        {
            // num is in and out on both branches. almNo, prefix and alarmMsg must each hold at
            // least num entries, and so must addMsg1 and addMsg2 on FANUC.
            return IsFanuc(Hndl) ? FANUC.ReadAlarmMessage(Hndl, pathNo, ref num, almNo, prefix, alarmMsg, addMsg1, addMsg2)
                : CncDataReader.ReadAlarmMessage(Hndl, pathNo, ref num, almNo, prefix, alarmMsg, addMsg1, addMsg2);
        }

        static public Int16 ReadOperatorMessage(UInt16 Hndl, Int16 pathNo, ref UInt16 num, Int32[] opeNo, String[] prefix, String[] opeMsg)
        {
            // Same num rule as ReadAlarmMessage, with three arrays.
            return IsFanuc(Hndl) ? FANUC.ReadOperatorMessage(Hndl, pathNo, ref num, opeNo, prefix, opeMsg)
                : CncDataReader.ReadOperatorMessage(Hndl, pathNo, ref num, opeNo, prefix, opeMsg);
        }

        // 工具寿命・材料交換: FANUC is the PMC D area from D20000, Mitsubishi the devices from [INFO2]'s fifth value of SGDB_M.txt
        static public Int16 CheckCounterFunc(UInt16 Hndl, out Int16 on)
        {
            return IsFanuc(Hndl) ? FANUC.CheckCounterFunc(Hndl, out on) : CncDataReader.CheckCounterFunc(Hndl, out on);
        }

        static public Int16 CheckTLCounterFunc(UInt16 Hndl, out Int16 on)
        {
            return IsFanuc(Hndl) ? FANUC.CheckTLCounterFunc(Hndl, out on) : CncDataReader.CheckTLCounterFunc(Hndl, out on);
        }

        static public Int16 ReadTLCounterNumber(UInt16 Hndl, Int16 pathNo, out UInt16 num)
        {
            // pathNo picks which per-path count is read; the FANUC side does not range-check it.
            return IsFanuc(Hndl) ? FANUC.ReadTLCounterNumber(Hndl, pathNo, out num) : CncDataReader.ReadTLCounterNumber(Hndl, pathNo, out num);
        }

        static public Int16 ReadTLCounterData(UInt16 Hndl, Int16 pathNo, UInt16 no, Int32[] data)
        {
            // On FANUC, data must hold at least 17 values and no counts from 1.
            return IsFanuc(Hndl) ? FANUC.ReadTLCounterData(Hndl, pathNo, no, data) : CncDataReader.ReadTLCounterData(Hndl, pathNo, no, data);
        }

        static public Int16 ReadTLCounterStopTime(UInt16 Hndl, out Int16 on, out Int16 startHour, out Int16 endHour)
        {
            return IsFanuc(Hndl) ? FANUC.ReadTLCounterStopTime(Hndl, out on, out startHour, out endHour)
                : CncDataReader.ReadTLCounterStopTime(Hndl, out on, out startHour, out endHour);
        }

        static public Int16 ReadBarChgData(UInt16 Hndl, out Double barLength, out Double remnant, out Double partLength, out Double cutoffWidth, out Int32 numPart, out Int32 chgTime)
        {
            // The bar lengths come back as doubles in mm; the FANUC side converts them from 0.001
            // mm.
            return IsFanuc(Hndl) ? FANUC.ReadBarChgData(Hndl, out barLength, out remnant, out partLength, out cutoffWidth, out numPart, out chgTime)
                : CncDataReader.ReadBarChgData(Hndl, out barLength, out remnant, out partLength, out cutoffWidth, out numPart, out chgTime);
        }
        #endregion

        #region FANUC
        static public Int16 ReadDGNDataByte(UInt16 Hndl, UInt16 no, ref SByte dat)
        {
            // Only handles known as Mitsubishi are refused. FANUC and unregistered handles both go
            // to FANUC, where an unregistered handle uses library handle 0.
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.ReadDGNDataByte(Hndl, no, ref dat);
        }

        static public Int16 ReadProgramNumber(UInt16 Hndl, Int16 pathNo, ref Int32 no)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.ReadProgramNumber(Hndl, pathNo, ref no);
        }

        static public Int16 ReadPMCDataByte(UInt16 Hndl, Int16 adrType, UInt16 adr, out SByte dat)
        {
            // dat is set before the check because an out parameter must be assigned on every
            // return path, the 213 return included.
            dat = 0;
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.ReadPMCDataByte(Hndl, adrType, adr, out dat);
        }

        static public Int16 Rdpdf_subdirn(UInt16 Hndl, string path, out OPDFNFIL num)
        {
            num = new OPDFNFIL();
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Rdpdf_subdirn(Hndl, path, out num);
        }

        static public Int16 Rdpdf_alldir(UInt16 Hndl, ref Int16 num, IPDFADIR info, OPDFADIR[] recv)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Rdpdf_alldir(Hndl, ref num, info, recv);
        }

        /// <summary>
        /// top and num pass by reference to the library, and this layer does not change them.
        /// </summary>
        static public Int16 Rdprogdir3_2(UInt16 Hndl, Int16 type, ref Int32 top, ref Int16 num, PDIR3_2[] recv)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Rdprogdir3_2(Hndl, type, ref top, ref num, recv);
        }

        /// <summary>
        /// An upload runs Upstart3 or Upstart4, then Upload3 or Upload4, then Upend3 or Upend4. The
        /// 3 and 4 names of Upload and Upend reach the same FANUC call.
        /// </summary>
        static public Int16 Upstart3(UInt16 Hndl, Int16 type, Int32 start, Int32 end)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Upstart3(Hndl, type, start, end);
        }

        static public Int16 Upstart4(UInt16 Hndl, Int16 type, string path)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Upstart4(Hndl, type, path);
        }

        static public Int16 Upload3(UInt16 Hndl, ref Int32 n, ref string data)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Upload(Hndl, ref n, ref data);
        }

        static public Int16 Upload4(UInt16 Hndl, ref Int32 n, ref string data)
        {
            // Only forwards, so the type check and its 213 come from Upload3.
            return Upload3(Hndl, ref n, ref data);
        }

        static public Int16 Upend3(UInt16 Hndl)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Upend(Hndl);
        }

        static public Int16 Upend4(UInt16 Hndl)
        {
            return Upend3(Hndl);
        }

        /// <summary>
        /// Dwnstart3 passes a null folder and Dwnstart4 passes the caller's; after that both share
        /// Download3 and Dwnend3.
        /// </summary>
        static public Int16 Dwnstart3(UInt16 Hndl, Int16 type)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Dwnstart(Hndl, type, null);
        }

        static public Int16 Dwnstart4(UInt16 Hndl, Int16 type, string dir)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Dwnstart(Hndl, type, dir);
        }

        static public Int16 Download3(UInt16 Hndl, ref Int32 n, string data)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Download(Hndl, ref n, data);
        }

        static public Int16 Download4(UInt16 Hndl, ref Int32 n, string data)
        {
            // Forwards to Download3, which holds the type check.
            return Download3(Hndl, ref n, data);
        }

        static public Int16 Dwnend3(UInt16 Hndl)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Dwnend(Hndl);
        }

        static public Int16 Dwnend4(UInt16 Hndl)
        {
            // Forwards to Dwnend3, which holds the type check.
            return Dwnend3(Hndl);
        }

        static public Int16 Getdtailerr(UInt16 Hndl, out OERR err)
        {
            err = new OERR();
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Getdtailerr(Hndl, out err);
        }

        static public Int16 Delete(UInt16 Hndl, Int32 no)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Delete(Hndl, no);
        }

        static public Int16 Pdf_del(UInt16 Hndl, string path)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Pdf_del(Hndl, path);
        }

        static public Int16 Pdf_slctmain(UInt16 Hndl, string path)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Pdf_slctmain(Hndl, path);
        }

        static public Int16 Rdtofsinfo2(UInt16 Hndl, out OTLINF2 info)
        {
            info = new OTLINF2();
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Rdtofsinfo2(Hndl, out info);
        }

        static public Int16 Rdtofsr(UInt16 Hndl, Int16 sNo, Int16 type, Int16 eNo, Int16 num, Int16 length, out IOTO ofs)
        {
            // On FANUC, ofs comes back with num entries in both layouts, and t_ofs_b holds copies
            // of the rows in t_ofs_a.
            ofs = new IOTO();
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Rdtofsr(Hndl, sNo, type, eNo, num, length, out ofs);
        }

        /// <summary>
        /// On FANUC, length picks the layout: 8 + 20·num uses t_ofs_a and anything else uses
        /// t_ofs_b, so only the chosen layout needs filling.
        /// </summary>
        static public Int16 Wrtofsr(UInt16 Hndl, Int16 num, Int16 length, IOTO ofs)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.Wrtofsr(Hndl, num, length, ofs);
        }

        static public Int16 GetToolPostNumber(UInt16 Hndl, out Int16 num)
        {
            // num is 0 both on 213 and after a failed read.
            num = 0;
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetToolPostNumber(Hndl, out num);
        }

        static public Int16 GetPathNoOfToolPost(UInt16 Hndl, Int16[] pathNo)
        {
            // pathNo.Length decides how many tool posts are read.
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetPathNoOfToolPost(Hndl, pathNo);
        }

        static public Int16 GetToolNumber(UInt16 Hndl, Int32[] tNo)
        {
            // Each per-post array is read in fixed blocks per post: 15 for tool and unit numbers,
            // 75 for mount data, 300 for unit data and 225 for geometry. The array length divided
            // by the block size gives the number of posts.
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetToolNumber(Hndl, tNo);
        }

        static public Int16 GetUnitNumber(UInt16 Hndl, Int32[] uNum)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetUnitNumber(Hndl, uNum);
        }

        static public Int16 GetUsedToolUnitData(UInt16 Hndl, Int32[] data)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetUsedToolUnitData(Hndl, data);
        }

        static public Int16 GetGeometryOffset(UInt16 Hndl, Double[] data)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetGeometryOffset(Hndl, data);
        }

        static public Int16 GetMountPosData(UInt16 Hndl, Int32[] data)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetMountPosData(Hndl, data);
        }

        static public Int16 SetToolNumber(UInt16 Hndl, Int32[] tNo)
        {
            // The setters write the same blocks as the getters. A failure part way through leaves
            // the earlier posts already written.
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.SetToolNumber(Hndl, tNo);
        }

        static public Int16 SetUnitNumber(UInt16 Hndl, Int32[] uNum)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.SetUnitNumber(Hndl, uNum);
        }

        static public Int16 SetMountPosData(UInt16 Hndl, Int32[] data)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.SetMountPosData(Hndl, data);
        }

        static public Int16 SetGeometryOffset(UInt16 Hndl, Double[] data)
        {
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.SetGeometryOffset(Hndl, data);
        }

        static public Int16 GetGeometryDispFlg(UInt16 Hndl, Byte[] flg)
        {
            // Exactly flg.Length bytes are read.
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetGeometryDispFlg(Hndl, flg);
        }

        static public Int16 GetModelName(UInt16 Hndl, out string name)
        {
            // name is empty on 213; on FANUC it is the 16-byte field cut at the first zero.
            name = "";
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetModelName(Hndl, out name);
        }

        static public Int16 GetModelType(UInt16 Hndl, out string type)
        {
            type = "";
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetModelType(Hndl, out type);
        }

        static public Int16 GetMachineInfo(UInt16 Hndl, out Int32 generation, out Int32 version, out Int32 classNo, out Int32 serial, out Int32 bearing, out Int32 motor)
        {
            // All six outputs start at 0, so a refused call returns zeros.
            generation = version = classNo = serial = bearing = motor = 0;
            if (IsMitsubishi(Hndl)) return 213;
            return FANUC.GetMachineInfo(Hndl, out generation, out version, out classNo, out serial, out bearing, out motor);
        }
        #endregion

        #region Mitsubishi
        /// <summary>
        /// Here the check is reversed: only FANUC handles are refused, so unregistered handles go
        /// to CncDataReader.
        /// </summary>
        static public Int16 ReadDeviceDataByte(UInt16 Hndl, Int16 devType, UInt16 no, out SByte dat)
        {
            dat = 0;
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.ReadDeviceDataByte(Hndl, devType, no, out dat);
        }

        static public Int16 GetInformation(UInt16 Hndl, Int32 kind, out Int32 value)
        {
            value = 0;
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.GetInformation(Hndl, kind, out value);
        }

        static public Int16 GetNCFile(UInt16 Hndl, string dir, out string name, out UInt32 size, out string date, out string comment, out SByte exist)
        {
            // All five outputs get default values before the check.
            name = date = comment = ""; size = 0; exist = 0;
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.GetNCFile(Hndl, dir, out name, out size, out date, out comment, out exist);
        }

        static public Int16 GetNextNCFile(UInt16 Hndl, out string name, out UInt32 size, out string date, out string comment, out SByte exist)
        {
            name = date = comment = ""; size = 0; exist = 0;
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.GetNextNCFile(Hndl, out name, out size, out date, out comment, out exist);
        }

        static public Int16 OpenNCFile3(UInt16 Hndl, string path, Int32 mode)
        {
            // OpenNCFile3, ReadNCFile3, WriteNCFile and CloseNCFile3 go straight to CncDataReader;
            // this layer keeps no file state between them.
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.OpenNCFile3(Hndl, path, mode);
        }

        static public Int16 ReadNCFile3(UInt16 Hndl, UInt32 size, ref string buf, ref UInt32 recSize)
        {
            // buf and recSize go to CncDataReader by reference, and this layer does not change
            // them.
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.ReadNCFile3(Hndl, size, ref buf, ref recSize);
        }

        static public Int16 WriteNCFile(UInt16 Hndl, string data)
        {
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.WriteNCFile(Hndl, data);
        }

        static public Int16 CloseNCFile3(UInt16 Hndl)
        {
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.CloseNCFile3(Hndl);
        }

        static public Int16 Delete2(UInt16 Hndl, string path)
        {
            // Delete2 takes a path string, while the FANUC-only Delete takes a program number.
            if (IsFanuc(Hndl)) return 213;
            return CncDataReader.Delete2(Hndl, path);
        }
        #endregion
    }
}
