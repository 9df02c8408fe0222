using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarlaRo.Properties;

namespace GarlaRo
{
    /// <summary>
    /// コマンドのプロパティ入力ダイアログの共通部分: 入力欄、OK、取消、
    /// サスペンド復帰・認証開始時のAbort終了
    /// </summary>
    public class PropertyForm : Form
    {
        private const int GWL_WNDPROC = (-4);
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMESUSPEND = 0x0007;

        [DllImport("coredll.dll", EntryPoint = "SetWindowLong")]
        static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);
        [DllImport("coredll.dll", EntryPoint = "CallWindowProc")]
        static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, int lParam);
        [DllImport("coredll.dll", SetLastError = true)]
        static extern int RegisterWindowMessage(string lpString);
        private delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);

        int WM_AUTHENTICATE_START = RegisterWindowMessage("CAS_WM_AUTHENTICATE_START");

        RalsaRa.HTCommonClass cc = new RalsaRa.HTCommonClass();
        private IntPtr oldWndProc;
        private WndProcDelegate wndProc;
        private int m_nNextTop = 8;

        protected PropertyForm(string strCaption)
        {
            Text = strCaption;
            ClientSize = new Size(240, 150);
            MinimizeBox = false;
            BackColor = SystemColors.Window;

            Button btnOK = new Button();
            btnOK.Text = Resources.OK;
            btnOK.Bounds = new Rectangle(84, 118, 72, 24);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Click += new EventHandler(btnOK_Click);
            Button btnCancel = new Button();
            btnCancel.Text = Resources.Cancel;
            btnCancel.Bounds = new Rectangle(162, 118, 72, 24);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);

            if (!cc.IsWindowsMobile())
            {
                this.WindowState = FormWindowState.Maximized;
                this.ControlBox = false;
            }
            this.Load += new EventHandler(PropertyForm_Load);
        }

        /// <summary>見出しと値の入力欄を1組追加する</summary>
        protected TextBox AddTextBox(string strLabel, string strValue)
        {
            Label label = new Label();
            label.Text = strLabel;
            label.Bounds = new Rectangle(8, m_nNextTop, 224, 16);
            TextBox tb = new TextBox();
            tb.Text = strValue;
            tb.Bounds = new Rectangle(8, m_nNextTop + 18, 224, 22);
            tb.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(label);
            Controls.Add(tb);
            m_nNextTop += 46;
            return tb;
        }

        /// <summary>OK時に入力欄の値を結果の変数へ移す</summary>
        protected virtual void SetResult()
        {
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SetResult();
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void PropertyForm_Load(object sender, EventArgs e)
        {
            wndProc = new WndProcDelegate(this.WndProc);
            oldWndProc = SetWindowLong(this.Handle, GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(wndProc));
        }

        protected virtual int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            // サスペンドから復帰したとき、または認証開始時にはAbortで閉じる
            if (msg == WM_POWERBROADCAST && wParam == PBT_APMRESUMESUSPEND
                || msg == WM_AUTHENTICATE_START)
            {
                this.DialogResult = DialogResult.Abort;
                this.Close();
            }
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }
    }

    /// <summary>ファイル削除のプロパティ</summary>
    public class DeleteFilePropertyForm : PropertyForm
    {
        public string m_strDeletePath;
        private TextBox tbPath;

        public DeleteFilePropertyForm(string strPath) : base(Resources.Delete)
        {
            m_strDeletePath = strPath;
            tbPath = AddTextBox(Resources.PathLabel, strPath);
        }

        protected override void SetResult() { m_strDeletePath = tbPath.Text; }
    }

    /// <summary>アプリ起動のプロパティ</summary>
    public class LaunchAppPropertyForm : PropertyForm
    {
        public string m_strAppPath;
        public string m_strOptionPath;
        private TextBox tbPath;
        private TextBox tbOption;

        public LaunchAppPropertyForm(string strPath, string strOption) : base(Resources.AppLaunch)
        {
            m_strAppPath = strPath;
            m_strOptionPath = strOption;
            tbPath = AddTextBox(Resources.PathLabel, strPath);
            tbOption = AddTextBox(Resources.OptionLabel, strOption);
        }

        protected override void SetResult()
        {
            m_strAppPath = tbPath.Text;
            m_strOptionPath = tbOption.Text;
        }
    }

    /// <summary>GPS測位のプロパティ</summary>
    public class GPSPropertyForm : PropertyForm
    {
        public string m_strLimitTime;
        private TextBox tbTime;

        public GPSPropertyForm(string strTime) : base(Resources.GPS)
        {
            m_strLimitTime = strTime;
            tbTime = AddTextBox(Resources.TimeLabel, strTime);
        }

        protected override void SetResult() { m_strLimitTime = tbTime.Text; }
    }

    /// <summary>サウンド再生のプロパティ</summary>
    public class SoundPropertyForm : PropertyForm
    {
        public string m_strSoundPath;
        private TextBox tbPath;

        public SoundPropertyForm(string strPath) : base(Resources.Sound)
        {
            m_strSoundPath = strPath;
            tbPath = AddTextBox(Resources.PathLabel, strPath);
        }

        protected override void SetResult() { m_strSoundPath = tbPath.Text; }
    }

    /// <summary>バイブレータのプロパティ</summary>
    public class VibratorPropertyForm : PropertyForm
    {
        public string m_strTime;
        private TextBox tbTime;

        public VibratorPropertyForm(string strTime) : base(Resources.Vibrator)
        {
            m_strTime = strTime;
            tbTime = AddTextBox(Resources.TimeLabel, strTime);
        }

        protected override void SetResult() { m_strTime = tbTime.Text; }
    }

    /// <summary>発信のプロパティ</summary>
    public class CallPropertyForm : PropertyForm
    {
        public string m_strCallNumber;
        private TextBox tbNumber;

        public CallPropertyForm(string strNumber) : base(Resources.Call)
        {
            m_strCallNumber = strNumber;
            tbNumber = AddTextBox(Resources.CallNumberLabel, strNumber);
        }

        protected override void SetResult() { m_strCallNumber = tbNumber.Text; }
    }
}
