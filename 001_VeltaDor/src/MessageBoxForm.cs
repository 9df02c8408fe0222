/*
 * Shows a modal, borderless, top-most message box through the Windows CE system library
 * coredll.dll, sized to its text and filled with buttons built at run time. Show creates the form,
 * has SizeFormToContent size it from a DrawText measurement made in CalcTextSize, adds buttons and
 * spacer panels to pnlButtons and picks an icon from imageList1, then runs ShowDialog. OnLoad
 * swaps in a managed WndProc so that a power resume broadcast or a registered message aborts and
 * closes the dialog, while every message still reaches the previous window procedure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using VeltaDor.Properties;

namespace VeltaDor
{    
    public partial class MessageBoxForm : NonFullscreenDemo.NonFullscreenForm
    {
        public enum MessageBeepType : uint
        {
            None = 0xFFFFFFFE,
            Simple = 0xFFFFFFFF,
            Default = 0x00000000,
            SystemHand = 0x00000010,
            SystemQuestion = 0x00000020,
            SystemExclamation = 0x00000030,
            SystemAsterisk = 0x00000040
        }

        [DllImport("coredll.dll")]
        private static extern Int32 MessageBeep(MessageBeepType uType);

        /// <summary>
        /// DrawText format flags; CalcTextSize combines them so the call measures rather than
        /// draws, wraps at word breaks and shows "&amp;" literally instead of as a mnemonic prefix.
        /// </summary>
        static readonly uint DT_LEFT = 0x00000000;
        static readonly uint DT_TOP = 0x00000000;
        static readonly uint DT_WORDBREAK = 0x00000010;
        static readonly uint DT_CALCRECT = 0x00000400;
        static readonly uint DT_NOPREFIX = 0x00000800;

        /// <summary>
        /// Sequential layout of four Int32 values in left, top, right, bottom order, matching the
        /// native RECT, so DrawText can write the measured bounds back through ref.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public Int32 Left, Top, Right, Bottom;
            public RECT(Rectangle rc)
            {
                this.Left = rc.Left;
                this.Right = rc.Right;
                this.Top = rc.Top;
                this.Bottom = rc.Bottom;
            }
        }

        [DllImport("coredll.dll")]
        private static extern Int32 DrawText(IntPtr hDC, string lpString, Int32 nCount, ref RECT lpRect, UInt32 uFormat);


        [DllImport("coredll.dll")]
        private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hobj);

        [DllImport("coredll.dll")]
        private static extern Int32 DeleteObject(IntPtr HGDIOBJ);

        /// <summary>
        /// SetWindowLong index that replaces the window procedure; OnLoad uses it.
        /// </summary>
        private const int GWL_WNDPROC = (-4);

        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMESUSPEND = 0x0007;
        private const int PBT_APMQUERYSUSPEND = 0x0000;
        private const int PBT_APMSUSPEND = 0x0004;

        [DllImport("coredll.dll")]
        private static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);

        [DllImport("coredll.dll")]
        private static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, Int32 lParam);

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the power message only counts with
        /// PBT_APMRESUMESUSPEND, while the registered message closes the box whatever its wParam.
        /// Setting Abort before Close makes ShowDialog in Show return Abort.
        /// </summary>
        protected virtual Int32 WndProc(IntPtr hwnd, UInt32 msg, UInt32 wParam, Int32 lParam)
        {
            if (msg == WM_POWERBROADCAST && wParam == PBT_APMRESUMESUSPEND || msg == this.WM_AUTHENTICATE_START)
            {
                this.DialogResult = DialogResult.Abort;
                this.Close(); // Sleep Phone hack
            }
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int RegisterWindowMessage(string lpString);

        /// <summary>
        /// Registered once per instance at construction; every process that registers the same
        /// string gets the same message ID, which lets other code send it to dismiss the box.
        /// </summary>
        private int WM_AUTHENTICATE_START = RegisterWindowMessage("ZALDETOR_WM_AUTHENTICATE_START");

        /// <summary>
        /// AutoScaleDimensions read after InitializeComponent, divided by 96; if it reads 192 × 192
        /// the factor is 2 × 2. It scales the fixed pixel margins in Show and CalcTextSize.
        /// </summary>
        private SizeF MyAutoScaleFactor;        

        #region Constructors

        /// <summary>
        /// Private, so instances are only created inside Show.
        /// </summary>
        MessageBoxForm()
        {
            InitializeComponent();
            this.MyAutoScaleFactor = new SizeF(
                AutoScaleDimensions.Width / 96,
                AutoScaleDimensions.Height / 96);
        }
        #endregion
       
        #region Public Methods

        /// <summary>
        /// Handles only OKCancel, OK and YesNo buttons and the Asterisk, Question, Exclamation and
        /// Hand icons; any other icon leaves the picture empty. Returns the pressed button's
        /// DialogResult, or Abort when WndProc closes the box.
        /// </summary>
        public static DialogResult Show(Form owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            MessageBoxForm form = new MessageBoxForm();         
            form.Owner = owner;            
            form.Text = caption;
            form.lblMessage.Text = text;
           
            // Sizing runs before the buttons are laid out, and the button width below reads
            // pnlButtons.Width after it.
            MessageBoxForm.SizeFormToContent(form, true);

            // Maps each localized caption from Resource to the result its button returns.
            Dictionary<string, DialogResult> arr = new Dictionary<string, DialogResult>();

            form.SuspendLayout();

            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    arr.Add(Resource.OK, DialogResult.OK);
                    arr.Add(Resource.Cancel, DialogResult.Cancel);
                    break;
                case MessageBoxButtons.OK:
                    arr.Add(Resource.OK, DialogResult.OK);
                    break;
                case MessageBoxButtons.YesNo:
                    arr.Add(Resource.Yes, DialogResult.Yes);
                    arr.Add(Resource.No, DialogResult.No);
                    break;
            }

            switch (icon)
            {
                case MessageBoxIcon.Asterisk:
                    // Indexes follow the order images are added in InitializeComponent.
                    form.pictureBox.Image = form.imageList1.Images[0];
                    break;
                case MessageBoxIcon.Question:
                    form.pictureBox.Image = form.imageList1.Images[1];
                    break;
                case MessageBoxIcon.Exclamation:
                    form.pictureBox.Image = form.imageList1.Images[2];                   
                    break;
                case MessageBoxIcon.Hand:
                    form.pictureBox.Image = form.imageList1.Images[3];
                    break;
            }


            // Splits the panel width among the buttons after a scaled 2-pixel margin and one
            // pnlButtons.Left-wide gap per space between buttons; with width 200, factor 1, Left 8
            // and two buttons, (200 - 2 - 8) / 2 = 95.
            int width = (form.pnlButtons.Width - (int)(form.MyAutoScaleFactor.Width * 2) - (arr.Count - 1) * form.pnlButtons.Left) / arr.Count;
    
            foreach (KeyValuePair<string, DialogResult> k in arr)
            {
                Button b = new Button();
                b.Text = k.Key;
                b.DialogResult = k.Value;

                b.Dock = DockStyle.Left;
                b.Width = width;

                form.pnlButtons.Controls.Add(b);
                // Moving each new control to index 0 makes it dock after those already present, so
                // controls line up left to right in the order added: button, gap, button, gap.
                form.pnlButtons.Controls.SetChildIndex(b, 0);


                // Panel between Buttons
                Panel p = new Panel();
                // The gap reuses the panel's left offset, so spacing between buttons matches the
                // panel's distance from the form edge.
                p.Width = form.pnlButtons.Left;
                p.Dock = DockStyle.Left;

                form.pnlButtons.Controls.Add(p);
                form.pnlButtons.Controls.SetChildIndex(p, 0);
            }

            form.ResumeLayout();


            // Blocks until a button closes the form or WndProc aborts it; the form is disposed
            // straight after because each call builds a new one.
            DialogResult dr = form.ShowDialog();
            form.Dispose();
           
            return dr;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Matches the native window procedure signature so the delegate can be marshalled to a
        /// function pointer.
        /// </summary>
        private delegate Int32 WndProcDelegate(IntPtr hwnd, UInt32 msg, UInt32 wParam, Int32 lParam);

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // set the window proc            
            wndProc = new WndProcDelegate(this.WndProc);
            wndProcPtr = Marshal.GetFunctionPointerForDelegate(wndProc);
            // The previous procedure is kept in oldWndProc, which WndProc forwards every message
            // to.
            oldWndProc = SetWindowLong(this.Handle, GWL_WNDPROC, wndProcPtr);
        }

        private IntPtr wndProcPtr;
        private IntPtr oldWndProc;
        /// <summary>
        /// Held in a field so the delegate stays reachable while native code holds wndProcPtr; a
        /// collected delegate would leave the window calling a dead pointer.
        /// </summary>
        private WndProcDelegate wndProc;

        #endregion

        #region Precalculation

        /// <summary>
        /// Wraps the text at the label's current width, adds a scaled 4-pixel allowance and keeps
        /// the height at least the picture box height; text of 120 × 20 with factor 1 and a
        /// 32-pixel picture gives 124 × 32.
        /// </summary>
        private static Size CalcTextSize(MessageBoxForm form)
        {
            // DrawText modifies RECT so we're using it to receive output size.
            RECT rc = new RECT(form.lblMessage.ClientRectangle);

            using (Graphics gr = form.CreateGraphics())
            {
                IntPtr hdc = IntPtr.Zero;
                IntPtr hfont = IntPtr.Zero;
                try
                {
                    // Obtain HDC for GDI calls
                    hdc = gr.GetHdc();
                    hfont = form.lblMessage.Font.ToHfont();
                    IntPtr hfontOld = SelectObject(hdc, hfont);
                    UInt32 fmt = DT_LEFT | DT_TOP | DT_CALCRECT | DT_NOPREFIX | DT_WORDBREAK;

                    DrawText(hdc, form.lblMessage.Text, form.lblMessage.Text.Length, ref rc, fmt);

                    // The old font is selected back before the finally block deletes the font
                    // ToHfont created, so the DC never keeps a deleted font selected.
                    SelectObject(hdc, hfontOld);
                }
                finally
                {
                    if (hfont != IntPtr.Zero)
                        DeleteObject(hfont);
                    if (hdc != IntPtr.Zero)
                        gr.ReleaseHdc(hdc);
                }
            }
            int width, height;
            width = rc.Right - rc.Left + (int)(form.MyAutoScaleFactor.Width * 4);
            height = rc.Bottom - rc.Top;

            if (height < form.pictureBox.Height)
            {
                return new Size(width, form.pictureBox.Height);
            }

            return new Size(width, height);
        }
       
        /// <summary>
        /// Widens the form to three quarters of the working area before measuring, then sets the
        /// final size; with label Left and Top 8, text 200 × 40 and a 30-pixel panel it becomes 216
        /// × 94.
        /// </summary>
        private static void SizeFormToContent(MessageBoxForm form, bool hasButtons)
        {
            form.pnlButtons.Visible = hasButtons;

            form.Width = Screen.PrimaryScreen.WorkingArea.Width / 4 * 3;
            
                            
            Size size = CalcTextSize(form);

            Int32 formWidth = 2 * form.lblMessage.Left + size.Width;
            Int32 formHeight = 2 * form.lblMessage.Top + size.Height;
            
            if (hasButtons)
                formHeight += form.lblMessage.Top + form.pnlButtons.Height;

            form.Size = new Size(formWidth, formHeight);
            
            // Label height follows the measured text so every wrapped line shows.
            form.lblMessage.Height = size.Height;
        }
        #endregion

        /// <summary>
        /// Wired to pictureBox in InitializeComponent but does nothing.
        /// </summary>
        private void pictureBox_Click(object sender, EventArgs e)
        {
        }

        private void pictureBox_Paint(object sender, PaintEventArgs e)
        {
        }
    }
}
