/*
 * Edits mail-notification settings in a modal dialog and sends test mails through a WCF service.
 * The caller assigns machineList, groupList, settings, nu and nSession before showing the form.
 * NotifyForm_Load copies them into the controls and binds the two lists to grids, whose editable
 * address columns write straight back into the list items. The checkbox handlers switch the
 * dependent controls on and off. buttonOK_Click checks the input, writes it back into settings and
 * nSession, and closes the dialog. The test-mail button goes through the channel opened in the
 * constructor, and FormClosing closes that channel and its factory.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NotifyData;
using CollectorServiceApi;
using System.ServiceModel;
using System.Drawing;

namespace Collector2
{
    public partial class NotifyForm : Form
    {
        /// <summary>
        /// Channel factory over an unsecured net.tcp binding (SecurityMode.None), aimed at the
        /// address from CollectorServiceApiComm.GetAddress. It is kept as a field so FormClosing
        /// can close it after the channel it produced.
        /// </summary>
        ChannelFactory<ICollector> cf;
        /// <summary>
        /// Proxy created from cf in the constructor. SendTestMail in buttonSendTestMail_Click is
        /// its only use here, and CloseChannel closes it when the form closes.
        /// </summary>
        ICollector _Server;

        // 通知データ
        public List<NotifyMachineData> machineList { get; set; }
        public List<NotifyGroupData> groupList { get; set; }
        /// <summary>
        /// settings is written in place by buttonOK_Click through property assignments, so the
        /// caller reads the edited values from the same object it passed in.
        /// </summary>
        public NotifySettings settings { get; set; }
        /// <summary>
        /// nu handles logging and splitting address strings. NotifyForm_Load closes the form at
        /// once if it or any of the other four data properties is null.
        /// </summary>
        public NotifyUtil nu { get; set; }
        public NotifySession nSession { get; set; }

        // コンストラクタ
        public NotifyForm()
        {
            InitializeComponent();

            // サービスの参照を取得し、リモートオブジェクトへの中継オブジェクトを作成
            cf = new ChannelFactory<ICollector>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(CollectorServiceApiComm.GetAddress()));
            // CreateChannel only builds the proxy. In WCF the channel opens implicitly on its
            // first call, which here is SendTestMail.
            if (cf != null) _Server = cf.CreateChannel();
        }

        // フォーム初期化
        private void NotifyForm_Load(object sender, EventArgs e)
        {
            // All five properties must be assigned before the form is shown. The return stops the
            // rest of Load from dereferencing a missing one after Close has been requested.
            if (machineList == null || groupList == null || settings == null || nSession == null || nu == null)
            {
                Close();
                return;
            }
            nu.DoLog("NotifyForm Load");

            // 装置グループ情報、設定グループ情報をDataGridView表示
            dataGridViewMachineList.AutoGenerateColumns = false;
            // AutoGenerateColumns is turned off before binding, so only the designer columns
            // appear, each mapped through its DataPropertyName (for example addressto). Because
            // the BindingSource wraps the list object itself, edits in the address column go
            // straight into the machineList items.
            BindingSource bs1 = new BindingSource();
            bs1.DataSource = machineList;
            dataGridViewMachineList.DataSource = bs1;
            dataGridViewGroupList.AutoGenerateColumns = false;
            BindingSource bs2 = new BindingSource();
            bs2.DataSource = groupList;
            dataGridViewGroupList.DataSource = bs2;

            // チェック、テキストデータ更新
            chkEnableNotify.Checked = settings.isEnableNotify;
            textBoxFrom.Text = settings.from;
            textBoxToAll.Text = settings.toall;
            textBoxServerSMTP.Text = nSession.hostName;
            textBoxPortNo.Text = nSession.portNo.ToString();
            dateTimePickerMailSendStart.Value = settings.mailSendStart;
            dateTimePickerMailSendEnd.Value = settings.mailSendEnd;
            //▼【20220121】メール累積送信設定チェックボックス追加
            checkBoxMailCountup.Checked = settings.isMailCntup;
            // Both values are shown as plain integers. buttonOK_Click parses them back as Int16.
            textBoxDisConTm.Text = settings.disConTm.ToString();
            textBoxResendNum.Text = settings.resendNum.ToString();
            //▲【20220121】メール累積送信設定チェックボックス追加
            int tm = nSession.timeout;
            // nSession.timeout is held in milliseconds and the box shows seconds, with -1 passed
            // through unchanged. For example, 30000 shows as 30 and -1 shows as -1. Integer
            // division drops the remainder, so 1500 shows as 1.
            if (tm != -1) tm /= 1000;
            textBoxTimeout.Text = tm.ToString();

            // SMTPの認証、SSL
            if (nSession.useAuthentication == false)
            {
                checkBoxNeedAuth.Checked = false;
            }
            else
            {
                checkBoxNeedAuth.Checked = true;
            }
            // Account and password are copied even when authentication is off; the text boxes are
            // only disabled further down.
            textBoxAccount.Text = nSession.userName;
            textBoxPassword.Text = nSession.password;
            // This is the inverse of GetSmtpData's mapping. None leaves both boxes unchecked as
            // the designer creates them, StartTlsWhenAvailable checks SSL and STARTTLS, and any
            // other option, such as SslOnConnect, checks SSL only.
            if (nSession.socketOptions != MailKit.Security.SecureSocketOptions.None)
            {
                checkBoxUseSSL.Checked = true;
                if (nSession.socketOptions == MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable)
                {
                    checkBoxUseStarttls.Checked = true;
                }
            }
            checkBoxNoCheckCertification.Checked = settings.isNoCheckCertification;

            // パスワードを隠す
            checkBoxShowPassword.Checked = false;
            // Setting Checked raises CheckedChanged only when the value actually changes, so the
            // dependent-control methods are also called directly below. The OAuth2 method must run
            // after the authentication method, because the authentication method re-enables the
            // password box that OAuth2 disables.
            textBoxPassword.UseSystemPasswordChar = true;

            // 認証チェックに依存するコントロールチェック
            checkBoxNeedAuthCheckedChanged();

            // OAuth2
            checkBoxUseOAuth2.Checked = nSession.isOAuth2;

            // OAuth2チェックに依存するコントロールチェック
            checkBoxUseOAuth2CheckedChanged();

            // 装置情報一覧はreadonly、サイズ自動調整、配色変更
            for (int i = 0; i < dataGridViewMachineList.Rows.Count; i++)
            {
                // Row headers show 1-based row numbers; for example, the first machine shows "1".
                // AutoResizeRowHeadersWidth then widens the header column to fit the longest
                // number.
                dataGridViewMachineList.Rows[i].HeaderCell.Value = (i + 1).ToString();
            }
            dataGridViewMachineList.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
            // Columns are looked up by their designer Name strings. Columns[...] returns null for
            // an unknown name, so renaming a column in the designer without updating these strings
            // throws here.
            dataGridViewMachineList.Columns["dgvMachineListColumnGroup"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnGroup2"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnName"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnIPAddress"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnAddressTo"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnGroup"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnGroup2"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnName"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnIPAddress"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewMachineList.Columns["dgvMachineListColumnAddressTo"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The whole grid is painted grey, and then only the address column is painted white.
            // That marks it as the one column the designer leaves editable.
            dataGridViewMachineList.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewMachineList.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewMachineList.RowHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewMachineList.Columns["dgvMachineListColumnAddressTo"].DefaultCellStyle.BackColor = Color.White;
            // Clearing CurrentCell means no cell starts out selected or highlighted.
            dataGridViewMachineList.CurrentCell = null;

            // 設定グループ情報はreadonly、サイズ自動調整、配色変更
            for (int i = 0; i < dataGridViewGroupList.Rows.Count; i++)
            {
                dataGridViewGroupList.Rows[i].HeaderCell.Value = (i + 1).ToString();
            }
            dataGridViewGroupList.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
            dataGridViewGroupList.Columns["dgvGroupListColumnGroup"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewGroupList.Columns["dgvGroupListColumnGroup2"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewGroupList.Columns["dgvGroupListColumnAddressTo"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewGroupList.Columns["dgvGroupListColumnGroup"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewGroupList.Columns["dgvGroupListColumnGroup2"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewGroupList.Columns["dgvGroupListColumnAddressTo"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewGroupList.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewGroupList.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewGroupList.RowHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewGroupList.Columns["dgvGroupListColumnAddressTo"].DefaultCellStyle.BackColor = Color.White;
            dataGridViewGroupList.CurrentCell = null;
            
            // 通知制御しない場合はグレーアウト表示
            chkEnableNotifyCheckedChanged();
        }

        // フォームをウインドウ上に表示した直後に発生
        private void NotifyForm_Shown(object sender, EventArgs e)
        {

        }

        // フォームを閉じる前に発生
        private void NotifyForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any exception while closing is swallowed, so a faulted channel or a stopped service
            // cannot keep the form from closing.
            try
            {
                // サーバへの接続を閉じる
                CloseChannel(_Server);

                // The factory is closed only after the channel it created.
                if (cf != null) cf.Close();
            }
            catch { }
        }

        // チャネルの終了
        private void CloseChannel(ICollector server)
        {
            // Only an Opened channel is closed. A channel that was never used (still Created), is
            // already Closed, or is Faulted is left alone, since Close on a faulted WCF channel
            // throws.
            if (server == null || ((IClientChannel)server).State != CommunicationState.Opened) return;
            ((IClientChannel)server).Close();
        }
        private void NotifyForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            nu.DoLog("NotifyForm Closed");
        }

        // 通知先のメールアドレス一覧を取得
        private void MakeAddressToList(out List<string> list)
        {
            // The list is rebuilt on each call from the current textBoxToAll text and the
            // grid-backed list items, so edits not yet saved with OK are included.
            list = new List<string>();

            // クラス
            if (!string.IsNullOrEmpty(textBoxToAll.Text))
            {
                nu.SpritStringCommaSpace(textBoxToAll.Text, ref list);
            }

            // 装置
            foreach (NotifyMachineData tmpData in machineList)
            {
                // Rows with a null or empty address add nothing. Every other address string goes
                // to nu.SpritStringCommaSpace, which fills the same list by ref.
                if (!string.IsNullOrEmpty(tmpData.addressto) && tmpData.addressto.Length > 0)
                {
                    nu.SpritStringCommaSpace(tmpData.addressto, ref list);
                }
            }

            // 設定グループ
            foreach (NotifyGroupData tmpData in groupList)
            {
                if (!string.IsNullOrEmpty(tmpData.addressto) && tmpData.addressto.Length > 0)
                {
                    nu.SpritStringCommaSpace(tmpData.addressto, ref list);
                }
            }

            // Sorting uses the default string comparison, so the test-mail picker shows addresses
            // in order. Nothing here removes duplicates.
            list.Sort();
        }

        // SMTP設定をNotifySeeionに格納
        private short GetSmtpData(NotifySession nSession)
        {
            try
            {
                // Fields are written into nSession one at a time, so an early error return leaves
                // part of it changed. For example, a bad timeout leaves the host, port, socket
                // option and credentials already stored, while timeout and isOAuth2 keep their old
                // values.
                nSession.hostName = textBoxServerSMTP.Text;
                int portNo;
                if (CheckPortNo(out portNo) == 0)
                {
                    return (short)ErrCodeNotify.ERR_PORT_INVALID;
                }
                nSession.portNo = portNo;
                // Socket option mapping: with authentication off the option is None whatever the
                // SSL boxes say. With authentication on, SSL plus STARTTLS gives
                // StartTlsWhenAvailable, SSL alone gives SslOnConnect, and no SSL gives None.
                if (checkBoxNeedAuth.Checked == true)
                {
                    nSession.useAuthentication = true;
                    if (checkBoxUseSSL.Checked == true)
                    {
                        if (checkBoxUseStarttls.Checked == true)
                        {
                            nSession.socketOptions = MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable;
                        }
                        else
                        {
                            nSession.socketOptions = MailKit.Security.SecureSocketOptions.SslOnConnect;
                        }
                    }
                    else
                    {
                        nSession.socketOptions = MailKit.Security.SecureSocketOptions.None;
                    }
                }
                else
                {
                    nSession.useAuthentication = false;
                    nSession.socketOptions = MailKit.Security.SecureSocketOptions.None;
                }
                // Credentials are stored from the boxes even when authentication is off.
                nSession.userName = textBoxAccount.Text;
                nSession.password = textBoxPassword.Text;
                int tm;
                if (CheckTimeout(out tm) == 0)
                {
                    return (short)ErrCodeNotify.ERR_TIMEOUT;
                }
                // The box holds seconds and nSession holds milliseconds, so "30" becomes 30000 and
                // -1 stays -1. CheckTimeout accepts any integer, so "-5" becomes -5000.
                if (tm == -1)
                {
                    nSession.timeout = -1;
                }
                else
                {
                    nSession.timeout = tm * 1000;
                }

                nSession.isOAuth2 = checkBoxUseOAuth2.Checked;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                // A SocketException with HostNotFound gets its own code. Every other socket error,
                // and any other exception, maps to ERR_SMTP_EXPOTHER.
                nu.DoLog("Exception Message=" + ex.Message + " SMTP=" + textBoxServerSMTP.Text);
                System.Net.Sockets.SocketError se = ex.SocketErrorCode;
                switch(se)
                {
                    case System.Net.Sockets.SocketError.HostNotFound:
                        return (short)ErrCodeNotify.ERR_SMTP_HOSTNOTFOUND;
                    default:
                        return (short)ErrCodeNotify.ERR_SMTP_EXPOTHER;
                }
            }
            catch (Exception ex)
            {
                nu.DoLog("Exception Message=" + ex.Message);
                return (short)ErrCodeNotify.ERR_SMTP_EXPOTHER;
            }
            return (short)ErrCodeNotify.ERR_OK;
        }

        // デフォルトのポート番号を設定する
        private void SetDefaultPort()
        {
            // Defaults follow the checkboxes. No authentication gives 25, authentication with SSL
            // but without STARTTLS gives 465, and authentication with STARTTLS or without SSL
            // gives 587. Only buttonResetPortNo calls this, so changing a checkbox does not change
            // the port by itself.
            int defpno = 0;
            if (checkBoxNeedAuth.Checked == true)
            {
                if (checkBoxUseSSL.Checked == true)
                {
                    if (checkBoxUseStarttls.Checked == false)
                    {
                        defpno = 465;
                    }
                    else
                    {
                        defpno = 587;
                    }
                }
                else
                {
                    defpno = 587;
                }

            }
            else
            {
                defpno = 25;
            }
            textBoxPortNo.Text = defpno.ToString();
        }

        #region コントロールイベント処理

        // 数字のみ
        private void textBoxPortNo_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnlyNumeric(e);
        }
        private void OnlyNumeric(KeyPressEventArgs e)
        {
            // Every character except 0–9 and backspace (0x08) is marked handled, so the text box
            // drops it.
            if ((e.KeyChar < '0' || '9' < e.KeyChar) && e.KeyChar != 0x08)
            {
                e.Handled = true;
            }
        }
        private void OnlyNumericHyphen(KeyPressEventArgs e)
        {
            // Same rule as OnlyNumeric, plus '-', so the timeout box can take -1. A hyphen is
            // accepted at any position, so "3-0" can be typed, and Int32.TryParse in CheckTimeout
            // then rejects it.
            if ((e.KeyChar < '0' || '9' < e.KeyChar) && ((e.KeyChar != '-') && (e.KeyChar != 0x08)))
            {
                e.Handled = true;
            }
        }

        // テストメール送信
        private void buttonSendTestMail_Click(object sender, EventArgs e)
        {
            short rtc;
            string address = "";
            NotifySession tmpSession = new NotifySession();

            // 全て空文字回避
            ChkStringNullDataMember();

            // Form values are checked before the recipient dialog opens, so a bad setting is
            // reported before the user is asked for an address. ChkStringNullDataMember runs first
            // on every list item.
            rtc = CheckSmtpData();
            if (rtc != (short)ErrCodeNotify.ERR_OK)
            {
                ShowErrMessageBox(rtc);
                return;
            }

            // テストメール送信先
            List<string> list;
            MakeAddressToList(out list);
            NotifyMailTestForm dlg = new NotifyMailTestForm();
            dlg.SetAddressList(ref list);
            dlg.ShowDialog(this);
            // selectAddress is read before Dispose. The value is used only when the dialog returns
            // OK.
            address = dlg.selectAddress;
            if (dlg.DialogResult != DialogResult.OK)
            {
                dlg.Dispose();
                return;
            }
            dlg.Dispose();
            // An address made only of whitespace trims to empty and is reported as
            // ERR_SMTP_INVALID_ADRTO.
            address = address.Trim();
            if (address.Length < 1)
            {
                ShowErrMessageBox((short)ErrCodeNotify.ERR_SMTP_INVALID_ADRTO);
                return;
            }

            // GetSmtpData writes into the shared nSession, so the form's SMTP values are stored
            // there from this point on, whether or not OK is pressed later.
            rtc = GetSmtpData(nSession);
            if (rtc != (short)ErrCodeNotify.ERR_OK)
            {
                ShowErrMessageBox(rtc);
                return;
            }
            nu.DoLog("Test mail send To:" + address);
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The certificate flag comes from settings, which only buttonOK_Click updates from
                // checkBoxNoCheckCertification. Any exception from the service call, including a
                // service that is not running, goes to the catch below.
                rtc = _Server.SendTestMail(textBoxFrom.Text, address, nSession, settings.isNoCheckCertification);
            }
            catch
            {
                // The wait cursor is reset on both the failure path and the normal path.
                Cursor.Current = Cursors.Default;
                nu.DoLog("Err func=" + System.Reflection.MethodBase.GetCurrentMethod().Name + " method=_Server.SendTestMail");
                // サービスがダウンした場合
                MessageBox.Show(Properties.Resources.IDS_SVC_DWN, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            Cursor.Current = Cursors.Default;
            if (rtc == (short)ErrCodeNotify.ERR_OK)
            {
                MessageBox.Show(Properties.Resources.IDS_MAIL_TESTSENDOK, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                ShowErrMessageBox(rtc);
            }
        }

        // SMTP設定チェック
        private short CheckSmtpData()
        {
            int portNo = 0;
            int tm = 0;

            // Trimmed values are written back into the text boxes, so stored values lose
            // surrounding spaces. textBoxToAll is only trimmed; an empty value is allowed.
            textBoxToAll.Text = textBoxToAll.Text.Trim();

            textBoxFrom.Text = textBoxFrom.Text.Trim();
            if (textBoxFrom.Text.Length == 0)
            {
                return (short)ErrCodeNotify.ERR_SMTP_INVALID_ADRFROM;
            }

            textBoxServerSMTP.Text = textBoxServerSMTP.Text.Trim();
            if (textBoxServerSMTP.Text.Length == 0)
            {
                return (short)ErrCodeNotify.ERR_SMTP_INVALID_SMTPNAME;
            }

            if (CheckPortNo(out portNo) == 0)
            {
                return (short)ErrCodeNotify.ERR_PORT_INVALID;
            }

            // Account and password are required only when authentication is on and OAuth2 is off.
            // With OAuth2 both may be empty.
            if (checkBoxNeedAuth.Checked == true)
            {
                if (!checkBoxUseOAuth2.Checked)
                {
                    if (textBoxAccount.Text.Length < 1)
                    {
                        return (short)ErrCodeNotify.ERR_SMTP_INVALID_ACCOUNT;
                    }

                    if (textBoxPassword.Text.Length < 1)
                    {
                        return (short)ErrCodeNotify.ERR_SMTP_INVALID_PASSWORD;
                    }
                }
            }

            if (CheckTimeout(out tm) == 0)
            {
                return (short)ErrCodeNotify.ERR_TIMEOUT;
            }

            return (short)ErrCodeNotify.ERR_OK;
        }

        // ポート番号のチェック
        private short CheckPortNo(out int portNo)
        {
            portNo = 0;
            // Empty text and text that does not parse both fail. The accepted range is 0–65535
            // inclusive, so "0" passes and "70000" fails.
            if (textBoxPortNo.Text.Length < 1)
            {
                return (short)ErrCodeNotify.ERR_FAIL;
            }
            bool ret = Int32.TryParse(textBoxPortNo.Text, out portNo);
            if (ret == false)
            {
                return (short)ErrCodeNotify.ERR_FAIL;
            }

            if (portNo < 0 || portNo > 65535)
            {
                return (short)ErrCodeNotify.ERR_FAIL;
            }
            return (short)ErrCodeNotify.ERR_OK;
        }

        // タイムアウト値のチェック
        private short CheckTimeout(out int timeout)
        {
            timeout = 0;
            // Any text Int32.TryParse accepts passes, including negative numbers; the only special
            // value handled downstream is -1.
            if (textBoxTimeout.Text.Length < 1)
            {
                return (short)ErrCodeNotify.ERR_FAIL;
            }
            bool ret = Int32.TryParse(textBoxTimeout.Text, out timeout);
            if (ret == false)
            {
                return (short)ErrCodeNotify.ERR_FAIL;
            }
            return (short)ErrCodeNotify.ERR_OK;
        }

        // SMTP用エラーメッセージボックス
        private void ShowErrMessageBox(short errNo)
        {
            // The message starts with the numeric error code on its own line, followed by the
            // resource text for that code.
            string msgText = "";

            // エラー番号表示
            msgText = errNo.ToString() + Environment.NewLine;

            // メッセージ表示
            switch (errNo)
            {
                case (short)ErrCodeNotify.ERR_SMTP_INVALID_ADRTO:
                    msgText += Properties.Resources.IDS_INVALID_ADRTO;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_INVALID_ADRFROM:
                    msgText += Properties.Resources.IDS_INVALID_ADRFROM;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_INVALID_SMTPNAME:
                    msgText += Properties.Resources.IDS_INVALID_SMTPNAME;
                    break;
                case (short)ErrCodeNotify.ERR_PORT_INVALID:
                    msgText += Properties.Resources.IDS_INVALID_PORTNO;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_EXPPROTOCOL:
                    msgText += "Dart.Mail.ProtocolException" + Environment.NewLine;
                    msgText += Properties.Resources.IDS_SMTP_ERREXPPROTOCOL;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_EXPSOCKET:
                    msgText += "System.Net.Sockets.SocketException" + Environment.NewLine;
                    msgText += Properties.Resources.IDS_SMTP_ERREXPSOCKET;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_EXPFORMAT:
                    msgText += "System.FormatException" + Environment.NewLine;
                    msgText += Properties.Resources.IDS_SMTP_ERREXPFORMAT;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_EXPIO:
                    msgText += "System.IO.IOException" + Environment.NewLine;
                    msgText += Properties.Resources.IDS_SMTP_ERREXPIO;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_EXPAUTHENTICATION:
                    msgText += "System.IO.IOException" + Environment.NewLine;
                    msgText += Properties.Resources.IDS_SMTP_ERREXPAUTHENTICATION;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_INVALID_ACCOUNT:
                    msgText += Properties.Resources.IDS_INVALID_ACCOUNT;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_INVALID_PASSWORD:
                    msgText += Properties.Resources.IDS_INVALID_PASSWORD;
                    break;
                case (short)ErrCodeNotify.ERR_TIMEOUT:
                    msgText += Properties.Resources.IDS_INVALID_TIMEOUT;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_EXPOTHER:
                    msgText += Properties.Resources.IDS_SMTP_ERREXPOTHER;
                    break;
                case (short)ErrCodeNotify.ERR_SMTP_HOSTNOTFOUND:
                    msgText += Properties.Resources.IDS_SMTP_HOSTNOTFOUND;
                    break;
                // An unlisted code clears msgText, so the box appears with neither the number nor
                // any text.
                default:
                    msgText = "";
                    break;
            }
            MessageBox.Show(msgText, Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // OKボタン
        private void buttonOK_Click(object sender, EventArgs e)
        {
            short rtc;

            // These settings fields are written before validation. If a check below fails, they
            // stay changed, while from and toall do not.
            settings.isEnableNotify = chkEnableNotify.Checked;

            settings.isNoCheckCertification = checkBoxNoCheckCertification.Checked;
            settings.mailSendStart = dateTimePickerMailSendStart.Value;
            settings.mailSendEnd = dateTimePickerMailSendEnd.Value;
            //▼【20220121】メール累積送信設定チェックボックス追加
            settings.isMailCntup = checkBoxMailCountup.Checked;
            short disConTm, resendNum;
            // Int16.TryParse fails on empty text or values above 32767, such as "40000". In that
            // case the previous setting is kept without any message.
            if (Int16.TryParse(textBoxDisConTm.Text, out disConTm)) settings.disConTm = disConTm;
            if (Int16.TryParse(textBoxResendNum.Text, out resendNum)) settings.resendNum = resendNum;
            //▲【20220121】メール累積送信設定チェックボックス追加
            if (settings.isEnableNotify == true)
            {
                // Full validation runs only when notification is enabled. GetSmtpData still runs
                // when it is disabled and still rejects a port or timeout that does not parse.
                rtc = CheckSmtpData();
                if (rtc != (short)ErrCodeNotify.ERR_OK)
                {
                    ShowErrMessageBox(rtc);
                    return;
                }
            }

            rtc = GetSmtpData(nSession);
            if (rtc != (short)ErrCodeNotify.ERR_OK)
            {
                ShowErrMessageBox(rtc);
                return;
            }
            settings.from = textBoxFrom.Text;
            settings.toall = textBoxToAll.Text;

            // Setting DialogResult closes the modal form. The Cancel button gets
            // DialogResult.Cancel in the designer, so its empty Click handler is enough to close
            // the form.
            DialogResult = DialogResult.OK;
        }

        // cancelボタン
        private void buttonCancel_Click(object sender, EventArgs e)
        {
        }

        private void dataGridViewMachineList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the header row. Otherwise the grid row index is used as the list
            // index, which holds because the grid is bound to this list and no column is sortable.
            if (e.RowIndex < 0) return;
            // An address cell cleared to null is stored as an empty string.
            if (machineList[e.RowIndex].addressto == null) machineList[e.RowIndex].addressto = "";
        }

        private void dataGridViewGroupList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (groupList[e.RowIndex].addressto == null) groupList[e.RowIndex].addressto = "";
        }

        private void checkBoxNeedAuth_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxNeedAuthCheckedChanged();
        }
        private void checkBoxNeedAuthCheckedChanged()
        {
            if (checkBoxNeedAuth.Checked == true)
            {
                labelAccount.Enabled = true;
                labelPassword.Enabled = true;
                textBoxAccount.Enabled = true;
                textBoxPassword.Enabled = true;
                checkBoxShowPassword.Enabled = true;
                checkBoxUseSSL.Enabled = true;
                checkBoxUseOAuth2.Enabled = true;
                // After enabling its dependents, this defers to the SSL method, which disables
                // STARTTLS, the certificate box and OAuth2 again if SSL is unchecked. The net
                // effect is that OAuth2 stays enabled only when both authentication and SSL are
                // checked.
                checkBoxUseSSLCheckedChanged();
            }
            else
            {
                // Unchecking SSL raises its own CheckedChanged and runs the SSL method, and the
                // lines below then disable everything anyway. The OAuth2 box keeps its checked
                // state and is only disabled.
                checkBoxUseSSL.Checked = false;
                checkBoxUseStarttls.Checked = false;
                labelAccount.Enabled = false;
                labelPassword.Enabled = false;
                textBoxAccount.Enabled = false;
                textBoxPassword.Enabled = false;
                checkBoxShowPassword.Enabled = false;
                checkBoxUseSSL.Enabled = false;
                checkBoxUseStarttls.Enabled = false;
                checkBoxNoCheckCertification.Enabled = false;
                checkBoxUseOAuth2.Enabled = false;
            }
        }

        private void checkBoxUseSSL_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxUseSSLCheckedChanged();
        }
        private void checkBoxUseSSLCheckedChanged()
        {
            if (checkBoxUseSSL.Checked == true)
            {
                checkBoxUseStarttls.Enabled = true;
                checkBoxNoCheckCertification.Enabled = true;
                checkBoxUseOAuth2.Enabled = true;
            }
            else
            {
                checkBoxUseStarttls.Enabled = false;
                checkBoxNoCheckCertification.Enabled = false;
                checkBoxUseOAuth2.Enabled = false;
            }
        }

        private void checkBoxShowPassword_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxShowPassword.Checked == true)
            {
                textBoxPassword.UseSystemPasswordChar = false;
            }
            else
            {
                textBoxPassword.UseSystemPasswordChar = true;
            }
        }

        private void buttonResetPortNo_Click(object sender, EventArgs e)
        {
            // The port is overwritten from the current checkbox state, discarding whatever was
            // typed.
            SetDefaultPort();
        }

        private void ChkStringNullMachineList()
        {
            // 装置情報一覧
            foreach (NotifyMachineData tmpData in machineList)
            {
                // Each machine item runs its own ChkStringNull before a test mail is built.
                tmpData.ChkStringNull();
            }
        }

        private void ChkStringNullGroupList()
        {
            // 設定グループ情報一覧
            foreach (NotifyGroupData tmpData in groupList)
            {
                tmpData.ChkStringNull();
            }
        }

        private void ChkStringNullDataMember()
        {
            ChkStringNullMachineList();
            ChkStringNullGroupList();
        }

        private void textBoxTimeout_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnlyNumericHyphen(e);
        }

        private void chkEnableNotify_CheckedChanged(object sender, EventArgs e)
        {
            chkEnableNotifyCheckedChanged();
        }
        private void chkEnableNotifyCheckedChanged()
        {
            // Disabling a group box disables all of its child controls at once without touching
            // their own Enabled flags, so re-enabling restores each control's earlier state.
            if (chkEnableNotify.Checked)
            {
                groupBoxSend.Enabled = true;
                groupBoxRcv.Enabled = true;
            }
            else
            {
                groupBoxSend.Enabled = false;
                groupBoxRcv.Enabled = false;
            }
        }

        private void textBoxDisConTm_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnlyNumeric(e);
        }

        private void textBoxResendNum_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnlyNumeric(e);
        }

        private void checkBoxUseOAuth2_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxUseOAuth2CheckedChanged();
        }
        private void checkBoxUseOAuth2CheckedChanged()
        {
            if (checkBoxUseOAuth2.Checked == true)
            {
                // OAuth2 turns off password entry. Unchecking it re-enables the password controls
                // only when authentication is checked.
                textBoxPassword.Enabled = false;
                checkBoxShowPassword.Enabled = false;
            }
            else
            {
                textBoxPassword.Enabled = checkBoxNeedAuth.Checked;
                checkBoxShowPassword.Enabled = checkBoxNeedAuth.Checked;
            }
        }

        #endregion
    }
}
