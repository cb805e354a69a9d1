// Stand-in: the simulated CNC controller behind the FANUC FOCAS-like functions (FwLib.cs) and the
// Mitsubishi EZSocket-like objects (EZNc.cs). Not the vendors' libraries: one controller per
// ip:port, its state kept in files under one folder so that every process sees the same machine
// and a tester can set it (format in README, "CNC controller state").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CncStandIn
{
    public class CncMachine
    {
        /// <summary>Folder holding one sub-folder per controller ("ip_port"): $CNC_STATE_DIR, else the temp folder's cnc-state.</summary>
        public static string Root
        {
            get { return Environment.GetEnvironmentVariable("CNC_STATE_DIR") ?? Path.Combine(Path.GetTempPath(), "cnc-state"); }
        }

        public readonly string Dir;
        public short CurrentPath = 1;

        CncMachine(string dir) { Dir = dir; }

        /// <summary>The controller at ip:port, or null when no such machine exists.</summary>
        public static CncMachine Find(string ip, ushort port)
        {
            string dir = Path.Combine(Root, ip + "_" + port);
            return Directory.Exists(dir) ? new CncMachine(dir) : null;
        }

        string StateFile { get { return Path.Combine(Dir, "machine.txt"); } }

        Dictionary<string, string> Read()
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(StateFile))
                // shared for writing, so that a tester (or a test in this process) can edit the file meanwhile
                using (var r = new StreamReader(new FileStream(StateFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                for (string line; (line = r.ReadLine()) != null; )
                {
                    int i = line.IndexOf('=');
                    if (i > 0 && !line.StartsWith("#")) d[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
            return d;
        }

        public string Get(string key, string def = null)
        {
            string v;
            return Read().TryGetValue(key, out v) ? v : def;
        }

        public long GetLong(string key, long def = 0)
        {
            long v;
            return long.TryParse(Get(key), out v) ? v : def;
        }

        public double GetDouble(string key)
        {
            double v;
            return double.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        /// <summary>Sets one key, keeping the other lines of machine.txt as they are.</summary>
        public void Set(string key, string value)
        {
            SetAll(new Dictionary<string, string> { { key, value } });
        }

        /// <summary>Sets several keys in one rewrite of machine.txt.</summary>
        public void SetAll(Dictionary<string, string> values)
        {
            var lines = File.Exists(StateFile) ? File.ReadAllLines(StateFile).ToList() : new List<string>();
            var left = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < lines.Count; i++)
            {
                string k = lines[i].Split('=')[0].Trim();
                if (left.ContainsKey(k))
                {
                    lines[i] = k + "=" + left[k];
                    left.Remove(k);
                }
            }
            lines.AddRange(left.Select(kv => kv.Key + "=" + kv.Value));
            File.WriteAllLines(StateFile, lines);
        }

        public string Maker { get { return Get("maker", "FANUC"); } }
        public short PathCount { get { return (short)GetLong("paths", 1); } }

        /// <summary>A parameter of the current path: "param.NO.PATH", else "param.NO", else 0.</summary>
        public string Param(int no, int axis = 0)
        {
            string k = "param." + no + (axis > 0 ? "." + "A" + axis : "");
            return Get(k + "." + CurrentPath) ?? Get(k) ?? "0";
        }

        /// <summary>Alarms ("alarm") or operator messages ("opmsg") of the current path: lines "KIND.PATH.N=NO|PREFIX|TEXT|ADD1|ADD2", N from 1.</summary>
        public string[][] Messages(string kind)
        {
            var list = new List<string[]>();
            for (int i = 1; Get(kind + "." + CurrentPath + "." + i) != null; i++)
                list.Add((Get(kind + "." + CurrentPath + "." + i) + "||||").Split('|').Take(5).ToArray());
            return list.ToArray();
        }

        /// <summary>Folder of a controller-side directory such as "//CNC_MEM/USER/PATH1/" or "PRG\USER\".</summary>
        public string FolderOf(string cncDir)
        {
            string rel = cncDir.Replace('\\', '/').Trim('/');
            return Path.Combine(Dir, rel.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>The file of a program in a folder; O-numbers match by number ("O1" = "O0001").</summary>
        public static string FindProgram(string folder, string name)
        {
            if (!Directory.Exists(folder)) return null;
            string exact = Path.Combine(folder, name);
            if (File.Exists(exact)) return exact;
            int no = ONumber(name);
            if (no < 0) return null;
            return Directory.GetFiles(folder).FirstOrDefault(f => ONumber(Path.GetFileName(f)) == no);
        }

        /// <summary>The number of an O-number name ("O0012" gives 12), else -1.</summary>
        public static int ONumber(string name)
        {
            int no;
            if (name != null && name.Length > 1 && (name[0] == 'O') && int.TryParse(name.Substring(1), out no)) return no;
            return -1;
        }

        /// <summary>The comment of a stored program: the text in brackets on its first line (or the second,
        /// below a Mitsubishi file's name line).</summary>
        public static string Comment(string file)
        {
            string first = File.ReadLines(file).Take(2).FirstOrDefault(l => l.Contains("(")) ?? "";
            int s = first.IndexOf('('), e = first.LastIndexOf(')');
            return s >= 0 && e > s ? first.Substring(s + 1, e - s - 1) : "";
        }
    }
}
