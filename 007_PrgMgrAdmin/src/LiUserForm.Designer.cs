namespace PrgMgrAdmin
{
	partial class LiUserForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LiUserForm));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBoxShowPassword = new System.Windows.Forms.CheckBox();
			this.labelCnfPwd = new System.Windows.Forms.Label();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.dataGridViewMachineList = new System.Windows.Forms.DataGridView();
			this.ColumnGroup1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnGroup2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnFlgR = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.ColumnFlgRW = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.dataGridViewFolderList = new System.Windows.Forms.DataGridView();
			this.ColumnSno = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnDispName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnFlgFldrR = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.ColumnFlgFldrRW = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.groupBoxLevel = new System.Windows.Forms.GroupBox();
			this.radioButtonLvFullaccess = new System.Windows.Forms.RadioButton();
			this.radioButtonLvRW = new System.Windows.Forms.RadioButton();
			this.radioButtonLvR = new System.Windows.Forms.RadioButton();
			this.label4 = new System.Windows.Forms.Label();
			this.dataGridViewGroup1List = new System.Windows.Forms.DataGridView();
			this.ColumnGrpListGroup1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnGrpListFlgR = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.ColumnGrpListFlgRW = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBoxDataFolder = new System.Windows.Forms.GroupBox();
			this.groupBoxMachine = new System.Windows.Forms.GroupBox();
			this.dataGridViewGroup2List = new System.Windows.Forms.DataGridView();
			this.ColumnGrp2ListName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnGrp2ListFlgR = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.ColumnGrp2ListFlgRW = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.textBoxPasswordCnf = new MyTextBox();
			this.textBoxPassword = new MyTextBox();
			this.textBoxLoginID = new MyTextBox();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewMachineList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewFolderList)).BeginInit();
			this.groupBoxLevel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroup1List)).BeginInit();
			this.groupBoxDataFolder.SuspendLayout();
			this.groupBoxMachine.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroup2List)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// checkBoxShowPassword
			// 
			resources.ApplyResources(this.checkBoxShowPassword, "checkBoxShowPassword");
			this.checkBoxShowPassword.Name = "checkBoxShowPassword";
			this.checkBoxShowPassword.UseVisualStyleBackColor = true;
			this.checkBoxShowPassword.CheckedChanged += new System.EventHandler(this.checkBoxShowPassword_CheckedChanged);
			// 
			// labelCnfPwd
			// 
			resources.ApplyResources(this.labelCnfPwd, "labelCnfPwd");
			this.labelCnfPwd.Name = "labelCnfPwd";
			// 
			// labelPassword
			// 
			resources.ApplyResources(this.labelPassword, "labelPassword");
			this.labelPassword.Name = "labelPassword";
			// 
			// textBoxName
			// 
			resources.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// label3
			// 
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// dataGridViewMachineList
			// 
			this.dataGridViewMachineList.AllowUserToAddRows = false;
			this.dataGridViewMachineList.AllowUserToDeleteRows = false;
			this.dataGridViewMachineList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewMachineList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ColumnGroup1,
			this.ColumnGroup2,
			this.ColumnName,
			this.ColumnFlgR,
			this.ColumnFlgRW});
			resources.ApplyResources(this.dataGridViewMachineList, "dataGridViewMachineList");
			this.dataGridViewMachineList.MultiSelect = false;
			this.dataGridViewMachineList.Name = "dataGridViewMachineList";
			this.dataGridViewMachineList.RowHeadersVisible = false;
			this.dataGridViewMachineList.RowTemplate.Height = 21;
			this.dataGridViewMachineList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewMachineList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMachineList_CellClick);
			this.dataGridViewMachineList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMachineList_CellValueChanged);
			this.dataGridViewMachineList.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewMachineList_CurrentCellDirtyStateChanged);
			// 
			// ColumnGroup1
			// 
			this.ColumnGroup1.DataPropertyName = "group";
			dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.ColumnGroup1.DefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.ColumnGroup1, "ColumnGroup1");
			this.ColumnGroup1.Name = "ColumnGroup1";
			this.ColumnGroup1.ReadOnly = true;
			// 
			// ColumnGroup2
			// 
			this.ColumnGroup2.DataPropertyName = "group2";
			dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.ColumnGroup2.DefaultCellStyle = dataGridViewCellStyle2;
			resources.ApplyResources(this.ColumnGroup2, "ColumnGroup2");
			this.ColumnGroup2.Name = "ColumnGroup2";
			this.ColumnGroup2.ReadOnly = true;
			// 
			// ColumnName
			// 
			this.ColumnName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnName.DataPropertyName = "name";
			dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.ColumnName.DefaultCellStyle = dataGridViewCellStyle3;
			resources.ApplyResources(this.ColumnName, "ColumnName");
			this.ColumnName.Name = "ColumnName";
			this.ColumnName.ReadOnly = true;
			// 
			// ColumnFlgR
			// 
			this.ColumnFlgR.DataPropertyName = "flgR";
			resources.ApplyResources(this.ColumnFlgR, "ColumnFlgR");
			this.ColumnFlgR.Name = "ColumnFlgR";
			this.ColumnFlgR.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// ColumnFlgRW
			// 
			this.ColumnFlgRW.DataPropertyName = "flgRW";
			resources.ApplyResources(this.ColumnFlgRW, "ColumnFlgRW");
			this.ColumnFlgRW.Name = "ColumnFlgRW";
			this.ColumnFlgRW.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewFolderList
			// 
			this.dataGridViewFolderList.AllowUserToAddRows = false;
			this.dataGridViewFolderList.AllowUserToDeleteRows = false;
			this.dataGridViewFolderList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewFolderList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ColumnSno,
			this.ColumnDispName,
			this.ColumnPath,
			this.ColumnFlgFldrR,
			this.ColumnFlgFldrRW});
			resources.ApplyResources(this.dataGridViewFolderList, "dataGridViewFolderList");
			this.dataGridViewFolderList.MultiSelect = false;
			this.dataGridViewFolderList.Name = "dataGridViewFolderList";
			this.dataGridViewFolderList.RowHeadersVisible = false;
			this.dataGridViewFolderList.RowTemplate.Height = 21;
			this.dataGridViewFolderList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewFolderList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewFolderList_CellClick);
			this.dataGridViewFolderList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewFolderList_CellValueChanged);
			this.dataGridViewFolderList.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewFolderList_CurrentCellDirtyStateChanged);
			// 
			// ColumnSno
			// 
			this.ColumnSno.DataPropertyName = "sno";
			resources.ApplyResources(this.ColumnSno, "ColumnSno");
			this.ColumnSno.Name = "ColumnSno";
			// 
			// ColumnDispName
			// 
			this.ColumnDispName.DataPropertyName = "name";
			dataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.ColumnDispName.DefaultCellStyle = dataGridViewCellStyle4;
			resources.ApplyResources(this.ColumnDispName, "ColumnDispName");
			this.ColumnDispName.Name = "ColumnDispName";
			this.ColumnDispName.ReadOnly = true;
			// 
			// ColumnPath
			// 
			this.ColumnPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnPath.DataPropertyName = "path";
			dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.ColumnPath.DefaultCellStyle = dataGridViewCellStyle5;
			resources.ApplyResources(this.ColumnPath, "ColumnPath");
			this.ColumnPath.Name = "ColumnPath";
			this.ColumnPath.ReadOnly = true;
			// 
			// ColumnFlgFldrR
			// 
			this.ColumnFlgFldrR.DataPropertyName = "flgR";
			resources.ApplyResources(this.ColumnFlgFldrR, "ColumnFlgFldrR");
			this.ColumnFlgFldrR.Name = "ColumnFlgFldrR";
			this.ColumnFlgFldrR.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// ColumnFlgFldrRW
			// 
			this.ColumnFlgFldrRW.DataPropertyName = "flgRW";
			resources.ApplyResources(this.ColumnFlgFldrRW, "ColumnFlgFldrRW");
			this.ColumnFlgFldrRW.Name = "ColumnFlgFldrRW";
			this.ColumnFlgFldrRW.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// groupBoxLevel
			// 
			this.groupBoxLevel.Controls.Add(this.radioButtonLvFullaccess);
			this.groupBoxLevel.Controls.Add(this.radioButtonLvRW);
			this.groupBoxLevel.Controls.Add(this.radioButtonLvR);
			resources.ApplyResources(this.groupBoxLevel, "groupBoxLevel");
			this.groupBoxLevel.Name = "groupBoxLevel";
			this.groupBoxLevel.TabStop = false;
			// 
			// radioButtonLvFullaccess
			// 
			resources.ApplyResources(this.radioButtonLvFullaccess, "radioButtonLvFullaccess");
			this.radioButtonLvFullaccess.Name = "radioButtonLvFullaccess";
			this.radioButtonLvFullaccess.TabStop = true;
			this.radioButtonLvFullaccess.UseVisualStyleBackColor = true;
			// 
			// radioButtonLvRW
			// 
			resources.ApplyResources(this.radioButtonLvRW, "radioButtonLvRW");
			this.radioButtonLvRW.Name = "radioButtonLvRW";
			this.radioButtonLvRW.TabStop = true;
			this.radioButtonLvRW.UseVisualStyleBackColor = true;
			// 
			// radioButtonLvR
			// 
			resources.ApplyResources(this.radioButtonLvR, "radioButtonLvR");
			this.radioButtonLvR.Name = "radioButtonLvR";
			this.radioButtonLvR.TabStop = true;
			this.radioButtonLvR.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// dataGridViewGroup1List
			// 
			this.dataGridViewGroup1List.AllowUserToAddRows = false;
			this.dataGridViewGroup1List.AllowUserToDeleteRows = false;
			this.dataGridViewGroup1List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewGroup1List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ColumnGrpListGroup1,
			this.ColumnGrpListFlgR,
			this.ColumnGrpListFlgRW});
			resources.ApplyResources(this.dataGridViewGroup1List, "dataGridViewGroup1List");
			this.dataGridViewGroup1List.MultiSelect = false;
			this.dataGridViewGroup1List.Name = "dataGridViewGroup1List";
			this.dataGridViewGroup1List.RowHeadersVisible = false;
			this.dataGridViewGroup1List.RowTemplate.Height = 21;
			this.dataGridViewGroup1List.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewGroup1List.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGroupList_CellClick);
			this.dataGridViewGroup1List.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGroupList_CellValueChanged);
			this.dataGridViewGroup1List.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewGroupList_CurrentCellDirtyStateChanged);
			// 
			// ColumnGrpListGroup1
			// 
			this.ColumnGrpListGroup1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnGrpListGroup1.DataPropertyName = "name";
			dataGridViewCellStyle6.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.ColumnGrpListGroup1.DefaultCellStyle = dataGridViewCellStyle6;
			resources.ApplyResources(this.ColumnGrpListGroup1, "ColumnGrpListGroup1");
			this.ColumnGrpListGroup1.Name = "ColumnGrpListGroup1";
			this.ColumnGrpListGroup1.ReadOnly = true;
			// 
			// ColumnGrpListFlgR
			// 
			this.ColumnGrpListFlgR.DataPropertyName = "flgR";
			resources.ApplyResources(this.ColumnGrpListFlgR, "ColumnGrpListFlgR");
			this.ColumnGrpListFlgR.Name = "ColumnGrpListFlgR";
			this.ColumnGrpListFlgR.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// ColumnGrpListFlgRW
			// 
			this.ColumnGrpListFlgRW.DataPropertyName = "flgRW";
			resources.ApplyResources(this.ColumnGrpListFlgRW, "ColumnGrpListFlgRW");
			this.ColumnGrpListFlgRW.Name = "ColumnGrpListFlgRW";
			this.ColumnGrpListFlgRW.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// groupBoxDataFolder
			// 
			this.groupBoxDataFolder.Controls.Add(this.dataGridViewFolderList);
			resources.ApplyResources(this.groupBoxDataFolder, "groupBoxDataFolder");
			this.groupBoxDataFolder.Name = "groupBoxDataFolder";
			this.groupBoxDataFolder.TabStop = false;
			// 
			// groupBoxMachine
			// 
			this.groupBoxMachine.Controls.Add(this.dataGridViewGroup2List);
			this.groupBoxMachine.Controls.Add(this.label6);
			this.groupBoxMachine.Controls.Add(this.dataGridViewGroup1List);
			this.groupBoxMachine.Controls.Add(this.label4);
			this.groupBoxMachine.Controls.Add(this.dataGridViewMachineList);
			resources.ApplyResources(this.groupBoxMachine, "groupBoxMachine");
			this.groupBoxMachine.Name = "groupBoxMachine";
			this.groupBoxMachine.TabStop = false;
			// 
			// dataGridViewGroup2List
			// 
			this.dataGridViewGroup2List.AllowUserToAddRows = false;
			this.dataGridViewGroup2List.AllowUserToDeleteRows = false;
			this.dataGridViewGroup2List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewGroup2List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ColumnGrp2ListName,
			this.ColumnGrp2ListFlgR,
			this.ColumnGrp2ListFlgRW});
			resources.ApplyResources(this.dataGridViewGroup2List, "dataGridViewGroup2List");
			this.dataGridViewGroup2List.MultiSelect = false;
			this.dataGridViewGroup2List.Name = "dataGridViewGroup2List";
			this.dataGridViewGroup2List.RowHeadersVisible = false;
			this.dataGridViewGroup2List.RowTemplate.Height = 21;
			this.dataGridViewGroup2List.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewGroup2List.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGroup2List_CellClick);
			this.dataGridViewGroup2List.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGroup2List_CellValueChanged);
			this.dataGridViewGroup2List.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewGroup2List_CurrentCellDirtyStateChanged);
			// 
			// ColumnGrp2ListName
			// 
			this.ColumnGrp2ListName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnGrp2ListName.DataPropertyName = "name";
			dataGridViewCellStyle7.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.ColumnGrp2ListName.DefaultCellStyle = dataGridViewCellStyle7;
			resources.ApplyResources(this.ColumnGrp2ListName, "ColumnGrp2ListName");
			this.ColumnGrp2ListName.Name = "ColumnGrp2ListName";
			this.ColumnGrp2ListName.ReadOnly = true;
			// 
			// ColumnGrp2ListFlgR
			// 
			this.ColumnGrp2ListFlgR.DataPropertyName = "flgR";
			resources.ApplyResources(this.ColumnGrp2ListFlgR, "ColumnGrp2ListFlgR");
			this.ColumnGrp2ListFlgR.Name = "ColumnGrp2ListFlgR";
			this.ColumnGrp2ListFlgR.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// ColumnGrp2ListFlgRW
			// 
			this.ColumnGrp2ListFlgRW.DataPropertyName = "flgRW";
			resources.ApplyResources(this.ColumnGrp2ListFlgRW, "ColumnGrp2ListFlgRW");
			this.ColumnGrp2ListFlgRW.Name = "ColumnGrp2ListFlgRW";
			this.ColumnGrp2ListFlgRW.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// textBoxPasswordCnf
			// 
			resources.ApplyResources(this.textBoxPasswordCnf, "textBoxPasswordCnf");
			this.textBoxPasswordCnf.Name = "textBoxPasswordCnf";
			this.textBoxPasswordCnf.UseSystemPasswordChar = true;
			this.textBoxPasswordCnf.TextChanged += new System.EventHandler(this.textBoxPasswordCnf_TextChanged);
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.UseSystemPasswordChar = true;
			this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
			// 
			// textBoxLoginID
			// 
			resources.ApplyResources(this.textBoxLoginID, "textBoxLoginID");
			this.textBoxLoginID.Name = "textBoxLoginID";
			this.textBoxLoginID.TextChanged += new System.EventHandler(this.textBoxLoginID_TextChanged);
			// 
			// LiUserForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ControlBox = false;
			this.Controls.Add(this.groupBoxMachine);
			this.Controls.Add(this.groupBoxDataFolder);
			this.Controls.Add(this.groupBoxLevel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.checkBoxShowPassword);
			this.Controls.Add(this.labelCnfPwd);
			this.Controls.Add(this.textBoxPasswordCnf);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxLoginID);
			this.Controls.Add(this.label1);
			this.Name = "LiUserForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LiUserForm_FormClosing);
			this.Load += new System.EventHandler(this.LiUserForm_Load);
			this.Shown += new System.EventHandler(this.LiUserForm_Shown);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewMachineList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewFolderList)).EndInit();
			this.groupBoxLevel.ResumeLayout(false);
			this.groupBoxLevel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroup1List)).EndInit();
			this.groupBoxDataFolder.ResumeLayout(false);
			this.groupBoxMachine.ResumeLayout(false);
			this.groupBoxMachine.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroup2List)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.Label label1;
		private MyTextBox textBoxLoginID;
		private System.Windows.Forms.CheckBox checkBoxShowPassword;
		private System.Windows.Forms.Label labelCnfPwd;
		private MyTextBox textBoxPasswordCnf;
		private System.Windows.Forms.Label labelPassword;
		private MyTextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DataGridView dataGridViewMachineList;
		private System.Windows.Forms.DataGridView dataGridViewFolderList;
		private System.Windows.Forms.GroupBox groupBoxLevel;
		private System.Windows.Forms.RadioButton radioButtonLvFullaccess;
		private System.Windows.Forms.RadioButton radioButtonLvRW;
		private System.Windows.Forms.RadioButton radioButtonLvR;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSno;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDispName;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnPath;
		private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnFlgFldrR;
		private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnFlgFldrRW;
		private System.Windows.Forms.DataGridView dataGridViewGroup1List;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox groupBoxDataFolder;
		private System.Windows.Forms.GroupBox groupBoxMachine;
		private System.Windows.Forms.DataGridView dataGridViewGroup2List;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGroup1;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGroup2;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
		private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnFlgR;
		private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnFlgRW;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGrpListGroup1;
		private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnGrpListFlgR;
		private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnGrpListFlgRW;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGrp2ListName;
		private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnGrp2ListFlgR;
		private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnGrp2ListFlgRW;
	}
}
