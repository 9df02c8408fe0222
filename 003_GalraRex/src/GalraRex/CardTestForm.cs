namespace GalraRex
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using RalsaRa;

    /// <summary>
    ///  使用者アカウントアセンブリ用：カード認証テストフォーム.
    /// </summary>
    public class CardTestForm : Form
    {
        private const int GWL_WNDPROC = -4;
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMESUSPEND = 7;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Timer timerCard;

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
        private int WM_AUTHENTICATE_START = RegisterWindowMessage("ZALDETOR_WM_AUTHENTICATE_START");

        /// <summary>使用者アカウントクラス. </summary>
        private ObvaZa.AccountAccessClass m_AccountAccessClass;

        /// <summary>共通クラス. </summary>
        private HTCommonClass cc = new HTCommonClass();

        public CardTestForm()
        {
            InitializeComponent();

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CardTestForm));
            this.panelControl = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.timerCard = new System.Windows.Forms.Timer(this.components);
            this.panelControl.SuspendLayout();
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
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            // 
            // timerCard
            // 
            this.timerCard.Interval = 500;
            this.timerCard.Tick += new System.EventHandler(this.timerCard_Tick);
            // 
            // CardTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ControlBox = false;
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.panelControl);
            this.MinimizeBox = false;
            this.Name = "CardTestForm";
            this.Load += new System.EventHandler(this.CardTestForm_Load);
            this.Activated += new System.EventHandler(this.CardTestForm_Activated);
            this.Closed += new System.EventHandler(this.CardTestForm_Closed);
            this.panelControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected virtual int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            // Resume from suspend or the registered authentication message ends the test with
            // DialogResult.Abort. The message still reaches the original procedure.
            if ((msg == WM_POWERBROADCAST && wParam == PBT_APMRESUMESUSPEND) || msg == (uint)WM_AUTHENTICATE_START)
            {
                DialogResult = System.Windows.Forms.DialogResult.Abort;
                Close();
            }
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Must be set before a card is read, because the tick handler uses it without a null
        /// check.
        /// </summary>
        public void SetAccountAccessClass(object aac)
        {
            m_AccountAccessClass = (ObvaZa.AccountAccessClass)aac;
        }

        private void CardTestForm_Load(object sender, EventArgs e)
        {
            // The delegate lives in a field so it is not collected while the window still calls
            // it.
            wndProc = new WndProcDelegate(WndProc);
            oldWndProc = SetWindowLong(Handle, GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(wndProc));

            labelInfo.ForeColor = Color.Black;
            labelInfo.Text = Properties.Resources.CardTestInfo;
            timerCard.Enabled = true;
            Cursor.Current = Cursors.Default;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // PasswdTestFormと同じくOKで閉じる
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// カードを待ち、読めたらアカウントを検索して結果を表示する.
        /// </summary>
        private void timerCard_Tick(object sender, EventArgs e)
        {
            string strNFCData = CardReader.ReadCard(Handle);
            if (strNFCData == null)
            {
                return;
            }
            // Stopped before the result is shown. DoEvents below handles pending messages, and a
            // running timer could start a second read inside this handler.
            timerCard.Enabled = false;

            // A failed read is shown in red and is followed by the same pause as a result.
            if (strNFCData.Length == 0)
            {
                labelInfo.ForeColor = Color.Red;
                labelInfo.Text = Properties.Resources.CardReadError;
                labelInfo.Update();
                cc.PlayPatternSound(2, false);
                cc.PlayPatternVibrator(2);
            }
            else
            {
                // Hashed the same way AddUserAccountForm stores cards, so the lookup compares MD5
                // values.
                string strNFCMD5 = cc.GetMD5ChecksumFromString(strNFCData);
                if (m_AccountAccessClass.IsRegisterdNFCMD5(strNFCMD5))
                {
                    labelInfo.ForeColor = Color.Black;
                    // The TestResult text receives the registered user name as argument {0}.
                    labelInfo.Text = string.Format(Properties.Resources.TestResult, m_AccountAccessClass.GetUserNameFromNFCMD5(strNFCMD5));
                    labelInfo.Update();
                    cc.PlayPatternSound(0, false);
                    cc.PlayPatternVibrator(0);
                }
                else
                {
                    labelInfo.ForeColor = Color.Black;
                    labelInfo.Text = Properties.Resources.UnknownCard;
                    labelInfo.Update();
                    cc.PlayPatternSound(2, false);
                    cc.PlayPatternVibrator(2);
                }
            }

            // 少し遅らせてから次のカードを待つ
            Application.DoEvents();
            // Blocks the UI thread for 1500 ms so the result stays readable before the prompt
            // returns.
            Thread.Sleep(1500);
            labelInfo.ForeColor = Color.Black;
            labelInfo.Text = Properties.Resources.CardTestInfo;
            labelInfo.Update();
            // Polling resumes, and the next read comes one 500 ms interval later.
            timerCard.Enabled = true;
        }

        private void CardTestForm_Activated(object sender, EventArgs e)
        {
            cc.HideSipIcon();
        }

        private void CardTestForm_Closed(object sender, EventArgs e)
        {
            timerCard.Enabled = false;
        }
    }
}
