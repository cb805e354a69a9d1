/*
 * Keeps one connection record (MID) per handle in MachineID, built by Connect from a single opened
 * communication object whose session the other EZSocket objects share. Every later call looks that
 * record up by handle, returns 212 when there is none, and calls one library object, so a handle
 * must be connected first and stays usable until Disconnect removes it. Values read as text are
 * turned into the caller's type by To<T>. File listing runs GetNCFile, then GetNextNCFile until
 * exist is 0, then ResetGetNCFile. File transfer runs OpenNCFile3, ReadNCFile3 or WriteNCFile,
 * then CloseNCFile3, all on the same per-connection EZFile object.
 */
using System;
using System.Globalization;

/// <summary>
/// Core of the Mitsubishi reader: connection (MachineID), path switch and the raw reads over the
/// EZSocket objects. Every failure code of the library goes through Module1.MapHresult.
/// </summary>
public partial class CncDataReader
{
    private static short MapHresult(int hr)
    {
        return Module1.MapHresult(hr);
    }

    #region 接続

    /// <summary>
    /// Each ConnectNC and ConnectNC_OC overload goes through Connect unchanged; the ones without a
    /// model pass 0, so the controller is asked for its type.
    /// </summary>
    public static short ConnectNC(string ip, UInt16 port, Int32 timeout, UInt16 Hndl)
    {
        return Connect(ip, port, timeout, 0, Hndl);
    }

    public static short ConnectNC(string ip, UInt16 port, Int32 timeout, Int32 model, UInt16 Hndl)
    {
        return Connect(ip, port, timeout, model, Hndl);
    }

    public static short ConnectNC_OC(string ip, UInt16 port, Int32 timeout, UInt16 Hndl)
    {
        return Connect(ip, port, timeout, 0, Hndl);
    }

    public static short ConnectNC_OC(string ip, UInt16 port, Int32 timeout, Int32 model, UInt16 Hndl)
    {
        return Connect(ip, port, timeout, model, Hndl);
    }

    /// <summary>
    /// Opens the connection and registers MachineID[Hndl]. Model 0 takes the controller's own
    /// type; the type as two digits is the [TABLE] key of SGDB_M.txt.
    /// </summary>
    private static unsafe short Connect(string ip, UInt16 port, Int32 timeout, Int32 model, UInt16 Hndl)
    {
        MID mid = new MID();
        // The communication object is created with session 0 and opened first, because every other
        // object needs the Session it gets once open.
        mid.EZComm = EZNc.Create<IEZNcCommunication3>(0);
        int hr = mid.EZComm->Open(ip, port, timeout);
        // On a failed open only this object exists, so only it is released, and MachineID is left
        // as it was.
        if (hr != 0)
        {
            EZNc.Release(mid.EZComm);
            return MapHresult(hr);
        }
        // All seven other objects are created on this one session, and Disconnect releases each of
        // them.
        int session = mid.EZComm->Session;
        mid.EZSys = EZNc.Create<IEZNcSystem2>(session);
        mid.EZPrg = EZNc.Create<IEZNcProgram2>(session);
        mid.EZFile = EZNc.Create<IEZNcFile6>(session);
        mid.EZTool = EZNc.Create<IEZNcTool3>(session);
        mid.EZPrm = EZNc.Create<IEZNcParameter3>(session);
        mid.EZDev = EZNc.Create<IEZNcDevice>(session);
        mid.EZGen = EZNc.Create<IEZNcGeneric2>(session);

        // A nonzero model is used as given. If GetSystemType fails, the record is still stored and
        // that failure is what the method returns.
        int type = model;
        if (type == 0)
            hr = mid.EZSys->GetSystemType(out type);
        mid.CncType = type;
        // uniMachineNo is incremented on every open that succeeds, so reconnecting the same handle
        // still yields a new number.
        mid.UnitMNo = ++uniMachineNo;
        // Two-digit key: type 5 gives "05", 12 gives "12"; a type of 100 or more gives three
        // digits.
        mid.SeriesKey = type.ToString("00");
        mid.IP = ip;
        // Indexing by Hndl replaces any record already held under that handle; the old record's
        // objects are not released here, so disconnect a handle before reusing it.
        MachineID[Hndl] = mid;
        return MapHresult(hr);
    }

    public static unsafe short Disconnect(UInt16 Hndl)
    {
        MID mid = (MID)MachineID[Hndl];
        // 212 is the code every method in this part returns when the handle has no record.
        if (mid == null)
            return 212;
        // The record is removed before Close, so the handle is freed and all objects are released
        // even when Close fails; the result of Close is what is returned.
        MachineID.Remove(Hndl);
        int hr = mid.EZComm->Close();
        EZNc.Release(mid.EZComm);
        EZNc.Release(mid.EZSys);
        EZNc.Release(mid.EZPrg);
        EZNc.Release(mid.EZFile);
        EZNc.Release(mid.EZTool);
        EZNc.Release(mid.EZPrm);
        EZNc.Release(mid.EZDev);
        EZNc.Release(mid.EZGen);
        return MapHresult(hr);
    }

    public static unsafe short SetCurrentPath(UInt16 Hndl, Int16 pathNo)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        // The head chosen here stays selected on this connection's system object for the calls
        // that follow, which is why the path-based reads call this first.
        return MapHresult(mid.EZSys->SetHead(pathNo));
    }

    #endregion

    #region 読み出し

    /// <summary>Converts a value read as text to the caller's type (numbers in invariant culture).</summary>
    private static T To<T>(string s)
    {
        // A string is passed through as is; every other type is parsed as a double first, and text
        // that does not parse becomes 0.
        if (typeof(T) == typeof(string))
            return (T)(object)s;
        double d;
        double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        if (typeof(T) == typeof(double))
            return (T)(object)d;
        // Integer targets are truncated toward zero ("12.7" gives 12, "-3.9" gives -3); a value
        // outside the target range, such as "300" for SByte, makes ChangeType throw
        // OverflowException.
        return (T)Convert.ChangeType(unchecked((long)d), typeof(T), CultureInfo.InvariantCulture);
    }

    private static unsafe short ReadParam<T>(UInt16 Hndl, UInt16 sNo, UInt16 num, Int16 axis, T[] dat)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        // Reads num consecutive numbers from sNo (sNo 1000, num 3 reads 1000, 1001 and 1002). dat
        // must hold num entries. The first failure stops the loop, leaving earlier entries filled;
        // num 0 reads nothing and returns 0.
        for (int i = 0; i < num; i++)
        {
            string v;
            int hr = mid.EZPrm->Read(sNo + i, axis, out v);
            if (hr != 0)
                return MapHresult(hr);
            dat[i] = To<T>(v);
        }
        return 0;
    }

    private static short ReadParam<T>(UInt16 Hndl, UInt16 no, Int16 axis, out T dat)
    {
        // A one-entry array reuses the batch read; on failure dat is default(T).
        T[] d = new T[1];
        short ret = ReadParam(Hndl, no, 1, axis, d);
        dat = d[0];
        return ret;
    }

    /// <summary>
    /// The plain parameter methods pass axis 0; the axis variants below pass the caller's axis.
    /// </summary>
    public static short ReadParameterByte(UInt16 Hndl, UInt16 sNo, UInt16 num, SByte[] dat) { return ReadParam(Hndl, sNo, num, 0, dat); }
    public static short ReadParameterInt16(UInt16 Hndl, UInt16 sNo, UInt16 num, Int16[] dat) { return ReadParam(Hndl, sNo, num, 0, dat); }
    public static short ReadParameterInt32(UInt16 Hndl, UInt16 sNo, UInt16 num, Int32[] dat) { return ReadParam(Hndl, sNo, num, 0, dat); }
    public static short ReadParameterDouble(UInt16 Hndl, UInt16 sNo, UInt16 num, Double[] dat) { return ReadParam(Hndl, sNo, num, 0, dat); }
    public static short ReadParameterString(UInt16 Hndl, UInt16 sNo, UInt16 num, String[] dat) { return ReadParam(Hndl, sNo, num, 0, dat); }
    public static short ReadParameterByte(UInt16 Hndl, UInt16 no, out SByte dat) { return ReadParam(Hndl, no, 0, out dat); }
    public static short ReadParameterInt16(UInt16 Hndl, UInt16 no, out Int16 dat) { return ReadParam(Hndl, no, 0, out dat); }
    public static short ReadParameterInt32(UInt16 Hndl, UInt16 no, out Int32 dat) { return ReadParam(Hndl, no, 0, out dat); }
    public static short ReadParameterDouble(UInt16 Hndl, UInt16 no, out Double dat) { return ReadParam(Hndl, no, 0, out dat); }
    public static short ReadParameterString(UInt16 Hndl, UInt16 no, out String dat) { return ReadParam(Hndl, no, 0, out dat); }

    public static short ReadAxisParameterByte(UInt16 Hndl, UInt16 sNo, UInt16 num, Int16 axis, SByte[] dat) { return ReadParam(Hndl, sNo, num, axis, dat); }
    public static short ReadAxisParameterInt16(UInt16 Hndl, UInt16 sNo, UInt16 num, Int16 axis, Int16[] dat) { return ReadParam(Hndl, sNo, num, axis, dat); }
    public static short ReadAxisParameterInt32(UInt16 Hndl, UInt16 sNo, UInt16 num, Int16 axis, Int32[] dat) { return ReadParam(Hndl, sNo, num, axis, dat); }
    public static short ReadAxisParameterDouble(UInt16 Hndl, UInt16 sNo, UInt16 num, Int16 axis, Double[] dat) { return ReadParam(Hndl, sNo, num, axis, dat); }
    public static short ReadAxisParameterString(UInt16 Hndl, UInt16 sNo, UInt16 num, Int16 axis, String[] dat) { return ReadParam(Hndl, sNo, num, axis, dat); }
    public static short ReadAxisParameterByte(UInt16 Hndl, UInt16 no, Int16 axis, out SByte dat) { return ReadParam(Hndl, no, axis, out dat); }
    public static short ReadAxisParameterInt16(UInt16 Hndl, UInt16 no, Int16 axis, out Int16 dat) { return ReadParam(Hndl, no, axis, out dat); }
    public static short ReadAxisParameterInt32(UInt16 Hndl, UInt16 no, Int16 axis, out Int32 dat) { return ReadParam(Hndl, no, axis, out dat); }
    public static short ReadAxisParameterDouble(UInt16 Hndl, UInt16 no, Int16 axis, out Double dat) { return ReadParam(Hndl, no, axis, out dat); }
    public static short ReadAxisParameterString(UInt16 Hndl, UInt16 no, Int16 axis, out String dat) { return ReadParam(Hndl, no, axis, out dat); }

    private static unsafe short ReadAxisData<T>(UInt16 Hndl, Int32 axisNo, Int32 secNum, Int32 subSecNum, out T dat)
    {
        // dat is preset so that a missing handle or a failed read yields 0 or null.
        dat = default(T);
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        string v;
        int hr = mid.EZGen->ReadAxisData(axisNo, secNum, subSecNum, out v);
        // The text is converted only on success, and the library result is returned either way.
        if (hr == 0)
            dat = To<T>(v);
        return MapHresult(hr);
    }

    public static short ReadAxisDataByte(UInt16 Hndl, Int32 axisNo, Int32 secNum, Int32 subSecNum, out SByte dat) { return ReadAxisData(Hndl, axisNo, secNum, subSecNum, out dat); }
    public static short ReadAxisDataInt16(UInt16 Hndl, Int32 axisNo, Int32 secNum, Int32 subSecNum, out Int16 dat) { return ReadAxisData(Hndl, axisNo, secNum, subSecNum, out dat); }
    public static short ReadAxisDataInt32(UInt16 Hndl, Int32 axisNo, Int32 secNum, Int32 subSecNum, out Int32 dat) { return ReadAxisData(Hndl, axisNo, secNum, subSecNum, out dat); }
    public static short ReadAxisDataDouble(UInt16 Hndl, Int32 axisNo, Int32 secNum, Int32 subSecNum, out Double dat) { return ReadAxisData(Hndl, axisNo, secNum, subSecNum, out dat); }
    public static short ReadAxisDataString(UInt16 Hndl, Int32 axisNo, Int32 secNum, Int32 subSecNum, out String dat) { return ReadAxisData(Hndl, axisNo, secNum, subSecNum, out dat); }

    /// <summary>Device data: access 17 bit, 18 byte, 20 word, 24 long word.</summary>
    public static unsafe short ReadDeviceData(UInt16 Hndl, Int16 devType, int access, UInt16 sNo, UInt16 num, int[] dat)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        // Reads num items from sNo into dat in the width chosen by access; dat must be large
        // enough for num items.
        return MapHresult(mid.EZDev->Read(devType, access, sNo, num, dat));
    }

    /// <summary>Alarms (kind 0) or operator messages (kind 1024) of a path; num gives the array size in and the count out.</summary>
    public static unsafe short ReadAlarmMessage(UInt16 Hndl, Int16 pathNo, Int32 kind, ref UInt16 num, Int32[] no, String[] prefix, String[] msg, String[] addMsg1, String[] addMsg2)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        // A path of 0 or less keeps whatever head is already selected on this connection.
        if (pathNo > 0)
        {
            short ret = SetCurrentPath(Hndl, pathNo);
            if (ret != 0)
                return ret;
        }
        string[][] alarms;
        int hr = mid.EZSys->GetAlarm(kind, out alarms);
        if (hr != 0)
            return MapHresult(hr);
        // num is clamped to the alarms found: asking for 10 with 3 present gives 3, asking for 5
        // with 8 present gives 5 and drops the rest.
        num = (UInt16)Math.Min(num, alarms.Length);
        for (int i = 0; i < num; i++)
        {
            // Each row is read as five fields; a number that does not parse leaves 0.
            Int32.TryParse(alarms[i][0], out no[i]);
            prefix[i] = alarms[i][1];
            msg[i] = alarms[i][2];
            addMsg1[i] = alarms[i][3];
            addMsg2[i] = alarms[i][4];
        }
        return 0;
    }

    /// <summary>
    /// Packs the detailed read into four texts; msg3 and msg4 serve as buffers for the two
    /// additional texts, and all four arrays must hold num entries.
    /// </summary>
    public static short ReadAlarmMessage(UInt16 Hndl, Int16 pathNo, Int32 kind, ref UInt16 num, String[] msg1, String[] msg2, String[] msg3, String[] msg4)
    {
        Int32[] no = new Int32[num];
        String[] prefix = new String[num];
        String[] msg = new String[num];
        short ret = ReadAlarmMessage(Hndl, pathNo, kind, ref num, no, prefix, msg, msg3, msg4);
        for (int i = 0; ret == 0 && i < num; i++)
        {
            // Prefix, number and text are joined: prefix "M", number 12 and text "X" give "M12 X".
            msg1[i] = prefix[i] + no[i] + " " + msg[i];
            // Order matters: msg2 takes msg3 before msg3 is overwritten by msg4, then msg4 is
            // cleared. On failure no shifting happens, and msg3 or msg4 may already be partly
            // filled.
            msg2[i] = msg3[i];
            msg3[i] = msg4[i];
            msg4[i] = "";
        }
        return ret;
    }

    #endregion

    #region 加工プログラム

    public static unsafe short ReadProgramName(UInt16 Hndl, Int16 pathNo, out String name)
    {
        name = "";
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        // Unlike the alarm read, the path is set for any pathNo, so 0 or less is passed to SetHead
        // as given.
        short ret = SetCurrentPath(Hndl, pathNo);
        if (ret != 0)
            return ret;
        return MapHresult(mid.EZPrg->GetProgramName(out name));
    }

    /// <summary>Operation mode numbered 0 INC, 1 HND, 2 JOG, 3 MDI, 4 DNC, 5 MEM, 6 EDT, 7 TCH, 8 REF, 9 other.</summary>
    public static unsafe short GetCncMode(UInt16 Hndl, out Int16 mode)
    {
        mode = 0;
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        int m;
        int hr = mid.EZSys->GetMode(out m);
        // The library returns the mode as int and it is narrowed to Int16 even when the read
        // fails.
        mode = (Int16)m;
        return MapHresult(hr);
    }

    /// <summary>The comment of an NC file of a path ("PRG\USER\", "$n$" for path n > 1), "" when it has none or is not there.</summary>
    public static short ReadProgramComment(UInt16 Hndl, Int16 pathNo, String prgName, out String comment)
    {
        comment = "";
        // Path 2 with "O100" looks for "$2$O100"; path 1 or lower uses the bare name.
        string want = (pathNo > 1 ? "$" + pathNo + "$" : "") + prgName;
        string name, date, cmt;
        uint size;
        sbyte exist;
        short ret = GetNCFile(Hndl, "PRG\\USER\\", out name, out size, out date, out cmt, out exist);
        // The walk ends at the first exact match, at the first error, or when no entry is left;
        // without a match comment stays "".
        while (ret == 0 && exist != 0)
        {
            if (name == want)
            {
                comment = cmt;
                break;
            }
            ret = GetNextNCFile(Hndl, out name, out size, out date, out cmt, out exist);
        }
        // The reset runs in every case so the next listing starts from the top; an error from the
        // listing is returned in place of the reset's result.
        short reset = ResetGetNCFile(Hndl);
        return ret != 0 ? ret : reset;
    }

    /// <summary>Program memory information (SG.PRG_INFO_*).</summary>
    public static unsafe short GetInformation(UInt16 Hndl, Int32 kind, out Int32 value)
    {
        value = 0;
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        return MapHresult(mid.EZPrg->GetInformation(kind, out value));
    }

    /// <summary>First NC file of a folder; exist is 0 when there is none.</summary>
    public static unsafe short GetNCFile(UInt16 Hndl, String dir, out String name, out UInt32 size, out String date, out String comment, out SByte exist)
    {
        // Outputs are preset so that a missing handle returns empty values with exist 0.
        name = date = comment = ""; size = 0; exist = 0;
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        int hr = mid.EZFile->FindFirst(dir, out name, out size, out date, out comment);
        // exist depends only on whether a name came back, not on hr, so the caller gets both
        // signals.
        exist = (SByte)(name == null ? 0 : 1);
        return MapHresult(hr);
    }

    public static unsafe short GetNextNCFile(UInt16 Hndl, out String name, out UInt32 size, out String date, out String comment, out SByte exist)
    {
        name = date = comment = ""; size = 0; exist = 0;
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        int hr = mid.EZFile->FindNext(out name, out size, out date, out comment);
        exist = (SByte)(name == null ? 0 : 1);
        return MapHresult(hr);
    }

    public static unsafe short ResetGetNCFile(UInt16 Hndl)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        return MapHresult(mid.EZFile->FindReset());
    }

    /// <summary>Opens an NC file (SG.FILE_OPEN_READ / WRITE / OVERWRITE).</summary>
    public static unsafe short OpenNCFile3(UInt16 Hndl, String path, Int32 mode)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        return MapHresult(mid.EZFile->Open(path, mode));
    }

    public static unsafe short ReadNCFile3(UInt16 Hndl, UInt32 size, ref String buf, ref UInt32 recSize)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        string s;
        // size is the amount requested; recSize is set to the character length of the text
        // actually returned.
        int hr = mid.EZFile->Read(size, out s);
        // On failure buf and recSize keep the caller's values.
        if (hr == 0)
        {
            buf = s;
            recSize = (UInt32)s.Length;
        }
        return MapHresult(hr);
    }

    public static unsafe short WriteNCFile(UInt16 Hndl, String data)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        // Write and Close act on the file last opened by OpenNCFile3 on this handle's EZFile
        // object, which also holds the listing state used by GetNCFile.
        return MapHresult(mid.EZFile->Write(data));
    }

    public static unsafe short CloseNCFile3(UInt16 Hndl)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        return MapHresult(mid.EZFile->Close());
    }

    public static unsafe short Delete2(UInt16 Hndl, String path)
    {
        MID mid = (MID)MachineID[Hndl];
        if (mid == null)
            return 212;
        // Deletes by the path given, without the "$n$" naming applied in ReadProgramComment.
        return MapHresult(mid.EZFile->Delete(path));
    }

    #endregion
}
