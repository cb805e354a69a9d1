/*
 * Runs CollectorCommServer against the local PostgreSQL databases msetting, mstatus and mrecord,
 * and a simulated machine whose state is read from files. Machine writes one machine's state file
 * under CNC_STATE_DIR in a folder named after its address and port. The polling test registers two
 * machines: 9101 has a state folder and 9102 has none. It starts monitoring and uses Wait to poll
 * database values until the server has written them. Adding lines to the state file causes an
 * alarm and a new count, and renaming the folder simulates a lost connection. The remaining tests
 * call the static status and type mappings directly, and check Set's range checks on a server that
 * was never started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CollectorService;
using CollectorServiceApi;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>CollectorCommServer as the service builds it, against PostgreSQL and the CNC stand-in.</summary>
public class CollectorTests
{
    /// <summary>
    /// Scalar appends the database name to this prefix.
    /// </summary>
    const string Db = "Server=127.0.0.1;Port=5432;User Id=postgres;Database=";
    /// <summary>
    /// Each number is used as both the machine's port and its ID, so record tables are named like
    /// stsrecord_9101.
    /// </summary>
    const int Run = 9101, Gone = 9102;

    /// <summary>
    /// Creates the program folder CNC_MEM/USER/PATH1 along with the key=value state file, and
    /// returns the machine's folder.
    /// </summary>
    static string Machine(int port, params string[] state)
    {
        string dir = Path.Combine(Environment.GetEnvironmentVariable("CNC_STATE_DIR"), "127.0.0.1_" + port);
        Directory.CreateDirectory(Path.Combine(dir, "CNC_MEM", "USER", "PATH1"));
        File.WriteAllLines(Path.Combine(dir, "machine.txt"), state);
        return dir;
    }

    /// <summary>
    /// Opens a new connection for each query; ExecuteScalar returns the first column of the first
    /// row, or null when there are no rows.
    /// </summary>
    internal static object Scalar(string db, string sql)
    {
        using (var conn = new NpgsqlConnection(Db + db))
        using (var cmd = new NpgsqlCommand(sql, conn))
        {
            conn.Open();
            return cmd.ExecuteScalar();
        }
    }

    internal static void Wait(Func<bool> done)
    {
        // Checks up to 100 times, 200 ms apart (about 20 s in total), then asserts one last time
        // so a timeout fails the test.
        for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(200);
        Assert.True(done());
    }

    [Fact]
    public void PollingWritesStateHistoryAlarmsAndDisconnects()
    {
        // A new folder for each run means state files from an earlier run can't leak in; it must
        // be set before Machine reads the variable.
        Environment.SetEnvironmentVariable("CNC_STATE_DIR", Path.Combine(Path.GetTempPath(), "collector-tests-" + Guid.NewGuid().ToString("N")));
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        // param.6711 is the value that shows up as _count (5, and 6 after the append below). As
        // the comment says, pmc.9.20020=1000000 comes back as _barlength 1000, and 20040=12000 as
        // _barchgtime 00:02:00.
        string dir = Machine(Run, "maker=FANUC", "series=30", "paths=1", "main.1=O0100", "aut=1", "run=3", "param.6711=5",
                             // counters on, exchange stop 22-6 h, bar 1000/100/40/5 mm, change 120 s; path 1: one counter,
                             // tool 12 back, by count, notice on, preset 100, count 80, notice 10, 1 per cycle, registered
                             "pmc.9.20000=1", "pmc.9.20004=1", "pmc.9.20008=1", "pmc.9.20012=22", "pmc.9.20016=6", "pmc.9.20020=1000000",
                             "pmc.9.20024=100000", "pmc.9.20028=40000", "pmc.9.20032=5000", "pmc.9.20040=12000", "pmc.9.20044=1",
                             "pmc.9.21004=1", "pmc.9.21008=1", "pmc.9.21012=1", "pmc.9.21016=1", "pmc.9.21024=12", "pmc.9.21032=100",
                             "pmc.9.21036=80", "pmc.9.21052=10", "pmc.9.21056=1", "pmc.9.21064=1");
        // The comment on the program's first line is what shows up as _comment1.
        File.WriteAllLines(Path.Combine(dir, "CNC_MEM", "USER", "PATH1", "O0100"), new[] { "O0100(SHAFT)", "M30" });
        // ON CONFLICT DO NOTHING lets reruns insert the same rows without failing.
        Scalar("msetting", "insert into common (_sno) values (1) on conflict do nothing");
        // On a first run mrecord may not exist yet; otherwise 9101's record tables are dropped so
        // the history counts below start from zero.
        if (Convert.ToInt32(Scalar("postgres", "select count(*) from pg_database where datname='mrecord'")) > 0)
        {
            Scalar("mrecord", "drop table if exists chgtmrecord_9101, stsrecord_9101, cntrecord_9101, setrecord_9101, almrecord_9101");
        }
        Scalar("msetting", "insert into registermcn (_sno, _id, _group, _name, _ipaddress, _portno, _ncmaker, _ncmodel) values " +
                           "(9101, 9101, 'T', 'run', '127.0.0.1', 9101, 'FANUC', '30i'), (9102, 9102, 'T', 'gone', '127.0.0.1', 9102, 'FANUC', '30i') on conflict do nothing");
        // Saves the current interval and retry settings so the finally block can put them back.
        var old = new ParamData();
        old._interval = Convert.ToInt32(Scalar("msetting", "select _interval from common"));
        old._retrySpan = Convert.ToInt32(Scalar("msetting", "select _retryspan from common"));
        old._retryNum = Convert.ToInt16(Scalar("msetting", "select _retrynum from common"));
        var server = new CollectorCommServer();
        ICollector api = server;
        try
        {
            // Starting the service must create the power and collectorstatus tables in mstatus.
            Assert.True(server.ServiceStart());
            Assert.Equal(2L, Scalar("mstatus", "select count(*) from pg_tables where tablename in ('power', 'collectorstatus')"));   // the web's status list reads them
            // One retry makes the unreachable machine 9102 leave the reconnect queue quickly.
            Assert.Equal(0, api.Set(new ParamData { _interval = 300, _retrySpan = 1, _retryNum = 1 }));
            Assert.Equal(0, api.MonitoringStart());
            Assert.Equal(CollectorService.Constants.moniStsRun, api.GetMonitoringStatus());

            // running machine: status, count, program and comment, and one history record
            Wait(() => Convert.ToInt32(Scalar("mstatus", "select _status from information where _id=9101")) == 20);
            Assert.Equal("SHAFT", Scalar("mstatus", "select _comment1 from information where _id=9101"));
            Assert.Equal(5, Convert.ToInt32(Scalar("mstatus", "select _count from information where _id=9101")));
            Assert.Equal("O0100", Scalar("mrecord", "select _prgname1 from setrecord_9101"));
            // A second of unchanged 300 ms polls must still leave only the first history record.
            Thread.Sleep(1000);
            Assert.Equal(1L, Scalar("mrecord", "select count(*) from chgtmrecord_9101"));   // unchanged passes write no history
            Assert.NotNull(Scalar("mstatus", "select _time from collectorstatus"));

            // tool-life data: the counter in infotlc_<id>, the counter settings and bar data in information
            Assert.Equal("0,1,1,1,12,100,80,10,1", Scalar("mstatus", "select concat_ws(',', _type, _back, _pathno, _stscntr, _no, _preset, _count, _notice, _toolinf) from infotlc_9101"));
            Assert.Equal("1,1,1,22,6,1000,100,40,5,00:02:00", Scalar("mstatus", "select concat_ws(',', _stscntr, _ststlcntr, _ststlcnstp, _tlcnstptms, _tlcnstptme, _barlength, _remnant, _partlength, _cutoffwidth, _barchgtime) from information where _id=9101"));

            // an alarm: mstatus.alarm and almrecord, tied to the status record of the change
            File.AppendAllLines(Path.Combine(dir, "machine.txt"), new[] { "alarm.1.1=401|SV|SERVO ALARM||", "param.6711=6", "pmc.9.21036=92" });
            Wait(() => Convert.ToInt32(Scalar("mstatus", "select _status from information where _id=9101")) == 10);
            Assert.Equal("SERVO ALARM", Scalar("mstatus", "select _almp1msg1 from alarm where _id=9101"));
            // The alarm record is joined to its status record through _chgtmsno, which ties it to
            // the change to status 10.
            Assert.Equal(401, Scalar("mrecord", "select a._almno from almrecord_9101 a join stsrecord_9101 s on s._chgtmsno=a._chgtmsno where s._status=10"));
            Assert.Equal(6, Scalar("mrecord", "select _count from cntrecord_9101 order by _chgtmsno desc limit 1"));
            // a new part count reads the tool counters again: 8 left reaches the notice value 10 the web shows
            Assert.Equal(true, Scalar("mstatus", "select _preset - _count <= _notice from infotlc_9101 where _no=12"));

            // a machine that does not answer: no connection, queued for reconnect, then given up
            Assert.Equal(-1, Convert.ToInt32(Scalar("mstatus", "select _status from information where _id=9102")));
            List<McnInfo> list;
            Wait(() => { api.GetDisconnectList(out list); return list.Exists(m => m._id == Gone); });
            api.GetReconnectList(out list);
            Assert.DoesNotContain(list, m => m._id == Gone);

            // the running machine stops answering: recorded as disconnected and queued, then back when it answers
            Assert.Equal(0, api.Set(new ParamData { _interval = 300, _retrySpan = 1, _retryNum = 30 }));
            Directory.Move(dir, dir + ".off");
            Wait(() => Convert.ToInt32(Scalar("mstatus", "select _status from information where _id=9101")) == -1);
            Assert.Equal(-1, Convert.ToInt32(Scalar("mrecord", "select _status from stsrecord_9101 order by _chgtmsno desc limit 1")));
            api.GetReconnectList(out list);
            Assert.Contains(list, m => m._id == Run);
            Directory.Move(dir + ".off", dir);
            // After the folder comes back, the status returns to 10, because the alarm is still in
            // the state file.
            Wait(() => Convert.ToInt32(Scalar("mstatus", "select _status from information where _id=9101")) == 10);

            Assert.Equal(0, api.MonitoringStop());
            Assert.True(api.GetIsBtnStart());
        }
        finally
        {
            // Stopping the server, restoring the parameters and unregistering both machines runs
            // even when an assertion fails; the record tables stay and are dropped at the start of
            // the next run.
            server.ServiceStop();
            api.Set(old);
            Scalar("msetting", "delete from registermcn where _id in (9101, 9102)");
        }
    }

    /// <summary>
    /// Rows are (alarm, run, message, expected status).
    /// </summary>
    [Theory]
    [InlineData(true, 1, true, 10)]     // an alarm wins over running
    [InlineData(false, 1, true, 20)]    // running wins over a message
    [InlineData(false, 0, true, 11)]    // stopped with an operator message
    [InlineData(false, 2, false, 1)]    // one-cycle stop
    [InlineData(false, 3, false, 0)]
    public void MachineStatusFromAlarmRunAndMessage(bool alarm, short run, bool message, short status)
    {
        Assert.Equal(status, CollectorCommServer.ToMachineStatus(alarm, run, message));
    }

    /// <summary>
    /// Rows map a tool-life type to the type stored in infotlc.
    /// </summary>
    [Theory]
    [InlineData(0, 0)]      // tool number counters: the web's "tool" rows
    [InlineData(1, 1)]      // tool management types 1, 2, 4, 5: the web's "group" rows
    [InlineData(4, 1)]
    [InlineData(3, 2)]      // FTLife
    public void InfotlcTypeFromToolLifeType(int tlifeType, short type)
    {
        Assert.Equal(type, CollectorCommServer.ToInfotlcType(tlifeType));
    }

    [Fact]
    public void SetRefusesParametersOutOfRange()
    {
        // A server that was never started still checks its parameters: a unit count of 0, a
        // negative retry count and null are all refused with −1.
        ICollector api = new CollectorCommServer();
        Assert.Equal(-1, api.Set(new ParamData { _unitNum = 0 }));
        Assert.Equal(-1, api.Set(new ParamData { _retryNum = -1 }));
        Assert.Equal(-1, api.Set(null));
    }
}
