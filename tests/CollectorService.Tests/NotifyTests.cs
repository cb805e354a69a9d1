/*
 * Starts Debian's aiosmtpd as a local SMTP sink and drives the collector server through ICollector
 * to check mail notification; the tests then wait on the text the sink prints. The first test
 * sends test mails, checks the error codes for a missing recipient and a dead port, and confirms
 * that a test with other settings leaves the saved session alone. The second test loads
 * db/sample.sql and copies the simulated CNC machine files into a temporary directory named by
 * CNC_STATE_DIR. It then rewrites machine 1's machine.txt to make it run, raise an alarm and stop
 * answering. It checks that the alarm mail waits for the send window, reaches the all, machine and
 * group addresses, and that a disconnect mail follows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CollectorService;
using CollectorServiceApi;
using NotifyData;
using Xunit;
using static CollectorTests;

/// <summary>Mail notification through the service's ICollector operations, received by Debian's aiosmtpd.</summary>
public class NotifyTests
{
    /// <summary>aiosmtpd on 127.0.0.1:port, printing every message it receives.</summary>
    sealed class SmtpServer : IDisposable
    {
        /// <summary>
        /// The python3 process running aiosmtpd; -u makes Python unbuffered, so each printed line
        /// reaches the output handler as soon as it is written.
        /// </summary>
        readonly Process p;
        /// <summary>
        /// Written by the process's output event thread and read through Output, so every access
        /// locks on it.
        /// </summary>
        readonly StringBuilder output = new StringBuilder();
        public SmtpServer(int port)
        {
            p = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + port)
            { UseShellExecute = false, RedirectStandardOutput = true });
            // e.Data is null when the stream closes, which appends an empty line.
            p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            // Returns as soon as a TCP connection to the port succeeds. After 50 tries 100 ms
            // apart (about 5 s) the constructor returns anyway, and the later waits on Output fail
            // instead.
            for (int i = 0; i < 50; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; } catch (SocketException) { Thread.Sleep(100); }
            }
        }
        public string Output { get { lock (output) return output.ToString(); } }
        /// <summary>
        /// Kills the process only if it is still running, then releases the Process object.
        /// </summary>
        public void Dispose() { if (!p.HasExited) p.Kill(); p.Dispose(); }
    }

    /// <summary>
    /// Builds a fresh session on each call, so the test mails below can use a port other than the
    /// saved one without changing it.
    /// </summary>
    static NotifySession Session(int port)
    {
        return new NotifySession { hostName = "127.0.0.1", portNo = port, timeout = 5000 };
    }

    [Fact]
    public void TestMailIsSentAndTheSessionKept()
    {
        var server = new CollectorCommServer();
        ICollector api = server;
        using (var smtp = new SmtpServer(25261))
        {
            try
            {
                server.ServiceStart();
                Assert.Equal(0, api.SetNotifySession(Session(25261)));

                // A successful send returns 1, unlike the setters, which return 0.
                Assert.Equal(1, api.SendTestMail("collector@example.com", "admin@example.com", Session(25261), false));
                Wait(() => smtp.Output.Contains("To: admin@example.com"));
                Assert.Contains("Subject: Test mail", smtp.Output);

                Assert.Equal(NotifyDefine.ERR_ADR_TO, api.SendTestMail("collector@example.com", "", Session(25261), false));
                // Port 25269 has no listener, so this send fails at the socket level.
                Assert.Equal(NotifyDefine.ERR_SMTP_EXP_SOCKET, api.SendTestMail("collector@example.com", "admin@example.com", Session(25269), false));

                // a test with other settings does not replace the saved session
                NotifySession kept;
                api.GetNotifySession(out kept);
                Assert.Equal(25261, kept.portNo);
                // The port is checked both through the api and through a newly built NotifyCommon.
                Assert.Equal(25261, new NotifyCommon().nSession.portNo);
            }
            finally
            {
                server.ServiceStop();
            }
        }
    }

    [Fact]
    public void AlarmMailGoesToTheMachinesAddresses()
    {
        // sample machine 1 with its history as db/sample.sql writes it, beside the other two simulated machines
        string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        // ON_ERROR_STOP makes any SQL error end psql with a nonzero exit code, and the captured
        // stderr becomes the assertion message.
        var psql = Process.Start(new ProcessStartInfo("psql", "-q -h 127.0.0.1 -U postgres -v ON_ERROR_STOP=1 -f \"" + Path.Combine(root, "db", "sample.sql") + "\"")
        { UseShellExecute = false, RedirectStandardError = true });
        string err = psql.StandardError.ReadToEnd();
        psql.WaitForExit();
        Assert.True(psql.ExitCode == 0, err);
        // state is a unique temporary directory; machines0 holds the stub machine files that are
        // copied into it.
        string state = Path.Combine(Path.GetTempPath(), "collector-notify-" + Guid.NewGuid().ToString("N")), machines0 = Path.Combine(root, "stubs", "Cnc", "machines");
        Environment.SetEnvironmentVariable("CNC_STATE_DIR", state);
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        foreach (string f in Directory.GetFiles(machines0, "*", SearchOption.AllDirectories))
        {
            // The path relative to machines0 is appended to state, so the whole folder tree is
            // rebuilt under the temporary directory.
            Directory.CreateDirectory(Path.GetDirectoryName(state + f.Substring(machines0.Length)));
            File.Copy(f, state + f.Substring(machines0.Length));
        }
        string dir = Path.Combine(state, "127.0.0.1_8193");
        File.WriteAllLines(Path.Combine(dir, "machine.txt"), new[] { "maker=FANUC", "series=30", "paths=1", "main.1=O0100", "aut=1", "run=3" });
        var server = new CollectorCommServer();
        ICollector api = server;
        NotifySettings settings = null;
        // Saved so the finally block can restore the interval after this test sets it to 300.
        short interval = Convert.ToInt16(Scalar("msetting", "select _interval from common"));
        using (var smtp = new SmtpServer(25262))
        {
            try
            {
                server.ServiceStart();
                Assert.Equal(0, api.SetNotifySession(Session(25262)));
                api.GetNotifySettings(out settings);
                settings.isEnableNotify = true;
                settings.from = "collector@example.com";
                settings.toall = "all@example.com";
                settings.mailSendStart = DateTime.Now.AddHours(1);    // a send window that excludes now
                settings.mailSendEnd = DateTime.Now.AddHours(2);
                Assert.Equal(0, api.SetNotifySettings(settings));
                Assert.Equal(0, api.Set(new ParamData { _interval = 300 }));
                List<NotifyMachineData> machines;
                api.GetNotifyMachineList(out machines);
                // Find returns null if the list has no machine with id 1, and this line would then
                // throw.
                machines.Find(m => m.id == 1).addressto = "machine@example.com";
                Assert.Equal(0, api.SetNotifyMachineList(machines));
                List<NotifyGroupData> groups;
                api.GetNotifyGroupList(out groups);
                groups.Find(g => g.name == "Line A" && g.name2 == "Lathe").addressto = "group@example.com";
                Assert.Equal(0, api.SetNotifyGroupList(groups));
                Assert.Equal(1, api.NotifyRunning());

                Assert.Equal(0, api.MonitoringStart());
                // the notifier has seen the machine running (status 20 clears isNotify)
                api.GetNotifyMachineList(out machines);
                Wait(() => !machines.Find(m => m.id == 1).isNotify);
                File.AppendAllLines(Path.Combine(dir, "machine.txt"), new[] { "alarm.1.1=1001|EX|DOOR OPEN||" });
                Wait(() => Convert.ToInt32(Scalar("mstatus", "select _status from information where _id=1")) == 10);
                // Gives the notifier 1.5 s to act. The send window starts an hour from now, so no
                // mail with the alarm text may appear yet.
                Thread.Sleep(1500);
                Assert.DoesNotContain("DOOR OPEN", smtp.Output);
                settings.mailSendStart = settings.mailSendEnd;              // the window opens: the pending alarm goes out
                Assert.Equal(0, api.SetNotifySettings(settings));
                Wait(() => smtp.Output.Contains("EX1001 DOOR OPEN"));
                // One mail names all three recipients: the common address first, then the
                // machine's, then its group's.
                Assert.Contains("To: all@example.com, machine@example.com, group@example.com", smtp.Output);

                // back to running, then no answer: the disconnect mail after disConTm minutes (here 0)
                settings.disConTm = 0;
                Assert.Equal(0, api.SetNotifySettings(settings));
                File.WriteAllLines(Path.Combine(dir, "machine.txt"), new[] { "maker=FANUC", "series=30", "paths=1", "main.1=O0100", "aut=1", "run=3" });
                Wait(() => !machines.Find(m => m.id == 1).isNotify);
                // Renaming the machine's folder leaves the stub without that machine, which the
                // collector sees as no answer.
                Directory.Move(dir, dir + ".off");
                Wait(() => smtp.Output.Contains(CollectorService.Properties.Resources.IDS_MAIL_DISCONHEAD));
            }
            finally
            {
                // settings is still null if the failure came before GetNotifySettings, and then
                // there is nothing to switch off.
                if (settings != null)
                {
                    settings.isEnableNotify = false;
                    api.SetNotifySettings(settings);
                }
                server.ServiceStop();
                api.Set(new ParamData { _interval = interval });
            }
        }
    }
}
