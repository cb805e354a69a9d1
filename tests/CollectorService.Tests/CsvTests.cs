/*
 * Runs the collector service end to end against a CSV source. The test writes a definition file
 * and a data file into a temporary directory, then registers two machines with maker "CSV" and one
 * csv row that points at those files. It starts the server and monitoring and polls the mstatus
 * database until the information table shows what each row implies. Next it rewrites the data file
 * to check two things: a status change is logged in machine 9111's stsrecord history, and a
 * machine whose row has gone reads as -1. The finally block stops the server and removes the
 * registrations and the directory.
 */
using System;
using System.IO;
using System.Threading;
using CollectorService;
using Xunit;
using static CollectorTests;

/// <summary>Machines registered with the maker "CSV", collected from a CSV source (msetting.csv).</summary>
public class CsvTests
{
    /// <summary>
    /// Polls up to 100 times, 200 ms apart (about 20 s), until the scalar equals value, then
    /// asserts once more so a timeout reports the last value seen. Equals compares boxed types too,
    /// which is why the callers pass (short) for _status.
    /// </summary>
    static void Wait(string sql, object value)
    {
        for (int i = 0; i < 100 && !value.Equals(Scalar("mstatus", sql)); i++) Thread.Sleep(200);
        Assert.Equal(value, Scalar("mstatus", sql));
    }

    [Fact]
    public void CsvRowsReachInformationAndHistoryAndMissingRowIsNoConnection()
    {
        string dir = Path.Combine(Path.GetTempPath(), "collector-csv-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "def.csv"), new[] { "define,datetime,name,stsred,stsylw,stsgrn,stsconn,count,prgname,cycletime",
                                                                 "header,1", "identifier,name", "datetime,yyyy/MM/dd HH:mm:ss" });
        string data = Path.Combine(dir, "data.csv");
        File.WriteAllLines(data, new[] { "time,name,red,yellow,green,conn,count,program,cycle",
                                         "2024/06/03 08:00:00,csv-a,0,0,1,9,5,O1000,00:01:30", "2024/06/03 08:00:00,csv-b,1,0,0,9,1,O2000,00:00:00" });
        Scalar("msetting", "insert into common (_sno) values (1) on conflict do nothing");
        if (Convert.ToInt32(Scalar("postgres", "select count(*) from pg_database where datname='mrecord'")) > 0)
        {
            // Dropping machine 9111's history tables first means the stsrecord check below sees
            // only this run's changes. The drop is skipped while the mrecord database does not
            // exist.
            Scalar("mrecord", "drop table if exists chgtmrecord_9111, stsrecord_9111, cntrecord_9111, setrecord_9111, almrecord_9111");
        }
        Scalar("msetting", "insert into registermcn (_sno, _id, _group, _name, _ipaddress, _portno, _ncmaker, _ncmodel) values " +
                           "(9111, 9111, 'T', 'csv-a', '', 0, 'CSV', ''), (9112, 9112, 'T', 'csv-b', '', 0, 'CSV', '') on conflict do nothing;" +
                           "insert into csv (_csvid, _deffile, _filepath) values (9111, '" + dir + "/def.csv', '" + data + "') on conflict do nothing");
        var server = new CollectorCommServer();
        try
        {
            Assert.True(server.ServiceStart());
            Assert.Equal(0, server.MonitoringStart());
            // Machine a's row has green=1 and is expected as status 20, with its count, program
            // and cycle time copied from the row.
            Wait("select concat_ws(',', _status, _count, _prgname1, _cycletime) from information where _id=9111", "20,5,O1000,00:01:30");
            // Machine b's row has red=1 and is expected as status 10.
            Wait("select _status from information where _id=9112", (short)10);

            // the next pass: machine a stops with a message (yellow), machine b's row is gone
            File.WriteAllLines(data, new[] { "time,name,red,yellow,green,conn,count,program,cycle", "2024/06/03 08:01:00,csv-a,0,1,0,9,5,O1000,00:01:30" });
            Wait("select _status from information where _id=9111", (short)11);
            // The history keeps both states in order of change: 20 from the first pass, then 11
            // from the second.
            Assert.Equal("20,11", Scalar("mrecord", "select string_agg(_status::text, ',' order by _chgtmsno) from stsrecord_9111"));
            Wait("select _status from information where _id=9112", (short)-1);
        }
        finally
        {
            server.ServiceStop();
            Scalar("msetting", "delete from registermcn where _id in (9111, 9112); delete from csv where _csvid = 9111");
            Directory.Delete(dir, true);
        }
    }
}
