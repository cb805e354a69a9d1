/*
 * Exercises the static SG API end to end against machine state written when the class loads. That
 * state is three machine.txt files under a fresh temp CNC_STATE_DIR, one per port, followed by one
 * InitializeSG call run from the test binaries' folder. Each test connects with ConnectNC, passes
 * the returned handle to transfer, listing, read and write calls, and ends with DisconnectNC;
 * results are short status codes where 0 means success. Upload gathers chunked reads until the
 * text ends in '%'. The AppDomain tests use OtherDomain to run InitializeSG where it has not run
 * yet and read the result back through AppDomain data. Parallelization is off because the tests
 * share SG's static state, the environment and the current directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StarGate;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>StarGate through SG as 009 and 003 call it, on machines of the CNC stand-in.</summary>
public class SGTests
{
    const ushort F30 = 18193, F18 = 18194, MIT = 18195;

    /// <summary>
    /// The static constructor runs once before any test. The GUID keeps each run's state apart, and
    /// the variable is set first because Machine reads it back to build each folder path.
    /// </summary>
    static SGTests()
    {
        string root = Path.Combine(Path.GetTempPath(), "sg-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("CNC_STATE_DIR", root);
        // Every argument is one key=value line. The parameter, diagnosis, PMC, tool offset and
        // alarm values here are the ones the F30 tests read back.
        Machine(F30, "maker=FANUC", "paths=2", "main.1=O0100", "param.3202=17", "param.11304.2=8", "diag.1163=8",
            "param.6711=12", "param.6712=340", "param.6713=50", "param.6757=4250", "param.6758=135", "param.6751=500", "param.6752=6001",
            "pmc.1.0=144", "tofsinfo=0,2,31", "tofs.1.2=100 200 300 40 0 0 0 0 3",
            "aut=1", "run=3", "pmc.9.700=2", "pmc.9.701=1", "pmc.9.702=2", "alarm.2.1=1001|EX|DOOR OPEN|A|B");
        // The F18 download test expects exactly one 114 from Dwnstart3 on this machine before it
        // succeeds.
        Machine(F18, "maker=FANUC", "paths=1", "busy=1");
        // This machine has two paths, main program 100 on path 1, and the parameter and device
        // values read back in the MIT tests.
        Machine(MIT, "maker=MITSUBISHI", "paths=2", "cnctype=8", "main.1=100", "param.8105=1",
            "device.11.2000=50", "device.11.2002=12", "device.11.2004=340", "device.11.2100=4250", "device.11.2102=135",
            "device.11.2200=1", "device.11.2202=100", "device.21.3088=4");
        // The current directory is reset to the test binaries' folder before InitializeSG.
        // MissingSgdbGives210 shows that InitializeSG returns 210 when started from an empty
        // folder.
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        // An exception here fails the type initializer, and with it every test in the class.
        Assert.Equal(0, SG.InitializeSG());
    }

    /// <summary>
    /// WriteAllLines ends each argument's line with a newline.
    /// </summary>
    static void Machine(ushort port, params string[] state)
    {
        string dir = Path.Combine(Environment.GetEnvironmentVariable("CNC_STATE_DIR"), "127.0.0.1_" + port);
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "machine.txt"), state);
    }

    /// <summary>
    /// ncType picks the call family: these tests pass 1 or 3 for F30 and F18, 2 for MIT, and 7 gets
    /// 213. Any nonzero status fails the test at the call.
    /// </summary>
    static ushort Connect(ushort port, short ncType)
    {
        ushort h;
        Assert.Equal(0, SG.ConnectNC("127.0.0.1", port, 3, ncType, out h));
        return h;
    }

    static string Upload(ushort h, bool fs18)
    {
        string all = "", s = null;
        short ret;
        do
        {
            // n is reset to 1280 before every call because it is passed by ref. The loop ends on a
            // nonzero status or when a chunk ends in '%', and then the matching Upend3 or Upend4
            // must succeed.
            int n = 1280;
            ret = fs18 ? SG.Upload3(h, ref n, ref s) : SG.Upload4(h, ref n, ref s);
            all += s;
        } while (ret == 0 && !s.EndsWith("%"));
        Assert.Equal(0, ret);
        Assert.Equal(0, fs18 ? SG.Upend3(h) : SG.Upend4(h));
        return all;
    }

    [Fact]
    public void ConnectAndDisconnect()
    {
        ushort h = Connect(F30, 1);
        short paths;
        Assert.Equal(0, SG.GetPathNumber(h, out paths));
        Assert.Equal(2, paths);
        Assert.Equal(0, SG.DisconnectNC(h));

        ushort bad;
        Assert.Equal(102, SG.ConnectNC("127.0.0.1", 1, 3, (short)1, out bad));   // no machine at that port
        Assert.Equal(0, bad);
        Assert.Equal(213, SG.ConnectNC("127.0.0.1", F30, 3, (short)7, out bad)); // unknown ncType
        Assert.Equal(102, SG.ConnectNC("127.0.0.1", MIT, 3, (short)1, out bad)); // not a FANUC controller
        Assert.Equal(301, SG.ConnectNC("127.0.0.1", 1, 3, (short)2, out bad));   // no Mitsubishi machine there either
    }

    [Fact]
    public void Fs30GroupProgramDownloadListUploadDelete()
    {
        ushort h = Connect(F30, 3);
        // This folder is path 2 of the F30 machine, reached through the ncType 3 handle.
        const string dir = "//CNC_MEM/USER/PATH2/";
        string prg = "O0123(ROUGH)\nG00X0.Y0.\nM30\n";
        Assert.Equal(0, SG.Dwnstart4(h, 0, dir));
        // The first Download4 sends only 5 characters ("%\nO01"), and n comes back as 5. The rest
        // of the header is then sent from offset 5, together with the body and the closing "%\n".
        int n = 5;
        Assert.Equal(0, SG.Download4(h, ref n, "%\nO0123(ROUGH)\n"));
        Assert.Equal(5, n);
        string rest = "%\nO0123(ROUGH)\n".Substring(5) + "G00X0.Y0.\nM30\n%\n";
        n = rest.Length;
        Assert.Equal(0, SG.Download4(h, ref n, rest));
        Assert.Equal(0, SG.Dwnend4(h));

        OPDFNFIL num;
        Assert.Equal(0, SG.Rdpdf_subdirn(h, dir, out num));
        Assert.Equal(1, num.file_num);
        short cnt = 100;
        OPDFADIR[] recv = new OPDFADIR[100];
        Assert.Equal(0, SG.Rdpdf_alldir(h, ref cnt, new IPDFADIR { path = dir, size_kind = 1, type = 1 }, recv));
        Assert.Equal(1, cnt);
        Assert.Equal("O0123", recv[0].d_f);
        Assert.Equal("ROUGH", recv[0].comment);
        // The stored size equals prg.Length, so the surrounding % lines are not counted as part of
        // the program.
        Assert.Equal(prg.Length, recv[0].size);

        // Upload returns "%\n" + prg + "%" with nothing after the final %, because it stops at the
        // chunk ending in '%'.
        Assert.Equal(0, SG.Upstart4(h, 0, dir + "O00000123"));     // 8-digit name of the same program
        Assert.Equal("%\n" + prg + "%", Upload(h, false));
        Assert.Equal(0, SG.Pdf_del(h, dir + "O0123"));

        OERR err;
        // A second delete and an Upstart4 of the deleted name both give 119, and Getdtailerr tells
        // them apart: err_no 2 for the delete and 1 for the upload start.
        Assert.Equal(119, SG.Pdf_del(h, dir + "O0123"));
        Assert.Equal(0, SG.Getdtailerr(h, out err));
        Assert.Equal(2, err.err_no);
        Assert.Equal(119, SG.Upstart4(h, 0, dir + "O0123"));
        Assert.Equal(0, SG.Getdtailerr(h, out err));
        Assert.Equal(1, err.err_no);
        SG.DisconnectNC(h);
    }

    [Fact]
    public void Fs18GroupProgramDownloadListUploadDelete()
    {
        ushort h = Connect(F18, 1);
        Assert.Equal(0, SG.SetCurrentPath(h, 1));
        string text = "%\nO77(FINISH)\nM30\n%\n";
        int n = text.Length;
        Assert.Equal(114, SG.Dwnstart3(h, 0));                  // busy once, as 009 retries
        Assert.Equal(0, SG.Dwnstart3(h, 0));
        Assert.Equal(0, SG.Download3(h, ref n, text));
        Assert.Equal(0, SG.Dwnend3(h));

        int top = 0;
        short cnt = 1000;
        PDIR3_2[] recv = new PDIR3_2[1000];
        // The F18 listing returns the comment with its parentheses, unlike the Rdpdf_alldir
        // comment in the F30 test.
        Assert.Equal(0, SG.Rdprogdir3_2(h, 2, ref top, ref cnt, recv));
        Assert.Equal(1, cnt);
        Assert.Equal(77, recv[0].number);
        Assert.Equal("(FINISH)", recv[0].comment);

        // The number range 77 to 77 uploads only O77, and Upload returns the text without its
        // trailing newline.
        Assert.Equal(0, SG.Upstart3(h, 0, 77, 77));
        Assert.Equal("%\nO77(FINISH)\nM30\n%", Upload(h, true));
        Assert.Equal(0, SG.Delete(h, 77));
        Assert.Equal(119, SG.Delete(h, 77));
        SG.DisconnectNC(h);
    }

    [Fact]
    public void SelectedMainProgramIsProtected()
    {
        ushort h = Connect(F30, 1);
        const string dir = "//CNC_MEM/USER/PATH1/";
        // The header line <MAINPRG> gives the program the name MAINPRG, which the following calls
        // use.
        string text = "%\n<MAINPRG>\nM30\n%\n";
        int n = text.Length;
        // The statuses of Dwnstart4 and Download4 are not checked here; only Dwnend4's is.
        SG.Dwnstart4(h, 0, dir);
        SG.Download4(h, ref n, text);
        Assert.Equal(0, SG.Dwnend4(h));
        Assert.Equal(0, SG.SetCurrentPath(h, 1));
        Assert.Equal(0, SG.Pdf_slctmain(h, dir + "MAINPRG"));
        string main;
        Assert.Equal(0, SG.ReadProgramName(h, 1, out main));
        Assert.Equal("MAINPRG", main);
        // Once MAINPRG is selected as main, deleting it gives 121 instead of 0.
        Assert.Equal(121, SG.Pdf_del(h, dir + "MAINPRG"));
        SG.DisconnectNC(h);
    }

    [Fact]
    public void FanucParametersAndToolOffsets()
    {
        ushort h = Connect(F30, 1);
        sbyte data;
        Assert.Equal(0, SG.ReadParameterByte(h, 3202, out data));
        Assert.Equal(17, data);
        // The state holds 11304 as param.11304.2, so path 2 is selected before reading it.
        Assert.Equal(0, SG.SetCurrentPath(h, 2));
        Assert.Equal(0, SG.ReadParameterByte(h, 11304, out data));       // path 2's own value
        Assert.Equal(8, data);
        Assert.Equal(0, SG.ReadDGNDataByte(h, 1163, ref data));
        Assert.Equal(8, data);

        Assert.Equal(0, SG.SetCurrentPath(h, 1));
        OTLINF2 info;
        Assert.Equal(0, SG.Rdtofsinfo2(h, out info));
        Assert.Equal(2, info.use_no);
        // With use_no 2 this is 8 + 20 * 2 = 48. Passing 49 instead gives 116.
        short len = (short)(8 + 20 * info.use_no);
        IOTO ofs;
        Assert.Equal(0, SG.Rdtofsr(h, 1, -1, 2, 2, len, out ofs));
        // Index 1 of t_ofs_a holds the tofs.1.2 line, whose third value is 300 and whose last
        // value is 3.
        Assert.Equal(300, ofs.t_ofs_a[1].data[2]);
        Assert.Equal(3, ofs.t_ofs_a[1].tip);
        // Entry 0 is changed, written with Wrtofsr and read again, which shows that the write was
        // kept.
        ofs.t_ofs_a[0].data[0] = -5;
        Assert.Equal(0, SG.Wrtofsr(h, 2, len, ofs));
        Assert.Equal(0, SG.Rdtofsr(h, 1, -1, 2, 2, len, out ofs));
        Assert.Equal(-5, ofs.t_ofs_a[0].data[0]);
        Assert.Equal(116, SG.Rdtofsr(h, 1, -1, 2, 2, (short)(len + 1), out ofs));   // wrong length
        SG.DisconnectNC(h);
    }

    [Fact]
    public void FanucToolPostDataWrittenAndRead()
    {
        ushort h = Connect(F30, 1);
        short posts;
        Assert.Equal(0, SG.GetToolPostNumber(h, out posts));
        Assert.Equal(2, posts);
        short[] pathNo = new short[posts];
        Assert.Equal(0, SG.GetPathNoOfToolPost(h, pathNo));
        Assert.Equal(new short[] { 1, 2 }, pathNo);
        // Each post takes 15 tool slots and 225 geometry values. Index 15 is therefore post 2's
        // first tool, 224 is post 1's last geometry value, and geomBack[225], post 2's first,
        // stays 0.
        int[] tools = new int[posts * 15];
        tools[0] = 101;
        tools[15] = 201;                                        // first tool of the second post
        double[] geom = new double[posts * 225];
        geom[224] = 1.5;
        Assert.Equal(0, SG.SetToolNumber(h, tools));
        Assert.Equal(0, SG.SetGeometryOffset(h, geom));
        int[] back = new int[posts * 15];
        double[] geomBack = new double[posts * 225];
        Assert.Equal(0, SG.GetToolNumber(h, back));
        Assert.Equal(0, SG.GetGeometryOffset(h, geomBack));
        Assert.Equal(tools, back);
        Assert.Equal(1.5, geomBack[224]);
        Assert.Equal(0, geomBack[225]);
        SG.DisconnectNC(h);
    }

    [Fact]
    public void FanucCollectorReads()
    {
        ushort h = Connect(F30, 1);
        short hour, min, sec, msec;
        // The MIT machine is expected to give the same cycle time, counters and running time in
        // MitsubishiCollectorReads.
        Assert.Equal(0, SG.ReadCycleTime(h, out hour, out min, out sec, out msec));
        Assert.Equal(new short[] { 2, 15, 4, 250 }, new[] { hour, min, sec, msec });
        int preset, count, total, runHour;
        Assert.Equal(0, SG.ReadCounterDat(h, out preset, out count, out total));
        Assert.Equal(new[] { 50, 12, 340 }, new[] { preset, count, total });
        Assert.Equal(0, SG.ReadRunningTime(h, out runHour, out min, out sec, out msec));
        Assert.Equal(100, runHour);
        Assert.Equal(1, min);
        sbyte g0;
        Assert.Equal(0, SG.ReadPMCDataByte(h, 1, 0, out g0));
        // The state value 144 is above sbyte range, so it comes back as 144 - 256 = -112.
        Assert.Equal(unchecked((sbyte)144), g0);
        SG.DisconnectNC(h);
    }

    [Fact]
    public void FanucStatusForTheCollector()
    {
        ushort h = Connect(F30, 1);
        short run, mode, mem;
        Assert.Equal(0, SG.ReadSignalStatus(h, out run));
        Assert.Equal(1, run);                                   // cycle start = automatic run
        Assert.Equal(0, SG.GetCncMode(h, out mode));
        Assert.Equal(5, mode);                                  // MEM
        Assert.Equal(0, SG.CheckMemoryMode(h, out mem));
        Assert.Equal(1, mem);
        ushort num = 5;
        int[] no = new int[5];
        string[] pre = new string[5], msg = new string[5];
        // Alarm type 1 has no entries. Type 2 holds the alarm.2.1 line, whose |-separated fields
        // give number 1001 and message DOOR OPEN. num is reset to 5 before the second call because
        // the first call replaced it with the count.
        Assert.Equal(0, SG.ReadAlarmMessage(h, 1, ref num, no, pre, msg, new string[5], new string[5]));
        Assert.Equal(0, num);
        num = 5;
        Assert.Equal(0, SG.ReadAlarmMessage(h, 2, ref num, no, pre, msg, new string[5], new string[5]));
        Assert.Equal(1, num);
        Assert.Equal(1001, no[0]);
        Assert.Equal("DOOR OPEN", msg[0]);
        SG.DisconnectNC(h);
    }

    [Fact]
    public void CallsOfTheOtherMakerGive213()
    {
        ushort f = Connect(F30, 1), m = Connect(MIT, 2);
        int cnt;
        short posts;
        // GetInformation on the ncType 1 handle and GetToolPostNumber on the ncType 2 handle both
        // give 213, so each call serves only one family.
        Assert.Equal(213, SG.GetInformation(f, 1, out cnt));
        Assert.Equal(213, SG.GetToolPostNumber(m, out posts));
        SG.DisconnectNC(f);
        SG.DisconnectNC(m);
    }

    [Fact]
    public void MitsubishiWriteListReadDelete()
    {
        ushort h = Connect(MIT, 2);
        string file = @"PRG\USER\$2$1234";
        // In this test, mode 2 opens for writing and mode 1 for reading. Mode 3 on path 1's
        // selected main program 100 is refused with 609.
        Assert.Equal(0, SG.OpenNCFile3(h, file, 2));
        Assert.Equal(0, SG.WriteNCFile(h, "1234\r\nG28U0W0\r\nM30\r\n%"));
        Assert.Equal(0, SG.CloseNCFile3(h));

        int cnt;
        Assert.Equal(0, SG.GetInformation(h, 1, out cnt));
        Assert.Equal(1, cnt);
        string name, date, comment;
        uint size;
        sbyte exist;
        var names = new List<string>();
        // GetNCFile returns the first entry and GetNextNCFile each following one until exist is 0.
        // ResetGetNCFile then ends the listing.
        Assert.Equal(0, SG.GetNCFile(h, @"PRG\USER\", out name, out size, out date, out comment, out exist));
        while (exist != 0)
        {
            names.Add(name);
            Assert.Equal(0, SG.GetNextNCFile(h, out name, out size, out date, out comment, out exist));
        }
        Assert.Equal(0, SG.ResetGetNCFile(h));
        Assert.Equal(new[] { "$2$1234" }, names);

        string buf = "";
        uint rec = 0;
        Assert.Equal(0, SG.OpenNCFile3(h, file, 1));
        // One 1000-character request returns the whole file.
        Assert.Equal(0, SG.ReadNCFile3(h, 1000, ref buf, ref rec));
        Assert.Equal("1234\r\nG28U0W0\r\nM30\r\n%", buf);
        Assert.Equal(0, SG.CloseNCFile3(h));

        Assert.Equal(0, SG.Delete2(h, file));
        // Once the file is gone, both a second Delete2 and a read-open give 605.
        Assert.Equal(605, SG.Delete2(h, file));                  // not found
        Assert.Equal(605, SG.OpenNCFile3(h, file, 1));
        Assert.Equal(609, SG.OpenNCFile3(h, @"PRG\USER\100", 3));   // the selected main program of path 1
        SG.DisconnectNC(h);
    }

    [Fact]
    public void MitsubishiCollectorReads()
    {
        ushort h = Connect(MIT, 2);
        short paths, hour, min, sec, msec;
        Assert.Equal(0, SG.GetPathNumber(h, out paths));
        Assert.Equal(2, paths);
        sbyte data;
        Assert.Equal(0, SG.ReadParameterByte(h, 8105, out data));
        Assert.Equal(1, data);
        int preset, count, total, runHour;
        Assert.Equal(0, SG.ReadCounterDat(h, out preset, out count, out total));
        Assert.Equal(new[] { 50, 12, 340 }, new[] { preset, count, total });
        Assert.Equal(0, SG.ReadCycleTime(h, out hour, out min, out sec, out msec));
        Assert.Equal(new short[] { 2, 15, 4, 250 }, new[] { hour, min, sec, msec });
        Assert.Equal(0, SG.ReadRunningTime(h, out runHour, out min, out sec, out msec));
        Assert.Equal(100, runHour);
        Assert.Equal(1, min);
        // Device 21 at address 3088 is read as 4, from the line device.21.3088=4.
        Assert.Equal(0, SG.ReadDeviceDataByte(h, 21, 3088, out data));
        Assert.Equal(4, data);
        SG.DisconnectNC(h);
    }

    [Fact]
    public void MissingSgdbGives210()
    {
        // A new AppDomain has its own static SG state, so InitializeSG runs there for the first
        // time. The current directory is shared across the process, so switching it to an empty
        // folder affects that call. The finally block restores the directory for later tests and
        // unloads the domain.
        string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sg-empty-" + Guid.NewGuid().ToString("N"))).FullName;
        AppDomain d = AppDomain.CreateDomain("sgdb", null, AppDomain.CurrentDomain.SetupInformation);
        string cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(empty);
            d.DoCallBack(OtherDomain.Initialize);
            Assert.Equal((short)210, d.GetData("ret"));
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
            AppDomain.Unload(d);
        }
    }

    [Fact]
    public void InitializeRetriedOnceSgdbIsThereLoadsIt()
    {
        string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sg-empty-" + Guid.NewGuid().ToString("N"))).FullName;
        AppDomain d = AppDomain.CreateDomain("sgdb", null, AppDomain.CurrentDomain.SetupInformation);
        string cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(empty);
            d.DoCallBack(OtherDomain.Initialize);
            // The 210 result is not kept: once the directory is restored, a second InitializeSG in
            // the same domain returns 0, and an MIT connection and read then work there.
            Assert.Equal((short)210, d.GetData("ret"));
            Directory.SetCurrentDirectory(cwd);
            d.DoCallBack(OtherDomain.Initialize);
            Assert.Equal((short)0, d.GetData("ret"));
            d.DoCallBack(OtherDomain.ReadMitsubishiRunningTime);
            Assert.Equal((short)0, d.GetData("ret"));
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
            AppDomain.Unload(d);
        }
    }
}

/// <summary>Runs in a fresh AppDomain, where StarGate has not been initialised yet.</summary>
static class OtherDomain
{
    public static void Initialize()
    {
        // The short result is stored under "ret", which the calling domain reads with GetData.
        AppDomain.CurrentDomain.SetData("ret", SG.InitializeSG());
    }

    public static void ReadMitsubishiRunningTime()
    {
        ushort h;
        int hour;
        short min, sec, msec;
        // The port and ncType 2 are those of the MIT machine. A failed connect's status is
        // reported as is; otherwise the running-time read's status is reported.
        short ret = SG.ConnectNC("127.0.0.1", 18195, 3, (short)2, out h);
        if (ret == 0)
            ret = SG.ReadRunningTime(h, out hour, out min, out sec, out msec);
        AppDomain.CurrentDomain.SetData("ret", ret);
    }
}
