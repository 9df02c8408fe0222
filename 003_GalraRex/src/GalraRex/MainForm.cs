/*
 * Shows an editor for user accounts as a check-box list, where a checked row marks an account
 * holding administrator authority. The user can add or delete accounts, open card and password
 * test dialogs, and save or discard changes. Load replaces the window procedure and starts a
 * timer; its first tick fills and sorts the list from m_AccountAccessClass, then enables editing
 * only when cc.GetAdminFlag() returns 10 or more. Deletions and check changes go to
 * m_AccountAccessClass at once and set m_bDirty. OK calls SaveData, while Cancel or minimizing
 * asks before closing when m_bDirty is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using GalraRex.Properties;

namespace GalraRex
{
    /// <summary>
    /// The form also closes itself on resume from suspend, on the registered authentication-start
    /// message, and whenever a child dialog returns Abort.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        private const int GWL_WNDPROC = -4;
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMESUSPEND = 0x0007;
        private const int PBT_APMQUERYSUSPEND = 0x0000;
        private const int PBT_APMSUSPEND = 0x0004;
        /// <summary>
        /// Field initializers run before the constructor body, so the number is registered before
        /// the window exists. Every process registering the same string receives the same message
        /// number.
        /// </summary>
        private int WM_AUTHENTICATE_START = RegisterWindowMessage("CAS_WM_AUTHENTICATE_START");

        RalsaRa.HTCommonClass cc = new RalsaRa.HTCommonClass();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCardTest;
        private System.Windows.Forms.Button btnPasswdTest;
        private System.Windows.Forms.Button btnDelAccount;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.ListView AccountList;
        private System.Windows.Forms.Label labelCounter;
        private System.Windows.Forms.ProgressBar CountProgress;
        private System.Windows.Forms.Button btnAddAccount;
        private System.Windows.Forms.Timer StartAccountListTimer;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;

        /// <summary>
        /// Holds the procedure that SetWindowLong replaced, so WndProc can pass on every message it
        /// does not consume.
        /// </summary>
        private IntPtr oldWndProc = IntPtr.Zero;
        /// <summary>
        /// Keeps the delegate referenced for the form's lifetime. If only the native pointer were
        /// kept, the garbage collector could reclaim the delegate while the window still calls it.
        /// </summary>
        private WndProcDelegate wndProc = null;
        private IntPtr wndProcPtr = IntPtr.Zero;

        /// <summary>
        /// The one instance through which accounts are listed, checked, deleted and saved; it is
        /// also handed to each child dialog.
        /// </summary>
        private ObvaZa.AccountAccessClass m_AccountAccessClass;
        /// <summary>
        /// Set by add, delete and check changes, cleared by RenewAccountList, and read by
        /// btnCancel_Click to decide whether to ask before closing.
        /// </summary>
        private bool m_bDirty = false;
        /// <summary>
        /// True until the first list load ends, so the ItemCheck events raised while loading are
        /// not treated as user edits.
        /// </summary>
        private bool m_bBooting = true;

        /// <summary>
        /// With GWL_WNDPROC this installs a new window procedure and returns the previous one.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);

        [DllImport("coredll.dll")]
        private static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, int lParam);
        [DllImport("coredll.dll", EntryPoint = "RegisterWindowMessage", SetLastError = true)]
        private static extern int RegisterWindowMessage(string lpString);

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.btnCardTest = new System.Windows.Forms.Button();
            this.btnPasswdTest = new System.Windows.Forms.Button();
            this.btnDelAccount = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.AccountList = new System.Windows.Forms.ListView();
            this.labelCounter = new System.Windows.Forms.Label();
            this.CountProgress = new System.Windows.Forms.ProgressBar();
            this.btnAddAccount = new System.Windows.Forms.Button();
            this.StartAccountListTimer = new System.Windows.Forms.Timer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCardTest
            // 
            resources.ApplyResources(this.btnCardTest, "btnCardTest");
            this.btnCardTest.Name = "btnCardTest";
            this.btnCardTest.Click += new System.EventHandler(this.btnCardTest_Click);
            // 
            // btnPasswdTest
            // 
            resources.ApplyResources(this.btnPasswdTest, "btnPasswdTest");
            this.btnPasswdTest.Name = "btnPasswdTest";
            this.btnPasswdTest.Click += new System.EventHandler(this.btnPasswdTest_Click);
            // 
            // btnDelAccount
            // 
            resources.ApplyResources(this.btnDelAccount, "btnDelAccount");
            this.btnDelAccount.Name = "btnDelAccount";
            this.btnDelAccount.Click += new System.EventHandler(this.btnDelAccount_Click);
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            // 
            // AccountList
            // 
            resources.ApplyResources(this.AccountList, "AccountList");
            this.AccountList.CheckBoxes = true;
            this.AccountList.FullRowSelect = true;
            this.AccountList.Name = "AccountList";
            this.AccountList.View = System.Windows.Forms.View.Details;
            this.AccountList.EnabledChanged += new System.EventHandler(this.AccountList_EnabledChanged);
            this.AccountList.Validated += new System.EventHandler(this.AccountList_Validated);
            this.AccountList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.AccountList_ItemCheck);
            // 
            // labelCounter
            // 
            resources.ApplyResources(this.labelCounter, "labelCounter");
            this.labelCounter.Name = "labelCounter";
            // 
            // CountProgress
            // 
            resources.ApplyResources(this.CountProgress, "CountProgress");
            this.CountProgress.Name = "CountProgress";
            // 
            // btnAddAccount
            // 
            resources.ApplyResources(this.btnAddAccount, "btnAddAccount");
            this.btnAddAccount.Name = "btnAddAccount";
            this.btnAddAccount.Click += new System.EventHandler(this.btnAddAccount_Click);
            // 
            // StartAccountListTimer
            // 
            this.StartAccountListTimer.Tick += new System.EventHandler(this.StartAccountListTimer_Tick);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Name = "panel1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnAddAccount);
            this.Controls.Add(this.CountProgress);
            this.Controls.Add(this.labelCounter);
            this.Controls.Add(this.AccountList);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.btnDelAccount);
            this.Controls.Add(this.btnPasswdTest);
            this.Controls.Add(this.btnCardTest);
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Closed += MainForm_Closed;
            this.Closing += MainForm_Closing;
            this.Activated += MainForm_Activated;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public MainForm()
        {
            InitializeComponent();

            m_AccountAccessClass = new ObvaZa.AccountAccessClass();

            // On platforms other than Windows Mobile, the form fills the screen with no control
            // box or menu.
            if (!cc.IsWindowsMobile())
            {
                this.WindowState = FormWindowState.Maximized;
                this.ControlBox = false;
                this.Menu = null;
            }

            // A width of -2 asks the list view to size the column to fit its header and contents.
            AccountList.Columns.Add(new ColHeader(Resources.ListViewColumn, -2, HorizontalAlignment.Left, true));
        }

        /// <summary>
        /// Runs for every message the window receives once MainForm_Load has installed it.
        /// </summary>
        protected virtual int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            const uint SIZE_MINIMIZED = 1;
            const uint WM_SIZE = 0x0005;
            // Minimizing goes through the cancel path instead. The message is answered with -1 and
            // not forwarded, so if the user declines to discard changes the form stays open.
            if (msg == WM_SIZE && wParam == SIZE_MINIMIZED)
            {
                btnCancel_Click(this, null);

                return -1;
            }
            // && binds tighter than ||, so this reads (power broadcast and resume) or
            // authentication start. After Close the message is still forwarded.
            if (msg == WM_POWERBROADCAST && wParam == PBT_APMRESUMESUSPEND || msg == (uint)WM_AUTHENTICATE_START)
            {
                this.Close();
            }
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }

        void SaveSettings()
        {
            m_AccountAccessClass.SaveData();
        }

        private void MainForm_Load(object sender, System.EventArgs e)
        {
            
            // The delegate goes into a field before its pointer is taken, and this.Handle forces
            // the window to exist before the procedure is swapped.
            wndProc = new WndProcDelegate(this.WndProc);
            wndProcPtr = Marshal.GetFunctionPointerForDelegate(wndProc);
            oldWndProc = SetWindowLong(this.Handle, GWL_WNDPROC, wndProcPtr);

            cc.MoLogOutput(1, 73,
                "Account", cc.GetLoginUserName(), "Start ActiveSecurity Account Editor.", 0, 0);

            // Loading is deferred to the timer so it runs after Load returns and the form can
            // appear first.
            StartAccountListTimer.Enabled = true;
        }

        private bool RenewAccountList()
        {
            ArrayList userList = new ArrayList();

            // The progress maximum is the count returned by GetAccountList, while the loop bound
            // is the list's own Count.
            CountProgress.Maximum = m_AccountAccessClass.GetAccountList(ref userList);
            labelCounter.Visible = true;
            CountProgress.Visible = true;
            AccountList.BeginUpdate();
            AccountList.Items.Clear();
            for (int i = 0; i < userList.Count; i++)
            {
                try
                {
                    // Lets pending messages run between items so the counter and progress bar
                    // repaint during a long load.
                    Application.DoEvents();
                    // The index shown is zero-based: with 3 users the label reads [0/3], [1/3],
                    // [2/3].
                    labelCounter.Text = String.Format("Loading...[{0}/{1}]", i, userList.Count);
                    
                    labelCounter.Update();
                    CountProgress.Value = i;
                    // Each name goes to the top, so the list is in reverse order until ListSort
                    // runs. Items[0] on the next line is therefore the row just added.
                    AccountList.Items.Insert(0, new ListViewItem(userList[i].ToString()));
                    if (m_AccountAccessClass.IsCheckedUser((string)userList[i]))
                    {
                        AccountList.Items[0].Checked = true;
                    }
                }
                catch
                {
                    // Any exception stops the load and returns false, which makes
                    // StartAccountListTimer_Tick close the form.
                    return false;
                }
            }
            ListSort();
            AccountList.EndUpdate();

            // Resizes the column again now that it has content.
            AccountList.Columns[0].Width = -2;
            CountProgress.Visible = false;
            labelCounter.Visible = false;
            labelInfo.Visible = true;

            // A fresh load matches the stored data, so nothing is pending.
            m_bDirty = false;
            return true;
        }

    private void ListSort()
    {
			// Nested inside RenewAccountList's BeginUpdate; the label shows "Sorting..." until
			// RenewAccountList hides it.
			this.AccountList.BeginUpdate();
            this.Update();

			labelCounter.Visible = true;
            labelCounter.Text = "Sorting...";
            labelCounter.Update();

            // sort list
			ColHeader headerCol = (ColHeader)AccountList.Columns[0];
			int count = AccountList.Items.Count;
			ArrayList sortList = new ArrayList();
			// Wraps each row for column 0, sorts with the direction taken from the header's
			// ascending flag, then clears and re-adds the rows in sorted order.
			for (int i = 0; i < count; i++)
				sortList.Add(new SortWrapper(AccountList.Items[i], 0));
			sortList.Sort(0, sortList.Count, new SortWrapper.SortComparer(headerCol.ascending));
			AccountList.Items.Clear();
			for (int i = 0; i < count; i++)
				AccountList.Items.Add(((SortWrapper)sortList[i]).sortItem);

			this.AccountList.EndUpdate();
		}

   
        private void StartAccountListTimer_Tick(object sender, System.EventArgs e)
        {
            // Disabled first, so the load runs only once.
            StartAccountListTimer.Enabled = false;

            // nonadmin
            AccountList.Enabled = false;
            btnCardTest.Enabled = false;
            btnPasswdTest.Enabled = false;
            btnAddAccount.Enabled = false;
            btnDelAccount.Enabled = false;

            AccountList.Enabled = false;
            btnOK.Enabled = false;
            
            // Controls stay disabled unless the load succeeds and the flag is at least 10; Cancel
            // is never disabled, so the form can still be left.
            if (RenewAccountList())
            {
                // admin
                if (cc.GetAdminFlag() >= 10)
                {
                    AccountList.Enabled = true;
                    btnAddAccount.Enabled = true;
                    btnCardTest.Enabled = true;
                    btnPasswdTest.Enabled = true;
                    btnDelAccount.Enabled = true;
                    btnOK.Enabled = true;
                }
            }
            else
            {
                Close();
            }
            // Cleared on both paths, so later check changes are handled as edits.
            m_bBooting = false;
        }

        /// <summary>
        /// Mirrors an add or delete in the list view only; it does not touch m_AccountAccessClass.
        /// </summary>
        private void UserListEdit(string strUserName, bool bAdd)
        {
            if (bAdd)
            {
                // New names go to the top unsorted and unchecked.
                AccountList.Items.Insert(0, new ListViewItem(strUserName));
            }
            else
            {
                // Removes only the first row whose text matches exactly; a name not in the list
                // leaves it unchanged.
                for (int i = 0; i < AccountList.Items.Count; i++ )
                {
                    string strItemText = AccountList.Items[i].Text;
                    if (strItemText == strUserName)
                    {
                        AccountList.Items.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        private void btnAddAccount_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            AddUserAccountForm addUserAccountForm = new AddUserAccountForm();
            addUserAccountForm.SetAccountAccessClass(m_AccountAccessClass);
            addUserAccountForm.ShowDialog();
            // OK adds the row and marks the list dirty; Abort closes the whole editor; any other
            // result does nothing.
            if (addUserAccountForm.DialogResult == DialogResult.OK)
            {
                UserListEdit(addUserAccountForm.m_strUserName, true);
                m_bDirty = true;
                cc.MoLogOutput(0,                 
                    73, "Account", cc.GetLoginUserName(),
                    "Add new Account " + addUserAccountForm.m_strUserName, 0, 0);
            }
            else if (addUserAccountForm.DialogResult == DialogResult.Abort)
                this.Close();
        }

        /// <summary>
        /// Counts checked rows but stops at 2, since callers only need to know whether more than
        /// one exists. Three checked rows return 2.
        /// </summary>
        private int GetAdministratorsCount()
        {
            int iAdministratorsCount = 0;
            foreach (ListViewItem item in AccountList.Items)
            {
                if (item.Checked)
                {
                    iAdministratorsCount++;
                    if (iAdministratorsCount > 1)
                    {
                        break;
                    }
                }
            }
            return iAdministratorsCount;
        }

        private void btnDelAccount_Click(object sender, System.EventArgs e)
        {
            // Acts only when exactly one row is selected.
            if (AccountList.SelectedIndices.Count != 1) return;

            // A checked row may be deleted only if another checked row remains. With one checked
            // row the count is 1 and deletion is refused.
            if (AccountList.Items[AccountList.SelectedIndices[0]].Checked)
            {
                int iAdministratorsCount = GetAdministratorsCount();
                if (iAdministratorsCount <= 1)
                {
                    MessageBox.Show(Resources.Over1Administrator, Resources.Error, MessageBoxButtons.OK,
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
            DialogResult res = MessageBox.Show(String.Format(Resources.DeleteUser, AccountList.Items[AccountList.SelectedIndices[0]].Text), 
                Resources.DeleteAccount, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            switch (res)
            {
                case DialogResult.Yes:
                    // The log, the delete and the list update all read the selected row before
                    // UserListEdit removes it.
                    cc.MoLogOutput(0,                         
                        73,
                         "Account", cc.GetLoginUserName(), "Delete " + AccountList.Items[AccountList.SelectedIndices[0]].Text, 0, 0);
                    m_AccountAccessClass.DeleteAccount(AccountList.Items[AccountList.SelectedIndices[0]].Text);
                    UserListEdit(AccountList.Items[AccountList.SelectedIndices[0]].Text, false);
                    m_bDirty = true;
                    break;
                case DialogResult.No:
                    break;
                default:
                    break;
            }
        }

        private void btnCardTest_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            CardTestForm cardTestForm = new CardTestForm();
            cardTestForm.SetAccountAccessClass(m_AccountAccessClass);
            cardTestForm.ShowDialog();
            // Like the other dialogs, Abort closes the editor.
            if (cardTestForm.DialogResult == DialogResult.Abort)
                this.Close();
        }

        private void btnPasswdTest_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            PasswdTestForm passwdTestForm = new PasswdTestForm();
            passwdTestForm.SetAccountAccessClass(m_AccountAccessClass);
            passwdTestForm.ShowDialog();
            if (passwdTestForm.DialogResult == DialogResult.Abort)
                this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Yes confirms closing without saving; No returns to the editor. Clean forms close at
            // once.
            if (m_bDirty)
            {
                DialogResult res = MessageBox.Show(Resources.WithoutSave, Resources.Save, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (res == DialogResult.Yes)
                {
                    // MainForm_Closed then logs its own end line as well.
                    cc.MoLogOutput(2,                         
                        73, "Account", cc.GetLoginUserName(), "End ActiveSecurity Account Editor without save.", 0, 0);
                    this.Close();
                }
                else
                    return;
            }
            else
                this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {

            // Saves whether or not anything changed, then closes.
            SaveSettings();
            this.Close();
        }

        /// <summary>
        /// Raised before the row's Checked value changes, so GetAdministratorsCount still counts
        /// the row being toggled.
        /// </summary>
        private void AccountList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Skips checks made while loading and while restoring a refused uncheck.
            if (m_bBooting) return;

            int iAdministratorsCount = GetAdministratorsCount();
            // A count of 1 with an uncheck means the last checked row is being cleared, which is
            // refused.
            if (iAdministratorsCount == 1 && e.NewValue == CheckState.Unchecked)
            {
                MessageBox.Show(Resources.Over1Administrator, Resources.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                e.NewValue = CheckState.Checked;
                // Where the list ignores NewValue (Mono), the mark is put back once this event is over.
                ListViewItem item = AccountList.Items[e.Index];
                // m_bBooting is raised around the restore so that setting Checked does not
                // re-enter this handler as an edit.
                BeginInvoke(new EventHandler(delegate { m_bBooting = true; item.Checked = true; m_bBooting = false; }));
            }else
            {
                if (e.NewValue == CheckState.Checked)
                {
                    cc.MoLogOutput(0,                         
                        73, "Account", cc.GetLoginUserName(), AccountList.Items[e.Index].Text + " is given the Administrator Authority.", 0, 0);
                }else
                {
                    cc.MoLogOutput(0,                         
                        73, "Account", cc.GetLoginUserName(), AccountList.Items[e.Index].Text + " is deprived the Administrator Authority.", 0, 0);
                }

                // The change is stored at once and marks the form dirty.
                m_AccountAccessClass.SetUserCheck(AccountList.Items[e.Index].Text, (e.NewValue == CheckState.Checked));
                m_bDirty = true;
            }
        }

        /// <summary>
        /// Runs on every close path, including saves, cancels and aborts.
        /// </summary>
        private void MainForm_Closed(object sender, EventArgs e)
        {
            cc.MoLogOutput(2,
                73, "Account", cc.GetLoginUserName(), "End ActiveSecurity Account Editor.", 0, 0);
        }

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void MainForm_Deactivate(object sender, System.EventArgs e)
        {
            
        }

        private void AccountList_Validated(object sender, EventArgs e)
        {
        }

        private void AccountList_EnabledChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Called on every activation, including the return from each child dialog.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            cc.HideSipIcon();
        }
        /// <summary>
        /// Matches the native window procedure signature so its pointer can be installed and passed
        /// to CallWindowProc.
        /// </summary>
        private delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);

    }
}
