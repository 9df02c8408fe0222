namespace GalraRex
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Microsoft.WindowsCE.Forms;
    using RalsaRa;

    /// <summary>
    ///  使用者アカウントアセンブリ用：アカウント追加フォーム.
    ///  ユーザー名とパスワードを入力し、開いている間にタッチされたカードも登録する.
    /// </summary>
    public class AddUserAccountForm : Form
    {
        private const int GWL_WNDPROC = -4;
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMESUSPEND = 7;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelAccount;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.TextBox tbUserName;
        private System.Windows.Forms.Label labelPasswd;
        private System.Windows.Forms.TextBox tbPasswd;
        private System.Windows.Forms.Label labelPasswdConf;
        private System.Windows.Forms.TextBox tbPasswdConf;
        private System.Windows.Forms.Label labelCard;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Timer timerCard;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

        private IntPtr oldWndProc;
        private WndProcDelegate wndProc;

        [DllImport("coredll.dll", EntryPoint = "SetWindowLong")]
        private static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);
        [DllImport("coredll.dll", EntryPoint = "CallWindowProc")]
        private static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, int lParam);
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int RegisterWindowMessage(string lpString);
        private delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);

        // 認証開始通知用のウィンドウメッセージ
        private int WM_AUTHENTICATE_START = RegisterWindowMessage("CAS_WM_AUTHENTICATE_START");

        private ObvaZa.AccountAccessClass m_AccountAccessClass;
        private HTCommonClass cc = new HTCommonClass();

        /// <summary>追加したユーザー名</summary>
        public string m_strUserName = "";

        /// <summary>タッチされたカードのMD5(無ければ空)</summary>
        private string m_strNFCMD5 = "";

        public AddUserAccountForm()
        {
            InitializeComponent();

            // On devices that are not Windows Mobile the form fills the screen.
            if (!cc.IsWindowsMobile())
            {
                this.WindowState = FormWindowState.Maximized;
                this.ControlBox = false;
            }
        }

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddUserAccountForm));
            this.panelControl = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelAccount = new System.Windows.Forms.Panel();
            this.labelInfo = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.labelPasswd = new System.Windows.Forms.Label();
            this.tbPasswd = new System.Windows.Forms.TextBox();
            this.labelPasswdConf = new System.Windows.Forms.Label();
            this.tbPasswdConf = new System.Windows.Forms.TextBox();
            this.labelCard = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.timerCard = new System.Windows.Forms.Timer(this.components);
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.panelControl.SuspendLayout();
            this.panelAccount.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.Controls.Add(this.btnCancel);
            this.panelControl.Name = "panelControl";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panelAccount
            // 
            resources.ApplyResources(this.panelAccount, "panelAccount");
            this.panelAccount.Controls.Add(this.labelInfo);
            this.panelAccount.Controls.Add(this.labelUserName);
            this.panelAccount.Controls.Add(this.tbUserName);
            this.panelAccount.Controls.Add(this.labelPasswd);
            this.panelAccount.Controls.Add(this.tbPasswd);
            this.panelAccount.Controls.Add(this.labelPasswdConf);
            this.panelAccount.Controls.Add(this.tbPasswdConf);
            this.panelAccount.Controls.Add(this.labelCard);
            this.panelAccount.Controls.Add(this.btnOK);
            this.panelAccount.Name = "panelAccount";
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            // 
            // labelUserName
            // 
            resources.ApplyResources(this.labelUserName, "labelUserName");
            this.labelUserName.Name = "labelUserName";
            // 
            // tbUserName
            // 
            resources.ApplyResources(this.tbUserName, "tbUserName");
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.GotFocus += new System.EventHandler(this.tb_GotFocus);
            this.tbUserName.LostFocus += new System.EventHandler(this.tb_LostFocus);
            // 
            // labelPasswd
            // 
            resources.ApplyResources(this.labelPasswd, "labelPasswd");
            this.labelPasswd.Name = "labelPasswd";
            // 
            // tbPasswd
            // 
            resources.ApplyResources(this.tbPasswd, "tbPasswd");
            this.tbPasswd.Name = "tbPasswd";
            this.tbPasswd.GotFocus += new System.EventHandler(this.tb_GotFocus);
            this.tbPasswd.LostFocus += new System.EventHandler(this.tb_LostFocus);
            // 
            // labelPasswdConf
            // 
            resources.ApplyResources(this.labelPasswdConf, "labelPasswdConf");
            this.labelPasswdConf.Name = "labelPasswdConf";
            // 
            // tbPasswdConf
            // 
            resources.ApplyResources(this.tbPasswdConf, "tbPasswdConf");
            this.tbPasswdConf.Name = "tbPasswdConf";
            this.tbPasswdConf.GotFocus += new System.EventHandler(this.tb_GotFocus);
            this.tbPasswdConf.LostFocus += new System.EventHandler(this.tb_LostFocus);
            // 
            // labelCard
            // 
            resources.ApplyResources(this.labelCard, "labelCard");
            this.labelCard.Name = "labelCard";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // timerCard
            // 
            this.timerCard.Interval = 500;
            this.timerCard.Tick += new System.EventHandler(this.timerCard_Tick);
            // 
            // AddUserAccountForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ControlBox = false;
            this.Controls.Add(this.panelAccount);
            this.Controls.Add(this.panelControl);
            this.MinimizeBox = false;
            this.Name = "AddUserAccountForm";
            this.Load += new System.EventHandler(this.AddUserAccountForm_Load);
            this.Activated += new System.EventHandler(this.AddUserAccountForm_Activated);
            this.Closed += new System.EventHandler(this.AddUserAccountForm_Closed);
            this.panelControl.ResumeLayout(false);
            this.panelAccount.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected virtual int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            // Resuming from suspend, or the registered authentication-start message, ends the form
            // with DialogResult.Abort so no half-entered account stays open. Every message, these
            // included, is still passed on to the original procedure.
            if ((msg == WM_POWERBROADCAST && wParam == PBT_APMRESUMESUSPEND) || msg == (uint)WM_AUTHENTICATE_START)
            {
                DialogResult = System.Windows.Forms.DialogResult.Abort;
                Close();
            }
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }

        public void SetAccountAccessClass(object aac)
        {
            // Must be called before OK is pressed. The cast throws InvalidCastException for any
            // other type, and OK uses this object without a null check.
            m_AccountAccessClass = (ObvaZa.AccountAccessClass)aac;
        }

        private void AddUserAccountForm_Load(object sender, EventArgs e)
        {
            // Held in a field so the delegate is not collected while the native window still calls
            // through its pointer.
            wndProc = new WndProcDelegate(WndProc);
            // The previous procedure is kept so WndProc can forward every message to it.
            oldWndProc = SetWindowLong(Handle, GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(wndProc));

            // With the PasswordShow setting on, both password boxes show plain text; '\0' removes
            // the mask character.
            if (cc.IsPasswordShow())
            {
                tbPasswd.PasswordChar = '\0';
                tbPasswdConf.PasswordChar = '\0';
            }
            ShowInfo(Color.Black, Properties.Resources.AddAccountInfo);
            tbUserName.Focus();
            // Card polling starts only after load and runs every 500 ms.
            timerCard.Enabled = true;
            Cursor.Current = Cursors.Default;
        }

        private void ShowInfo(Color color, string strText)
        {
            labelInfo.ForeColor = color;
            labelInfo.Text = strText;
            labelInfo.Update();
        }

        /// <summary>入力エラーを表示して拒否音を鳴らす</summary>
        private void ShowError(string strText)
        {
            ShowInfo(Color.Red, strText);
            cc.PlayPatternSound(2, false);
            cc.PlayPatternVibrator(2);
        }

        /// <summary>開いている間にタッチされたカードを読む</summary>
        private void timerCard_Tick(object sender, EventArgs e)
        {
            // Null means no card yet, so polling just continues. An empty string means a card
            // answered but could not be read.
            string strNFCData = CardReader.ReadCard(Handle);
            if (strNFCData == null)
            {
                return;
            }
            if (strNFCData.Length == 0)
            {
                // The timer keeps running after a read error, so the user can touch the card
                // again.
                ShowError(Properties.Resources.CardReadError);
                return;
            }
            // Polling stops at the first good read, so a later card cannot replace the one shown
            // as read.
            timerCard.Enabled = false;
            // Only the MD5 of the card data is kept, in the form the account store compares.
            m_strNFCMD5 = cc.GetMD5ChecksumFromString(strNFCData);
            labelCard.Text = Properties.Resources.CardRead;
            cc.PlayPatternSound(0, false);
            cc.PlayPatternVibrator(0);
        }

        private static bool IsAscii(string strText)
        {
            foreach (char c in strText)
            {
                // Only characters above 0x7e are rejected. Control characters pass, so the user
                // name is also checked by HasControl. An empty string counts as ASCII.
                if (c > 0x7e)
                {
                    return false;
                }
            }
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string strUserName = tbUserName.Text;
            string strPasswd = tbPasswd.Text;

            // Checks run in this order and stop at the first failure, so only one message is
            // shown.
            if (strUserName.Length == 0 || strUserName.IndexOf(' ') >= 0 || HasControl(strUserName))
            {
                ShowError(Properties.Resources.UserNameError);
                return;
            }
            if (!IsAscii(strUserName) || !IsAscii(strPasswd) || !IsAscii(tbPasswdConf.Text))
            {
                ShowError(Properties.Resources.CharactorError);
                return;
            }
            if (strPasswd.Length == 0)
            {
                ShowError(Properties.Resources.PasswdError);
                return;
            }
            if (strPasswd != tbPasswdConf.Text)
            {
                ShowError(Properties.Resources.MissmatchPasswd);
                return;
            }
            // The account store holds MD5 values, so the duplicate checks below compare hashes,
            // not plain text.
            string strPasswdMD5 = cc.GetMD5ChecksumFromString(strPasswd);
            if (m_AccountAccessClass.IsRegisterdUserName(strUserName))
            {
                ShowError(Properties.Resources.AlreadyRegisteredUserName);
                return;
            }
            // A password already used by another account is rejected, as a user name is.
            if (m_AccountAccessClass.IsRegisterdPasswdMD5(strPasswdMD5))
            {
                ShowError(Properties.Resources.AlreadyRegisteredPasswd);
                return;
            }
            // The card check is skipped when no card was read; m_strNFCMD5 stays empty then.
            if (m_strNFCMD5.Length > 0 && m_AccountAccessClass.IsRegisterdNFCMD5(m_strNFCMD5))
            {
                ShowError(Properties.Resources.AlreadyRegisteredCard);
                return;
            }

            // カードが無ければ、EditPasswdFormのChangeNFCと同じくパスワードのMD5を入れる
            m_AccountAccessClass.AddAccount(strUserName, strPasswdMD5, m_strNFCMD5.Length > 0 ? m_strNFCMD5 : strPasswdMD5);
            // Set before DialogResult so the caller can read the new name once the modal form
            // closes.
            m_strUserName = strUserName;
            // Setting DialogResult closes the modal form.
            this.DialogResult = DialogResult.OK;
        }

        private static bool HasControl(string strText)
        {
            foreach (char c in strText)
            {
                if (char.IsControl(c))
                {
                    return true;
                }
            }
            return false;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void tb_GotFocus(object sender, EventArgs e)
        {
            // The IME is turned off for each box as it gains focus. The SIP opens only when the
            // SipControl setting is on.
            cc.DisableIME(((Control)sender).Handle);
            if (cc.GetSipControl()) inputPanel.Enabled = true;
        }

        private void tb_LostFocus(object sender, EventArgs e)
        {
            if (cc.GetSipControl()) inputPanel.Enabled = false;
        }

        private void AddUserAccountForm_Activated(object sender, EventArgs e)
        {
            cc.HideSipIcon();
        }

        private void AddUserAccountForm_Closed(object sender, EventArgs e)
        {
            // Stops polling so no read happens after the form has closed.
            timerCard.Enabled = false;
        }
    }
}
