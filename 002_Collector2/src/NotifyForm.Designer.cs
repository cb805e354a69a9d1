using System.Windows.Forms;

namespace Collector2
{
    partial class NotifyForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotifyForm));
            this.chkEnableNotify = new System.Windows.Forms.CheckBox();
            this.groupBoxSend = new System.Windows.Forms.GroupBox();
            this.checkBoxUseOAuth2 = new System.Windows.Forms.CheckBox();
            this.textBoxResendNum = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxDisConTm = new System.Windows.Forms.TextBox();
            this.checkBoxMailCountup = new System.Windows.Forms.CheckBox();
            this.labelMailSendRemk = new System.Windows.Forms.Label();
            this.dateTimePickerMailSendEnd = new System.Windows.Forms.DateTimePicker();
            this.label8 = new System.Windows.Forms.Label();
            this.dateTimePickerMailSendStart = new System.Windows.Forms.DateTimePicker();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labelTimeout = new System.Windows.Forms.Label();
            this.textBoxTimeout = new System.Windows.Forms.TextBox();
            this.checkBoxNoCheckCertification = new System.Windows.Forms.CheckBox();
            this.buttonResetPortNo = new System.Windows.Forms.Button();
            this.checkBoxShowPassword = new System.Windows.Forms.CheckBox();
            this.checkBoxUseStarttls = new System.Windows.Forms.CheckBox();
            this.checkBoxUseSSL = new System.Windows.Forms.CheckBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxAccount = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelAccount = new System.Windows.Forms.Label();
            this.checkBoxNeedAuth = new System.Windows.Forms.CheckBox();
            this.buttonSendTestMail = new System.Windows.Forms.Button();
            this.textBoxPortNo = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxServerSMTP = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxFrom = new System.Windows.Forms.TextBox();
            this.labelFrom = new System.Windows.Forms.Label();
            this.groupBoxRcv = new System.Windows.Forms.GroupBox();
            this.dataGridViewGroupList = new System.Windows.Forms.DataGridView();
            this.dgvGroupListColumnGroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGroupListColumnGroup2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvGroupListColumnAddressTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.dataGridViewMachineList = new System.Windows.Forms.DataGridView();
            this.dgvMachineListColumnGroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMachineListColumnGroup2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMachineListColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMachineListColumnIPAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMachineListColumnAddressTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textBoxToAll = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxSend.SuspendLayout();
            this.groupBoxRcv.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroupList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMachineList)).BeginInit();
            this.SuspendLayout();
            // 
            // chkEnableNotify
            // 
            resources.ApplyResources(this.chkEnableNotify, "chkEnableNotify");
            this.chkEnableNotify.BackColor = System.Drawing.SystemColors.Control;
            this.chkEnableNotify.Name = "chkEnableNotify";
            this.chkEnableNotify.UseVisualStyleBackColor = false;
            this.chkEnableNotify.CheckedChanged += new System.EventHandler(this.chkEnableNotify_CheckedChanged);
            // 
            // groupBoxSend
            // 
            this.groupBoxSend.Controls.Add(this.checkBoxUseOAuth2);
            this.groupBoxSend.Controls.Add(this.textBoxResendNum);
            this.groupBoxSend.Controls.Add(this.label10);
            this.groupBoxSend.Controls.Add(this.label9);
            this.groupBoxSend.Controls.Add(this.textBoxDisConTm);
            this.groupBoxSend.Controls.Add(this.checkBoxMailCountup);
            this.groupBoxSend.Controls.Add(this.labelMailSendRemk);
            this.groupBoxSend.Controls.Add(this.dateTimePickerMailSendEnd);
            this.groupBoxSend.Controls.Add(this.label8);
            this.groupBoxSend.Controls.Add(this.dateTimePickerMailSendStart);
            this.groupBoxSend.Controls.Add(this.label7);
            this.groupBoxSend.Controls.Add(this.label6);
            this.groupBoxSend.Controls.Add(this.labelTimeout);
            this.groupBoxSend.Controls.Add(this.textBoxTimeout);
            this.groupBoxSend.Controls.Add(this.checkBoxNoCheckCertification);
            this.groupBoxSend.Controls.Add(this.buttonResetPortNo);
            this.groupBoxSend.Controls.Add(this.checkBoxShowPassword);
            this.groupBoxSend.Controls.Add(this.checkBoxUseStarttls);
            this.groupBoxSend.Controls.Add(this.checkBoxUseSSL);
            this.groupBoxSend.Controls.Add(this.textBoxPassword);
            this.groupBoxSend.Controls.Add(this.textBoxAccount);
            this.groupBoxSend.Controls.Add(this.labelPassword);
            this.groupBoxSend.Controls.Add(this.labelAccount);
            this.groupBoxSend.Controls.Add(this.checkBoxNeedAuth);
            this.groupBoxSend.Controls.Add(this.buttonSendTestMail);
            this.groupBoxSend.Controls.Add(this.textBoxPortNo);
            this.groupBoxSend.Controls.Add(this.label2);
            this.groupBoxSend.Controls.Add(this.textBoxServerSMTP);
            this.groupBoxSend.Controls.Add(this.label1);
            this.groupBoxSend.Controls.Add(this.textBoxFrom);
            this.groupBoxSend.Controls.Add(this.labelFrom);
            resources.ApplyResources(this.groupBoxSend, "groupBoxSend");
            this.groupBoxSend.Name = "groupBoxSend";
            this.groupBoxSend.TabStop = false;
            // 
            // checkBoxUseOAuth2
            // 
            resources.ApplyResources(this.checkBoxUseOAuth2, "checkBoxUseOAuth2");
            this.checkBoxUseOAuth2.Name = "checkBoxUseOAuth2";
            this.checkBoxUseOAuth2.UseVisualStyleBackColor = true;
            this.checkBoxUseOAuth2.CheckedChanged += new System.EventHandler(this.checkBoxUseOAuth2_CheckedChanged);
            // 
            // textBoxResendNum
            // 
            this.textBoxResendNum.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxResendNum, "textBoxResendNum");
            this.textBoxResendNum.Name = "textBoxResendNum";
            this.textBoxResendNum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxResendNum_KeyPress);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // textBoxDisConTm
            // 
            this.textBoxDisConTm.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxDisConTm, "textBoxDisConTm");
            this.textBoxDisConTm.Name = "textBoxDisConTm";
            this.textBoxDisConTm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxDisConTm_KeyPress);
            // 
            // checkBoxMailCountup
            // 
            resources.ApplyResources(this.checkBoxMailCountup, "checkBoxMailCountup");
            this.checkBoxMailCountup.Name = "checkBoxMailCountup";
            this.checkBoxMailCountup.UseVisualStyleBackColor = true;
            // 
            // labelMailSendRemk
            // 
            resources.ApplyResources(this.labelMailSendRemk, "labelMailSendRemk");
            this.labelMailSendRemk.Name = "labelMailSendRemk";
            // 
            // dateTimePickerMailSendEnd
            // 
            resources.ApplyResources(this.dateTimePickerMailSendEnd, "dateTimePickerMailSendEnd");
            this.dateTimePickerMailSendEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerMailSendEnd.Name = "dateTimePickerMailSendEnd";
            this.dateTimePickerMailSendEnd.ShowUpDown = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // dateTimePickerMailSendStart
            // 
            resources.ApplyResources(this.dateTimePickerMailSendStart, "dateTimePickerMailSendStart");
            this.dateTimePickerMailSendStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerMailSendStart.Name = "dateTimePickerMailSendStart";
            this.dateTimePickerMailSendStart.ShowUpDown = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // labelTimeout
            // 
            resources.ApplyResources(this.labelTimeout, "labelTimeout");
            this.labelTimeout.Name = "labelTimeout";
            // 
            // textBoxTimeout
            // 
            this.textBoxTimeout.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxTimeout, "textBoxTimeout");
            this.textBoxTimeout.Name = "textBoxTimeout";
            this.textBoxTimeout.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxTimeout_KeyPress);
            // 
            // checkBoxNoCheckCertification
            // 
            resources.ApplyResources(this.checkBoxNoCheckCertification, "checkBoxNoCheckCertification");
            this.checkBoxNoCheckCertification.Name = "checkBoxNoCheckCertification";
            this.checkBoxNoCheckCertification.UseVisualStyleBackColor = true;
            // 
            // buttonResetPortNo
            // 
            resources.ApplyResources(this.buttonResetPortNo, "buttonResetPortNo");
            this.buttonResetPortNo.Name = "buttonResetPortNo";
            this.buttonResetPortNo.UseVisualStyleBackColor = true;
            this.buttonResetPortNo.Click += new System.EventHandler(this.buttonResetPortNo_Click);
            // 
            // checkBoxShowPassword
            // 
            resources.ApplyResources(this.checkBoxShowPassword, "checkBoxShowPassword");
            this.checkBoxShowPassword.Name = "checkBoxShowPassword";
            this.checkBoxShowPassword.UseVisualStyleBackColor = true;
            this.checkBoxShowPassword.CheckedChanged += new System.EventHandler(this.checkBoxShowPassword_CheckedChanged);
            // 
            // checkBoxUseStarttls
            // 
            resources.ApplyResources(this.checkBoxUseStarttls, "checkBoxUseStarttls");
            this.checkBoxUseStarttls.Name = "checkBoxUseStarttls";
            this.checkBoxUseStarttls.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseSSL
            // 
            resources.ApplyResources(this.checkBoxUseSSL, "checkBoxUseSSL");
            this.checkBoxUseSSL.Name = "checkBoxUseSSL";
            this.checkBoxUseSSL.UseVisualStyleBackColor = true;
            this.checkBoxUseSSL.CheckedChanged += new System.EventHandler(this.checkBoxUseSSL_CheckedChanged);
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // textBoxAccount
            // 
            this.textBoxAccount.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxAccount, "textBoxAccount");
            this.textBoxAccount.Name = "textBoxAccount";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // labelAccount
            // 
            resources.ApplyResources(this.labelAccount, "labelAccount");
            this.labelAccount.Name = "labelAccount";
            // 
            // checkBoxNeedAuth
            // 
            resources.ApplyResources(this.checkBoxNeedAuth, "checkBoxNeedAuth");
            this.checkBoxNeedAuth.Name = "checkBoxNeedAuth";
            this.checkBoxNeedAuth.UseVisualStyleBackColor = true;
            this.checkBoxNeedAuth.CheckedChanged += new System.EventHandler(this.checkBoxNeedAuth_CheckedChanged);
            // 
            // buttonSendTestMail
            // 
            resources.ApplyResources(this.buttonSendTestMail, "buttonSendTestMail");
            this.buttonSendTestMail.Name = "buttonSendTestMail";
            this.buttonSendTestMail.UseVisualStyleBackColor = true;
            this.buttonSendTestMail.Click += new System.EventHandler(this.buttonSendTestMail_Click);
            // 
            // textBoxPortNo
            // 
            this.textBoxPortNo.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxPortNo, "textBoxPortNo");
            this.textBoxPortNo.Name = "textBoxPortNo";
            this.textBoxPortNo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPortNo_KeyPress);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textBoxServerSMTP
            // 
            this.textBoxServerSMTP.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxServerSMTP, "textBoxServerSMTP");
            this.textBoxServerSMTP.Name = "textBoxServerSMTP";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxFrom
            // 
            this.textBoxFrom.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxFrom, "textBoxFrom");
            this.textBoxFrom.Name = "textBoxFrom";
            // 
            // labelFrom
            // 
            resources.ApplyResources(this.labelFrom, "labelFrom");
            this.labelFrom.Name = "labelFrom";
            // 
            // groupBoxRcv
            // 
            this.groupBoxRcv.Controls.Add(this.dataGridViewGroupList);
            this.groupBoxRcv.Controls.Add(this.label5);
            this.groupBoxRcv.Controls.Add(this.label4);
            this.groupBoxRcv.Controls.Add(this.dataGridViewMachineList);
            this.groupBoxRcv.Controls.Add(this.textBoxToAll);
            this.groupBoxRcv.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBoxRcv, "groupBoxRcv");
            this.groupBoxRcv.Name = "groupBoxRcv";
            this.groupBoxRcv.TabStop = false;
            // 
            // dataGridViewGroupList
            // 
            this.dataGridViewGroupList.AllowUserToAddRows = false;
            this.dataGridViewGroupList.AllowUserToDeleteRows = false;
            this.dataGridViewGroupList.AllowUserToResizeRows = false;
            this.dataGridViewGroupList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewGroupList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvGroupListColumnGroup,
            this.dgvGroupListColumnGroup2,
            this.dgvGroupListColumnAddressTo});
            resources.ApplyResources(this.dataGridViewGroupList, "dataGridViewGroupList");
            this.dataGridViewGroupList.MultiSelect = false;
            this.dataGridViewGroupList.Name = "dataGridViewGroupList";
            this.dataGridViewGroupList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewGroupList.RowTemplate.Height = 21;
            this.dataGridViewGroupList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGroupList_CellValueChanged);
            // 
            // dgvGroupListColumnGroup
            // 
            this.dgvGroupListColumnGroup.DataPropertyName = "name";
            resources.ApplyResources(this.dgvGroupListColumnGroup, "dgvGroupListColumnGroup");
            this.dgvGroupListColumnGroup.Name = "dgvGroupListColumnGroup";
            this.dgvGroupListColumnGroup.ReadOnly = true;
            this.dgvGroupListColumnGroup.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvGroupListColumnGroup2
            // 
            this.dgvGroupListColumnGroup2.DataPropertyName = "name2";
            resources.ApplyResources(this.dgvGroupListColumnGroup2, "dgvGroupListColumnGroup2");
            this.dgvGroupListColumnGroup2.Name = "dgvGroupListColumnGroup2";
            this.dgvGroupListColumnGroup2.ReadOnly = true;
            this.dgvGroupListColumnGroup2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvGroupListColumnAddressTo
            // 
            this.dgvGroupListColumnAddressTo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvGroupListColumnAddressTo.DataPropertyName = "addressto";
            resources.ApplyResources(this.dgvGroupListColumnAddressTo, "dgvGroupListColumnAddressTo");
            this.dgvGroupListColumnAddressTo.Name = "dgvGroupListColumnAddressTo";
            this.dgvGroupListColumnAddressTo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // dataGridViewMachineList
            // 
            this.dataGridViewMachineList.AllowUserToAddRows = false;
            this.dataGridViewMachineList.AllowUserToDeleteRows = false;
            this.dataGridViewMachineList.AllowUserToResizeRows = false;
            this.dataGridViewMachineList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMachineList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvMachineListColumnGroup,
            this.dgvMachineListColumnGroup2,
            this.dgvMachineListColumnName,
            this.dgvMachineListColumnIPAddress,
            this.dgvMachineListColumnAddressTo});
            resources.ApplyResources(this.dataGridViewMachineList, "dataGridViewMachineList");
            this.dataGridViewMachineList.MultiSelect = false;
            this.dataGridViewMachineList.Name = "dataGridViewMachineList";
            this.dataGridViewMachineList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewMachineList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMachineList_CellValueChanged);
            // 
            // dgvMachineListColumnGroup
            // 
            this.dgvMachineListColumnGroup.DataPropertyName = "group";
            resources.ApplyResources(this.dgvMachineListColumnGroup, "dgvMachineListColumnGroup");
            this.dgvMachineListColumnGroup.Name = "dgvMachineListColumnGroup";
            this.dgvMachineListColumnGroup.ReadOnly = true;
            this.dgvMachineListColumnGroup.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvMachineListColumnGroup2
            // 
            this.dgvMachineListColumnGroup2.DataPropertyName = "group2";
            resources.ApplyResources(this.dgvMachineListColumnGroup2, "dgvMachineListColumnGroup2");
            this.dgvMachineListColumnGroup2.Name = "dgvMachineListColumnGroup2";
            this.dgvMachineListColumnGroup2.ReadOnly = true;
            this.dgvMachineListColumnGroup2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvMachineListColumnName
            // 
            this.dgvMachineListColumnName.DataPropertyName = "name";
            resources.ApplyResources(this.dgvMachineListColumnName, "dgvMachineListColumnName");
            this.dgvMachineListColumnName.Name = "dgvMachineListColumnName";
            this.dgvMachineListColumnName.ReadOnly = true;
            this.dgvMachineListColumnName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvMachineListColumnIPAddress
            // 
            this.dgvMachineListColumnIPAddress.DataPropertyName = "ipaddress";
            resources.ApplyResources(this.dgvMachineListColumnIPAddress, "dgvMachineListColumnIPAddress");
            this.dgvMachineListColumnIPAddress.Name = "dgvMachineListColumnIPAddress";
            this.dgvMachineListColumnIPAddress.ReadOnly = true;
            this.dgvMachineListColumnIPAddress.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvMachineListColumnAddressTo
            // 
            this.dgvMachineListColumnAddressTo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvMachineListColumnAddressTo.DataPropertyName = "addressto";
            resources.ApplyResources(this.dgvMachineListColumnAddressTo, "dgvMachineListColumnAddressTo");
            this.dgvMachineListColumnAddressTo.Name = "dgvMachineListColumnAddressTo";
            this.dgvMachineListColumnAddressTo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // textBoxToAll
            // 
            this.textBoxToAll.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxToAll, "textBoxToAll");
            this.textBoxToAll.Name = "textBoxToAll";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // NotifyForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxRcv);
            this.Controls.Add(this.groupBoxSend);
            this.Controls.Add(this.chkEnableNotify);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NotifyForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NotifyForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.NotifyForm_FormClosed);
            this.Load += new System.EventHandler(this.NotifyForm_Load);
            this.Shown += new System.EventHandler(this.NotifyForm_Shown);
            this.groupBoxSend.ResumeLayout(false);
            this.groupBoxSend.PerformLayout();
            this.groupBoxRcv.ResumeLayout(false);
            this.groupBoxRcv.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroupList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMachineList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private CheckBox chkEnableNotify;
        private GroupBox groupBoxSend;
        private TextBox textBoxPortNo;
        private Label label2;
        private TextBox textBoxServerSMTP;
        private Label label1;
        private TextBox textBoxFrom;
        private Label labelFrom;
        private Button buttonSendTestMail;
        private Button buttonOK;
        private Button buttonCancel;
        private GroupBox groupBoxRcv;
        private TextBox textBoxToAll;
        private Label label3;
        private DataGridView dataGridViewMachineList;
        private Label label5;
        private Label label4;
        private DataGridView dataGridViewGroupList;
        private CheckBox checkBoxUseStarttls;
        private CheckBox checkBoxUseSSL;
        private TextBox textBoxPassword;
        private TextBox textBoxAccount;
        private Label labelPassword;
        private Label labelAccount;
        private CheckBox checkBoxNeedAuth;
        private CheckBox checkBoxShowPassword;
        private CheckBox checkBoxNoCheckCertification;
        private Button buttonResetPortNo;
        private Label labelTimeout;
        private TextBox textBoxTimeout;
        private Label label6;
        private DateTimePicker dateTimePickerMailSendEnd;
        private Label label8;
        private DateTimePicker dateTimePickerMailSendStart;
        private Label label7;
        private DataGridViewTextBoxColumn dgvGroupListColumnGroup;
        private DataGridViewTextBoxColumn dgvGroupListColumnGroup2;
        private DataGridViewTextBoxColumn dgvGroupListColumnAddressTo;
        private DataGridViewTextBoxColumn dgvMachineListColumnGroup;
        private DataGridViewTextBoxColumn dgvMachineListColumnGroup2;
        private DataGridViewTextBoxColumn dgvMachineListColumnName;
        private DataGridViewTextBoxColumn dgvMachineListColumnIPAddress;
        private DataGridViewTextBoxColumn dgvMachineListColumnAddressTo;
        private Label labelMailSendRemk;
        private CheckBox checkBoxMailCountup;
        private Label label9;
        private TextBox textBoxDisConTm;
        private TextBox textBoxResendNum;
        private Label label10;
        private CheckBox checkBoxUseOAuth2;
    }
}
