// Stand-in for the Mitsubishi EZSocket communication objects that StarGate's CncDataReader holds
// as unmanaged pointers (not the vendor's library). Each object is a small unmanaged struct
// holding a session number; the session talks to the simulated controller of CncMachine.cs.
// Results are HRESULT-style codes: 0 ok, 0x80A00101 no connection, 0x80070742 not found,
// 0x8007074A in use, 0x80070050 already exists, 0x80070057 bad argument.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using CncStandIn;

public static class EZNc
{
    public const int S_OK = 0;
    public const int E_CONNECT = unchecked((int)0x80A00101);
    public const int E_NOTFOUND = unchecked((int)0x80070742);
    public const int E_INUSE = unchecked((int)0x8007074A);
    public const int E_EXISTS = unchecked((int)0x80070050);
    public const int E_INVALIDARG = unchecked((int)0x80070057);

    internal class Session
    {
        public CncMachine Machine;
        public List<string> Found;      // file enumeration
        public int FoundPos;
        public string OpenFile;
        public StringBuilder Written;   // null when the open file is read
        public string ToRead;
    }

    internal static readonly Dictionary<int, Session> Sessions = new Dictionary<int, Session>();
    static int next = 0;

    internal static Session SessionOf(int id)
    {
        // A machine whose folder is gone no longer answers.
        lock (Sessions) { Session s; return Sessions.TryGetValue(id, out s) && Directory.Exists(s.Machine.Dir) ? s : null; }
    }

    /// <summary>Creates one communication object of the given kind bound to a session (0 = none yet).</summary>
    public static unsafe T* Create<T>(int session) where T : unmanaged
    {
        T* p = (T*)Marshal.AllocHGlobal(sizeof(int));
        *(int*)p = session;
        return p;
    }

    public static unsafe void Release(void* p)
    {
        if (p != null) Marshal.FreeHGlobal((IntPtr)p);
    }

    internal static int Open(string ip, ushort port)
    {
        CncMachine m = CncMachine.Find(ip, port);
        if (m == null || !m.Maker.Equals("MITSUBISHI", StringComparison.OrdinalIgnoreCase)) return 0;
        lock (Sessions) { next++; Sessions[next] = new Session { Machine = m }; return next; }
    }

    /// <summary>"PRG\USER\$2$NAME" gives the folder PRG/USER and the file "$2$NAME".</summary>
    internal static string FileOf(Session s, string cncPath)
    {
        string p = cncPath.Replace('\\', '/');
        int i = p.LastIndexOf('/');
        return Path.Combine(s.Machine.FolderOf(p.Substring(0, i + 1)), p.Substring(i + 1));
    }

    /// <summary>True when the file is the selected main program of its path ("main.PATH").</summary>
    internal static bool IsMain(Session s, string file)
    {
        string name = Path.GetFileName(file);
        int path = 1;
        if (name.StartsWith("$") && name.IndexOf('$', 1) > 1)
        {
            int.TryParse(name.Substring(1, name.IndexOf('$', 1) - 1), out path);
            name = name.Substring(name.IndexOf('$', 1) + 1);
        }
        return name == s.Machine.Get("main." + path);
    }
}

public unsafe struct IEZNcCommunication3
{
    public int Session;

    /// <summary>Connects to the controller at ip:port; every object made from this one shares the connection.</summary>
    public int Open(string ip, ushort port, int timeout)
    {
        Session = EZNc.Open(ip, port);
        return Session == 0 ? EZNc.E_CONNECT : EZNc.S_OK;
    }

    public int Close()
    {
        lock (EZNc.Sessions) EZNc.Sessions.Remove(Session);
        return EZNc.S_OK;
    }
}

public unsafe struct IEZNcSystem2
{
    public int Session;

    /// <summary>Selects the path (head) that later calls work on.</summary>
    public int SetHead(int path)
    {
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        if (path < 1 || path > s.Machine.PathCount) return EZNc.E_INVALIDARG;
        s.Machine.CurrentPath = (short)path;
        return EZNc.S_OK;
    }

    /// <summary>The controller's model number ("cnctype", e.g. 5 M700L, 8 M800L).</summary>
    public int GetSystemType(out int type)
    {
        type = 0;
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        type = (int)s.Machine.GetLong("cnctype", 8);
        return EZNc.S_OK;
    }

    /// <summary>The operation mode ("mode": 0 INC, 1 HND, 2 JOG, 3 MDI, 4 DNC, 5 MEM, 6 EDT, 7 TCH, 8 REF, 9 other).</summary>
    public int GetMode(out int mode)
    {
        mode = 0;
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        mode = (int)s.Machine.GetLong("mode", 9);
        return EZNc.S_OK;
    }

    /// <summary>Alarms (kind 0: "alarm.PATH.N") or operator messages (kind 1024: "opmsg.PATH.N") of the current path, each "NO|PREFIX|TEXT|ADD1|ADD2".</summary>
    public int GetAlarm(int kind, out string[][] alarms)
    {
        alarms = new string[0][];
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        alarms = s.Machine.Messages(kind == 1024 ? "opmsg" : "alarm");
        return EZNc.S_OK;
    }
}

public unsafe struct IEZNcParameter3
{
    public int Session;

    /// <summary>A parameter of the current path ("param.NO[.AAXIS][.PATH]").</summary>
    public int Read(int no, int axis, out string value)
    {
        value = null;
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        value = s.Machine.Param(no, axis);
        return EZNc.S_OK;
    }
}

public unsafe struct IEZNcGeneric2
{
    public int Session;

    /// <summary>Axis data ("axis.AXIS.SECTION.SUB.PATH" of the current path, else "axis.AXIS.SECTION.SUB"); axis 0, section 2, sub 1 is the number of paths.</summary>
    public int ReadAxisData(int axis, int sec, int subSec, out string value)
    {
        value = null;
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        string key = "axis." + axis + "." + sec + "." + subSec;
        value = s.Machine.Get(key + "." + s.Machine.CurrentPath) ?? s.Machine.Get(key, axis == 0 && sec == 2 && subSec == 1 ? s.Machine.PathCount.ToString() : "0");
        return EZNc.S_OK;
    }
}

public unsafe struct IEZNcDevice
{
    public int Session;

    /// <summary>num values from device sNo on ("device.TYPE.NO"); a long word (access 24) spans two device numbers.</summary>
    public int Read(int devType, int access, int sNo, int num, int[] dat)
    {
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        int step = access == 24 ? 2 : 1;
        for (int i = 0; i < num; i++)
            dat[i] = (int)s.Machine.GetLong("device." + devType + "." + (sNo + i * step));
        return EZNc.S_OK;
    }
}

public unsafe struct IEZNcProgram2
{
    public int Session;

    /// <summary>The selected program of the current path ("main.PATH").</summary>
    public int GetProgramName(out string name)
    {
        name = null;
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        name = s.Machine.Get("main." + s.Machine.CurrentPath, "");
        return EZNc.S_OK;
    }

    /// <summary>Program memory: 0 maximum files, 1 files stored, 2 files left, 3 characters used, 4 characters left.</summary>
    public int GetInformation(int kind, out int value)
    {
        value = 0;
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        string dir = s.Machine.FolderOf("PRG/USER/");
        string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
        int max = (int)s.Machine.GetLong("prgmax", 1000), chars = (int)files.Sum(f => new FileInfo(f).Length), maxChars = (int)s.Machine.GetLong("prgchars", 1000000);
        int[] v = { max, files.Length, max - files.Length, chars, maxChars - chars };
        if (kind < 0 || kind >= v.Length) return EZNc.E_INVALIDARG;
        value = v[kind];
        return EZNc.S_OK;
    }
}

public unsafe struct IEZNcFile6
{
    public int Session;

    /// <summary>Starts listing a folder; name is null when there is no (further) file.</summary>
    public int FindFirst(string cncDir, out string name, out uint size, out string date, out string comment)
    {
        var s = EZNc.SessionOf(Session);
        name = date = comment = null; size = 0;
        if (s == null) return EZNc.E_CONNECT;
        string dir = s.Machine.FolderOf(cncDir);
        s.Found = Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).ToList() : new List<string>();
        s.FoundPos = 0;
        return FindNext(out name, out size, out date, out comment);
    }

    public int FindNext(out string name, out uint size, out string date, out string comment)
    {
        var s = EZNc.SessionOf(Session);
        name = date = comment = null; size = 0;
        if (s == null) return EZNc.E_CONNECT;
        if (s.Found == null || s.FoundPos >= s.Found.Count) return EZNc.S_OK;
        string f = s.Found[s.FoundPos++];
        name = Path.GetFileName(f);
        size = (uint)new FileInfo(f).Length;
        date = File.GetLastWriteTime(f).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        comment = CncMachine.Comment(f);
        return EZNc.S_OK;
    }

    public int FindReset()
    {
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        s.Found = null;
        return EZNc.S_OK;
    }

    /// <summary>Opens an NC file: mode 1 read, 2 write a new file, 3 write over.</summary>
    public int Open(string cncPath, int mode)
    {
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        string file = EZNc.FileOf(s, cncPath);
        if (mode == 1)
        {
            if (!File.Exists(file)) return EZNc.E_NOTFOUND;
            s.ToRead = File.ReadAllText(file);
            s.Written = null;
        }
        else
        {
            if (File.Exists(file) && mode != 3) return EZNc.E_EXISTS;
            if (EZNc.IsMain(s, file)) return EZNc.E_INUSE;
            s.Written = new StringBuilder();
        }
        s.OpenFile = file;
        return EZNc.S_OK;
    }

    public int Read(uint size, out string buf)
    {
        buf = null;
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        if (s.ToRead == null) return EZNc.E_INVALIDARG;
        buf = s.ToRead.Substring(0, (int)Math.Min(size, (uint)s.ToRead.Length));
        s.ToRead = s.ToRead.Substring(buf.Length);
        return EZNc.S_OK;
    }

    public int Write(string data)
    {
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        if (s.Written == null) return EZNc.E_INVALIDARG;
        s.Written.Append(data);
        return EZNc.S_OK;
    }

    /// <summary>Closes the NC file; a file opened for writing is stored now.</summary>
    public int Close()
    {
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        if (s.OpenFile == null) return EZNc.E_INVALIDARG;
        if (s.Written != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s.OpenFile));
            File.WriteAllText(s.OpenFile, s.Written.ToString());
        }
        s.OpenFile = null;
        s.Written = null;
        s.ToRead = null;
        return EZNc.S_OK;
    }

    public int Delete(string cncPath)
    {
        var s = EZNc.SessionOf(Session);
        if (s == null) return EZNc.E_CONNECT;
        string file = EZNc.FileOf(s, cncPath);
        if (!File.Exists(file)) return EZNc.E_NOTFOUND;
        if (EZNc.IsMain(s, file)) return EZNc.E_INUSE;
        File.Delete(file);
        return EZNc.S_OK;
    }
}

public unsafe struct IEZNcTool3
{
    public int Session;
}
