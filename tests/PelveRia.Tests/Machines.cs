/*
 * Test fixture that writes one state folder per port under a temp directory named by CNC_STATE_DIR
 * and upserts matching rows into the registermcn table of the local msetting PostgreSQL database.
 * With those in place, the CncCommServer built in the constructor can be pointed at ports P30, P18
 * and PM on 127.0.0.1. The constructor sets the environment variable and working directory before
 * it creates the server. Each test calls Reset, which wipes and rebuilds every machine.txt and
 * program file through Dir and Prg. Dispose deletes the three rows and both temp trees.
 */
using System;
using System.IO;
using Npgsql;
using MibeVio;
using PelveRia;

namespace PelveRia.Tests
{
    /// <summary>
    /// Three simulated controllers (stubs/Cnc state folders under a temporary $CNC_STATE_DIR),
    /// registered in msetting.registermcn as 9001 FANUC 30i group (2 paths), 9002 FANUC 18i group,
    /// 9003 Mitsubishi; and the one server the tests call through ICncComm.
    /// </summary>
    public class Machines : IDisposable
    {
        public const ushort P30 = 18193, P18 = 18194, PM = 18195;
        /// <summary>
        /// These are fixed names, not one per run, and Reset and Dispose delete them recursively,
        /// so anything left there by hand is lost.
        /// </summary>
        public readonly string State = Path.Combine(Path.GetTempPath(), "pelveria-tests-cnc");
        public readonly string Work = Path.Combine(Path.GetTempPath(), "pelveria-tests-files");
        public readonly ICncComm Comm;

        public Machines()
        {
            Environment.SetEnvironmentVariable("CNC_STATE_DIR", State);
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);   // SGDB_M.txt
            using (var cn = Db())
            {
                // Each tuple is (id, port, maker), and the id goes into both _sno and _id. The on
                // conflict clause turns the insert into an upsert keyed on _id, so a row left from
                // an earlier run is overwritten instead of failing. The upsert only updates
                // address, port and maker, so _name is set only on a fresh insert.
                foreach (var r in new[] { (9001, P30, "FANUC"), (9002, P18, "FANUC"), (9003, PM, "MITSUBISHI") })
                    using (var cmd = new NpgsqlCommand("insert into registermcn (_sno, _id, _name, _ipaddress, _portno, _ncmaker) values (@id, @id, 'test', '127.0.0.1', @port, @maker) on conflict (_id) do update set _ipaddress = '127.0.0.1', _portno = @port, _ncmaker = @maker", cn))
                    {
                        cmd.Parameters.AddWithValue("id", r.Item1);
                        cmd.Parameters.AddWithValue("port", (int)r.Item2);
                        cmd.Parameters.AddWithValue("maker", r.Item3);
                        cmd.ExecuteNonQuery();
                    }
            }
            // The server is created only after the rows exist and CNC_STATE_DIR and the current
            // directory are set.
            Comm = new CncCommServer();
        }

        /// <summary>Fresh machines: 30i (O0100 main on both paths, O1000 on path 1, O2000 on path 2),
        /// 18i (O0001 main, O0002), Mitsubishi (100 main, 200). Extra lines go into machine.txt.</summary>
        public void Reset(string extra30 = "", string extra18 = "", string extraM = "")
        {
            // Both trees are removed first so no program or machine.txt line from an earlier test
            // survives. Work is recreated empty, and State is recreated folder by folder through
            // Dir.
            if (Directory.Exists(State)) Directory.Delete(State, true);
            if (Directory.Exists(Work)) Directory.Delete(Work, true);
            Directory.CreateDirectory(Work);
            // The caller's extra text is appended after the default lines, so a key it repeats
            // appears later in the file.
            string m30 = Dir(P30, "maker=FANUC\nseries=30\npaths=2\nmain.1=O0100\nmain.2=O0100\naut=1\ntofsinfo=0,4,31\ntofs.1.1=100 0 -250 400 0 0 0 0 3\npmc.9.700=1\npmc.9.701=1\npmc.9.710=7\npmc.9.1000=1\npmc.9.1060=11\npmc.9.2620=1.5\npmc.9.2636=-2.25\n" + extra30);
            Prg(m30, "CNC_MEM/USER/PATH1/O0100", "O0100(MAIN1)\nG0X0\nM30\n");
            Prg(m30, "CNC_MEM/USER/PATH1/O1000", "O1000(SUB)\nG1X1\nM99\n");
            Prg(m30, "CNC_MEM/USER/PATH2/O0100", "O0100(MAIN2)\nG0Z0\nM30\n");
            Prg(m30, "CNC_MEM/USER/PATH2/O2000", "O2000\nG1Z1\nM99\n");
            string m18 = Dir(P18, "maker=FANUC\nseries=18\npaths=1\nmain.1=O0001\naut=3\n" + extra18);
            Prg(m18, "CNC_MEM/USER/PATH1/O0001", "O0001(SHAFT)\nG28U0W0\nM30\n");
            Prg(m18, "CNC_MEM/USER/PATH1/O0002", "O0002\nG0X10\nM30\n");
            string mm = Dir(PM, "maker=MITSUBISHI\ncnctype=5\npaths=1\nmain.1=100\nmode=5\n" + extraM);
            Prg(mm, "PRG/USER/100", "100\n(BRACKET)\nG28X0Y0\nM30\n%");
            Prg(mm, "PRG/USER/200", "200\nG0X5\nM30\n%");
        }

        public string Dir(ushort port, string txt)
        {
            string d = Path.Combine(State, "127.0.0.1_" + port);
            Directory.CreateDirectory(d);
            File.WriteAllText(Path.Combine(d, "machine.txt"), txt);
            return d;
        }

        /// <summary>
        /// rel may use forward slashes, as in CNC_MEM/USER/PATH1/O0100, and any missing parent
        /// folders are created first.
        /// </summary>
        public void Prg(string dir, string rel, string text)
        {
            string f = Path.Combine(dir, rel);
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, text);
        }

        public string MachineTxt(ushort port)
        {
            return File.ReadAllText(Path.Combine(State, "127.0.0.1_" + port, "machine.txt"));
        }

        /// <summary>
        /// The status returned by GetCommId is ignored; only the out id is handed back.
        /// </summary>
        public ushort Id()
        {
            ushort id;
            Comm.GetCommId(out id);
            return id;
        }

        /// <summary>
        /// The caller owns the opened connection and must dispose it.
        /// </summary>
        static NpgsqlConnection Db()
        {
            var cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Database=msetting;Enlist=false");
            cn.Open();
            return cn;
        }

        /// <summary>
        /// Only the three test ids are deleted, so other registermcn rows are left alone.
        /// </summary>
        public void Dispose()
        {
            using (var cn = Db())
            using (var cmd = new NpgsqlCommand("delete from registermcn where _id in (9001, 9002, 9003)", cn))
                cmd.ExecuteNonQuery();
            if (Directory.Exists(State)) Directory.Delete(State, true);
            if (Directory.Exists(Work)) Directory.Delete(Work, true);
        }
    }
}
