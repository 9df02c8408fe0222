/*
 * Edits an ordered list of up to ten task commands in a list view, and loads, saves and deletes
 * that list as ".ass" files in the folder returned by cc.GetScriptFolder(). Each row holds a
 * position number, a numeric ID, a display name from exp.ExchangeIDtoString and an option string.
 * The add buttons append rows with default options, activating a row opens a property dialog for
 * its ID that rewrites the option, and the up, down and delete buttons reorder and renumber rows.
 * Every change goes through SetTaskListStatus, which records the unsaved-changes flag and
 * recomputes which add buttons are enabled. On Load the form replaces its native window procedure,
 * so a resume-from-suspend notification or a registered authentication-start message closes it
 * with DialogResult.Abort; a property dialog that returns Abort closes it the same way.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;

namespace GarlaRo
{
    public partial class EditScriptForm : Form
    {
        /// <summary>
        /// Index passed to SetWindowLong that selects the window procedure slot, so the call swaps
        /// the handler and returns the previous one.
        /// </summary>
        private const int GWL_WNDPROC = (-4);

        /// <summary>
        /// Native SetWindowLong from coredll; here it installs the managed WndProc and hands back
        /// the old procedure pointer, which is kept in oldWndProc.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetWindowLong")]
        static extern IntPtr SetWindowLong(
            IntPtr hwnd,
            int nIndex, IntPtr dwNewLong);
        /// <summary>
        /// Native CallWindowProc, used to pass every message on to the procedure that was installed
        /// before this form subclassed itself.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CallWindowProc")]
        static extern int CallWindowProc(
            IntPtr lpPrevWndFunc, IntPtr hwnd,
            uint msg, uint wParam, int lParam);
        /// <summary>
        /// Signature that the native side calls through; it must match the parameter layout that
        /// CallWindowProc forwards.
        /// </summary>
        private delegate int WndProcDelegate(
            IntPtr hwnd, uint msg,
            uint wParam, int lParam);

        // 電源関係
        private const int WM_POWERBROADCAST = 0x0218;   // ハードウェアの電力状態の変更に関する通知を送信します
        private const int PBT_APMRESUMESUSPEND = 0x0007;// システムがサスペンド状態から復帰したことをアプリケーションに通知します
        private const int PBT_APMQUERYSUSPEND = 0x0000; // アプリケーションにユーザーの操作に関する予告を要求します
        private const int PBT_APMSUSPEND = 0x0004;      // システムがサスペンド直前であることをアプリケーションに通知します

        // アクティブ状態probe
        [DllImport("coredll.dll", SetLastError = true)]
        static extern int RegisterWindowMessage(string lpString);
        /// <summary>
        /// Registered when the form is constructed. RegisterWindowMessage returns the same ID to
        /// every caller that registers the same string, so a message posted under that name by
        /// another process arrives here with this value.
        /// </summary>
        int WM_AUTHENTICATE_START =
        RegisterWindowMessage("CAS_WM_AUTHENTICATE_START");

        /// <summary>
        /// Shared helper used for the script folder, file load and save, name validation and
        /// platform checks throughout the form.
        /// </summary>
        RalsaRa.HTCommonClass cc = new RalsaRa.HTCommonClass();
        /// <summary>
        /// Name, without extension, of the script last loaded or saved; it is cleared when a script
        /// is deleted.
        /// </summary>
        private string m_strFileName = "";
        /// <summary>
        /// Holds the display names and explanation texts set in the constructor; rows get their
        /// name column from exp.ExchangeIDtoString.
        /// </summary>
        private RalsaRa.EXplainClass exp;

        public EditScriptForm()
        {
            // Designer controls must exist before the platform check below changes the form's
            // window state and menu.
            InitializeComponent();

            // When cc.IsWindowsMobile() returns false, the form fills the screen with no control
            // box and no menu, so btnOK is the only way to close it.
            if (!cc.IsWindowsMobile())
            {
                this.WindowState = FormWindowState.Maximized;
                this.ControlBox = false;
                this.Menu = null;
            }

            // exp is filled before any row can be added, because every add handler and the loader
            // call exp.ExchangeIDtoString.
            exp = new RalsaRa.EXplainClass();

            // Each command gets a short label and a matching Explain text, both taken from the
            // localized resources.
            exp.Reset = Properties.Resources.Reset;
            exp.Lock = Properties.Resources.Lock;
            exp.Delete = Properties.Resources.Delete;
            exp.PowerDown = Properties.Resources.PowerDown;
            exp.AppLaunch = Properties.Resources.AppLaunch;
            exp.GPS = Properties.Resources.GPS;
            exp.Sound = Properties.Resources.Sound;
            exp.Vibrator = Properties.Resources.Vibrator;
            exp.Call = Properties.Resources.Call;
            exp.SendResult = Properties.Resources.SendResult;
            exp.Unlock = Properties.Resources.Unlock;
            exp.ResetExplain = Properties.Resources.ResetExplain;
            exp.LockExplain = Properties.Resources.LockExplain;
            exp.DeleteExplain = Properties.Resources.DeleteExplain;
            exp.PowerDownExplain = Properties.Resources.PowerDownExplain;
            exp.AppLaunchExplain = Properties.Resources.AppLaunchExplain;
            exp.GPSExplain = Properties.Resources.GPSExplain;
            exp.SoundExplain = Properties.Resources.SoundExplain;
            exp.VibratorExplain = Properties.Resources.VibratorExplain;
            exp.CallExplain = Properties.Resources.CallExplain;
            exp.SendResultExplain = Properties.Resources.SendResultExplain;
            exp.UnlockExplain = Properties.Resources.UnlockExplain;
        }

        /// <summary>
        /// Managed replacement window procedure, called by the system for every message once
        /// EditScriptForm_Load has installed it.
        /// </summary>
        protected virtual int WndProc(
            IntPtr hwnd, uint msg,
            uint wParam, int lParam)
        {
            // サスペンドから復帰したとき、または認証開始時には
            // タスクリストの保存確認をせずに閉じる
            if (msg == WM_POWERBROADCAST && wParam == PBT_APMRESUMESUSPEND
                || msg == WM_AUTHENTICATE_START)
            {
                // Abort tells the caller the form closed on its own and not through btnOK; unsaved
                // rows are dropped with no prompt.
                this.DialogResult = DialogResult.Abort;
                this.Close();
            }
            // Each message, including the ones that trigger Close, is still forwarded so the
            // original procedure keeps handling painting, input and destruction.
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Filled by SetWindowLong in EditScriptForm_Load; WndProc needs it, so no message may
        /// reach WndProc before that assignment.
        /// </summary>
        private IntPtr oldWndProc;          // 元のウィンドウプロシージャ
        /// <summary>
        /// The delegate is kept in a field so the garbage collector does not reclaim it while
        /// native code still calls through wndProcPtr.
        /// </summary>
        private WndProcDelegate wndProc;    // このフォームのウィンドウプロシージャ
        private IntPtr wndProcPtr;

        /// <summary>
        /// Setup order: subclass the window, size the columns, set the buttons for an empty list,
        /// then fill the script combo.
        /// </summary>
        private void EditScriptForm_Load(object sender, EventArgs e)
        {
            // ウィンドウプロシージャをセットする
            wndProc = new WndProcDelegate(this.WndProc);
            // Turns the delegate into a native callable pointer; the pointer stays valid only
            // while wndProc is reachable.
            wndProcPtr = Marshal.GetFunctionPointerForDelegate(
                              wndProc);
            // this.Handle forces the native window to exist; the returned pointer is the previous
            // procedure that WndProc forwards to.
            oldWndProc = SetWindowLong(
                              this.Handle,
                              GWL_WNDPROC, wndProcPtr);

            // リストビューの列幅を調節
            ListViewColumnAutoResize();

            // ステータスの初期化
            SetTaskListStatus(false);

            // コンボボックスの初期化
            RenewScriptCombo();

            // カーソルの初期化
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// スクリプト選択用のコンボボックスを更新する
        /// </summary>
        private void RenewScriptCombo()
        {
            // Only files ending in ".ass" are listed; if the folder is missing, Directory.GetFiles
            // throws and this method does not catch it.
            string[] files = Directory.GetFiles(cc.GetScriptFolder(), "*.ass");
            // The list is rebuilt from scratch, so a deleted or newly saved script shows up after
            // each call.
            cbScriptList.Items.Clear();
            foreach (string f in files)
            {
                // The combo shows bare names, and the load, save and delete handlers add ".ass"
                // back, e.g. "night.ass" is listed as "night".
                cbScriptList.Items.Add(Path.GetFileNameWithoutExtension(f));
            }
        }

        /// <summary>
        /// コマンドリストビューの列幅を自動的に調節する
        /// </summary>
        private void ListViewColumnAutoResize()
        {
            // Zero width hides the ID column; the ID stays in SubItems[1], where the save, load,
            // button-state and property code read it.
            listViewTask.Columns[1].Width = 0;
            // A width of -2 makes the option column, the last one, autosize so it fills the
            // remaining width of the list view.
            listViewTask.Columns[3].Width = -2;
        }

        /// <summary>
        /// True when the rows differ from what was last loaded or saved; btnLoadScript_Click and
        /// btnOK_Click ask before throwing such changes away.
        /// </summary>
        private bool m_bDirty;

        /// <summary>
        /// タスクリスト全体の状態を更新する
        /// </summary>
        private void SetTaskListStatus(bool bDirty)
        {
            // Every edit, load, save and delete comes through here, so the flag and the button
            // states never drift apart.
            m_bDirty = bDirty;
            BtnStatusAutoChange();
        }

        /// <summary>
        /// ボタンの状態を変更する
        /// </summary>
        private void BtnStatusAutoChange()
        {
            // Each flag starts true and is cleared if a row with its single-use ID is found, so
            // each of these five commands can appear at most once.
            bool bTel = true;               // 電話用のフラグ
            bool bGPS = true;               // GPS用のフラグ
            bool bResult = true;            // 結果送信用のフラグ
            bool bUnlocking = true;         // 解除用のフラグ
            bool bPowerDown = true;         // 電源OFF

            // Ten rows is the cap: at 10 or more, every add button is disabled and a notice is
            // shown, and the single-use scan is skipped.
            if (listViewTask.Items.Count >= 10)
            {
                labelInfo.Text = Properties.Resources.Max10Command;
                btnAddReset.Enabled = false;        // リセット
                btnAddLock.Enabled = false;         // ロック
                btnAddDeleteFile.Enabled = false;   // ファイル削除
                btnAddPowerDown.Enabled = false;    // 電源OFF
                btnAddLaunchApp.Enabled = false;    // アプリ起動
                btnAddGPS.Enabled = false;          // GPS
                btnAddSound.Enabled = false;        // サウンド再生
                btnAddVibrator.Enabled = false;     // バイブレータ
                btnAddTelCall.Enabled = false;      // 電話
                btnDelLock.Enabled = false;         // 解除
                btnAddResultSend.Enabled = false;   // 結果送信
                return;
            }
            else
            {
                // Below the cap the notice is cleared and the six repeatable commands are
                // re-enabled; the other five are set after the scan.
                labelInfo.Text = "";
                btnAddReset.Enabled = true;         // リセット
                btnAddLock.Enabled = true;          // ロック
                btnAddDeleteFile.Enabled = true;    // ファイル削除
                btnAddLaunchApp.Enabled = true;     // アプリ起動
                btnAddSound.Enabled = true;         // サウンド再生
                btnAddVibrator.Enabled = true;      // バイブレータ
            }

            // Matches on the hidden ID column; e.g. a list holding "30" and "2" leaves the GPS and
            // power-off buttons disabled and the other three enabled.
            foreach (ListViewItem v in listViewTask.Items)
            {
                switch (v.SubItems[1].Text)
                {
                    case "60":  // 電話
                        bTel = false;
                        break;
                    case "30":  // GPS
                        bGPS = false;
                        break;
                    case "70":  // 結果送信
                        bResult = false;
                        break;
                    case "99":  // 解除
                        bUnlocking = false;
                        break;
                    case "2":   // 電源OFF
                        bPowerDown = false;
                        break;
                }
            }
            btnAddTelCall.Enabled = bTel;
            btnAddGPS.Enabled = bGPS;
            btnAddResultSend.Enabled = bResult;
            btnDelLock.Enabled = bUnlocking;
            btnAddPowerDown.Enabled = bPowerDown;
        }

        /// <summary>
        /// リセット項目追加
        /// </summary>
        private void btnAddReset_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // リセットを追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            // Numbers are 1-based and follow the current row count, so after two rows the new one
            // is "3"; up, down and delete renumber the same way.
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            // Column order is fixed for every row: number, ID, display name, option. Save, load
            // and the property dialogs index SubItems by these positions.
            li.SubItems.Add("0");
            li.SubItems.Add(exp.ExchangeIDtoString("0"));
            // Reset takes no option, so the option column is empty and the saved line reads "0;".
            li.SubItems.Add("");

            listViewTask.Items.Add(li);

            // Marks the list as changed and rechecks the ten-row cap and the single-use buttons,
            // which may disable the button just pressed.
            SetTaskListStatus(true);
        }
        /// <summary>
        /// ロック項目追加
        /// </summary>
        private void btnAddLock_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // ロックを追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("10");
            li.SubItems.Add(exp.ExchangeIDtoString("10"));
            li.SubItems.Add("");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);

        }
        /// <summary>
        /// ファイル削除項目を追加
        /// </summary>
        private void btnAddDeleteFile_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // ファイル削除を追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("1");
            li.SubItems.Add(exp.ExchangeIDtoString("1"));
            // The "Path=" key is required: listViewTask_ItemActivate splits on '=' and takes the
            // second part as the current path.
            li.SubItems.Add("Path=");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// 電源OFF項目追加
        /// </summary>
        private void btnAddPowerDown_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // 電源OFFを追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("2");
            li.SubItems.Add(exp.ExchangeIDtoString("2"));
            li.SubItems.Add("");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// アプリ起動項目を追加
        /// </summary>
        private void btnAddLaunchApp_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // アプリ起動を追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("11");
            li.SubItems.Add(exp.ExchangeIDtoString("11"));
            // Two pairs separated by ';'. The launch-app property code reads the value after '='
            // in each part, so both keys must stay present even when empty.
            li.SubItems.Add("Path=;Option=");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// GPS項目を追加
        /// </summary>
        private void btnAddGPS_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // GPSを追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("30");
            li.SubItems.Add(exp.ExchangeIDtoString("30"));
            // Default option, read back by the GPS branch of listViewTask_ItemActivate as the
            // value after "Time=".
            li.SubItems.Add("Time=15");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// サウンド項目を追加
        /// </summary>
        private void btnAddSound_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // サウンド再生を追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("50");
            li.SubItems.Add(exp.ExchangeIDtoString("50"));
            // Default sound file path, shown and edited through SoundPropertyForm when the row is
            // activated.
            li.SubItems.Add(@"Path=\Program Files\DORDARIO\ActiveSecurity\Wav\type04.wav");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// バイブレータ項目を追加
        /// </summary>
        private void btnAddVibrator_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // バイブレータを追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("51");
            li.SubItems.Add(exp.ExchangeIDtoString("51"));
            // Default option for the vibrator row; its property dialog receives the part after
            // "Time=".
            li.SubItems.Add("Time=3");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// 電話項目を追加
        /// </summary>
        private void btnAddTelCall_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // 電話を追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("60");
            li.SubItems.Add(exp.ExchangeIDtoString("60"));
            // Starts with an empty number; the phone dialog gets "" as its initial value until the
            // user fills it in.
            li.SubItems.Add("CallNumber=");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// 解除項目追加
        /// </summary>
        private void btnDelLock_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // 解除を追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("99");
            li.SubItems.Add(exp.ExchangeIDtoString("99"));
            // The unlock row has no option, and no property dialog opens for ID "99" when it is
            // activated.
            li.SubItems.Add("");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// 結果送信項目を追加
        /// </summary>
        private void btnAddResultSend_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // 結果送信を追加
            //-----------------------------------------------------------------
            ListViewItem li = new ListViewItem();
            int nIndex = listViewTask.Items.Count + 1;
            li.Text = nIndex.ToString();
            li.SubItems.Add("70");
            li.SubItems.Add(exp.ExchangeIDtoString("70"));
            // Result-send rows carry no option, and activating one opens no dialog because no
            // branch matches "70".
            li.SubItems.Add("");

            listViewTask.Items.Add(li);

            SetTaskListStatus(true);
        }
        /// <summary>
        /// スクリプトを読み込む
        /// </summary>
        private void btnLoadScript_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // 保存して有るスクリプトを取得する
            //-----------------------------------------------------------------
            if (cbScriptList.Text.Length == 0)
            {
                return;
            }

            // dirty フラグによる確認
            if (m_bDirty)
            {
                // Unsaved rows trigger a question first; answering No keeps the current list and
                // cancels the load.
                DialogResult r = MessageBox.Show(
                                    Properties.Resources.WithoutSave,
                                    Properties.Resources.Save,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button1);

                if (r == DialogResult.No) return;
            }

            // The old rows are dropped before the file is read, so a failed read leaves an empty,
            // clean list.
            listViewTask.Items.Clear();
            SetTaskListStatus(false);

            // ファイル名作成
            string strFileName = Path.Combine(
                                cc.GetScriptFolder(),
                                cbScriptList.Text + ".ass");

            // Filled by cc.LoadScriptFile through the ref parameter; each entry is expected to be
            // one "ID;option" string.
            ArrayList alSaveList = new ArrayList();

            // ファイル読み込み
            if (!cc.LoadScriptFile(strFileName, ref alSaveList))
            {
                MessageBox.Show(Properties.Resources.ScriptReadError,
                                Properties.Resources.Error,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button1);
                return;
            }
            // Counter for the 1-based row numbers, matching the numbering used by the add
            // handlers.
            int nCount = 0;
            foreach (string s in alSaveList)
            {
                nCount++;

                //------------------------------
                // リスト表示構築
                //------------------------------
                ListViewItem li = new ListViewItem();

                // セパレータを探す
                int nPos = s.IndexOf(";");

                // IDとオプションに分割
                string strID = s.Substring(0, nPos);
                // Takes everything after the separator; for "0;" this is the empty string.
                string strOption = s.Substring(nPos + 1,
                                    s.Length - nPos - 1);

                li.Text = nCount.ToString();
                li.SubItems.Add(strID);
                li.SubItems.Add(exp.ExchangeIDtoString(strID));
                li.SubItems.Add(strOption);

                // Rows are added without the ten-row check that BtnStatusAutoChange applies, so a
                // longer file loads completely and then disables all add buttons.
                listViewTask.Items.Add(li);
            }
            // The loaded name is remembered, and the list is marked clean since it now matches the
            // file.
            m_strFileName = cbScriptList.Text;
            SetTaskListStatus(false);
        }
        /// <summary>
        /// 現在のタスクリストを保存する
        /// </summary>
        private void btnSaveScript_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            // タスクリストを保存します
            //-----------------------------------------------------------------
            string name = cbScriptList.Text;

            // Rejects an empty name and any name for which cc.IsFileName returns false, before any
            // path is built.
            if (name.Length == 0 || !cc.IsFileName(name))
            {
                MessageBox.Show(Properties.Resources.ScriptNameError,
                    Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1);

                return;
            }

            // ファイル名作成
            string strFileName = Path.Combine(
                                cc.GetScriptFolder(),
                                name + ".ass");

            // Built in display order, so row order on screen becomes line order in the file.
            ArrayList alSaveList = new ArrayList();

            foreach (ListViewItem li in listViewTask.Items)
            {
                // Writes the hidden ID and the option with ';' between them, the same form
                // btnLoadScript_Click splits at its first ';'.
                alSaveList.Add(li.SubItems[1].Text + ";"
                        + li.SubItems[3].Text);
            }

            // A false result shows an error and leaves the dirty flag set, so the changes are
            // still protected.
            if (!cc.SaveScriptFile(strFileName,
                                   ref alSaveList))
            {
                MessageBox.Show(Properties.Resources.ScripyReadonlyError,
                    Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1);
                return;
            }
            MessageBox.Show(
                string.Format(Properties.Resources.SaveSuccess,
                    cbScriptList.Text),
                Properties.Resources.Save,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk,
                MessageBoxDefaultButton.Button1);

            // Only after a successful write does the list count as clean and the name as current.
            m_strFileName = name;

            // Refilling the combo makes a newly created script appear in the list.
            RenewScriptCombo();
            SetTaskListStatus(false);

            // Puts the saved name back into the combo's text after its items have been refilled.
            cbScriptList.Text = name;
        }
        /// <summary>
        /// スクリプトを削除する
        /// </summary>
        private void btnDelScript_Click(object sender, EventArgs e)
        {
            // 名前を設定していなければこの処理を抜ける
            if (cbScriptList.Text.Length == 0) return;

            // ファイル名作成
            string strFileName = Path.Combine(
                                cc.GetScriptFolder(),
                                cbScriptList.Text + ".ass");

            // Asks for confirmation and names the script; any answer but Yes leaves the file and
            // the list as they are.
            DialogResult dr = MessageBox.Show(
                                    string.Format(Properties.Resources.IsDeleteScript,
                                                cbScriptList.Text),
                                    Properties.Resources.DeleteScript,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button1);

            if (dr == DialogResult.Yes)
            {
                try
                {
                    // Any exception from the delete is caught below and reported with the error
                    // resource, and the list stays as it was.
                    File.Delete(strFileName);

                    // スクリプト選択用のコンボボックスを更新
                    RenewScriptCombo();

                    // The name is cleared and the list marked clean before the rows are removed.
                    m_strFileName = "";
                    SetTaskListStatus(false);

                    listViewTask.Items.Clear();

                    cbScriptList.Text = "";

                    // Called again because SetTaskListStatus above set the buttons while the old
                    // rows were still present; this recomputes them for the now empty list.
                    BtnStatusAutoChange();
                }
                catch
                {
                    MessageBox.Show(Properties.Resources.ScripyReadonlyError,
                        Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand,
                        MessageBoxDefaultButton.Button1);
                }
            }
        }
        /// <summary>
        /// 選択項目を上へ
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            // 一つだけ選択
            if (listViewTask.SelectedIndices.Count == 1 && listViewTask.SelectedIndices[0] > 0)
            {
                // 描画の更新を中止
                listViewTask.BeginUpdate();

                ListViewItem swapItemA;
                int index = listViewTask.SelectedIndices[0];

                // 選択項目のスワップ
                swapItemA = listViewTask.Items[index - 1];

                // Taking out the row above shifts the selected row up by one; reinserting the
                // removed row at index puts it just below.
                listViewTask.Items.RemoveAt(index - 1);
                // E.g. selection at 3: row 2 is removed, the selection moves to 2, and the old row
                // 2 goes back in at 3.
                listViewTask.Items.Insert(index, swapItemA);

                // Reselects the moved row at its new position so repeated presses keep moving it
                // up.
                listViewTask.Items[index - 1].Selected = true;

                // アイテム表示番号の更新
                for (int i = 0; i < listViewTask.Items.Count; i++)
                {
                    // Rewrites every position number from 1, since the swap left two rows with
                    // out-of-order numbers.
                    listViewTask.Items[i].Text = Convert.ToString(i + 1);
                }

                // 再描画
                listViewTask.EndUpdate();

                // Reordering counts as a change because the saved file lists rows in display
                // order.
                SetTaskListStatus(true);
            }
        }

        /// <summary>
        /// Mirror of btnUp_Click: moves the single selected row down one place, unless it is
        /// already last.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            // 一つだけ選択
            if (listViewTask.SelectedIndices.Count == 1
                && listViewTask.SelectedIndices[0] < listViewTask.Items.Count - 1)
            {
                // 描画の更新を中止
                listViewTask.BeginUpdate();

                ListViewItem swapItemA;
                // Position of the selected row; the condition above ensures index + 1 is a valid
                // row.
                int index = listViewTask.SelectedIndices[0];

                // 選択項目のスワップ
                swapItemA = listViewTask.Items[index + 1];

                // Removing the row below and reinserting it at index pushes the selected row down;
                // e.g. selection at 2 ends up at 3.
                listViewTask.Items.RemoveAt(index + 1);
                listViewTask.Items.Insert(index, swapItemA);

                // Keeps the selection on the moved row so it can be pressed down again.
                listViewTask.Items[index + 1].Selected = true;

                // アイテム表示番号の更新
                for (int i = 0; i < listViewTask.Items.Count; i++)
                {
                    listViewTask.Items[i].Text = Convert.ToString(i + 1);
                }

                // 再描画
                listViewTask.EndUpdate();

                // Marks the list as changed; the number of rows is the same, so the button states
                // stay as they were.
                SetTaskListStatus(true);
            }
        }
        /// <summary>
        /// 項目削除
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Drawing is paused so the removal and the renumbering appear as one update.
            listViewTask.BeginUpdate();

            // 一つだけ選択
            if (listViewTask.SelectedIndices.Count == 1)
            {
                // Removes a row only when exactly one is selected; with none or several selected,
                // nothing is removed.
                listViewTask.Items.RemoveAt(listViewTask.SelectedIndices[0]);
            }

            // アイテム表示番号の更新
            for (int i = 0; i < listViewTask.Items.Count; i++)
            {
                // Numbers are rewritten from 1 so no gap is left after a removal, e.g. rows 1,2,4
                // become 1,2,3.
                listViewTask.Items[i].Text = Convert.ToString(i + 1);
            }

            listViewTask.EndUpdate();

            // Runs whether or not a row was removed; removing a single-use row re-enables its add
            // button.
            SetTaskListStatus(true);
        }
        /// <summary>
        /// リストビューの項目がチェックされた際の処理
        /// </summary>
        private void listViewTask_ItemCheck(object sender, ItemCheckEventArgs e)
        {
        }

        /// <summary>
        /// 各オプションコマンド項目のプロパティを表示する
        /// </summary>
        private void listViewTask_ItemActivate(object sender, EventArgs e)
        {
            // インデックスに入っているIDを取得
            string strID = listViewTask.Items[listViewTask.SelectedIndices[0]]
                                                .SubItems[1].Text;

            // Option strings follow the "Key=value" and "Key=value;Key=value" forms written by the
            // add handlers and by the dialogs' OK paths.
            string Option =
                            listViewTask.Items[listViewTask.SelectedIndices[0]]
                                                .SubItems[3].Text;
            //-----------------------------------------------------------------
            // ファイル削除時の処理
            //-----------------------------------------------------------------
            if (strID == "1")
            {
                //-----------------------------------------------------------------
                // データの分割
                //-----------------------------------------------------------------
                string[] strOption;
                string[] strArg;

                try
                {
                    // E.g. "Path=\\a.txt" splits into one part, then into "Path" and "\\a.txt",
                    // and the second piece is passed to the dialog.
                    strOption = Option.Split(';');
                    strArg = strOption[0].Split('=');

                    // If the option has no '=', strArg[1] throws and the catch returns without
                    // opening a dialog.
                    DeleteFilePropertyForm dp = new
                                        DeleteFilePropertyForm(strArg[1]);
                    // Modal; the result is read from dp.DialogResult once the dialog has closed.
                    dp.ShowDialog();

                    //-----------------------------------------------------------------
                    // データを更新する
                    //-----------------------------------------------------------------
                    if (dp.DialogResult == DialogResult.OK)
                    {
                        // 作成
                        Option = "Path=" + dp.m_strDeletePath;
                        // Only an OK result rewrites the option and marks the list dirty; any
                        // other result leaves the row unchanged.
                        listViewTask.Items[listViewTask.SelectedIndices[0]]
                                                    .SubItems[3].Text = Option;
                        SetTaskListStatus(true);
                    }
                    else if (dp.DialogResult == DialogResult.Abort)
                    {
                        // セキュリティ認証のアクティブ状態にて終了
                        this.DialogResult = DialogResult.Abort;
                        // A property dialog that ended with Abort closes this form with Abort too,
                        // so the caller sees the same result.
                        this.Close();
                        return;
                    }
                }
                catch
                {
                    // Any parse or dialog exception ends handling without changing the row or the
                    // dirty flag.
                    return; // 値が無い=処理しない
                }
            }

            //-----------------------------------------------------------------
            // アプリ起動時の処理
            //-----------------------------------------------------------------
            if (strID == "11")
            {
                //-----------------------------------------------------------------
                // データの分割
                //-----------------------------------------------------------------
                string[] strOption;
                string[] strArg;
                string[] strOptionOption;

                try
                {
                    // E.g. "Path=;Option=" splits into "Path=" and "Option=", and each of those
                    // into a key and an empty value.
                    strOption = Option.Split(';');
                    strArg = strOption[0].Split('=');
                    // A launch-app option without a second ';' part makes strOption[1] throw,
                    // which the catch turns into a silent return.
                    strOptionOption = strOption[1].Split('=');

                    // Gets the application path and the extra option as two separate values; the
                    // OK path rebuilds both keys in the same order.
                    LaunchAppPropertyForm lap = new
                                        LaunchAppPropertyForm(strArg[1],
                                                              strOptionOption[1]);
                    lap.ShowDialog();
                    //-----------------------------------------------------------------
                    // データを更新する
                    //-----------------------------------------------------------------
                    if (lap.DialogResult == DialogResult.OK)
                    {
                        // 作成
                        Option = "Path=" + lap.m_strAppPath
                                 + ";Option=" + lap.m_strOptionPath;
                        listViewTask.Items[listViewTask.SelectedIndices[0]]
                                                    .SubItems[3].Text = Option;
                        SetTaskListStatus(true);
                    }
                    else if (lap.DialogResult == DialogResult.Abort)
                    {
                        // セキュリティ認証のアクティブ状態にて終了
                        this.DialogResult = DialogResult.Abort;
                        this.Close();
                        return;
                    }
                }
                catch
                {
                    return; // 値が無い=処理しない
                }
            }
            //-----------------------------------------------------------------
            // GPS時の処理
            //-----------------------------------------------------------------
            if (strID == "30")
            {
                //-----------------------------------------------------------------
                // データの分割
                //-----------------------------------------------------------------
                string[] strOption;
                string[] strArg;

                try
                {
                    strOption = Option.Split(';');
                    // The GPS option is "Time=n"; the piece after '=' is passed to the dialog as
                    // text.
                    strArg = strOption[0].Split('=');

                    GPSPropertyForm gp = new
                                        GPSPropertyForm(strArg[1]);
                    gp.ShowDialog();

                    //-----------------------------------------------------------------
                    // データを更新する
                    //-----------------------------------------------------------------
                    if (gp.DialogResult == DialogResult.OK)
                    {
                        // 作成
                        Option = "Time=" + gp.m_strLimitTime;
                        // Stores the time the dialog returns in the same "Time=" form, so a later
                        // activation parses it again.
                        listViewTask.Items[listViewTask.SelectedIndices[0]]
                                                    .SubItems[3].Text = Option;
                        SetTaskListStatus(true);
                    }
                    else if (gp.DialogResult == DialogResult.Abort)
                    {
                        // セキュリティ認証のアクティブ状態にて終了
                        this.DialogResult = DialogResult.Abort;
                        this.Close();
                        return;
                    }
                }
                catch
                {
                    return; // 値が無い=処理しない
                }
            }
            //-----------------------------------------------------------------
            // サウンド時の処理
            //-----------------------------------------------------------------
            if (strID == "50")
            {
                //-----------------------------------------------------------------
                // データの分割
                //-----------------------------------------------------------------
                string[] strOption;
                string[] strArg;

                try
                {
                    strOption = Option.Split(';');
                    strArg = strOption[0].Split('=');

                    // Opens with the current sound path, the value after "Path=".
                    SoundPropertyForm sp = new
                                        SoundPropertyForm(strArg[1]);
                    sp.ShowDialog();

                    //-----------------------------------------------------------------
                    // データを更新する
                    //-----------------------------------------------------------------
                    if (sp.DialogResult == DialogResult.OK)
                    {
                        // 作成
                        Option = "Path=" + sp.m_strSoundPath;
                        listViewTask.Items[listViewTask.SelectedIndices[0]]
                                                    .SubItems[3].Text = Option;
                        SetTaskListStatus(true);
                    }
                    else if (sp.DialogResult == DialogResult.Abort)
                    {
                        // セキュリティ認証のアクティブ状態にて終了
                        this.DialogResult = DialogResult.Abort;
                        this.Close();
                        return;
                    }
                }
                catch
                {
                    return; // 値が無い=処理しない
                }
            }
            //-----------------------------------------------------------------
            // バイブレータ時の処理
            //-----------------------------------------------------------------
            if (strID == "51")
            {
                //-----------------------------------------------------------------
                // データの分割
                //-----------------------------------------------------------------
                string[] strOption;
                string[] strArg;

                try
                {
                    strOption = Option.Split(';');
                    strArg = strOption[0].Split('=');

                    // Opens with the current vibrator time, the value after "Time=".
                    VibratorPropertyForm vp = new
                                        VibratorPropertyForm(strArg[1]);
                    vp.ShowDialog();

                    //-----------------------------------------------------------------
                    // データを更新する
                    //-----------------------------------------------------------------
                    if (vp.DialogResult == DialogResult.OK)
                    {
                        // 作成
                        Option = "Time=" + vp.m_strTime;
                        listViewTask.Items[listViewTask.SelectedIndices[0]]
                                                    .SubItems[3].Text = Option;
                        SetTaskListStatus(true);
                    }
                    else if (vp.DialogResult == DialogResult.Abort)
                    {
                        // セキュリティ認証のアクティブ状態にて終了
                        this.DialogResult = DialogResult.Abort;
                        this.Close();
                        return;
                    }
                }
                catch
                {
                    return; // 値が無い=処理しない
                }
            }
            //-----------------------------------------------------------------
            // 電話時の処理
            //-----------------------------------------------------------------
            if (strID == "60")
            {
                //-----------------------------------------------------------------
                // データの分割
                //-----------------------------------------------------------------
                string[] strOption;
                string[] strArg;

                try
                {
                    strOption = Option.Split(';');
                    strArg = strOption[0].Split('=');

                    // Opens with the current number, which is empty for a new row.
                    CallPropertyForm cp = new
                                        CallPropertyForm(strArg[1]);
                    cp.ShowDialog();

                    //-----------------------------------------------------------------
                    // データを更新する
                    //-----------------------------------------------------------------
                    if (cp.DialogResult == DialogResult.OK)
                    {
                        // 作成
                        Option = "CallNumber=" + cp.m_strCallNumber;
                        listViewTask.Items[listViewTask.SelectedIndices[0]]
                                                    .SubItems[3].Text = Option;
                        SetTaskListStatus(true);
                    }
                    else if (cp.DialogResult == DialogResult.Abort)
                    {
                        // セキュリティ認証のアクティブ状態にて終了
                        this.DialogResult = DialogResult.Abort;
                        this.Close();
                        return;
                    }
                }
                catch
                {
                    // 値が無い=処理しない
                }
            }
        }

        private void EditScriptForm_Closing(object sender, CancelEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// OKボタンがクリックされた際（保存確認の上で終了）
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // With unsaved rows, the user is asked first; No keeps the form open, and Yes closes
            // it without writing the list.
            if (m_bDirty
                && MessageBox.Show(
                        Properties.Resources.WithoutSave,
                        Properties.Resources.Save,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }
            // A clean list closes at once; the form's DialogResult is not set here.
            this.Close();
        }

        /// <summary>
        /// 入力補助を非表示にする
        /// </summary>
        private void EditScriptForm_Activated(object sender, EventArgs e)
        {
            //入力補助を非表示にする
            cc.HideSipIcon();
        }
    }
}
