/*
 * Lets a user set a new password for the user name given to the constructor. On load the form
 * swaps in its own window procedure, so a resume-from-suspend power broadcast or a registered
 * authenticate-start message closes it with DialogResult.Abort. OK checks that both boxes are
 * filled and match, hashes the text, and rejects a hash the account access object already holds.
 * Otherwise it stores the hash through ChangePassword and ChangeNFC and returns DialogResult.OK.
 * SetAccountAccessClass must be called before the user presses OK, because btnOK_Click uses that
 * object.
 */
using Microsoft.WindowsCE.Forms;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using GalraRex.Properties;

namespace GalraRex
{
    public class EditPasswdForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns a message id for the given string that is the same in every process, so another
        /// application can send the authenticate-start message to this window.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int RegisterWindowMessage(
              string lpString
        );

        /// <summary>
        /// Index passed to SetWindowLong that replaces the window procedure instead of other window
        /// data.
        /// </summary>
        private const int GWL_WNDPROC = -4;
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMESUSPEND = 0x0007;
        private const int PBT_APMQUERYSUSPEND = 0;
        private const int PBT_APMSUSPEND = 0x0004;

        /// <summary>
        /// Matches the native window procedure signature so the delegate can be turned into a
        /// function pointer with Marshal.GetFunctionPointerForDelegate.
        /// </summary>
        private delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);

        [DllImport("coredll.dll")]
        private static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, int lParam);

        [DllImport("coredll.dll")]
        private static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);

        private IContainer components = null;
        private MainMenu mainMenu1;
        private Panel panelControl;
        private Button btnCancel;
        private Panel panelPasswd;
        private Label labelInfo;
        private Button btnPasswdClear;
        private TextBox tbPasswd;
        private InputPanel inputPanel;
        private Button btnOK;
        private Label label1;
        private TextBox tbPasswdConf;
        private Label labelUserName;

        /// <summary>
        /// Previous window procedure returned by SetWindowLong; every message is passed on to it
        /// after this form's own check.
        /// </summary>
        private IntPtr oldWndProc = IntPtr.Zero;
        /// <summary>
        /// Keeps the delegate referenced for the form's lifetime, because the garbage collector
        /// cannot see the native function pointer that points to it.
        /// </summary>
        private WndProcDelegate wndProc;
        private IntPtr wndProcPtr;

        private ObvaZa.AccountAccessClass m_AccountAccessClass;
        // 認証スタート用のメッセージ
        private int WM_AUTHENTICATE_START = RegisterWindowMessage("CAS_WM_AUTHENTICATE_START");

        RalsaRa.HTCommonClass cc = new RalsaRa.HTCommonClass();
        String m_strUserName = "";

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EditPasswdForm));
            this.mainMenu1 = new MainMenu();
            this.panelControl = new Panel();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.panelPasswd = new Panel();
            this.labelUserName = new Label();
            this.label1 = new Label();
            this.tbPasswdConf = new TextBox();
            this.labelInfo = new Label();
            this.btnPasswdClear = new Button();
            this.tbPasswd = new TextBox();
            this.inputPanel = new InputPanel();
            this.panelControl.SuspendLayout();
            this.panelPasswd.SuspendLayout();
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
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // panelPasswd
            // 
            resources.ApplyResources(this.panelPasswd, "panelPasswd");
            this.panelPasswd.Controls.Add(this.labelUserName);
            this.panelPasswd.Controls.Add(this.label1);
            this.panelPasswd.Controls.Add(this.tbPasswdConf);
            this.panelPasswd.Controls.Add(this.btnOK);
            this.panelPasswd.Controls.Add(this.labelInfo);
            this.panelPasswd.Controls.Add(this.btnPasswdClear);
            this.panelPasswd.Controls.Add(this.tbPasswd);
            this.panelPasswd.Name = "panelPasswd";
            this.panelPasswd.GotFocus += new EventHandler(this.panelPasswd_GotFocus);
            // 
            // labelUserName
            // 
            resources.ApplyResources(this.labelUserName, "labelUserName");
            this.labelUserName.Name = "labelUserName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbPasswdConf
            // 
            resources.ApplyResources(this.tbPasswdConf, "tbPasswdConf");
            this.tbPasswdConf.Name = "tbPasswdConf";
            this.tbPasswdConf.GotFocus += new EventHandler(this.tbPasswdConf_GotFocus);
            this.tbPasswdConf.LostFocus += new EventHandler(this.tbPasswdConf_LostFocus);
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            // 
            // btnPasswdClear
            // 
            resources.ApplyResources(this.btnPasswdClear, "btnPasswdClear");
            this.btnPasswdClear.Name = "btnPasswdClear";
            this.btnPasswdClear.Click += new EventHandler(this.btnPasswdClear_Click);
            // 
            // tbPasswd
            // 
            resources.ApplyResources(this.tbPasswd, "tbPasswd");
            this.tbPasswd.Name = "tbPasswd";
            this.tbPasswd.GotFocus += new EventHandler(this.tbPasswd_GotFocus);
            this.tbPasswd.LostFocus += new EventHandler(this.tbPasswd_LostFocus);
            // 
            // EditPasswdForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panelPasswd);
            this.Controls.Add(this.panelControl);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "EditPasswdForm";
            this.Load += new EventHandler(this.EditPasswdForm_Load);
            this.Activated += new EventHandler(this.EditPasswdForm_Activated);
            this.Resize += new EventHandler(this.EditPasswdForm_Resize);
            this.panelControl.ResumeLayout(false);
            this.panelPasswd.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The user name is stored first because EditPasswdForm_Load builds the label from it and
        /// btnOK_Click passes it to the account calls.
        /// </summary>
        public EditPasswdForm(string strUserName)
        {
            m_strUserName = strUserName;

            InitializeComponent();

            // When cc.IsWindowsMobile() returns false, the form is maximized with no control box
            // and no menu.
            if (!cc.IsWindowsMobile())
            {
                this.WindowState = FormWindowState.Maximized;
                this.ControlBox = false;
                this.Menu = null;
            }
        }
        /// <summary>
        /// Messages that trigger a close are still forwarded to the old procedure, so the default
        /// handling for them runs as well.
        /// </summary>
        protected virtual int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            Debug.WriteLine("WndProc");
            if ((msg == WM_POWERBROADCAST && wParam == PBT_APMRESUMESUSPEND) ||  // スリープ復帰時
                (msg == WM_AUTHENTICATE_START)) // 他の認証アプリからの認証リクエスト
            {
                // DialogResult is set before Close so the caller of ShowDialog sees Abort.
                this.DialogResult = DialogResult.Abort;
                Close();
            }
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }

        // AccountAccessClassを設定
        public void SetAccountAccessClass(object aac)
        {
            m_AccountAccessClass = (ObvaZa.AccountAccessClass)aac;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, so no Close call is needed here.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void btnPasswdClear_Click(object sender, EventArgs e)
        {
            // 入力領域の消去
            tbPasswd.Text = "";
            tbPasswdConf.Text = "";
            tbPasswd.Focus();
        }

        private void tbPasswd_GotFocus(object sender, EventArgs e)
        {
            Debug.WriteLine("tbPasswd_GotFocus");
            // The input panel is enabled on focus and disabled on LostFocus, only when
            // cc.GetSipControl() returns true.
            cc.DisableIME(tbPasswd.Handle);
            if (cc.GetSipControl()) inputPanel.Enabled = true;
        }

        private void tbPasswd_LostFocus(object sender, EventArgs e)
        {
            Debug.WriteLine("tbPasswd_LostFocus");
            if (cc.GetSipControl()) inputPanel.Enabled = false;
        }

        private void EditPasswdForm_Load(object sender, System.EventArgs e)
        {
            Debug.WriteLine("CALL EditPasswdForm_Load");

            // The hook is installed in Load, where Handle exists. The steps run in order:
            // delegate, then pointer, then SetWindowLong.
            wndProc = new WndProcDelegate(WndProc);
            wndProcPtr = Marshal.GetFunctionPointerForDelegate(wndProc);
            oldWndProc = SetWindowLong(Handle, GWL_WNDPROC, wndProcPtr);

            this.panelPasswd.Dock = DockStyle.Fill;

            tbPasswd.Focus();

            labelInfo.ForeColor = Color.Black;
            labelInfo.Text = Resources.InputNewPasswd;
            labelInfo.Update();

            // The resource string holds a format placeholder that receives the user name.
            labelUserName.Text = System.String.Format(Resources.TargetUserName, m_strUserName);
            labelUserName.Update();

            Debug.WriteLine("Cursor.Current = Cursors.Default EditPasswdForm_Load");
            Cursor.Current = Cursors.Default;
        }

        private void EditPasswdForm_Resize(object sender, EventArgs e)
        {
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Each empty box only gets focus. The first empty one wins, and nothing else changes.
            if (tbPasswd.Text.Length == 0)
            {
                tbPasswd.Focus();
                return;
            }
            if (tbPasswdConf.Text.Length == 0)
            {
                tbPasswdConf.Focus();
                return;
            }
            // On a mismatch both boxes are cleared. Pattern 2 plays, the thread sleeps 1500 ms,
            // and the prompt goes back to black.
            if (tbPasswd.Text != tbPasswdConf.Text)
            {
                labelInfo.ForeColor = Color.Red;
                labelInfo.Text = Resources.MissmatchPasswd;
                tbPasswd.Focus();
                tbPasswd.Text = "";
                tbPasswdConf.Text = "";
                // Repaints the red message now, because the UI thread handles no messages during
                // the sleep that follows.
                labelInfo.Update();

                // 注意音を鳴らす
                cc.PlayPatternSound(2, false);
                cc.PlayPatternVibrator(2);
                Thread.Sleep(1500);

                // The restored prompt is not forced to repaint. It appears on the next paint after
                // the handler returns.
                labelInfo.ForeColor = Color.Black;
                labelInfo.Text = Resources.InputNewPasswd;
                return;
            }
            // Only the hash goes to the account object. The duplicate check and both updates use
            // this same value.
            string strNewPasswdMD5 = cc.GetMD5ChecksumFromString(tbPasswd.Text);
            // 重複チェック
            if (m_AccountAccessClass.IsRegisterdPasswdMD5(strNewPasswdMD5))
            {
                labelInfo.ForeColor = Color.Red;
                labelInfo.Text = Resources.AlreadyRegisteredPasswd;
                tbPasswd.Focus();
                tbPasswd.Text = "";
                tbPasswdConf.Text = "";
                labelInfo.Update();

                // 注意音を鳴らす
                cc.PlayPatternSound(2, false);
                cc.PlayPatternVibrator(2);
                Thread.Sleep(1500);

                labelInfo.ForeColor = Color.Black;
                labelInfo.Text = Resources.InputNewPasswd;
                return;
            }

            // Password and NFC records are both updated with the same hash, in this order, before
            // success is shown.
            m_AccountAccessClass.ChangePassword(m_strUserName, strNewPasswdMD5);
            m_AccountAccessClass.ChangeNFC(m_strUserName, strNewPasswdMD5);
            labelInfo.ForeColor = Color.Black;
            labelInfo.Text = Resources.RenewSuccess;
            labelInfo.Update();
            cc.PlayPatternSound(0, false);
            cc.PlayPatternVibrator(0);
            // Setting OK closes the modal form.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void EditPasswdForm_Activated(object sender, EventArgs e)
        {
            // Runs on every activation, including the return from other windows.
            cc.HideSipIcon();
        }

        private void panelPasswd_GotFocus(object sender, EventArgs e)
        {

        }

        private void tbPasswdConf_GotFocus(object sender, EventArgs e)
        {
            Debug.WriteLine("tbPasswdConf_GotFocus");
            // Works the same way as the tbPasswd focus handlers, so the input panel follows
            // whichever password box has focus.
            cc.DisableIME(tbPasswdConf.Handle);
            if (cc.GetSipControl()) inputPanel.Enabled = true;
        }

        private void tbPasswdConf_LostFocus(object sender, EventArgs e)
        {
            Debug.WriteLine("tbPasswdConf_LostFocus");
            if (cc.GetSipControl()) inputPanel.Enabled = false;
        }
    }
}
