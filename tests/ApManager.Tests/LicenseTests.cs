/*
 * Checks licence validation against a private registry and a local PostgreSQL database. The static
 * constructor points MONO_REGISTRY_PATH at a freshly emptied temp folder. The instance
 * constructor, which xUnit runs before every test, removes the product key tree and drops
 * rcomment, so each test begins with no licence. StoreLicence writes a licence to both the
 * registry and the database, with the two expiry dates set apart. The tests then check what
 * LicenseCntroller or AppLicenseManager report and what the registration form shows, reading its
 * private controls through reflection. Parallel runs are turned off for the whole assembly because
 * every test shares the same registry and database.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ApManager;
using Microsoft.Win32;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ApManager.Tests
{
    /// <summary>
    /// Each test starts from an empty private registry (MONO_REGISTRY_PATH) and no rcomment table.
    /// </summary>
    public class LicenseTests
    {
        /// <summary>
        /// Registry.SetValue needs the full key name including the root hive; the constructor
        /// deletes the SOFTWARE subtree that contains this key.
        /// </summary>
        const string UserInfo = @"HKEY_LOCAL_MACHINE\SOFTWARE\MivaDex\Collector\UserInfo";
        /// <summary>
        /// Captured once, so every expected date in a run is measured from the same day.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;

        /// <summary>
        /// Runs once, before the first test instance, so the variable is set before any test or
        /// constructor touches Registry; deleting the folder discards whatever an earlier run
        /// stored.
        /// </summary>
        static LicenseTests()
        {
            string reg = Path.Combine(Path.GetTempPath(), "apmanager-tests-registry");
            if (Directory.Exists(reg)) Directory.Delete(reg, true);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", reg);
        }

        public LicenseTests()
        {
            // DeleteSubKeyTree throws when the key is missing, so the tree is deleted only after
            // OpenSubKey finds it.
            foreach (string key in new[] { @"SOFTWARE\MivaDex" })
                if (Registry.LocalMachine.OpenSubKey(key) != null) Registry.LocalMachine.DeleteSubKeyTree(key);
            using (var con = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Database=msetting"))
            {
                con.Open();
                // IF EXISTS keeps the first test of a clean run from failing when there is no
                // table yet.
                new NpgsqlCommand("DROP TABLE IF EXISTS rcomment", con).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// call throw, and T must match the field's type.
        /// </summary>
        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Calls a private event handler directly with the form as sender, so it runs even when the
        /// button is disabled.
        /// </summary>
        static void Click(object form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });

        /// <summary>Stores a licence in the registry and the database the way the controller does.</summary>
        static void StoreLicence(DateTime install, DateTime regExp, DateTime dbExp)
        {
            // Without an install ID, CheckLicense reports InErrInstID, as the first test shows.
            Registry.SetValue(UserInfo, "InstallID", "INST-0001");
            var reg = new RegistryLicenseInfo();
            reg.UpdateInstallID();
            // Both copies start with dbExp as their expiry; only after the database copy is stored
            // does SetExpDate move the registry copy to regExp. For example, (−10, 60, 30) leaves
            // 60 days in the registry and 30 in the database.
            reg.SetInitLicenseInfo("PC-0001", install, dbExp);
            reg.CreateLicenseID();
            reg.GetLicenseInfo(out LicenseInfo info);
            var db = new DBLicenseInfo();
            db.GetLicenseInfo(out _);
            db.SetInitLicenseInfo(info);
            reg.SetExpDate(regExp);
            // SetInfo2Registory returns 1 when the changed registry copy has been written.
            Assert.Equal(1, reg.SetInfo2Registory());
        }

        [Fact]
        public void NoInstallIdIsInvalidAndTheFormCannotRegister()
        {
            // With only an empty registry, the manager returns −1 with Invalid status and the
            // install-ID error.
            var manager = new AppLicenseManager(1, "Collector");
            Assert.Equal(-1, manager.CheckLicense(out LicenseStatus status));
            Assert.Equal(Constants.InStsInvalid, status.StatusNumber);
            Assert.Equal(Constants.InErrInstID, status.ErrorNum);

            var cnt = new LicenseCntroller(1, "Collector");
            cnt.CheckLicense(out _);
            using (var form = new RegistorForm(cnt))
            {
                form.Show();
                Assert.Equal("Collector", Field<Label>(form, "labTxAppName").Text);
                // A licence without an install ID can't be registered, so the form disables its
                // button and shows the serial-number error.
                Assert.False(Field<Button>(form, "btnRegister").Enabled);
                Assert.Equal(LicStatusMessage.regmes_sno_error, Field<Label>(form, "labStsComment").Text);
            }
        }

        [Fact]
        public void TrialOnFirstRunAndAWrongPasswordIsRefused()
        {
            Registry.SetValue(UserInfo, "InstallID", "INST-0001");
            var cnt = new LicenseCntroller(1, "Collector");
            // With only an install ID, the first check creates a trial that runs 90 days from
            // today and a 12-character licence ID.
            Assert.Equal(Constants.InStsWithin, cnt.CheckLicense(out LicenseStatus status));
            Assert.Equal(Today.AddDays(90), status.ExpDate);
            Assert.Equal(12, cnt.GetLicenseID().Length);

            using (var form = new RegistorForm(cnt))
            {
                form.Show();
                Assert.Equal(LicStatusMessage.regmes_input_pw, Field<Label>(form, "labStsComment").Text);
                Field<TextBox>(form, "tboxPassword").Text = "123456789012";
                Click(form, "btnRegister_Click");
                Assert.Equal(LicStatusMessage.regmes_pw_error, Field<Label>(form, "labStsComment").Text);
                // After a refused password, the button stays enabled so another one can be
                // entered.
                Assert.True(Field<Button>(form, "btnRegister").Enabled);
            }
        }

        [Fact]
        public void StoredValuesRoundTripThroughLicCryptography()
        {
            var crypt = new LicCryptography();
            // The dates include a leap day and must come back unchanged after encryption and
            // decryption.
            crypt.SetEncryptionType(1);
            var info = new LicenseInfo
            {
                InstallID = "INST-0001", PcID = "PC-0001",
                InstallDatetime = new DateTime(2024, 2, 29), ExpiratonDatetime = new DateTime(2031, 12, 31)
            };
            // CreateLicenseID fills LicenseID and LongLicenseID, so those values are part of the
            // round trip as well.
            crypt.CreateLicenseID(ref info);
            Assert.True(crypt.EncryptLicenseInfo(info, out EncryptLicenseInfo enc) >= 0);
            Assert.NotEqual(info.PcID, enc.EPcID);
            Assert.Equal(1, crypt.DecryptLicenseInfo(out LicenseInfo back, enc));
            Assert.Equal(new[] { info.InstallID, info.PcID, info.LicenseID, info.LongLicenseID },
                         new[] { back.InstallID, back.PcID, back.LicenseID, back.LongLicenseID });
            Assert.Equal(info.InstallDatetime, back.InstallDatetime);
            Assert.Equal(info.ExpiratonDatetime, back.ExpiratonDatetime);
        }

        [Fact]
        public void TheEarlierExpiryWinsAndTheOtherCopyIsRewritten()
        {
            // Registry 60 days, database 30: the check reports 30 and rewrites the registry to 30.
            // The second call reverses this (registry 20, database 40), and the database is
            // rewritten to 20.
            StoreLicence(Today.AddDays(-10), Today.AddDays(60), Today.AddDays(30));
            Assert.Equal(Constants.InStsWithin, new LicenseCntroller(1, "Collector").CheckLicense(out LicenseStatus status));
            Assert.Equal(Today.AddDays(30), status.ExpDate);
            new RegistryLicenseInfo().GetLicenseInfo(out LicenseInfo reg);
            Assert.Equal(Today.AddDays(30), reg.ExpiratonDatetime);

            StoreLicence(Today.AddDays(-10), Today.AddDays(20), Today.AddDays(40));
            new LicenseCntroller(1, "Collector").CheckLicense(out status);
            Assert.Equal(Today.AddDays(20), status.ExpDate);
            var db = new DBLicenseInfo();
            db.GetLicenseInfo(out LicenseInfo dbInfo);
            Assert.Equal(Today.AddDays(20), dbInfo.ExpiratonDatetime);
        }

        [Fact]
        public void ExpiredAndFutureInstallDates()
        {
            // Both copies expired yesterday, so the status is Expired.
            StoreLicence(Today.AddDays(-100), Today.AddDays(-1), Today.AddDays(-1));
            Assert.Equal(Constants.InStsExpired, new LicenseCntroller(1, "Collector").CheckLicense(out LicenseStatus status));

            // An install date five days ahead of today makes the licence Invalid with the
            // install-date error, even though the expiry is 60 days away.
            StoreLicence(Today.AddDays(5), Today.AddDays(60), Today.AddDays(60));
            Assert.Equal(Constants.InStsInvalid, new LicenseCntroller(1, "Collector").CheckLicense(out status));
            Assert.Equal(Constants.InErrInDate, status.ErrorNum);
        }
    }
}
