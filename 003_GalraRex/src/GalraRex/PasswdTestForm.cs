/*
 * Shows a password test dialog. The typed password is hashed with MD5 through HTCommonClass, and
 * the hash is looked up in the account store handed in through SetAccountAccessClass. The result
 * is shown as the matched user name or a not-registered message, with sound and vibration. After
 * 1.5 seconds the prompt is restored and the box is cleared. On load, the form replaces its own
 * window procedure with WndProc, so that a resume-from-suspend power broadcast or the registered
 * authenticate-start message closes the dialog with Abort. SetAccountAccessClass must be called
 * before OK can be pressed, because btnOK_Click uses that field without a null check.
 */
namespace GalraRex
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using RalsaRa;
    using Microsoft.WindowsCE.Forms;

    /// <summary>
    ///  使用者アカウントアセンブリ用：アカウント認証フォーム.
    /// </summary>
    public class PasswdTestForm : Form
    {
        // SetWindowLongのパラメータ 
        private const int GWL_WNDPROC = -4;

        // ウィンドウのメッセージ 
        private const int WM_POWERBROADCAST = 0x0218;
        /// <summary>
        /// wParam values that arrive with WM_POWERBROADCAST. WndProc reacts only to the resume
        /// value.
        /// </summary>
        private const int PBT_APMRESUMESUSPEND = 7;
        private const int PBT_APMQUERYSUSPEND = 0;
        private const int PBT_APMSUSPEND = 4;

        /// <summary>必要なデザイナ変数です。</summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelPasswd;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Button btnPasswdClear;
        private System.Windows.Forms.TextBox tbPasswd;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.MainMenu mainMenu1;

        // SetWindowLongの戻り値 
        private IntPtr oldWndProc;

        // GCによって回収されないようにデリゲートを保存。 
        private WndProcDelegate wndProc;

        // デリゲートをポインタに変換したもの 
        private IntPtr wndProcPtr;

        // SetWindowLong APIのP/Invoke宣言 
        [DllImport("coredll.dll", EntryPoint = "SetWindowLong")]
        private static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);

        // CallWindowProc APIのP/Invoke宣言 
        [DllImport("coredll.dll", EntryPoint = "CallWindowProc")]
        private static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, int lParam);

        // 認証開始通知用のウィンドウメッセージ 
        private int WM_AUTHENTICATE_START = RegisterWindowMessage("ZALDETOR_WM_AUTHENTICATE_START");

        /// <summary>使用者アカウントクラス. </summary>
        private ObvaZa.AccountAccessClass m_AccountAccessClass;

        /// <summary>共通クラス. </summary>
        private HTCommonClass cc = new HTCommonClass();

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public PasswdTestForm()
        {
            // The non-Windows Mobile branch must run after InitializeComponent, because
            // InitializeComponent assigns Menu = mainMenu1, which this branch removes again.
            InitializeComponent();

            // On other devices the form is maximized with no control box and no menu.
            if (!cc.IsWindowsMobile())
            {
                this.WindowState = FormWindowState.Maximized;
                this.ControlBox = false;
                this.Menu = null;
            }
        }

        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswdTestForm));
            panelControl = new System.Windows.Forms.Panel();
            btnCancel = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            panelPasswd = new System.Windows.Forms.Panel();
            labelInfo = new System.Windows.Forms.Label();
            btnPasswdClear = new System.Windows.Forms.Button();
            tbPasswd = new System.Windows.Forms.TextBox();
            inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            mainMenu1 = new System.Windows.Forms.MainMenu();
            panelControl.SuspendLayout();
            panelPasswd.SuspendLayout();
            SuspendLayout();
            // 
            // panelControl
            // 
            resources.ApplyResources(panelControl, "panelControl");
            panelControl.BackColor = System.Drawing.SystemColors.Window;
            panelControl.Controls.Add(btnCancel);
            panelControl.Name = "panelControl";
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.Name = "btnOK";
            btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panelPasswd
            // 
            resources.ApplyResources(panelPasswd, "panelPasswd");
            panelPasswd.BackColor = System.Drawing.SystemColors.Window;
            panelPasswd.Controls.Add(btnOK);
            panelPasswd.Controls.Add(labelInfo);
            panelPasswd.Controls.Add(btnPasswdClear);
            panelPasswd.Controls.Add(tbPasswd);
            panelPasswd.Name = "panelPasswd";
            // 
            // labelInfo
            // 
            resources.ApplyResources(labelInfo, "labelInfo");
            labelInfo.Name = "labelInfo";
            // 
            // btnPasswdClear
            // 
            resources.ApplyResources(btnPasswdClear, "btnPasswdClear");
            btnPasswdClear.Name = "btnPasswdClear";
            btnPasswdClear.Click += new System.EventHandler(this.btnPasswdClear_Click);
            // 
            // tbPasswd
            // 
            resources.ApplyResources(tbPasswd, "tbPasswd");
            tbPasswd.Name = "tbPasswd";
            tbPasswd.GotFocus += new System.EventHandler(this.tbPasswd_GotFocus);
            tbPasswd.LostFocus += new System.EventHandler(this.tbPasswd_LostFocus);
            // 
            // PasswdTestForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            ControlBox = false;
            Controls.Add(panelPasswd);
            Controls.Add(panelControl);
            Menu = mainMenu1;
            MinimizeBox = false;
            Name = "PasswdTestForm";
            Load += new System.EventHandler(this.PasswdTestForm_Load);
            Activated += new System.EventHandler(this.PasswdTestForm_Activated);
            Resize += new System.EventHandler(this.PasswdTestForm_Resize);
            panelControl.ResumeLayout(false);
            panelPasswd.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// RegisterWindowMessage Winodws API 呼出し処理.
        /// </summary>
        /// <param name="lpString">指定文字列.</param>
        /// <returns>WindowsAPI戻り値.</returns>
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int RegisterWindowMessage(string lpString);

        /// <summary>
        /// フォーム側でWM_POWERBROADCASTを受け取る処理(WndProc)を行う処理.
        /// </summary>
        /// <param name="hwnd">WindowsAPI：引数.</param>
        /// <param name="msg">WindowsAPI：引数.</param>
        /// <param name="wParam">WindowsAPI：引数.</param>
        /// <param name="lParam">WindowsAPI：引数.</param>
        /// <returns> WindowsAPI：処理結果.</returns>
        protected virtual int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            // RegisterWindowMessage returns the same ID to every process that registers the same
            // string, so another process can send the start-authentication message and close this
            // dialog. The registered ID is an int and is cast to uint to compare it with msg.
            if ((msg == WM_POWERBROADCAST && wParam == PBT_APMRESUMESUSPEND) || msg == (uint)WM_AUTHENTICATE_START)
            {
                // Abort lets the caller tell this closure apart from the cancel button, which sets
                // OK.
                DialogResult = System.Windows.Forms.DialogResult.Abort;
                Close();
            }

            // Every message, including the two handled above, is still passed to the saved
            // original procedure, so default handling continues.
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }

        /// <summary>ウィンドウプロシージャのデリゲート. </summary>
        private delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);

        /// <summary>
        /// フォーム初期化処理.
        /// </summary>
        /// <param name="aac">使用者アカウントクラス.</param>
        public void SetAccountAccessClass(object aac)
        {
            // The parameter is typed object, so a value of any other type throws
            // InvalidCastException here.
            m_AccountAccessClass = (ObvaZa.AccountAccessClass)aac;
        }

        #region 「取消」ボタン押下時処理
        /// <summary>
        /// 「取消」ボタン押下時処理.
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // ダイアログ結果をOKに設定し、フォームを閉じる
            DialogResult = DialogResult.OK;
        }
        #endregion

        #region 「クリア」ボタン押下時処理
        /// <summary>
        /// 「クリア」ボタン押下時処理.
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void btnPasswdClear_Click(object sender, EventArgs e)
        {
            // Clears the entry and puts focus back in the box so a new password can be typed.
            tbPasswd.Text = "";
            tbPasswd.Focus();
        }
        #endregion

        #region パスワード「テキストボックス」フォーカス取得時処理
        /// <summary>
        /// パスワード「テキストボックス」フォーカス取得時処理.
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void tbPasswd_GotFocus(object sender, EventArgs e)
        {
            // IME is turned off each time the box gains focus. The input panel is shown only when
            // GetSipControl returns true, and LostFocus hides it under the same condition.
            cc.DisableIME(tbPasswd.Handle);

            if (cc.GetSipControl())
            {
                inputPanel.Enabled = true;
            }
        }
        #endregion

        #region パスワード「テキストボックス」フォーカス喪失時処理
        /// <summary>
        /// パスワード「テキストボックス」フォーカス喪失時処理.
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void tbPasswd_LostFocus(object sender, EventArgs e)
        {
            if (cc.GetSipControl())
            {
                inputPanel.Enabled = false;
            }
        }
        #endregion

        #region フォームロード処理
        /// <summary>
        /// フォームロード処理.
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void PasswdTestForm_Load(object sender, EventArgs e)
        {
            // The delegate is stored in a field so that the garbage collector does not collect it
            // while native code holds its function pointer. The previous procedure returned by
            // SetWindowLong is kept for CallWindowProc in WndProc.
            wndProc = new WndProcDelegate(WndProc);
            wndProcPtr = Marshal.GetFunctionPointerForDelegate(wndProc);
            oldWndProc = SetWindowLong(Handle, GWL_WNDPROC, wndProcPtr);

            panelPasswd.Dock = DockStyle.Fill;
            tbPasswd.Focus();

            // 最新情報に更新する
            labelInfo.ForeColor = Color.Black;
            labelInfo.Text = Properties.Resources.PasswdTestInfo;
            labelInfo.Update();

            if (cc.IsPasswordShow())
            {
                // A PasswordChar of '\0' shows the typed characters as they are. Otherwise the
                // masking character set from resources stays in place.
                tbPasswd.PasswordChar = '\0';
            }

            // Sets the default cursor, which replaces a wait cursor if one is showing.
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region フォームリサイズ処理
        /// <summary>
        /// フォームリサイズ処理.
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void PasswdTestForm_Resize(object sender, EventArgs e)
        {
        }
        #endregion

        #region パスワード「OK」ボタンクリック時処理
        /// <summary>
        /// パスワード「OK」ボタンクリック時処理.
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // パスワード入力エリアの値をチェック
            if (tbPasswd.Text.Length == 0)
            {
                // Empty input returns before any hashing, lookup, sound or vibration.
                tbPasswd.Focus();
                return;
            }

            // MD5を取得する
            string strPasswdMD5 = cc.GetMD5ChecksumFromString(tbPasswd.Text);

            // パスワード内容検索
            if (m_AccountAccessClass.IsRegisterdPasswdMD5(strPasswdMD5))
            {
                labelInfo.ForeColor = Color.Black;
                // The name is looked up with the same hash that just passed IsRegisterdPasswdMD5,
                // so the {0} slot in TestResult receives the matching account's user name. Pattern
                // 0 is used for sound and vibration on success, and pattern 2 on rejection.
                labelInfo.Text = string.Format(Properties.Resources.TestResult, m_AccountAccessClass.GetUserNameFromPasswdMD5(strPasswdMD5));
                labelInfo.Update();

                // 認証サウンド再生
                cc.PlayPatternSound(0, false);

                // 認証バイブレーション
                cc.PlayPatternVibrator(0);
            }
            else
            {
                // 未登録
                labelInfo.ForeColor = Color.Black;
                labelInfo.Text = Properties.Resources.NonRegistered;
                labelInfo.Update();

                // 拒否サウンド再生
                cc.PlayPatternSound(2, false);

                // 拒否バイブレーション
                cc.PlayPatternVibrator(2);
            }

            // 少し遅らせる
            Application.DoEvents();
            // DoEvents lets pending paints run so the result is visible. Sleep then blocks the UI
            // thread for 1500 ms, and taps made during that time wait in the queue.
            Thread.Sleep(1500);

            // 最新情報に更新する
            labelInfo.ForeColor = Color.Black;
            // Restores the initial prompt so the form is ready for the next test.
            labelInfo.Text = Properties.Resources.PasswdTestInfo;
            labelInfo.Update();

            // Text初期化
            tbPasswd.Text = "";
            tbPasswd.Focus();
        }

        /// <summary>
        /// The SIP icon is hidden on every activation, not only the first.
        /// </summary>
        private void PasswdTestForm_Activated(object sender, EventArgs e)
        {
            this.cc.HideSipIcon();
        }
        #endregion
    }
}
