/*
 * Tests the notification settings window against an in-process fake of the collector service.
 * FakeCollector is hosted over net.tcp on the same base address and endpoint the client code uses,
 * so Program.Main reaches it through WCF. The fake's fields hold the settings it hands out and
 * record what it receives. UseSynchronizationContext is off so that calls made from the UI thread
 * are not queued back onto that same blocked thread. WithDialogs polls the open windows with a
 * WinForms timer while a modal action runs: it reads each message box's text into messages and
 * passes every other new window to the test's answer callback. Each test instance opens its own
 * host and Dispose closes it, so tests must run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Collector2;
using Collector2.Properties;
using CollectorServiceApi;
using NotifyData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Collector2.Tests
{
    /// <summary>The collector service as the window meets it over WCF: hands out settings, keeps what it is sent.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false)]
    public class FakeCollector : ICollector
    {
        /// <summary>
        /// The second machine starts with an empty address, which the Main test fills in through
        /// the grid.
        /// </summary>
        public List<NotifyMachineData> machines = new List<NotifyMachineData> {
            new NotifyMachineData { id = 1, group = "G1", group2 = "A", name = "M1", ipaddress = "127.0.0.1", addressto = "m1@example.com" },
            new NotifyMachineData { id = 2, group = "G1", group2 = "B", name = "M2", ipaddress = "127.0.0.2", addressto = "" } };
        /// <summary>
        /// One field holds two addresses separated by a comma and a space; the test-mail list
        /// splits them apart.
        /// </summary>
        public List<NotifyGroupData> groups = new List<NotifyGroupData> { new NotifyGroupData { name = "G1", name2 = "A", addressto = "g1@example.com, g2@example.com" } };
        public NotifySettings settings = new NotifySettings { isEnableNotify = true, from = "from@example.com", toall = "all@example.com",
            mailSendStart = new DateTime(2000, 1, 1, 8, 0, 0), mailSendEnd = new DateTime(2000, 1, 1, 17, 0, 0) };
        /// <summary>
        /// The timeout is stored in milliseconds: 30000 is shown as "30", and "60" entered in the
        /// form comes back as 60000.
        /// </summary>
        public NotifySession session = new NotifySession { hostName = "127.0.0.1", portNo = 2525, timeout = 30000 };
        /// <summary>
        /// Returned by SendTestMail; tests set it to NotifyDefine error codes to drive the form's
        /// error messages.
        /// </summary>
        public short testMailResult = 1;
        /// <summary>
        /// From, to and "host:port" of the last test mail; it stays null when the form refuses to
        /// call the service.
        /// </summary>
        public string[] testMail;
        public bool addressesRebuilt;

        public short GetNotifyMachineList(out List<NotifyMachineData> l) { l = machines; return 0; }
        public short SetNotifyMachineList(List<NotifyMachineData> l) { machines = l; return 0; }
        public short GetNotifyGroupList(out List<NotifyGroupData> l) { l = groups; return 0; }
        public short SetNotifyGroupList(List<NotifyGroupData> l) { groups = l; return 0; }
        public short GetNotifySettings(out NotifySettings s) { s = settings; return 0; }
        public short SetNotifySettings(NotifySettings s) { settings = s; return 0; }
        public short GetNotifySession(out NotifySession s) { s = session; return 0; }
        public short SetNotifySession(NotifySession s) { session = s; return 0; }
        /// <summary>
        /// Lets the Main test confirm that OK asks the service to rebuild the send addresses.
        /// </summary>
        public short SetNotifyAddressToSendData() { addressesRebuilt = true; return 0; }
        public short SendTestMail(string from, string to, NotifySession s, bool noCheck)
        {
            testMail = new[] { from, to, s.hostName + ":" + s.portNo };
            return testMailResult;
        }
        /// <summary>
        /// The remaining members answer with fixed zeros, false or null and store nothing.
        /// </summary>
        public short MonitoringStart() => 0;
        public short MonitoringStop() => 0;
        public short Conn(List<int> mId) => 0;
        public short AllConn() => 0;
        public short Conn2(List<int> mId) => 0;
        public short AllConn2() => 0;
        public bool GetReconnectList(out List<McnInfo> list) { list = null; return false; }
        public bool GetDisconnectList(out List<McnInfo> list) { list = null; return false; }
        public short Set(ParamData param) => 0;
        public short UpdateRegistmachine(List<int> delidList) => 0;
        public short NotifyStart() => 0;
        public short NotifyStop() => 0;
        public int NotifyRunning() => 0;
        public void GetLicenseData(out LicenseData data) { data = null; }
        public void ChkLicense() { }
        public bool GetIsBtnStart() => false;
        public short GetMonitoringStatus() => 0;
    }

    public class NotifyFormTests : IDisposable
    {
        readonly FakeCollector svc = new FakeCollector();
        readonly ServiceHost host;
        readonly List<string> messages = new List<string>();

        public NotifyFormTests()
        {
            // Uses the base address and endpoint from CollectorServiceApiComm with security off,
            // so the form's client connects here instead of the real service.
            host = new ServiceHost(svc, new Uri(CollectorServiceApiComm.GetBaseAddress()));
            host.AddServiceEndpoint(typeof(ICollector), new NetTcpBinding(SecurityMode.None), CollectorServiceApiComm.GetEndpoint());
            try { host.Open(); }
            catch (System.Net.Sockets.SocketException e)
            {
                // A bind failure most likely means the real service holds the address, so the
                // message says to stop it.
                throw new InvalidOperationException("These tests serve ICollector on the service's own address; stop the running CollectorService first.", e);
            }
        }

        /// <summary>
        /// Closing the host frees the address for the next test's host.
        /// </summary>
        public void Dispose() => host.Close();

        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>Runs act while answering each window it opens; message boxes are read into messages and closed.</summary>
        void WithDialogs(Action act, Action<Form> answer)
        {
            // Forms already open, such as the window under test, go into seen first so they are
            // never answered.
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // A WinForms timer ticks on the UI thread's message loop, which keeps running while a
            // modal dialog or message box is shown, so the handler fires during act.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Hidden forms are skipped before seen.Add is tried, so a dialog still being
                    // set up is picked up on a later tick once it is visible; seen.Add returning
                    // false stops a window from being handled twice.
                    if (!f.Visible || !seen.Add(f)) continue;
                    // Message boxes are recognised by the runtime's internal form type name, and
                    // their text is read from its private field.
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add(Field<string>(f, "msgbox_text"));
                        f.Close();
                    }
                    else answer(f);
                }
            };
            timer.Start();
            // The timer is disposed even when act throws, so it can't answer windows in a later
            // test.
            try { act(); } finally { timer.Dispose(); }
        }

        NotifyForm OpenForm()
        {
            svc.GetNotifyMachineList(out var m); svc.GetNotifyGroupList(out var g);
            // The form gets the fake's own list, settings and session objects directly, not copies
            // sent over WCF.
            var form = new NotifyForm { machineList = m, groupList = g, settings = svc.settings, nSession = svc.session, nu = new NotifyUtil() };
            form.Show();
            return form;
        }

        /// <summary>Sends a test mail, picking the address the pick function chooses; returns the addresses offered.</summary>
        List<string> SendTestMail(NotifyForm form, Func<List<string>, string> pick)
        {
            // Collects the combo box items as the dialog offers them; pick chooses from that list,
            // and whatever it returns becomes the typed address.
            var offered = new List<string>();
            WithDialogs(() => Field<Button>(form, "buttonSendTestMail").PerformClick(), f =>
            {
                var box = Field<ComboBox>(f, "comboBoxAddress");
                offered.AddRange(box.Items.Cast<string>());
                box.Text = pick(offered);
                Field<Button>(f, "buttonOK").PerformClick();
            });
            return offered;
        }

        [Fact]
        public void MainShowsTheServiceSettingsAndSendsTheEditedOnesBackOnOk()
        {
            // Main is private and static, so it is found by reflection and called with no
            // arguments; it loads the settings over WCF and shows the window modally, and the
            // answer callback works inside it.
            MethodInfo main = typeof(NotifyForm).Assembly.GetType("Collector2.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            string shownFrom = null, shownTimeout = null;
            WithDialogs(() => main.Invoke(null, null), f =>
            {
                shownFrom = Field<TextBox>(f, "textBoxFrom").Text;
                shownTimeout = Field<TextBox>(f, "textBoxTimeout").Text;
                Field<TextBox>(f, "textBoxFrom").Text = "new@example.com";
                Field<TextBox>(f, "textBoxTimeout").Text = "60";
                // Row 1 is the second machine, which starts with an empty address.
                Field<DataGridView>(f, "dataGridViewMachineList").Rows[1].Cells["dgvMachineListColumnAddressTo"].Value = "m2@example.com";
                Field<Button>(f, "buttonOK").PerformClick();
            });

            Assert.Empty(messages);
            Assert.Equal("from@example.com", shownFrom);
            // The 30000 ms session timeout appears in seconds.
            Assert.Equal("30", shownTimeout);
            Assert.Equal("new@example.com", svc.settings.from);
            Assert.Equal(60000, svc.session.timeout);
            // The host name is untouched, so unedited session values must survive the round trip.
            Assert.Equal("127.0.0.1", svc.session.hostName);
            Assert.Equal("m2@example.com", svc.machines[1].addressto);
            Assert.Equal("g1@example.com, g2@example.com", svc.groups[0].addressto);
            Assert.True(svc.addressesRebuilt);
        }

        [Fact]
        public void TestMailGoesToTheChosenAddressAndTheServiceResultIsShown()
        {
            using (NotifyForm form = OpenForm())
            {
                // The offered list is sorted, so index 2 is the second group address; the service
                // receives the from address, that address and "host:port".
                var offered = SendTestMail(form, list => list[2]);
                // everyone the settings name, split at commas and spaces, sorted
                Assert.Equal(new[] { "all@example.com", "g1@example.com", "g2@example.com", "m1@example.com" }, offered);
                Assert.Equal(new[] { "from@example.com", "g2@example.com", "127.0.0.1:2525" }, svc.testMail);
                Assert.Equal(new[] { Resources.IDS_MAIL_TESTSENDOK }, messages);

                // the service's NotifyDefine error codes map to the form's messages
                var expected = new Dictionary<short, string> {
                    { NotifyDefine.ERR_ADR_TO, Resources.IDS_INVALID_ADRTO },
                    { NotifyDefine.ERR_SMTP_EXP_SOCKET, Resources.IDS_SMTP_ERREXPSOCKET },
                    { NotifyDefine.ERR_SMTP_HOSTNOTFOUND, Resources.IDS_SMTP_HOSTNOTFOUND } };
                // Each error message must begin with the numeric code and a line break and end
                // with the resource text; for example, the ERR_ADR_TO code is followed by
                // IDS_INVALID_ADRTO.
                foreach (var e in expected)
                {
                    messages.Clear();
                    svc.testMailResult = e.Key;
                    SendTestMail(form, list => list[0]);
                    Assert.StartsWith(e.Key + Environment.NewLine, Assert.Single(messages));
                    Assert.EndsWith(e.Value, messages[0]);
                }
            }
        }

        [Fact]
        public void MistakesAreRefusedWithTheFormsMessage()
        {
            using (NotifyForm form = OpenForm())
            {
                // A From of a single space is refused. The answer callback does nothing because
                // only message boxes, which WithDialogs closes itself, are expected.
                Field<TextBox>(form, "textBoxFrom").Text = " ";
                WithDialogs(() => Field<Button>(form, "buttonOK").PerformClick(), f => { });
                Field<TextBox>(form, "textBoxFrom").Text = "from@example.com";
                // 70000 is above the highest TCP port, 65535, so OK is refused and DialogResult
                // stays unset.
                Field<TextBox>(form, "textBoxPortNo").Text = "70000";
                WithDialogs(() => Field<Button>(form, "buttonOK").PerformClick(), f => { });
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Field<TextBox>(form, "textBoxPortNo").Text = "2525";
                // A whitespace-only recipient is refused before the service is called, so testMail
                // stays null.
                SendTestMail(form, list => "  ");

                // The three refusals give three messages, in the order they were triggered.
                Assert.Equal(3, messages.Count);
                Assert.EndsWith(Resources.IDS_INVALID_ADRFROM, messages[0]);
                Assert.EndsWith(Resources.IDS_INVALID_PORTNO, messages[1]);
                Assert.EndsWith(Resources.IDS_INVALID_ADRTO, messages[2]);
                Assert.Null(svc.testMail);
            }
        }

        [Fact]
        public void OkWithAnEmptyOrTooLargeCountKeepsTheOldValue()
        {
            using (NotifyForm form = OpenForm())
            {
                // An empty disconnect time and a resend count of 40000 still let OK close the
                // form, and both values read back from the shared settings object as 15.
                Field<TextBox>(form, "textBoxDisConTm").Text = "";
                Field<TextBox>(form, "textBoxResendNum").Text = "40000";
                WithDialogs(() => Field<Button>(form, "buttonOK").PerformClick(), f => { });
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(15, svc.settings.disConTm);
                Assert.Equal(15, svc.settings.resendNum);
            }
        }

        [Fact]
        public void PortResetFollowsAuthenticationAndSsl()
        {
            using (NotifyForm form = OpenForm())
            {
                var ports = new List<string>();
                // Four cases: neither option gives 25, authentication with SSL gives 465, adding
                // STARTTLS gives 587, and authentication alone also gives 587.
                foreach (var (auth, ssl, starttls) in new[] { (false, false, false), (true, true, false), (true, true, true), (true, false, false) })
                {
                    Field<CheckBox>(form, "checkBoxNeedAuth").Checked = auth;
                    Field<CheckBox>(form, "checkBoxUseSSL").Checked = ssl;
                    Field<CheckBox>(form, "checkBoxUseStarttls").Checked = starttls;
                    Field<Button>(form, "buttonResetPortNo").PerformClick();
                    ports.Add(Field<TextBox>(form, "textBoxPortNo").Text);
                }
                Assert.Equal(new[] { "25", "465", "587", "587" }, ports);
            }
        }
    }
}
