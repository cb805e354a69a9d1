/*
 * A fixed-size modal dialog for choosing where a test mail goes. The caller fills the drop-down
 * with SetAddressList, shows the dialog, and reads selectAddress after DialogResult.OK. That
 * property holds whatever text the combo box showed when OK was pressed, so an address typed in
 * that is not in the list is accepted as well.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Collector2
{
    /// <summary>
    /// テストメールの送信先を選ぶ画面(一覧から選択、または入力)
    /// </summary>
    public class NotifyMailTestForm : Form
    {
        private Label labelAddress;
        private ComboBox comboBoxAddress;
        private Button buttonOK;
        private Button buttonCancel;

        // 選択された送信先
        public string selectAddress { get; set; } = "";

        public NotifyMailTestForm()
        {
            labelAddress = new Label { Text = "Send the test mail to:", Location = new System.Drawing.Point(12, 15), AutoSize = true };
            comboBoxAddress = new ComboBox { Name = "comboBoxAddress", Location = new System.Drawing.Point(12, 35), Size = new System.Drawing.Size(320, 20) };
            buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new System.Drawing.Point(176, 70), Size = new System.Drawing.Size(75, 23) };
            // Cancel closes the dialog through its DialogResult. OK has no DialogResult of its own
            // and closes only from its click handler, after selectAddress has been stored.
            buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(257, 70), Size = new System.Drawing.Size(75, 23) };
            buttonOK.Click += new EventHandler(buttonOK_Click);
            Controls.AddRange(new Control[] { labelAddress, comboBoxAddress, buttonOK, buttonCancel });
            Text = "Test mail";
            ClientSize = new System.Drawing.Size(344, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        // 送信先の候補を設定
        public void SetAddressList(ref List<string> list)
        {
            // The list is cleared first, so it can be set again without duplicates. An empty list
            // selects nothing, and the box starts blank.
            comboBoxAddress.Items.Clear();
            comboBoxAddress.Items.AddRange(list.ToArray());
            if (list.Count > 0) comboBoxAddress.SelectedIndex = 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Text is used rather than SelectedItem, so typed addresses count. An empty box gives
            // an empty string.
            selectAddress = comboBoxAddress.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
