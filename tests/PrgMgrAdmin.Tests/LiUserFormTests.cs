/*
 * xUnit tests that open LiUserForm, change its private controls through reflection, and check the
 * LiUser it builds: login, level, the JSON read/write lists for machines, folders and both group
 * kinds, and the salted password hash. ShowAndDrive shows the dialog modally and runs the test
 * body from a timer inside the dialog's message loop. Any failure there is captured and rethrown
 * once ShowDialog returns. The rights tests instead call Show, set grid cells directly and read
 * the flags back from the MachineData objects. Parallelization is off for the assembly, so these
 * tests never run at the same time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrgMgrAdmin.Tests
{
    /// <summary>
    /// Drives LiUserForm as its caller does (ShowDialog, then read user) under Xvfb.
    /// Machines: 1 (A, X), 2 (A, Y), 3 (B, no group2). Folders: 1, 2.
    /// </summary>
    public class LiUserFormTests
    {
        /// <summary>
        /// This is the rights JSON with both lists empty, expected for a kind that has nothing
        /// ticked.
        /// </summary>
        const string None = "{\"read\":[],\"write\":[]}";

        /// <summary>
        /// A fresh list is built on every call because the form writes flgR and flgRW into these
        /// objects.
        /// </summary>
        static SortableBindingList<MachineData> Machines() => new SortableBindingList<MachineData>
        {
            new MachineData { id = 1, name = "M1", group = "A", group2 = "X" },
            new MachineData { id = 2, name = "M2", group = "A", group2 = "Y" },
            new MachineData { id = 3, name = "M3", group = "B", group2 = "" },
        };

        static SortableBindingList<PcDataFolder> Folders() => new SortableBindingList<PcDataFolder>
        {
            new PcDataFolder { _sno = 1, _id = 1, _name = "Programs", _path = @"C:\NC\Prg" },
            new PcDataFolder { _sno = 2, _id = 2, _name = "Backup", _path = @"C:\NC\Bak" },
        };

        /// <summary>
        /// The field is looked up by name. A wrong name makes GetField return null, and the call
        /// then throws NullReferenceException.
        /// </summary>
        static T Get<T>(Form form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        static DataGridView Grid(Form form, string name) => Get<DataGridView>(form, name);

        /// <summary>Shows the dialog modally and runs drive once it is up; drive ends with a click on OK.</summary>
        static DialogResult ShowAndDrive(LiUserForm form, Action drive)
        {
            Exception err = null;
            // This is the Windows Forms Timer, so Tick runs on the UI thread inside the modal
            // loop.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The timer is stopped first so drive runs only once, even if drive pumps messages
                // or takes longer than the interval.
                timer.Stop();
                // The failure is kept and the form closed, because otherwise ShowDialog would
                // never return and the test would hang.
                try { drive(); }
                catch (Exception ex) { err = ex; form.Close(); }
            };
            // Starting the timer on Shown means the controls already exist and are filled when
            // drive touches them.
            form.Shown += (s, e) => timer.Start();
            DialogResult result = form.ShowDialog();
            // The captured failure is wrapped as the inner exception, which keeps its message and
            // stack.
            if (err != null) throw new Exception("drive failed", err);
            return result;
        }

        static void Fill(Form form, string id, string pass, string cnf)
        {
            Get<TextBox>(form, "textBoxLoginID").Text = id;
            Get<TextBox>(form, "textBoxPassword").Text = pass;
            Get<TextBox>(form, "textBoxPasswordCnf").Text = cnf;
        }

        [Fact]
        public void AddReturnsTheUserWithRightsSaltAndHash()
        {
            var form = new LiUserForm(new List<LiUser>(), Machines(), Folders());
            var result = ShowAndDrive(form, () =>
            {
                var ok = Get<Button>(form, "buttonOk");
                Assert.False(ok.Enabled);
                // Password "pw" and confirmation "pX" differ, so OK stays disabled until the
                // confirmation is corrected.
                Fill(form, "op1", "pw", "pX");
                Assert.False(ok.Enabled);
                Get<TextBox>(form, "textBoxPasswordCnf").Text = "pw";
                Assert.True(ok.Enabled);
                Get<TextBox>(form, "textBoxName").Text = "Operator";
                // This is the read-write level, which the assertion below expects to give _level
                // 3.
                Get<RadioButton>(form, "radioButtonLvRW").Checked = true;
                // Cell indexers are [column, row]. On the group grids column 1 is read and column
                // 2 is read-write; on the machine and folder grids the two right columns are
                // column 3 (read) and column 4 (read-write). So M1 gets read, M3 read-write,
                // folder Backup read-write, and group2 Y read.
                Grid(form, "dataGridViewGroup2List")[1, 1].Value = true;
                Grid(form, "dataGridViewMachineList")[3, 0].Value = true;
                Grid(form, "dataGridViewMachineList")[4, 2].Value = true;
                Grid(form, "dataGridViewFolderList")[4, 1].Value = true;
                ok.PerformClick();
            });

            Assert.Equal(DialogResult.OK, result);
            LiUser u = form.user;
            Assert.Equal("op1", u._loginid);
            Assert.Equal("Operator", u._name);
            Assert.Equal(3, u._level);
            // group2 Y (R) with group1 A (none) leaves machine 2 without rights
            Assert.Equal("{\"read\":[1],\"write\":[3]}", u._levelncid);
            Assert.Equal("{\"read\":[],\"write\":[2]}", u._levelpcid);
            Assert.Equal(None, u._levelncgr1);
            Assert.Equal("{\"read\":[\"Y\"],\"write\":[]}", u._levelncgr2);
            Assert.False(string.IsNullOrEmpty(u._salt));
            Assert.NotEqual("pw", u._pass);
            // Recomputing the hash from the returned salt must equal _pass, so _pass holds the
            // hash of "pw" rather than the password itself.
            Assert.Equal(Password.GenerateHashedPassword("pw", u._salt), u._pass);
        }

        [Fact]
        public void EditShowsTheStoredUserAndReturnsTheChanges()
        {
            // The stored user has _level 10, which the form shows as full access. It reads M2 and
            // writes M1, reads folder 1, and reads group A.
            var stored = new LiUser
            {
                _loginid = "op1", _name = "Operator", _level = 10, _salt = "c2FsdA==", _pass = "HASH",
                _levelncid = "{\"read\":[2],\"write\":[1]}", _levelpcid = "{\"read\":[1],\"write\":[]}",
                _levelncgr1 = "{\"read\":[\"A\"],\"write\":[]}", _levelncgr2 = None,
            };
            var list = new List<LiUser> { new LiUser { _loginid = "admin" }, stored };
            // The leading 1 matches stored's position in list, after the admin entry.
            var form = new LiUserForm(1, list, Machines(), Folders());
            var result = ShowAndDrive(form, () =>
            {
                Assert.Equal("op1", Get<TextBox>(form, "textBoxLoginID").Text);
                Assert.True(Get<RadioButton>(form, "radioButtonLvFullaccess").Checked);
                // In edit mode the password box is hidden and OK is enabled without any password.
                Assert.False(Get<TextBox>(form, "textBoxPassword").Visible);
                Assert.True(Get<Button>(form, "buttonOk").Enabled);
                var m = Grid(form, "dataGridViewMachineList");
                // The expected values, in order, are M1 read, M1 write, M2 read and M2 write, from
                // read [2] and write [1].
                Assert.Equal(new object[] { false, true, true, false }, new[] { m[3, 0].Value, m[4, 0].Value, m[3, 1].Value, m[4, 1].Value });
                Assert.Equal(true, Grid(form, "dataGridViewFolderList")[3, 0].Value);
                Assert.Equal(true, Grid(form, "dataGridViewGroup1List")[1, 0].Value);

                Get<TextBox>(form, "textBoxName").Text = "Renamed";
                // Read-only is expected to give _level 2, while the salt and hash stay as stored.
                Get<RadioButton>(form, "radioButtonLvR").Checked = true;
                // Adding read on row 1 makes the folder read list [1,2].
                Grid(form, "dataGridViewFolderList")[3, 1].Value = true;
                Get<Button>(form, "buttonOk").PerformClick();
            });

            Assert.Equal(DialogResult.OK, result);
            LiUser u = form.user;
            Assert.Equal("Renamed", u._name);
            Assert.Equal(2, u._level);
            Assert.Equal("HASH", u._pass);
            Assert.Equal("c2FsdA==", u._salt);
            Assert.Equal("{\"read\":[2],\"write\":[1]}", u._levelncid);
            Assert.Equal("{\"read\":[1,2],\"write\":[]}", u._levelpcid);
            Assert.Equal("{\"read\":[\"A\"],\"write\":[]}", u._levelncgr1);
        }

        [Fact]
        public void ExistingLoginIdIsRefusedAndTheDialogStaysOpen()
        {
            var form = new LiUserForm(new List<LiUser> { new LiUser { _loginid = "admin" } }, Machines(), Folders());
            string boxSeen = null;
            var result = ShowAndDrive(form, () =>
            {
                // PerformClick does not return while the refusal box is open. This second timer
                // therefore ticks inside that box's loop, records the type of any open form other
                // than this one and closes it, so boxSeen is set by the time the click returns.
                var closer = new Timer { Interval = 200 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        if (f != form)
                        {
                            closer.Stop();
                            boxSeen = f.GetType().Name;
                            f.Close();
                            return;
                        }
                    }
                };
                closer.Start();
                Fill(form, "admin", "pw", "pw");
                Get<Button>(form, "buttonOk").PerformClick();
                Assert.NotNull(boxSeen);
                // The refused click neither set a result nor closed the dialog.
                Assert.Equal(DialogResult.None, form.DialogResult);
                Assert.True(form.Visible);

                // "Admin" differs from the existing "admin" only in case and is accepted, so the
                // duplicate check compares case-sensitively.
                Get<TextBox>(form, "textBoxLoginID").Text = "Admin";
                Get<Button>(form, "buttonOk").PerformClick();
            });

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Admin", form.user._loginid);
        }

        [Fact]
        public void ReadAndReadWriteExcludeEachOtherInEachRow()
        {
            var machines = Machines();
            // The form is shown modelessly and disposed by using. Cell edits reach the MachineData
            // flags without any click on OK.
            using (var form = new LiUserForm(new List<LiUser>(), machines, Folders()))
            {
                form.Show();
                var m = Grid(form, "dataGridViewMachineList");
                // Within one row, ticking read-write after read leaves only read-write, and
                // ticking read again clears read-write.
                m[3, 0].Value = true;
                m[4, 0].Value = true;
                Assert.False(machines[0].flgR);
                Assert.True(machines[0].flgRW);
                m[3, 0].Value = true;
                Assert.True(machines[0].flgR);
                Assert.False(machines[0].flgRW);

                var f = Grid(form, "dataGridViewFolderList");
                // The folder grid follows the same rule: ticking read clears read-write in column
                // 4.
                f[4, 0].Value = true;
                f[3, 0].Value = true;
                Assert.Equal(false, f[4, 0].Value);

                // In both group grids, ticking read-write in column 2 clears read in column 1.
                foreach (string name in new[] { "dataGridViewGroup1List", "dataGridViewGroup2List" })
                {
                    var g = Grid(form, name);
                    g[1, 0].Value = true;
                    g[2, 0].Value = true;
                    Assert.Equal(false, g[1, 0].Value);
                }
            }
        }

        [Fact]
        public void GroupChangeGivesEachMachineTheLesserRightOfItsGroups()
        {
            var machines = Machines();
            using (var form = new LiUserForm(new List<LiUser>(), machines, Folders()))
            {
                form.Show();
                // Each machine gets the lower right of its group1 and group2 rows, ordered none <
                // read < read-write. M3 has an empty group2 and takes its group1 right alone.
                var g1 = Grid(form, "dataGridViewGroup1List");   // A, B
                var g2 = Grid(form, "dataGridViewGroup2List");   // X, Y
                g1[2, 0].Value = true;                           // A: RW
                g2[1, 0].Value = true;                           // X: R
                Assert.True(machines[0].flgR && !machines[0].flgRW);    // RW and R give R
                Assert.True(!machines[1].flgR && !machines[1].flgRW);   // RW and none give none
                g2[2, 1].Value = true;                           // Y: RW
                Assert.True(!machines[1].flgR && machines[1].flgRW);    // RW and RW give RW
                g1[2, 1].Value = true;                           // B: RW, machine 3 has no group2
                Assert.True(!machines[2].flgR && machines[2].flgRW);
                g1[1, 0].Value = true;                           // A: R
                Assert.True(machines[1].flgR && !machines[1].flgRW);    // R and RW give R
            }
        }

        [Fact]
        public void SamePasswordAndSaltAlwaysGiveTheSameHash()
        {
            // Two salts differ, and the hash changes with either the salt or the password. Equal
            // inputs give equal hashes, which is what lets a stored hash be checked again.
            string salt = Password.GenerateSalt();
            Assert.NotEqual(salt, Password.GenerateSalt());
            Assert.Equal(Password.GenerateHashedPassword("pw", salt), Password.GenerateHashedPassword("pw", salt));
            Assert.NotEqual(Password.GenerateHashedPassword("pw", salt), Password.GenerateHashedPassword("pw", Password.GenerateSalt()));
            Assert.NotEqual(Password.GenerateHashedPassword("pw", salt), Password.GenerateHashedPassword("pX", salt));
        }
    }
}
