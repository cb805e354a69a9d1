// Stand-in for the FANUC FOCAS library functions that StarGate's FANUC class calls (not the
// vendor's library): each handle talks to the simulated controller of CncMachine.cs. Results use
// the library's status numbers (0 ok, -16 no connection, -8 bad handle, -1 busy, 2 length,
// 5 data, 7 protected, 10 buffer, 11 path).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CncStandIn;

namespace StarGate.CNC.FwLibNS
{
    /// <summary>One entry of a program directory (cnc_rdpdf_alldir / cnc_rdprogdir3).</summary>
    public class FwDirEntry
    {
        public short Kind;          // 0 folder, 1 file
        public string Name;
        public int Number;          // O-number, or -1
        public int Size;
        public string Comment;
        public DateTime Time;
    }

    public static class FwLib
    {
        const short EW_OK = 0, EW_BUSY = -1, EW_SOCKET = -16, EW_HANDLE = -8, EW_LENGTH = 2, EW_DATA = 5, EW_PROT = 7, EW_BUFFER = 10, EW_PATH = 11;

        class Session
        {
            public CncMachine Machine;
            public string Upload;       // text still to upload
            public StringBuilder Download;
            public string DownloadDir;
            public short ErrNo, ErrDtno;
        }

        static readonly Dictionary<ushort, Session> sessions = new Dictionary<ushort, Session>();
        static ushort next = 0;

        static Session SessionOf(ushort h)
        {
            // A machine whose folder is gone no longer answers.
            lock (sessions) { Session s; return sessions.TryGetValue(h, out s) && Directory.Exists(s.Machine.Dir) ? s : null; }
        }

        static short Detail(Session s, short ret, short errNo)
        {
            s.ErrNo = errNo;
            s.ErrDtno = 0;
            return ret;
        }

        /// <summary>
        /// The timeout argument is not used, because the machine is looked up at once; the library
        /// instead waits up to that many seconds for the connection. A machine that is missing, or
        /// made by another maker, gives -16, as an unreachable controller would.
        /// </summary>
        public static short cnc_allclibhndl3(string ip, ushort port, int timeout, out ushort h)
        {
            h = 0;
            CncMachine m = CncMachine.Find(ip, port);
            if (m == null || !m.Maker.Equals("FANUC", StringComparison.OrdinalIgnoreCase))
                return EW_SOCKET;
            lock (sessions)
            {
                do { next++; } while (next == 0 || sessions.ContainsKey(next));
                h = next;
                sessions[h] = new Session { Machine = m };
            }
            return EW_OK;
        }

        public static short cnc_freelibhndl(ushort h)
        {
            lock (sessions) return sessions.Remove(h) ? EW_OK : EW_HANDLE;
        }

        public static short cnc_getpath(ushort h, out short path, out short maxPath)
        {
            path = maxPath = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            path = s.Machine.CurrentPath;
            maxPath = s.Machine.PathCount;
            return EW_OK;
        }

        public static short cnc_setpath(ushort h, short path)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            if (path < 1 || path > s.Machine.PathCount) return EW_PATH;
            s.Machine.CurrentPath = path;
            return EW_OK;
        }

        /// <summary>
        /// The value is a double parsed from the stored text, and text that does not parse gives 0
        /// with status 0. The library instead fills a parameter record whose size the caller passes
        /// as a length.
        /// </summary>
        public static short cnc_rdparam(ushort h, short no, short axis, out double value)
        {
            value = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            double.TryParse(s.Machine.Param(no, axis), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
            return EW_OK;
        }

        /// <summary>
        /// The axis argument is ignored, so every axis reads the one value stored under "diag.NO".
        /// The library uses axis to read a per-axis diagnostic for one axis or for all of them.
        /// </summary>
        public static short cnc_diagnoss(ushort h, short no, short axis, out int value)
        {
            value = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            value = (int)s.Machine.GetLong("diag." + no);
            return EW_OK;
        }

        /// <summary>The selected main program of the current path ("main.PATH").</summary>
        public static short cnc_exeprgname(ushort h, out string name, out int oNumber)
        {
            name = "";
            oNumber = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            name = s.Machine.Get("main." + s.Machine.CurrentPath, "");
            oNumber = Math.Max(0, CncMachine.ONumber(name));
            return EW_OK;
        }

        /// <summary>System information: the CNC series ("series", e.g. "30", "18", "0") and the number of paths.</summary>
        public static short cnc_sysinfo(ushort h, out string cncType, out short paths)
        {
            cncType = "";
            paths = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            // With no "series" entry this stub reports "30", whereas the library reads the series
            // from the controller itself.
            cncType = s.Machine.Get("series", "30");
            paths = s.Machine.PathCount;
            return EW_OK;
        }

        /// <summary>Status: aut = mode ("aut": 0 MDI, 1 MEM, 3 EDIT, 4 HND, 5 JOG, 6 TJOG, 7 THND, 8 INC, 9 REF, 10 RMT),
        /// run ("run": 0 reset, 1 stop, 2 hold, 3 start), alarm = 1 when any path has an alarm.</summary>
        public static short cnc_statinfo(ushort h, out short aut, out short run, out short alarm)
        {
            aut = run = alarm = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            aut = (short)s.Machine.GetLong("aut");
            run = (short)s.Machine.GetLong("run");
            for (short p = 1; p <= s.Machine.PathCount; p++)
                if (s.Machine.Get("alarm." + p + ".1") != null) alarm = 1;
            return EW_OK;
        }

        /// <summary>Alarms of the current path, each { number, prefix, text, add1, add2 }.</summary>
        public static short cnc_rdalmmsg(ushort h, out string[][] alarms)
        {
            alarms = null;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            alarms = s.Machine.Messages("alarm");
            return EW_OK;
        }

        /// <summary>Operator messages of the current path, each { number, prefix, text }.</summary>
        public static short cnc_rdopmsg(ushort h, out string[][] msgs)
        {
            msgs = null;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            msgs = s.Machine.Messages("opmsg");
            return EW_OK;
        }

        /// <summary>PMC area values ("pmc.TYPE.ADDRESS"); element i sits at s + i * width.</summary>
        public static short pmc_rdpmcrng(ushort h, short adrType, short dataType, ushort sNo, ushort eNo, double[] values)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            int width = dataType == 0 ? 1 : dataType == 1 ? 2 : dataType == 5 ? 8 : 4;
            int n = (eNo - sNo + 1) / width;
            if (n < 1 || n > values.Length) return EW_LENGTH;
            for (int i = 0; i < n; i++)
                values[i] = s.Machine.GetDouble("pmc." + adrType + "." + (sNo + i * width));
            return EW_OK;
        }

        /// <summary>Writes PMC area values, laid out as pmc_rdpmcrng reads them.</summary>
        public static short pmc_wrpmcrng(ushort h, short adrType, short dataType, ushort sNo, ushort eNo, double[] values)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            int width = dataType == 0 ? 1 : dataType == 1 ? 2 : dataType == 5 ? 8 : 4;
            int n = (eNo - sNo + 1) / width;
            if (n < 1 || n > values.Length) return EW_LENGTH;
            var set = new Dictionary<string, string>();
            for (int i = 0; i < n; i++)
                set["pmc." + adrType + "." + (sNo + i * width)] = values[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
            s.Machine.SetAll(set);
            return EW_OK;
        }

        static string PathDir(short path) { return "//CNC_MEM/USER/PATH" + path + "/"; }

        static IEnumerable<FwDirEntry> List(CncMachine m, string cncDir)
        {
            string dir = m.FolderOf(cncDir);
            if (!Directory.Exists(dir)) return new FwDirEntry[0];
            var dirs = Directory.GetDirectories(dir).Select(d => new FwDirEntry { Kind = 0, Name = Path.GetFileName(d), Number = -1, Comment = "", Time = Directory.GetLastWriteTime(d) });
            var files = Directory.GetFiles(dir).Select(f => new FwDirEntry
            {
                Kind = 1, Name = Path.GetFileName(f), Number = CncMachine.ONumber(Path.GetFileName(f)),
                Size = (int)new FileInfo(f).Length, Comment = CncMachine.Comment(f), Time = File.GetLastWriteTime(f)
            });
            return dirs.Concat(files).OrderBy(e => e.Name, StringComparer.Ordinal).ToList();
        }

        public static short cnc_rdpdf_subdirn(ushort h, string cncDir, out short dirNum, out short fileNum)
        {
            dirNum = fileNum = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            var all = List(s.Machine, cncDir).ToList();
            dirNum = (short)all.Count(e => e.Kind == 0);
            fileNum = (short)all.Count(e => e.Kind == 1);
            return EW_OK;
        }

        /// <summary>Up to num entries of a folder from entry number reqNum on; num gives back how many.</summary>
        public static short cnc_rdpdf_alldir(ushort h, string cncDir, short reqNum, ref short num, FwDirEntry[] entries)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            var page = List(s.Machine, cncDir).Skip(reqNum).Take(Math.Min(num, (short)entries.Length)).ToList();
            page.CopyTo(entries);
            num = (short)page.Count;
            return EW_OK;
        }

        /// <summary>Up to num O-number programs of the current path from number top on.</summary>
        public static short cnc_rdprogdir3(ushort h, short type, ref int top, ref short num, FwDirEntry[] entries)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            int from = top;
            var page = List(s.Machine, PathDir(s.Machine.CurrentPath)).Where(e => e.Kind == 1 && e.Number >= from)
                .OrderBy(e => e.Number).Take(Math.Min(num, (short)entries.Length)).ToList();
            page.CopyTo(entries);
            num = (short)page.Count;
            return EW_OK;
        }

        /// <summary>True while "busy=N" is above 0: the controller refuses N transfer starts, one less each time.</summary>
        static bool Busy(Session s)
        {
            long n = s.Machine.GetLong("busy");
            if (n > 0) s.Machine.Set("busy", (n - 1).ToString());
            return n > 0;
        }

        static short UpStart(Session s, string file)
        {
            if (Busy(s)) return EW_BUSY;
            if (file == null) return Detail(s, EW_DATA, 1);
            s.Upload = "%\n" + File.ReadAllText(file).Replace("\r", "") + "%";
            return EW_OK;
        }

        /// <summary>
        /// Only program O&lt;start&gt; is uploaded here, and end and type are ignored; the library
        /// sends every program from start to end.
        /// </summary>
        public static short cnc_upstart3(ushort h, short type, int start, int end)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            return UpStart(s, CncMachine.FindProgram(s.Machine.FolderOf(PathDir(s.Machine.CurrentPath)), "O" + start));
        }

        /// <summary>
        /// The type argument is ignored, and whatever file the path names is uploaded.
        /// </summary>
        public static short cnc_upstart4(ushort h, short type, string cncFile)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            int i = cncFile.LastIndexOf('/');
            return UpStart(s, CncMachine.FindProgram(s.Machine.FolderOf(cncFile.Substring(0, i + 1)), cncFile.Substring(i + 1)));
        }

        /// <summary>Gives up to len characters of the program being uploaded; len gives back how many.</summary>
        public static short cnc_upload(ushort h, ref int len, out string data)
        {
            data = "";
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            if (s.Upload == null) return Detail(s, EW_DATA, 0);
            if (s.Upload.Length == 0) return EW_BUFFER;
            len = Math.Min(len, s.Upload.Length);
            data = s.Upload.Substring(0, len);
            s.Upload = s.Upload.Substring(len);
            return EW_OK;
        }

        public static short cnc_upend(ushort h)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            s.Upload = null;
            return EW_OK;
        }

        public static short cnc_dwnstart(ushort h, short type, string cncDir)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            if (Busy(s)) return EW_BUSY;
            s.Download = new StringBuilder();
            s.DownloadDir = cncDir ?? PathDir(s.Machine.CurrentPath);
            return EW_OK;
        }

        public static short cnc_download(ushort h, ref int len, string data)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            if (s.Download == null) return Detail(s, EW_DATA, 0);
            len = Math.Min(len, data.Length);
            s.Download.Append(data.Substring(0, len));
            return EW_OK;
        }

        /// <summary>Stores the downloaded program ("%", first line "Onnnn..." or "&lt;NAME&gt;", ..., "%") under its name.</summary>
        public static short cnc_dwnend(ushort h)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            if (s.Download == null) return Detail(s, EW_DATA, 0);
            var lines = s.Download.ToString().Replace("\r", "").Split('\n').Select(l => l.Trim()).SkipWhile(l => l == "%" || l == "").TakeWhile(l => l != "%").ToList();
            s.Download = null;
            string first = lines.FirstOrDefault() ?? "";
            string name;
            int no = 0;
            if (first.StartsWith("<") && first.IndexOf('>') > 1)
                name = first.Substring(1, first.IndexOf('>') - 1);
            else if (first.StartsWith("O") && int.TryParse(new string(first.Substring(1).TakeWhile(char.IsDigit).ToArray()), out no))
                name = "O" + no.ToString().PadLeft(4, '0');
            else
                return Detail(s, EW_DATA, 1);
            string folder = s.Machine.FolderOf(s.DownloadDir);
            if (CncMachine.FindProgram(folder, name) != null) return Detail(s, EW_DATA, 2);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), string.Join("\n", lines) + "\n");
            return EW_OK;
        }

        public static short cnc_getdtailerr(ushort h, out short errNo, out short errDtno)
        {
            errNo = errDtno = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            errNo = s.ErrNo;
            errDtno = s.ErrDtno;
            return EW_OK;
        }

        static short Delete(Session s, string folder, string name)
        {
            string file = CncMachine.FindProgram(folder, name);
            if (file == null) return Detail(s, EW_DATA, 2);
            for (short p = 1; p <= s.Machine.PathCount; p++)
                if (file == CncMachine.FindProgram(s.Machine.FolderOf(PathDir(p)), s.Machine.Get("main." + p, "")))
                    return Detail(s, EW_PROT, 0);
            File.Delete(file);
            return EW_OK;
        }

        public static short cnc_delete(ushort h, int number)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            return Delete(s, s.Machine.FolderOf(PathDir(s.Machine.CurrentPath)), "O" + number);
        }

        public static short cnc_pdf_del(ushort h, string cncFile)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            int i = cncFile.LastIndexOf('/');
            return Delete(s, s.Machine.FolderOf(cncFile.Substring(0, i + 1)), cncFile.Substring(i + 1));
        }

        /// <summary>Selects a program of the current path as its main program.</summary>
        public static short cnc_pdf_slctmain(ushort h, string cncFile)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            int i = cncFile.LastIndexOf('/');
            string file = CncMachine.FindProgram(s.Machine.FolderOf(cncFile.Substring(0, i + 1)), cncFile.Substring(i + 1));
            if (file == null) return Detail(s, EW_DATA, 2);
            s.Machine.Set("main." + s.Machine.CurrentPath, Path.GetFileName(file));
            return EW_OK;
        }

        /// <summary>Tool offset layout ("tofsinfo=TYPE,COUNT,ENABLEBITS").</summary>
        public static short cnc_rdtofsinfo2(ushort h, out short ofsType, out short useNo, out short ofsEnable)
        {
            ofsType = useNo = ofsEnable = 0;
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            string[] v = s.Machine.Get("tofsinfo", "0,0,0").Split(',');
            ofsType = short.Parse(v[0]);
            useNo = short.Parse(v[1]);
            ofsEnable = short.Parse(v[2]);
            return EW_OK;
        }

        static short OfsLength(Session s, short count)
        {
            string[] v = s.Machine.Get("tofsinfo", "0,0,0").Split(',');
            return (short)(8 + (v[0] == "0" ? 20 : 36) * count);
        }

        /// <summary>Tool offsets sNo..eNo of the current path ("tofs.PATH.NO=8 values and the tip").</summary>
        public static short cnc_rdtofsr(ushort h, short sNo, short type, short eNo, short length, int[][] data, short[] tip)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            if (length != OfsLength(s, (short)(eNo - sNo + 1))) return EW_LENGTH;
            for (int no = sNo; no <= eNo; no++)
            {
                string[] v = s.Machine.Get("tofs." + s.Machine.CurrentPath + "." + no, "0 0 0 0 0 0 0 0 0").Split(' ');
                data[no - sNo] = v.Take(8).Select(int.Parse).ToArray();
                tip[no - sNo] = short.Parse(v[8]);
            }
            return EW_OK;
        }

        public static short cnc_wrtofsr(ushort h, short length, short sNo, int[][] data, short[] tip)
        {
            Session s = SessionOf(h);
            if (s == null) return EW_HANDLE;
            if (length != OfsLength(s, (short)data.Length)) return EW_LENGTH;
            var set = new Dictionary<string, string>();
            for (int i = 0; i < data.Length; i++)
                set["tofs." + s.Machine.CurrentPath + "." + (sNo + i)] = string.Join(" ", data[i]) + " " + tip[i];
            s.Machine.SetAll(set);
            return EW_OK;
        }
    }
}
