/*
 * Exercises the CNC communication interface against the machines held by the Machines fixture:
 * communication ids and handles, program lists, program uploads and downloads, PA and PD data,
 * mode and status reads, progress and cancel. Calls go to the in-process object, through its async
 * counterparts, and in one test over a WCF net.tcp channel. Most tests take an id from the
 * fixture, assert on the returned codes and on the fixture's state folders and machine texts, and
 * free the id at the end. The constructor resets the machines, so each test starts from the same
 * programs and settings unless it calls Reset with extra lines of its own.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using MibeVio;
using Xunit;

namespace PelveRia.Tests
{
    /// <summary>
    /// The fixture is shared by the whole class, but xUnit builds a new instance for every test, so
    /// the Reset in the constructor runs before each test.
    /// </summary>
    public class CncCommTests : IClassFixture<Machines>
    {
        readonly Machines m;
        readonly ICncComm c;

        public CncCommTests(Machines machines)
        {
            m = machines;
            c = machines.Comm;
            m.Reset();
        }

        /// <summary>
        /// Joins the names in list order, so the equality checks below also pin the order the list
        /// is returned in.
        /// </summary>
        static string Names(List<PrgInfo> l)
        {
            return string.Join(",", l.Select(p => p.name));
        }

        [Fact]
        public void CommIdAndHandle()
        {
            ushort id, hndl;
            // A result of 0 means success throughout these tests; every failure is checked as its
            // own code.
            Assert.Equal(0, c.GetCommId(out id));
            Assert.Equal(0, c.CncGetHandle(id, 9001, out hndl));
            Assert.NotEqual(0, hndl);
            Assert.Equal(0, c.CncGetHandleAsync(id, "127.0.0.1", Machines.PM, 2).Result.result);
            Assert.Equal(1999, c.CncGetHandle(id, "localhost", Machines.P30, 1, out hndl));   // host names are refused
            Assert.Equal(1999, c.CncGetHandle(id, 9999, out hndl));                            // not registered
            c.FreeCommId(id);
            Assert.Equal(1999, c.CncGetHandle(id, 9001, out hndl));                            // freed
            // After FreeCommId the next GetCommId hands back the same id value, so freed ids are
            // reused.
            UshortResult r = c.GetCommIdAsync().Result;
            Assert.Equal(0, r.result);
            Assert.Equal(id, r.value);
            Assert.Equal(0, c.FreeCommIdAsync(r.value).Result);
        }

        [Fact]
        public void WcfListUploadDownloadDelete()
        {
            // CreateHost takes the concrete server, so the fixture's Comm must be a CncCommServer;
            // the proxy below reaches it over net.tcp without security, so out parameters and
            // lists must survive serialization.
            using (ServiceHost host = PelveRiaService.CreateHost((CncCommServer)c))
            {
                host.Open();
                var f = new ChannelFactory<ICncComm>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(CncCommService.GetAddress()));
                ICncComm w = f.CreateChannel();
                ushort id;
                Assert.Equal(0, w.GetCommId(out id));
                List<PrgInfo> l;
                // Each tuple is the machine, the program to upload, the file name the upload
                // writes, and the name to download it back as; the third machine writes a file
                // named just like the program and gets an empty download name.
                foreach (var t in new[] { (9001, "O1000", "O1000.M", "O0500"), (9002, "O0002", "O0002.M", "O0500"), (9003, "200", "200", "") })
                {
                    string dir = Path.Combine(m.Work, t.Item1.ToString());
                    Directory.CreateDirectory(dir);
                    Assert.Equal(0, w.CncGetPrgList(id, t.Item1, 1, out l));
                    Assert.Contains(t.Item2, Names(l));
                    Assert.Equal(0, w.CncUploadPrg(id, t.Item1, 1, t.Item2, dir, false));
                    string file = Path.Combine(dir, t.Item3);
                    string newName = t.Item4;
                    // With no new name given, the program is renamed by copying the uploaded file
                    // to "500", and the download takes its name from that file.
                    if (newName == "")
                    {   // Mitsubishi: the file name is the program name
                        newName = "500";
                        File.Copy(file, Path.Combine(dir, newName));
                        file = Path.Combine(dir, newName);
                    }
                    Assert.Equal(0, w.CncDownloadPrg(id, t.Item1, 1, file, false, t.Item4));
                    Assert.Equal(0, w.CncGetPrgList(id, t.Item1, 1, out l));
                    Assert.Contains(newName, Names(l));
                    Assert.Equal(0, w.CncDeletePrg(id, t.Item1, 1, newName));
                    Assert.Equal(0, w.CncGetPrgList(id, t.Item1, 1, out l));
                    Assert.DoesNotContain(newName, Names(l));
                }
                Assert.Equal(1916, w.CncDeletePrg(id, 9002, 1, "O0001"));           // the selected main program
                // Program 100 is the main program of the third machine, so deleting it through the
                // IP-and-port overload is refused like the selected main program above.
                Assert.Equal(1916, w.CncDeletePrg(id, "127.0.0.1", Machines.PM, 2, 1, "100"));
                // O1000.M already sits in that folder from the loop, and a second upload with the
                // last argument false is refused with 1911.
                Assert.Equal(1911, w.CncUploadPrg(id, 9001, 1, "O1000", Path.Combine(m.Work, "9001"), false));
                w.FreeCommId(id);
                f.Close();
            }
        }

        /// <summary>
        /// Reset's strings are extra machine-text lines, taken in the order of machines 9001, 9002
        /// and 9003.
        /// </summary>
        [Fact]
        public void ListRules()
        {
            // 8 digits by parameter 11304 (30i) / 9964 (18i), 8000s and 9000s hidden by 3202 / 8105
            m.Reset("param.11304=8\nparam.3202=17\n", "param.9964=64\nparam.3202=1\n", "param.8105=1\n");
            m.Prg(Path.Combine(m.State, "127.0.0.1_" + Machines.P30), "CNC_MEM/USER/PATH1/O8001", "O8001\nM99\n");
            m.Prg(Path.Combine(m.State, "127.0.0.1_" + Machines.P30), "CNC_MEM/USER/PATH1/O9001", "O9001\nM99\n");
            m.Prg(Path.Combine(m.State, "127.0.0.1_" + Machines.P18), "CNC_MEM/USER/PATH1/O8002", "O8002\nM99\n");
            m.Prg(Path.Combine(m.State, "127.0.0.1_" + Machines.P18), "CNC_MEM/USER/PATH1/O9002", "O9002\nM99\n");
            m.Prg(Path.Combine(m.State, "127.0.0.1_" + Machines.PM), "PRG/USER/9100", "9100\nM99\n%");
            ushort id = m.Id();
            List<PrgInfo> l;
            Assert.Equal(0, c.CncGetPrgList(id, 9001, 1, out l));
            // Both added programs are missing from 9001's list and the names come padded to eight
            // digits; on 9002 O9002 is listed but O8002 is not; on 9003 9100 is not.
            Assert.Equal("O00000100,O00001000", Names(l));
            Assert.Equal(0, c.CncGetPrgList(id, 9002, 1, out l));
            Assert.Equal("O00000001,O00000002,O00009002", Names(l));
            Assert.Equal(0, c.CncGetPrgList(id, 9003, 1, out l));
            Assert.Equal("100,200", Names(l));
            Assert.Equal(125, c.CncGetPrgList(id, 9001, 3, out l));   // no path 3: SetCurrentPath fails first
            // Progress reads 100 right after the failed call.
            Assert.Equal(100, c.GetProgress(id));
            PrgListResult r = c.CncGetPrgListAsync(id, "127.0.0.1", Machines.P18, 1, 1).Result;
            // Three programs: O0001, O0002 and the added O9002.
            Assert.Equal(3, r.prgList.Count);
            // Dir writes a machine text for a port with no program folder; the tests pass 1 for
            // FANUC machines and 2 for Mitsubishi ones, and an empty machine lists as success with
            // no programs rather than as an error.
            m.Dir(18196, "maker=FANUC\nseries=18\npaths=1\n");   // an 18i-group machine without programs
            Assert.Equal(0, c.CncGetPrgList(id, "127.0.0.1", 18196, 1, 1, out l));
            Assert.Empty(l);
            m.Dir(18197, "maker=MITSUBISHI\ncnctype=5\npaths=1\n");   // a Mitsubishi machine without programs
            Assert.Equal(0, c.CncGetPrgList(id, "127.0.0.1", 18197, 2, 1, out l));
            Assert.Empty(l);
            PrgListAllResult none = c.CncGetPrgListAllAsync(id, "127.0.0.1", 18197, 2).Result;
            Assert.Equal(0, none.result);
            // The all-paths list of a one-path machine with no programs is a single empty list.
            Assert.Empty(none.prgList.Single());
            c.FreeCommId(id);
        }

        [Fact]
        public void AllPathsPAListMachineInfoMainPrograms()
        {
            ushort id = m.Id();
            short pathNum;
            List<List<PrgInfo>> all;
            Assert.Equal(0, c.CncGetPrgListAll(id, 9001, out pathNum, out all));
            Assert.Equal(2, pathNum);
            // all is indexed from 0, so all[1] is path 2.
            Assert.Equal("O0100,O2000", Names(all[1]));
            List<MltPrgInfo> pa;
            // O0100 is in both paths, so it becomes the one PA entry holding both copies, and path
            // 1's list then keeps only O1000 of its O0100 and O1000.
            Assert.Equal(0, c.CncGetPAList(id, 9001, out pathNum, out pa, out all));
            Assert.Equal("O0100", pa.Single().name);
            Assert.Equal(2, pa[0].prg.Count);
            Assert.Equal("O1000", Names(all[0]));
            McnPrgInfo mi;
            Assert.Equal(0, c.CncGetPrgListMcn(id, 9001, out mi));
            Assert.Equal("O0100", mi.mainPrg.name);
            Assert.Equal("MAIN1", mi.mainPrg.GetComment());
            List<string> main;
            Assert.Equal(0, c.CncGetMainPrgAll(id, 9003, out pathNum, out main));
            Assert.Equal("100", main.Single());
            MainPrgAllResult mr = c.CncGetMainPrgAllAsync(id, "127.0.0.1", Machines.P18, 1).Result;
            Assert.Equal("O0001", mr.mainPrg.Single());
            // The async forms give the same results as the synchronous calls above.
            Assert.Equal("O0100", c.CncGetPrgListMcnAsync(id, 9001).Result.mcnPrgInfo.mainPrg.name);
            Assert.Single(c.CncGetPAListAsync(id, 9001).Result.paList);
            Assert.Equal(2, c.CncGetPrgListAllAsync(id, 9001).Result.pathNum);
            c.FreeCommId(id);
        }

        [Fact]
        public void UploadForms()
        {
            ushort id = m.Id();
            List<string> s;
            List<List<string>> ss;
            // Uploads path 2's program as lines instead of into a file.
            Assert.Equal(0, c.CncUploadPrgData(id, 9001, 2, "O2000", out s));
            Assert.Contains("G1Z1", s);
            // The PA file holds one section per path, marked <O0100.P1> and <O0100.P2>; a second
            // upload into the same folder with false is refused with 1911, as for single programs.
            Assert.Equal(0, c.CncUploadPA(id, 9001, "O0100", m.Work, false));
            string pa = File.ReadAllText(Path.Combine(m.Work, "O0100.PA"));
            Assert.Contains("<O0100.P1>", pa);
            Assert.Contains("<O0100.P2>", pa);
            Assert.Equal(1911, c.CncUploadPA(id, 9001, "O0100", m.Work, false));
            Assert.Equal(0, c.CncUploadPAStr(id, 9001, "O0100", out s));
            Assert.Equal(new[] { "%", "&F=/O0100/" }, s.Take(2));
            // One list of lines per path.
            Assert.Equal(0, c.CncUploadPAData(id, 9001, "O0100", out ss));
            Assert.Equal(2, ss.Count);
            Assert.Equal(1999, c.CncUploadPAStrAsync(id, "127.0.0.1", Machines.PM, 2, "100").Result.result);   // one path: no PA
            LStrResult r = c.CncUploadPrgDataAsync(id, 9003, 1, "200").Result;
            // The Mitsubishi program text carries a "$1" line; downloads without a "$" line are
            // refused further down.
            Assert.Contains("$1", r.value);
            Assert.Equal(2, c.CncUploadPADataAsync(id, 9001, "O0100").Result.value.Count);
            Assert.Equal(0, c.CncUploadPrgAsync(id, 9002, 1, "O0002", m.Work, true).Result);
            // An empty program name is refused with 1909.
            Assert.Equal(1909, c.CncUploadPrg(id, 9002, 1, "", m.Work, true));
            c.FreeCommId(id);
        }

        [Fact]
        public void DownloadForms()
        {
            ushort id = m.Id();
            // A PA in string form: header lines, then one section per path, each closed by M30,
            // and a closing "%".
            var pa = new List<string> { "%", "&F=/O0300/", "<O0300.P1>", "G0X3", "M30", "<O0300.P2>", "G0Z3", "M30", "%" };
            Assert.Equal(0, c.CncDownloadPAStr(id, 9001, pa, false));
            string file = Path.Combine(m.Work, "O0300.PA");
            File.WriteAllLines(file, pa);
            // The same O0300 written again succeeds with true, while an existing program written
            // with false is refused with 1903 below.
            Assert.Equal(0, c.CncDownloadPA(id, 9001, file, true));
            // A name the test never wrote.
            Assert.Equal(1917, c.CncDownloadPA(id, 9001, Path.Combine(m.Work, "O0300.TXT"), true));
            Assert.Equal(1907, c.CncDownloadPAStr(id, 9001, pa.Take(5).Concat(new[] { "%" }).ToList(), true));   // one path of two
            // Data form: one program list per path, O0400 going into both paths.
            Assert.Equal(0, c.CncDownloadPAData(id, 9001, new List<List<string>> { new List<string> { "%", "O0400", "M30", "%" }, new List<string> { "%", "O0400", "M30", "%" } }, false));
            Assert.Equal(0, c.CncDownloadPrgData(id, "127.0.0.1", Machines.P18, 1, 1, new List<string> { "%", "O0600", "M30", "%" }, false));
            Assert.Equal(1902, c.CncDownloadPrgData(id, 9002, 1, new List<string> { "%", "O0001", "M30", "%" }, true));   // selected main program
            Assert.Equal(1903, c.CncDownloadPrgData(id, 9002, 1, new List<string> { "%", "O0002", "M30", "%" }, false));  // exists
            File.WriteAllLines(Path.Combine(m.Work, "O0700.S"), new[] { "%", "O0700", "M30", "%" });
            Assert.Equal(0, c.CncDownloadPrg(id, 9001, Path.Combine(m.Work, "O0700.S"), false));   // path from the extension
            Assert.Equal(1917, c.CncDownloadPrg(id, 9003, Path.Combine(m.Work, "O0700.S"), false));
            Assert.Equal(1910, c.CncDownloadPrgData(id, 9003, 1, new List<string> { "400", "G0X1", "M30", "%" }, false));   // no "$" line
            Assert.Equal(0, c.CncDownloadPAStrAsync(id, 9003, new List<string> { "300", "$1", "G0X1", "M30", "%" }, false).Result);
            List<List<PrgInfo>> all;
            short pathNum;
            // The final lists trace the downloads: O0300 and O0400 in both paths, O0700 only in
            // path 2 from its .S extension, O0600 only on 9002, and 300 added to 9003.
            c.CncGetPrgListAll(id, 9001, out pathNum, out all);
            Assert.Equal("O0100,O0300,O0400,O1000", Names(all[0]));
            Assert.Equal("O0100,O0300,O0400,O0700,O2000", Names(all[1]));
            List<PrgInfo> l;
            c.CncGetPrgList(id, 9003, 1, out l);
            Assert.Equal("100,200,300", Names(l));
            c.FreeCommId(id);
        }

        [Fact]
        public void PASectionForAPathTheMachineLacksIsNotWrittenToAnotherPath()
        {
            ushort id = m.Id();
            var pa = new List<string> { "%", "&F=/O0300/", "<O0300.P1>", "G0X3", "M30", "<O0300.P3>", "G0Z3", "M30", "%" };
            // Section 3 names a path 9001 doesn't have; the code is 1906 and section 1 is not put
            // into path 2 in its place.
            Assert.Equal(1906, c.CncDownloadPAStr(id, 9001, pa, false));   // two paths: sections 1 and 3
            Assert.False(File.Exists(Path.Combine(m.State, "127.0.0.1_" + Machines.P30, "CNC_MEM/USER/PATH2/O0300")));
            // Dir returns the machine's folder, checked below for a file that must not be written.
            string mm = m.Dir(18197, "maker=MITSUBISHI\ncnctype=5\npaths=2\nmain.1=100\nmode=5\n");
            // The same rule for a two-path Mitsubishi machine given "$1" and "$3" blocks.
            Assert.NotEqual(0, c.CncDownloadPAStr(id, "127.0.0.1", 18197, 2, new List<string> { "300", "$1", "G0X1", "M30", "%", "$3", "G0X3", "M30", "%" }, false));
            Assert.False(File.Exists(Path.Combine(mm, "PRG/USER/$2$300")));
            c.FreeCommId(id);
        }

        [Fact]
        public void RotaryAxisValueIsTheToolsForEveryGeometryUnit()
        {
            // tool 1 with two units (1002) and a rotary axis; A at value 12 of its block, the next tool's X at 15
            m.Reset("pmc.9.1420=1002\npmc.9.1464=1\npmc.9.2716=30\npmc.9.2740=99\n");
            ushort id = m.Id();
            List<string> pd;
            Assert.Equal(0, c.CncUploadPDStr(id, 9001, 0x0F, 0, "O0100", "TEST", out pd));
            // Both geometry units of tool 1 carry A30.0, the value seeded at pmc.9.2716.
            Assert.Contains("G265T101X1.5Y0.0Z-2.25A30.0Q1 ", pd);
            Assert.Contains("G265T102X0.0Y0.0Z0.0A30.0Q1 ", pd);
            // The same change of mode and main programs that PDPackage makes before a PD download
            // is accepted there.
            m.Dir(Machines.P30, m.MachineTxt(Machines.P30).Replace("aut=1", "aut=3").Replace("main.1=O0100\nmain.2=O0100", "main.1=O1000\nmain.2=O2000"));
            Assert.Equal(0, c.CncDownloadPDStr(id, 9001, pd, true, 0x0F, 0));
            // Writing the A value back leaves the next tool's entry, seeded with 99, untouched.
            Assert.Contains("pmc.9.2740=99", m.MachineTxt(Machines.P30));
            c.FreeCommId(id);
        }

        [Fact]
        public void DownloadFileOfProgramsEachClosedByPercent()
        {
            ushort id = m.Id();
            string file = Path.Combine(m.Work, "TWO.M");
            // Two programs in one file, each between its own pair of "%" lines.
            File.WriteAllLines(file, new[] { "%", "O1234", "G0X1", "M30", "%", "%", "O1235", "G0X2", "M30", "%" });
            Assert.Equal(0, c.CncDownloadPrg(id, 9002, 1, file, false));
            string dir = Path.Combine(m.State, "127.0.0.1_" + Machines.P18, "CNC_MEM/USER/PATH1");
            // Each program is stored as its own file in path 1 of 9002.
            Assert.Contains("G0X1", File.ReadAllText(Path.Combine(dir, "O1234")));
            Assert.Contains("G0X2", File.ReadAllText(Path.Combine(dir, "O1235")));
            c.FreeCommId(id);
        }

        [Fact]
        public void PDPackage()
        {
            ushort id = m.Id();
            byte info;
            Assert.Equal(0, c.CncGetSupportPD(id, 9001, out info));
            Assert.Equal(0x0F, info);
            // The Mitsubishi machine reports 0 here, while 9001 reports 0x0F.
            Assert.Equal(0, c.CncGetSupportPDAsync(id, 9003).Result.value);
            List<string> pd;
            Assert.Equal(0, c.CncUploadPDStr(id, 9001, 0x0F, 0, "O0100", "TEST", out pd));
            Assert.Contains("<INFORMATION>", pd);
            Assert.Contains("G10P1X0.1Y0.0Z-0.25R0.4Q3 ", pd);
            Assert.Contains("G264T1Q11 ", pd);
            Assert.Contains("G265T100X1.5Y0.0Z-2.25Q1", pd);
            Assert.Equal(0, c.CncUploadPD(id, 9001, Path.Combine(m.Work, "A.PD"), false, 0x0F, 0, ""));
            Assert.Equal(1997, c.CncUploadPDStr(id, 9003, 0x09, 0, "100", "", out List<string> pdM));   // FANUC only
            Assert.Equal(1922, c.CncDownloadPD(id, 9001, Path.Combine(m.Work, "A.PD"), true, 0x0F, 0));   // not in EDIT mode
            m.Dir(Machines.P30, m.MachineTxt(Machines.P30).Replace("aut=1", "aut=3").Replace("main.1=O0100\nmain.2=O0100", "main.1=O1000\nmain.2=O2000"));
            // Changes the line after the <TOOLOFS2> header, the T1 value of G264 and the X of
            // T100, then downloads the edited lines.
            pd[pd.IndexOf("<TOOLOFS2>") + 1] = "G10P1X1.5Z-0.5R0.2Q2";
            pd[pd.IndexOf("G264T1Q11 ")] = "G264T1Q12";
            pd[pd.IndexOf("G265T100X1.5Y0.0Z-2.25Q1")] = "G265T100X2.5Q1";
            Assert.Equal(0, c.CncDownloadPDStrAsync(id, 9001, pd, true, 0x0F, 0).Result);
            string txt = m.MachineTxt(Machines.P30);
            Assert.Contains("main.1=O0100", txt);      // the PA is selected as main program again
            // The edited offset is stored scaled by 1000: X1.5 as 1500, Z-0.5 as -500, R0.2 as
            // 200, with the Q value 2 last.
            Assert.Contains("tofs.2.1=1500 0 -500 200 0 0 0 0 2", txt);
            // 12 comes from the edited G264T1Q12 line.
            Assert.Contains("pmc.9.1060=12", txt);
            // 2.5 comes from the edited G265T100X2.5 line.
            Assert.Contains("pmc.9.2620=2.5", txt);
            c.FreeCommId(id);
        }

        [Fact]
        public void ModeStatusProgressCancel()
        {
            ushort id = m.Id();
            short mode;
            Assert.Equal(0, c.CncGetMode(id, 9002, out mode));
            Assert.Equal(Constants.NcEdt, mode);
            Assert.Equal(Constants.NcMem, c.CncGetModeAsync(id, "127.0.0.1", Machines.PM, 2).Result.value);
            McnStsInfo si;
            Assert.Equal(0, c.CncGetMcnStsInfo(id, 9001, out si));
            Assert.Equal(new[] { "O0100", "O0100" }, si.mainPrg);
            Assert.Equal(Constants.NcMem, si.mode);
            Assert.Equal(100, c.GetProgressAsync(id).Result);
            // Port 1 has no machine, and the status comes back with mode NcNoConn.
            Assert.Equal(Constants.NcNoConn, c.CncGetMcnStsInfoAsync(id, "127.0.0.1", 1, 1).Result.mcnStsInfo.mode);
            m.Reset("busy=3\n");
            Assert.Equal(0, c.CncUploadPrg(id, 9001, 1, "O1000", m.Work, false));   // busy three times, then uploaded
            Assert.Contains("busy=0", m.MachineTxt(Machines.P30));
            // After Cancel every call with that id returns 1998, both listing and downloading.
            Assert.Equal(0, c.Cancel(id));
            List<PrgInfo> l;
            Assert.Equal(1998, c.CncGetPrgList(id, 9001, 1, out l));
            Assert.Equal(1998, c.CncDownloadPrgData(id, 9002, 1, new List<string> { "%", "O0800", "M30", "%" }, false));
            c.FreeCommId(id);
            // An id taken again after FreeCommId is not cancelled and lists normally; CancelAsync
            // then has the same effect as Cancel.
            id = m.Id();
            Assert.Equal(0, c.CncGetPrgList(id, 9001, 1, out l));
            Assert.Equal(0, c.CancelAsync(id).Result);
            Assert.Equal(1998, c.CncUploadPrgData(id, 9001, 1, "O1000", out List<string> s));
            c.FreeCommId(id);
        }
    }
}
