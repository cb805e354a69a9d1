/*
 * A dialog for adding or editing one user: login ID, name, password, a level, and read or write
 * access to machines, data folders and two kinds of machine groups. The constructors take the
 * caller's machine list as is, wrap each folder in a PcDataFolderF, and build lists of distinct
 * group names from each machine's group and group2. Load binds these lists to four grids and, in
 * edit mode, restores their checkboxes from the user's JSON fields. The checkbox handlers commit
 * each click at once and keep R and RW exclusive in a row, and a group change recomputes every
 * machine's flags from its groups. OK turns the checked ids and names into four JSON strings on
 * the user and, in add mode, replaces the password with a salted hash.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace PrgMgrAdmin
{
	public partial class LiUserForm : Form
	{
		/// <summary>
		/// The record being built: a new LiUser in add mode, or a copy of the list entry in edit
		/// mode. GetFormValue and SetLevelJsonStr write into it.
		/// </summary>
		public LiUser user { get; set; }
		/// <summary>
		/// 0 is set by the add constructor and 1 by the edit constructor; Load, SetButtonStatus and
		/// buttonOk_Click branch on it.
		/// </summary>
		private short formMode;
		/// <summary>
		/// FormClosing cancels one close while this is false and sets it back to true.
		/// </summary>
		private bool isClose = true;
		/// <summary>
		/// Used only for the login-ID duplicate check; in edit mode the edited user has already
		/// been removed from it.
		/// </summary>
		private List<LiUser> userList;
		/// <summary>
		/// This is the caller's list itself, not a copy, so flag changes made by the grid and by
		/// the group rule land on the caller's MachineData objects.
		/// </summary>
		SortableBindingList<MachineData> machineList;
		/// <summary>
		/// Rows built by MakePcDataFolderFData, each around a PcDataFolder constructed from the
		/// caller's folder, so the checkbox flags live in the wrapper.
		/// </summary>
		SortableBindingList<PcDataFolderF> pcdatafolderList;
		/// <summary>
		/// Distinct non-empty names taken from machine.group and machine.group2 by MakeGroupData,
		/// in first-seen order.
		/// </summary>
		SortableBindingList<GroupData> group1List;
		SortableBindingList<GroupData> group2List;
		/// <summary>
		/// Row type for the folder grid: sno, id, name and path forward to the wrapped folder's
		/// fields, so the designer's DataPropertyName values "sno", "name" and "path" bind through
		/// them, and flgR and flgRW feed the two checkbox columns.
		/// </summary>
		public class PcDataFolderF
		{
			public PcDataFolder folder {get; set;}
			public bool flgR { get; set; }
			public bool flgRW { get; set; }
			public int sno
			{
				get
				{
					return folder._sno;
				}
				set
				{
					folder._sno = value;
				}
			}
			public int id
			{
				get
				{
					return folder._id;
				}
				set
				{
					folder._id = value;
				}
			}
			public string name
			{
				get
				{
					return folder._name;
				}
				set
				{
					folder._name = value;
				}
			}
			public string path
			{
				get
				{
					return folder._path;
				}
				set
				{
					folder._path = value;
				}
			}
			public PcDataFolderF()
			{
				folder = new PcDataFolder();
				flgR=false;
				flgRW=false;
			}
			public PcDataFolderF(PcDataFolder fldr)
			{
				folder = new PcDataFolder(fldr);
				flgR=false;
				flgRW=false;
			}
			/// <summary>
			/// Unlike the other two constructors, this one carries over the source's flags as well
			/// as the folder.
			/// </summary>
			public PcDataFolderF(PcDataFolderF src)
			{
				this.folder = new PcDataFolder(src.folder);
				this.flgR = src.flgR;
				this.flgRW = src.flgRW;
			}
		}

		/// <summary>
		/// JSON shape for machine and folder access, serialized as {"read":[ids],"write":[ids]}; it
		/// is used for _levelncid and _levelpcid.
		/// </summary>
		[JsonObject]
		public class AccessLevel
		{
			[JsonProperty("read")]
			public List<int> read { get; set; }
			[JsonProperty("write")]
			public List<int> write { get; set; }

			/// <summary>
			/// Starting with empty lists means a user with nothing checked serializes to
			/// {"read":[],"write":[]}, not to null entries.
			/// </summary>
			public AccessLevel()
			{
				read = new List<int>();
				write = new List<int>();
			}
		}

		/// <summary>
		/// The same read/write shape, keyed by group name instead of id; it is used for _levelncgr1
		/// and _levelncgr2.
		/// </summary>
		[JsonObject]
		public class AccessLevelGroup
		{
			[JsonProperty("read")]
			public List<string> read { get; set; }
			[JsonProperty("write")]
			public List<string> write { get; set; }

			public AccessLevelGroup()
			{
				read = new List<string>();
				write = new List<string>();
			}
		}

		/// <summary>
		/// A row in a group grid, with name bound to the text column and flgR and flgRW bound to
		/// the two checkbox columns.
		/// </summary>
		public class GroupData
		{
			public string name { get; set; }
			public bool flgR { get; set; }
			public bool flgRW { get; set; }

			public GroupData()
			{
				name = "";
				flgR = false;
				flgRW = false;
			}

			public GroupData(string grpName)
			{
				name = grpName;
				flgR = false;
				flgRW = false;
			}
		}


		public LiUserForm(List<LiUser> list, SortableBindingList<MachineData> mList, SortableBindingList<PcDataFolder> fList)
		{
			InitializeComponent();
			formMode = 0;
			this.user = new LiUser();
			userList = list;
			this.machineList = mList;
			MakePcDataFolderFData(fList, out this.pcdatafolderList);
			MakeGroupData(mList, true, out this.group1List);
			MakeGroupData(mList, false, out this.group2List);
		}

		/// <summary>
		/// idx must be a valid index into list. The entry is copied first and then removed from the
		/// caller's list, so the OK duplicate check does not match the user's own unchanged login
		/// ID.
		/// </summary>
		public LiUserForm(int idx, List<LiUser> list, SortableBindingList<MachineData> mList, SortableBindingList<PcDataFolder> fList)
		{
			InitializeComponent();
			formMode = 1;
			this.user = new LiUser(list[idx]);
			userList = list;
			userList.RemoveAt(idx);
			this.machineList = mList;
			MakePcDataFolderFData(fList, out this.pcdatafolderList);
			MakeGroupData(mList, true, out this.group1List);
			MakeGroupData(mList, false, out this.group2List);
		}

		private void LiUserForm_Load(object sender, EventArgs e)
		{
			// A new user defaults to the read level, and OK stays disabled until SetButtonStatus
			// sees valid input.
			if (formMode == 0)
			{
				radioButtonLvR.Checked = true;
				buttonOk.Enabled = false;
			}
			else if (formMode == 1)
			{
				// The stored password is put into the hidden box, so GetFormValue writes the same
				// value back to _pass and edit mode leaves the stored password as it was.
				SetFormValue(1);
				textBoxPassword.Visible = false;
				textBoxPasswordCnf.Visible = false;
				checkBoxShowPassword.Visible = false;
				labelPassword.Visible = false;
				labelCnfPwd.Visible = false;
				this.ActiveControl = buttonOk;
			}

			// With AutoGenerateColumns off, only the designer columns appear, and they bind by
			// their DataPropertyName.
			dataGridViewMachineList.AutoGenerateColumns = false;
			dataGridViewMachineList.DataSource = this.machineList;
			dataGridViewMachineList.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewFolderList.AutoGenerateColumns = false;
			dataGridViewFolderList.DataSource = this.pcdatafolderList;
			dataGridViewFolderList.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewFolderList.Columns[1].HeaderCell.Value =
			   Properties.Resources.IDS_DISPNAME;
			dataGridViewFolderList.Columns[2].HeaderCell.Value =
			   Properties.Resources.IDS_FLDRPATH;

			dataGridViewGroup1List.AutoGenerateColumns = false;
			dataGridViewGroup1List.DataSource = this.group1List;
			dataGridViewGroup1List.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewGroup2List.AutoGenerateColumns = false;
			dataGridViewGroup2List.DataSource = this.group2List;
			dataGridViewGroup2List.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

			// The stored access is applied after the lists are bound, during Load, before the form
			// is first shown.
			if(formMode == 1)
			{
				SetRWFlg(user, this.machineList, this.pcdatafolderList, group1List, group2List);
			}

			// Full-row selection would otherwise start with a highlighted row in each grid.
			dataGridViewMachineList.ClearSelection();
			dataGridViewFolderList.ClearSelection();
			dataGridViewGroup1List.ClearSelection();
			dataGridViewGroup2List.ClearSelection();
		}

		/// <summary>
		/// Level mapping: full access is 10, RW is 3, and anything else is 2.
		/// </summary>
		private void GetFormValue()
		{
			user._loginid = textBoxLoginID.Text;
			user._name = textBoxName.Text;
			user._pass = textBoxPassword.Text;

			if(radioButtonLvFullaccess.Checked == true)
				user._level = 10;
			else if (radioButtonLvRW.Checked == true)
				user._level = 3;
			else
				user._level = 2;
		}

		/// <summary>
		/// Any stored level other than 10 or 3 shows as R; for example, a level of 5 would be saved
		/// back as 2 after OK.
		/// </summary>
		private void SetFormValue(short mode)
		{
			textBoxLoginID.Text = user._loginid;
			textBoxName.Text = user._name;
			if (mode == 1)
				textBoxPassword.Text = user._pass;
			else
				textBoxPassword.Text = "";

			switch (user._level)
			{
				case 10:
					radioButtonLvFullaccess.Checked = true;
					break;
				case 3:
					radioButtonLvRW.Checked = true;
					break;
				default:
					radioButtonLvR.Checked = true;
					break;
			}
		}

		private void checkBoxShowPassword_CheckedChanged(object sender, EventArgs e)
		{
			if (checkBoxShowPassword.Checked)
			{
				textBoxPassword.UseSystemPasswordChar = false;
				textBoxPasswordCnf.UseSystemPasswordChar = false;
			}
			else
			{
				textBoxPassword.UseSystemPasswordChar = true;
				textBoxPasswordCnf.UseSystemPasswordChar = true;
			}
		}

		/// <summary>
		/// Add mode needs a login ID, a password and an exactly equal confirmation, so "abc"/"abc"
		/// enables OK and "abc"/"abC" does not. Edit mode hides the password boxes and needs only
		/// the login ID.
		/// </summary>
		private void SetButtonStatus()
		{
			if (formMode == 0)
			{
				if (textBoxLoginID.TextLength > 0
					&& textBoxPassword.TextLength > 0
					&& String.Equals(textBoxPassword.Text, textBoxPasswordCnf.Text))
				{
					buttonOk.Enabled = true;
				}
				else
				{
					buttonOk.Enabled = false;
				}
			}
			else if (formMode == 1)
			{
				if (textBoxLoginID.TextLength > 0)
				{
					buttonOk.Enabled = true;
				}
				else
				{
					buttonOk.Enabled = false;
				}
			}
		}

		/// <summary>
		/// The form closes with DialogResult.OK at the end of this handler; a refused login ID
		/// returns before that, so the dialog stays open. (A DialogResult on the button itself
		/// closes the form under Mono before this handler runs.)
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			// The comparison is ordinal and case-sensitive, so "admin" is refused if "admin"
			// exists, but "Admin" is accepted.
			foreach (var item in userList)
			{
				if (String.Equals(item._loginid, textBoxLoginID.Text))
				{
					CustomMessageBox.Show(this, Properties.Resources.IDS_ALRDYEXISID, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

			GetFormValue();

			// The four JSON strings are rebuilt from the current grid checkboxes in both modes.
			if ((formMode == 0) || (formMode == 1))
			{
				SetLevelJsonStr(machineList, pcdatafolderList, group1List, group2List, user);
			}

			// Only a new user's password is salted and hashed here; in edit mode _pass still holds
			// the value loaded earlier.
			if (formMode == 0)
			{
				user._salt = Password.GenerateSalt();
				user._pass = Password.GenerateHashedPassword(user._pass, user._salt);
			}
			this.DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// Rows keep the source order. The method returns true in every case.
		/// </summary>
		private bool MakePcDataFolderFData(SortableBindingList<PcDataFolder> src, out SortableBindingList<PcDataFolderF> fList)
		{
			fList = new SortableBindingList<PcDataFolderF>();
			foreach (PcDataFolder folder in src)
			{
				fList.Add(new PcDataFolderF(folder));
			}
			return true;
		}

		private void textBoxLoginID_TextChanged(object sender, EventArgs e)
		{
			SetButtonStatus();
		}

		private void textBoxPassword_TextChanged(object sender, EventArgs e)
		{
			SetButtonStatus();
		}

		private void textBoxPasswordCnf_TextChanged(object sender, EventArgs e)
		{
			SetButtonStatus();
		}

		/// <summary>
		/// This cancels exactly one close while isClose is false.
		/// </summary>
		private void LiUserForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (isClose == false)
			{
				isClose = true;
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Committing at once makes CellValueChanged fire on the click itself rather than when the
		/// cell loses focus. Column 3 is R and column 4 is RW.
		/// </summary>
		private void dataGridViewMachineList_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			Point point = dataGridViewMachineList.CurrentCellAddress;
			if ((point.X == 3) ||
				((dataGridViewMachineList.CurrentCellAddress.X == 4) && (dataGridViewMachineList.IsCurrentCellDirty)))
			{
				dataGridViewMachineList.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}

		}

		/// <summary>
		/// The header row arrives with index -1. Checking one box clears the other, so each row is
		/// R, RW or neither; the cleared cell fires this handler again, but with false, so nothing
		/// further happens.
		/// </summary>
		private void dataGridViewMachineList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex == 3)
			{
				//	チェックされた場合
				if ((bool)dataGridViewMachineList[e.ColumnIndex, e.RowIndex].Value == true)
				{
					//	書込みのチェックを外す
					dataGridViewMachineList[4, e.RowIndex].Value = false;
				}
			}
			else if (e.ColumnIndex == 4)
			{
				//	チェックされた場合
				if ((bool)dataGridViewMachineList[e.ColumnIndex, e.RowIndex].Value == true)
				{
					//	読込みのチェックを外す
					dataGridViewMachineList[3, e.RowIndex].Value = false;
				}
			}
		}

		private void dataGridViewFolderList_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			Point point = dataGridViewFolderList.CurrentCellAddress;
			if ((point.X == 3) ||
				((dataGridViewFolderList.CurrentCellAddress.X == 4) && (dataGridViewFolderList.IsCurrentCellDirty)))
			{
				dataGridViewFolderList.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}

		}

		private void dataGridViewFolderList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex == 3)
			{
				//	チェックされた場合
				if ((bool)dataGridViewFolderList[e.ColumnIndex, e.RowIndex].Value == true)
				{
					//	書込みのチェックを外す
					dataGridViewFolderList[4, e.RowIndex].Value = false;
				}
			}
			else if (e.ColumnIndex == 4)
			{
				//	チェックされた場合
				if ((bool)dataGridViewFolderList[e.ColumnIndex, e.RowIndex].Value == true)
				{
					//	読込みのチェックを外す
					dataGridViewFolderList[3, e.RowIndex].Value = false;
				}
			}
		}

		/// <summary>
		/// The group grids have only three columns, so R and RW are columns 1 and 2 here.
		/// </summary>
		private void dataGridViewGroupList_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			Point point = dataGridViewGroup1List.CurrentCellAddress;
			if ((point.X == 1) ||
				((dataGridViewGroup1List.CurrentCellAddress.X == 2) && (dataGridViewGroup1List.IsCurrentCellDirty)))
			{
				dataGridViewGroup1List.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}

		}
		/// <summary>
		/// After the exclusivity step, every machine's flags are recomputed from the group lists.
		/// The machine grid is invalidated because its row objects changed outside the grid.
		/// </summary>
		private void dataGridViewGroupList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex == 1)
			{
				//	チェックされた場合
				if ((bool)dataGridViewGroup1List[e.ColumnIndex, e.RowIndex].Value == true)
				{
					//	書込みのチェックを外す
					dataGridViewGroup1List[2, e.RowIndex].Value = false;
				}
			}
			else if (e.ColumnIndex == 2)
			{
				//	チェックされた場合
				if ((bool)dataGridViewGroup1List[e.ColumnIndex, e.RowIndex].Value == true)
				{
					//	読込みのチェックを外す
					dataGridViewGroup1List[1, e.RowIndex].Value = false;
				}
			}

			SetRWFlg(group1List, group2List, machineList);
			dataGridViewMachineList.Invalidate();
		}

		private void dataGridViewGroup2List_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			Point point = dataGridViewGroup2List.CurrentCellAddress;
			if ((point.X == 1) ||
				((dataGridViewGroup2List.CurrentCellAddress.X == 2) && (dataGridViewGroup2List.IsCurrentCellDirty)))
			{
				dataGridViewGroup2List.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}

		}

		/// <summary>
		/// Same as the group-1 handler, for group2, and it also reapplies the group rule to all
		/// machines.
		/// </summary>
		private void dataGridViewGroup2List_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex == 1)
			{
				//	チェックされた場合
				if ((bool)dataGridViewGroup2List[e.ColumnIndex, e.RowIndex].Value == true)
				{
					//	書込みのチェックを外す
					dataGridViewGroup2List[2, e.RowIndex].Value = false;
				}
			}
			else if (e.ColumnIndex == 2)
			{
				//	チェックされた場合
				if ((bool)dataGridViewGroup2List[e.ColumnIndex, e.RowIndex].Value == true)
				{
					//	読込みのチェックを外す
					dataGridViewGroup2List[1, e.RowIndex].Value = false;
				}
			}
			SetRWFlg(group1List, group2List, machineList);
			dataGridViewMachineList.Invalidate();
		}

		/// <summary>
		/// Each grid's click clears the selection in the other three, so at most one grid shows a
		/// selected row.
		/// </summary>
		private void dataGridViewMachineList_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			dataGridViewFolderList.ClearSelection();
			dataGridViewGroup1List.ClearSelection();
			dataGridViewGroup2List.ClearSelection();
		}

		private void dataGridViewFolderList_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			dataGridViewMachineList.ClearSelection();
			dataGridViewGroup1List.ClearSelection();
			dataGridViewGroup2List.ClearSelection();
		}

		private void dataGridViewGroupList_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			dataGridViewFolderList.ClearSelection();
			dataGridViewMachineList.ClearSelection();
			dataGridViewGroup2List.ClearSelection();
		}

		private void dataGridViewGroup2List_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			dataGridViewFolderList.ClearSelection();
			dataGridViewMachineList.ClearSelection();
			dataGridViewGroup1List.ClearSelection();
		}

		private void SetLevelJsonStr(BindingList<MachineData> machineList, BindingList<PcDataFolderF> pcdatafolderList, BindingList<GroupData> group1, BindingList<GroupData> group2, LiUser user)
		{
			user._levelncid = MakeJsonStrLvmcid(machineList);
			user._levelpcid = MakeJsonStrLvpcid(pcdatafolderList);
			user._levelncgr1 = MakeJsonStrLvGroup(group1);
			user._levelncgr2 = MakeJsonStrLvGroup(group2);
		}

		/// <summary>
		/// For example, machine 4 checked R and machine 7 checked RW give {"read":[4],"write":[7]}.
		/// </summary>
		string MakeJsonStrLvmcid(BindingList<MachineData> mList)
		{
			AccessLevel al = new AccessLevel();
			
			foreach(var item in mList)
			{
				if(item.flgR)
				{
					al.read.Add(item.id);
				}
				if (item.flgRW)
				{
					al.write.Add(item.id);
				}
			}
			return JsonConvert.SerializeObject(al);
		}

		string MakeJsonStrLvpcid(BindingList<PcDataFolderF> pcList)
		{
			AccessLevel al = new AccessLevel();

			foreach (var item in pcList)
			{
				if (item.flgR)
				{
					al.read.Add(item.id);
				}
				if (item.flgRW)
				{
					al.write.Add(item.id);
				}
			}
			return JsonConvert.SerializeObject(al);
		}

		/// <summary>
		/// Flags are only set to true, never cleared; if the JSON deserializes to null, nothing is
		/// changed.
		/// </summary>
		private void SetRWFlg(LiUser user, BindingList<MachineData> machineList)
		{
			AccessLevel al;

			al = JsonConvert.DeserializeObject<AccessLevel>(user._levelncid);
			if (al == null)
			{
				return;
			}

			foreach (var machine in machineList)
			{
				foreach (var id in al.read)
				{
					if (machine.id == id)
					{
						machine.flgR = true;
						break;
					}
				}
				foreach (var id in al.write)
				{
					if (machine.id == id)
					{
						machine.flgRW = true;
						break;
					}
				}
			}
		}

		private void SetRWFlg(LiUser user, BindingList<PcDataFolderF> pcList)
		{
			AccessLevel al;

			al = JsonConvert.DeserializeObject<AccessLevel>(user._levelpcid);
			if (al == null)
			{
				return;
			}

			foreach (var pc in pcList)
			{
				foreach (var id in al.read)
				{
					if (pc.id == id)
					{
						pc.flgR = true;
						break;
					}
				}
				foreach (var id in al.write)
				{
					if (pc.id == id)
					{
						pc.flgRW = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Names match exactly, so a group renamed since the JSON was stored is no longer checked.
		/// </summary>
		private void SetRWFlg(LiUser user, bool isGrp1, BindingList<GroupData> grpList)
		{
			string groupStr;
			AccessLevelGroup alg;

			if(isGrp1)
			{
				groupStr = user._levelncgr1;
			}
			else
			{
				groupStr = user._levelncgr2;
			}

			alg = JsonConvert.DeserializeObject<AccessLevelGroup>(groupStr);
			if (alg == null)
			{
				return;
			}

			foreach (var grp in grpList)
			{
				foreach (var gstr in alg.read)
				{
					if (grp.name == gstr)
					{
						grp.flgR = true;
						break;
					}
				}
				foreach (var gstr in alg.write)
				{
					if (grp.name == gstr)
					{
						grp.flgRW = true;
						break;
					}
				}
			}

		}

		/// <summary>
		/// Machine flags are restored straight from _levelncid; the group rule runs only when a
		/// group checkbox changes later.
		/// </summary>
		private void SetRWFlg(LiUser user, BindingList<MachineData> machineList, BindingList<PcDataFolderF> pcList, BindingList<GroupData> grp1List, BindingList<GroupData> grp2List)
		{
			SetRWFlg(user, machineList);
			SetRWFlg(user, pcList);
			SetRWFlg(user, true, grp1List);
			SetRWFlg(user, false, grp2List);
		}

		/// <summary>
		/// For example, group "A" checked R gives {"read":["A"],"write":[]}.
		/// </summary>
		string MakeJsonStrLvGroup(BindingList<GroupData> gData)
		{
			AccessLevelGroup alg = new AccessLevelGroup();
			
			foreach(var item in gData)
			{
				if(item.flgR)
				{
					alg.read.Add(item.name);
				}
				if (item.flgRW)
				{
					alg.write.Add(item.name);
				}
			}
			return JsonConvert.SerializeObject(alg);
		}

		void SetRWFlg(BindingList<GroupData> grp1List, BindingList<GroupData> grp2List, BindingList<MachineData> machineList)
		{
			foreach (var machineData in machineList)
			{
				SetRWFlg(grp1List, grp2List, machineData);
			}
		}

		/// <summary>
		/// With the order none &lt; R &lt; RW, a machine gets the weaker of its two groups' states.
		/// If only one group is found, the machine copies that group's state; if neither is found
		/// (an empty or unlisted name), the machine is left as it is. For example, g1 RW and g2 R
		/// give R, and g1 R and g2 with no access give none.
		/// </summary>
		void SetRWFlg(BindingList<GroupData> grp1List, BindingList<GroupData> grp2List, MachineData machine)
		{
			GroupData g1 = FindGroupData(machine.group, grp1List);
			GroupData g2 = FindGroupData(machine.group2, grp2List);

			if((g1 == null)&&(g2==null))
			{
				//	何もしない
			}
			else if(g1==null)
			{
				//	g2のみ 
				if (g2.flgR == true)
				{
					machine.flgR = true;
					machine.flgRW = false;
				}
				else if(g2.flgRW == true)
				{
					machine.flgR = false;
					machine.flgRW = true;
				}
				else
				{
					machine.flgR = false;
					machine.flgRW = false;
				}
			}
			else if(g2==null)
			{
				//	g1のみ
				if (g1.flgR == true)
				{
					machine.flgR = true;
					machine.flgRW = false;
				}
				else if (g1.flgRW == true)
				{
					machine.flgR = false;
					machine.flgRW = true;
				}
				else
				{
					machine.flgR = false;
					machine.flgRW = false;
				}
			}
			else
			{
				//	ともにあり
				if((g1.flgR == false)&&(g1.flgRW == false))
				{
					//	g1は参照できない場合
					machine.flgR = false;
					machine.flgRW = false;
				}
				else if(g1.flgR==true)
				{
					//	g1は参照可能
					if ((g2.flgRW == true) || (g2.flgR == true))
					{
						machine.flgR = true;
						machine.flgRW = false;
					}
					else
					{
						machine.flgR = false;
						machine.flgRW = false;
					}
				}
				else//	g1.flgRW == true
				{
					//	g1は書込み可能
					if (g2.flgR == true)
					{
						machine.flgR = true;
						machine.flgRW = false;
					}
					else if (g2.flgRW == true)
					{
						machine.flgR = false;
						machine.flgRW = true;
					}
					else
					{
						machine.flgR = false;
						machine.flgRW = false;
					}
				}

			}
		}

		/// <summary>
		/// A linear exact-name search that returns the first match, or null when no entry matches.
		/// </summary>
		GroupData FindGroupData(string name, BindingList<GroupData> list)
		{
			foreach(var grpData in list)
			{
				if(grpData.name == name)
				{
					return grpData;
				}
			}
			return null;
		}

		/// <summary>
		/// Empty names are skipped and duplicates are added once; for example, groups "A", "B",
		/// "A", "" give rows A and B. The method returns true in every case.
		/// </summary>
		private bool MakeGroupData(SortableBindingList<MachineData> machineList, bool isGrp1, out SortableBindingList<GroupData> groupList)
		{
			groupList = new SortableBindingList<GroupData>();
			bool matched;
			string groupName;

			foreach(var machine in machineList)
			{
				matched = true;
				if (isGrp1)
				{
					groupName = machine.group;
				}
				else
				{
					groupName = machine.group2;
				}

				if (groupName.Length >= 1)
				{
					foreach (var grpData in groupList)
					{
						if (groupName == grpData.name)
						{
							matched = false;
						}
					}

					if (matched)
					{
						GroupData grp = new GroupData(groupName);
						groupList.Add(grp);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Shown runs after layout and font autoscaling, so the size captured here is the final
		/// size at first display.
		/// </summary>
		private void LiUserForm_Shown(object sender, EventArgs e)
		{
			//	ウィンドウ拡大禁止
			this.MaximumSize = new Size(this.Width, this.Height);
		}
	}
}
