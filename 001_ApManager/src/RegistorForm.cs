/*
 * Shows the licence state of one application and lets the user register it with a password. The
 * constructor stores a licence controller, and the Load handler uses it to fill the labels and
 * decide whether registration is allowed. The Register button sends the controller's licence ID
 * and the typed password to the controller. On success it checks the licence again to refresh the
 * status line. The copy button puts the displayed licence ID, with its hyphens, on the clipboard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ApManager
{
	/// <summary>
	/// RegistorForm の概要の説明です。
	/// </summary>
	
	internal class RegistorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set only by the constructor that takes a controller; the parameterless constructor
		/// leaves it null.
		/// </summary>
		private LicenseCntroller LicCnt;
		
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Label labTxSN;
		private System.Windows.Forms.Label labSN;
		private System.Windows.Forms.Label labTxID;
		private System.Windows.Forms.Label labID;
        private System.Windows.Forms.Label labLicMessage;
		private System.Windows.Forms.Label labTxPassword;
		private System.Windows.Forms.TextBox tboxPassword;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label labTxAppName;
		private System.Windows.Forms.Label labStsComment;
		private System.Windows.Forms.Label labStsMessage;
        private System.Windows.Forms.Button btnCopyid;
        private Label labMesClip;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public RegistorForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		public RegistorForm(LicenseCntroller LicenseCnt)
		{
			LicCnt = LicenseCnt;
			InitializeComponent();
		}

		
		private void RegistorForm_Load(object sender, System.EventArgs e)
		{
            // This label is never shown; its text is used as the message after a clipboard copy.
            labMesClip.Visible = false;

			labTxAppName.Text = LicCnt.GetAppName();

			LicenseInfo licInfo;
			LicenseStatus licSts;

			// The labels are filled only when the call returns 1; licSts is an out value, so it is
			// set for the checks below in every case.
			int stsNum = LicCnt.GetLicenseInfo(out licSts, out licInfo);
			if(stsNum == 1){
				labStsMessage.Text = licSts.GetFormStatusMessage();
				labStsMessage.ForeColor = licSts.MesColor;
				
				labSN.Text = licInfo.InstallID;


                    if (licInfo.LicenseID != null)
                    {
					StringBuilder sb = new StringBuilder();

                    sb.Append(licInfo.LicenseID);
                    // The hyphen at 8 goes in first so index 4 still points into the original
                    // text: "ABCDEFGHIJKL" becomes "ABCD-EFGH-IJKL". The ID needs at least eight
                    // characters.
                    sb.Insert(8, "-");
                    sb.Insert(4, "-");
                    labID.Text = sb.ToString();
                }
			}

			if(licSts.StatusNumber == 2 ||
			   licSts.StatusNumber == 3 ||
			   licSts.StatusNumber == 4){
						
				if(licSts.ErrorNum == -2){
					labStsComment.Text = LicStatusMessage.regmes_sno_error;
					labStsComment.ForeColor = System.Drawing.Color.Red;
                }
				else{
					labStsComment.Text = LicStatusMessage.regmes_input_pw;
				}
			}			

			// Registration stays off when the status is 1 or when the error number is -2, which is
			// the case shown in red above.
			if(licSts.StatusNumber == 1 ||
			   licSts.ErrorNum == -2){
				btnRegister.Enabled = false;
            }

            // The current size becomes the largest size, so the form cannot be enlarged.
            this.MaximumSize = new Size( this.Width,this.Height);
        }
        private void btnRegister_Click(object sender, System.EventArgs e)
		{
			string password = this.tboxPassword.Text;

			string LicenseID = "";
			if(LicCnt != null){
				LicenseID = LicCnt.GetLicenseID();
			}

			// Stays 0 when the password or licence ID is empty, so the controller is not called.
			int flg = 0;
			if(password != "" && LicenseID != ""){
				
				// ライセンス登録
				flg = LicCnt.RegisterLicense(LicenseID, password);
				
			}

			if(flg == 1){
				this.labStsComment.Text = LicStatusMessage.regmes_cmp_reg;
				this.btnRegister.Enabled = false;
				this.tboxPassword.Enabled = false;

                // 登録後ライセンスファイル情報の取得
                LicenseStatus licSts;

				// Reads the licence state again after registering so the status line shows the new
				// state.
				LicCnt.CheckLicense(out licSts);
				
				this.labStsMessage.Text = licSts.GetFormStatusMessage();
				this.labStsMessage.ForeColor = licSts.MesColor;
			}
			else if(flg == 0){
				this.labStsComment.ForeColor = System.Drawing.Color.Red;
            }
			else if(flg == -1){
				labStsComment.Text = LicStatusMessage.regmes_other_err;
			}

			// Any result of zero or below shows the password-error text.
			if(flg <= 0){
				labStsComment.Text = LicStatusMessage.regmes_pw_error;
			}			
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();		
		}

		private void btnCopyid_Click(object sender, System.EventArgs e)
        {
			string txt = "";
			txt = labID.Text;

			// Copies the label text, hyphens included, and does nothing when there is no ID shown.
			if(txt != "" && txt != null){
				try{
					string s = labMesClip.Text;
					Clipboard.SetData(DataFormats.Text,txt);

                    MessageBox.Show(s);
                }
				catch{
					MessageBox.Show(this, "Failed to copy", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
            
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistorForm));
            this.btnRegister = new System.Windows.Forms.Button();
            this.labTxSN = new System.Windows.Forms.Label();
            this.labSN = new System.Windows.Forms.Label();
            this.labTxID = new System.Windows.Forms.Label();
            this.labID = new System.Windows.Forms.Label();
            this.labLicMessage = new System.Windows.Forms.Label();
            this.labTxPassword = new System.Windows.Forms.Label();
            this.tboxPassword = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labTxAppName = new System.Windows.Forms.Label();
            this.labStsComment = new System.Windows.Forms.Label();
            this.labStsMessage = new System.Windows.Forms.Label();
            this.btnCopyid = new System.Windows.Forms.Button();
            this.labMesClip = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnRegister
            // 
            resources.ApplyResources(this.btnRegister, "btnRegister");
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // labTxSN
            // 
            resources.ApplyResources(this.labTxSN, "labTxSN");
            this.labTxSN.Name = "labTxSN";
            // 
            // labSN
            // 
            resources.ApplyResources(this.labSN, "labSN");
            this.labSN.Name = "labSN";
            // 
            // labTxID
            // 
            resources.ApplyResources(this.labTxID, "labTxID");
            this.labTxID.Name = "labTxID";
            // 
            // labID
            // 
            resources.ApplyResources(this.labID, "labID");
            this.labID.Name = "labID";
            // 
            // labLicMessage
            // 
            resources.ApplyResources(this.labLicMessage, "labLicMessage");
            this.labLicMessage.BackColor = System.Drawing.SystemColors.Control;
            this.labLicMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labLicMessage.Name = "labLicMessage";
            // 
            // labTxPassword
            // 
            resources.ApplyResources(this.labTxPassword, "labTxPassword");
            this.labTxPassword.Name = "labTxPassword";
            // 
            // tboxPassword
            // 
            resources.ApplyResources(this.tboxPassword, "tboxPassword");
            this.tboxPassword.Name = "tboxPassword";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // labTxAppName
            // 
            resources.ApplyResources(this.labTxAppName, "labTxAppName");
            this.labTxAppName.Name = "labTxAppName";
            // 
            // labStsComment
            // 
            resources.ApplyResources(this.labStsComment, "labStsComment");
            this.labStsComment.Name = "labStsComment";
            // 
            // labStsMessage
            // 
            resources.ApplyResources(this.labStsMessage, "labStsMessage");
            this.labStsMessage.Name = "labStsMessage";
            // 
            // btnCopyid
            // 
            resources.ApplyResources(this.btnCopyid, "btnCopyid");
            this.btnCopyid.Name = "btnCopyid";
            this.btnCopyid.UseVisualStyleBackColor = true;
            this.btnCopyid.Click += new System.EventHandler(this.btnCopyid_Click);
            // 
            // labMesClip
            // 
            resources.ApplyResources(this.labMesClip, "labMesClip");
            this.labMesClip.Name = "labMesClip";
            // 
            // RegistorForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labMesClip);
            this.Controls.Add(this.btnCopyid);
            this.Controls.Add(this.labStsMessage);
            this.Controls.Add(this.labStsComment);
            this.Controls.Add(this.labTxAppName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tboxPassword);
            this.Controls.Add(this.labTxPassword);
            this.Controls.Add(this.labLicMessage);
            this.Controls.Add(this.labID);
            this.Controls.Add(this.labTxID);
            this.Controls.Add(this.labSN);
            this.Controls.Add(this.labTxSN);
            this.Controls.Add(this.btnRegister);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegistorForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.RegistorForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
