/*
 * Example caller of the PrgMgrAdmin user dialog (README, part 007). It loads the registered
 * machines from msetting.registermcn, keeps a user list with one stored user ("admin") and two PC
 * data folders, opens LiUserForm to add a user, then to edit the user just added, and prints the
 * user record each dialog hands back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Npgsql;
using PrgMgrAdmin;

namespace PrgMgrAdminExample
{
	static class Program
	{
		const string ConnStr = "Server=127.0.0.1;Port=5432;User Id=postgres;Database=msetting";

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();

			string salt = Password.GenerateSalt();
			var users = new List<LiUser>
			{
				new LiUser
				{
					_loginid = "admin", _name = "Administrator", _level = 10, _salt = salt,
					_pass = Password.GenerateHashedPassword("admin", salt),
					_levelncid = "{\"read\":[],\"write\":[]}", _levelpcid = "{\"read\":[],\"write\":[]}",
					_levelncgr1 = "{\"read\":[],\"write\":[]}", _levelncgr2 = "{\"read\":[],\"write\":[]}",
				},
			};
			var folders = new SortableBindingList<PcDataFolder>
			{
				new PcDataFolder { _sno = 1, _id = 1, _name = "Programs", _path = @"C:\NCData\Programs" },
				new PcDataFolder { _sno = 2, _id = 2, _name = "Backup", _path = @"C:\NCData\Backup" },
			};

			using (var form = new LiUserForm(users, LoadMachines(), folders))
			{
				if (form.ShowDialog() != DialogResult.OK)
				{
					Console.WriteLine("add: cancelled");
					return;
				}
				Print("added", form.user);
				users.Add(form.user);
			}

			// The edit dialog removes the user from the list; the caller puts back the result.
			int idx = users.Count - 1;
			LiUser stored = users[idx];
			using (var form = new LiUserForm(idx, users, LoadMachines(), folders))
			{
				bool ok = form.ShowDialog() == DialogResult.OK;
				users.Insert(idx, ok ? form.user : stored);
				if (ok)
					Print("edited", form.user);
				else
					Console.WriteLine("edit: cancelled");
			}
		}

		/// <summary>Fresh rows for each dialog: the dialog sets the flags on these objects.</summary>
		static SortableBindingList<MachineData> LoadMachines()
		{
			var list = new SortableBindingList<MachineData>();
			using (var con = new NpgsqlConnection(ConnStr))
			{
				con.Open();
				var cmd = new NpgsqlCommand("SELECT _id, _name, _group, _group2 FROM registermcn ORDER BY _sno, _id", con);
				using (var rd = cmd.ExecuteReader())
				{
					while (rd.Read())
					{
						list.Add(new MachineData { id = rd.GetInt32(0), name = rd.GetString(1), group = rd.GetString(2), group2 = rd.GetString(3) });
					}
				}
			}
			return list;
		}

		static void Print(string what, LiUser u)
		{
			Console.WriteLine(what + ": loginid=" + u._loginid + " name=" + u._name + " level=" + u._level);
			Console.WriteLine("  machines=" + u._levelncid + " folders=" + u._levelpcid);
			Console.WriteLine("  group1=" + u._levelncgr1 + " group2=" + u._levelncgr2);
			Console.WriteLine("  salt=" + u._salt + " hash=" + u._pass);
		}
	}
}
