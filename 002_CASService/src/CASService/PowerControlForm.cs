using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using RalsaRa;
using Microsoft.Win32;
using CASGpsLocation;
using System.IO;

namespace CASService
{
    /// <summary>
    /// WM_POWERBROADCASTを拾うためのpublicなクラス
    /// 電源ON/OFFの瞬間のみアクティブになる
    /// また、WM_USERも拾ってGPSスキャンが可能
    /// 起動後SystemLibNetを利用して無限に電源を立ち上げる。
    /// </summary>
    public class PowerControlForm : Form
    {
        private CASGpsLocation.Gps gps = new CASGpsLocation.Gps();
        private RalsaRa.HTCommonClass cc = new HTCommonClass();
        private bool bIgnorePowerBroadcast = true;
        private const int GWL_WNDPROC = -4;
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMESUSPEND = 0x7;
        private const int PBT_APMQUERYSUSPEND = 0x0;
        private const int PBT_APMSUSPEND = 0x4;
        private IntPtr oldWndProc = IntPtr.Zero;
        private WndProcDelegate wndProc;
        private IntPtr wndProcPtr;
        /// <summary>GPSデバイス状態(CASGpsLocationライブラリ参照)</summary>
        private CASGpsLocation.GpsDeviceState device;
        /// <summary>GPS位置情報(CASGpsLocationライブラリ参照)</summary>
        private CASGpsLocation.GpsPosition position;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timerLogoff;
        private System.Windows.Forms.Timer timerInit;

        private delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);

        [DllImport("coredll.dll")]
        private static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);
        [DllImport("coredll.dll")]
        private static extern int CallWindowProc(IntPtr lpPrevWndFunc,
        IntPtr hwnd, uint msg, uint wParam, int lParam);

        public const uint WM_USER = 0x400;
        //PostMessageでSHELL_GotGPSFixメッセージをキックして
        //ポーリングスレッドを持っているCASGpsLocationを呼び出す
        public const uint WM_STOPGPS = WM_USER + 16;

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool PostMessage(IntPtr handle, uint Msg,
          int wParam, int lParam);

        //Kernelのイベントコールバックだけど、
        //この関数をスタンドアロンアプリで呼び出して、アクティベーション
        //ポーリングのキックをかける
        //VU_UNTIL_SUCCES が呼び出し元になっているアプリケーションが
        //最前面に来ることを保障してくれる
        [DllImport("coredll.dll")]
        static extern int VerifyUser(IntPtr AEKey, string DisplayText,
          IntPtr ParentWindow,
          int Options, IntPtr Extended);
        
        //WindowsCEのAPI一覧参照
        private const int SH_WMGR = 81;		// unaccelerated window manager
        private const int SH_SHELL = 85;		// best window manager
        //強制で最前面へ持ってくる?
        public const uint VU_UNTIL_SUCCESS = 2;

        //ちゃんと最前面に来るまで待つ
        private const uint INFINITE = 0xffffffff;
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern uint WaitForAPIReady(uint dwAPISlotIndex,
          uint dwTimeout);


        //2つのタイマーが動いている
        //timerLogoffは1秒間隔で起動中してログオフ時間になるとログオフを実行させる
        //timerInitは起動直後にフォームを非表示にする

        private int GetResumeStatus()
        {
            // Default 0 is returned whenever the registry read fails.
            int iResumeStatus = 0;
            try
            {
                // A missing key throws and is swallowed, and a missing value reads as 0, which
                // WndProc treats as FakeOff not active.
                RegistryKey pmc = Registry.LocalMachine.OpenSubKey("Drivers\\BuiltIn\\PMC");
                iResumeStatus = (int)pmc.GetValue("ResumeStatus", 0);
                pmc.Close();
            }
            catch
            {
            }
            return iResumeStatus;
        }
        /// <summary>
        /// Subclass window procedure installed over the form's own; every message, handled or not,
        /// is passed on to the previous procedure saved in oldWndProc.
        /// </summary>
        protected virtual int WndProc(IntPtr hwnd, uint msg,
          uint wParam, int lParam)
        {
            switch (msg)
            {
                case WM_POWERBROADCAST:
                    //プログラム起動時に適切なタイミングが来るまで
                    //WM_POWERBROADCASTを無視する
                    DebugTxt(GetResumeStatus(), 0, "WM_POWERBROADCAST");
                    //FakeOffが有効ではないとき
                    if (GetResumeStatus() != 0xf0 && GetResumeStatus() != 0xe0)
                    {
                        //これはシステムのPM_RESUMEと勝手に紐付けらている
                        if (wParam == PBT_APMRESUMESUSPEND && !bIgnorePowerBroadcast)
                        {
                            DebugTxt(0, 0, "PBT_APMRESUMESUSPEND");
                            if (!cc.IsWindowsMobile())
                            {
                                DebugTxt(0, 0, "WindowsCEだと無理やりVerifyUserを呼び出す必要がある");
                                // On non-Mobile builds VerifyUser with VU_UNTIL_SUCCESS is called
                                // before restarting GPS, as at load time.
                                VerifyUser(IntPtr.Zero, "", IntPtr.Zero, (int)VU_UNTIL_SUCCESS, IntPtr.Zero);
                            }
                            //昨晩逃した電源断システムを動かす
                            Obbetia.SystemLibNet.Api.SysDisablePowerOff();
                            //GPSの再起動
                            GPSScanStart();
                        }
                        //システムで送信してくる電源断を拾って
                        //SHELL_ShutDown + WM_USER のメッセージを送信して、
                        //CASGpsLocationにGPSポーリングスレッド終了
                        //電源断キャンセル
                        if (wParam == PBT_APMSUSPEND)
                        {
                            DebugTxt(0, 0, "PBT_APMSUSPEND");
                            //スクリプト実行中などであれば断らない
                            if (cc.IsScriptRunning())
                            {
                                DebugTxt(0, 0, "スクリプト実行中なので電源断やめ");
                                Obbetia.SystemLibNet.Api.SysDisablePowerOff();
                                break;
                            }
                            //サービスのログオフ時限を設定する
                            cc.SetLogoffTime();
                            //GPSの停止
                            GPSScanStop();
                            //電源断をやめておわりです
                            Obbetia.SystemLibNet.Api.SysPowerOff();
                        }
                    }
                    else
                    {
                        DebugTxt(0, 0, "FakeOffが有効なので全権ActiveMenuへ依存");
                    }
                    //フラグを立てて、PBT_APMRESUMESUSPENDを受け付ける
                    //PBT_APMRESUMESUSPENDより先に受け取ってしまうと
                    //CASGpsLocationのスレッドが終了してしまうのと、
                    //電源断やめが優先されてしまう
                    bIgnorePowerBroadcast = false;
                    break;
                case WM_USER:
                    break;
                // WM_STOPGPS is WM_USER + 16; it can be posted to this window to close GPS from
                // another thread.
                case WM_STOPGPS:
                    //SHELL_GotGPS  を取り込んだとき、
                    //CASGPSLocationのイベントが暴発するので
                    //GPS強制停止させるために起動したときの
                    //ポインタを利用して、スレッド終了させる
                    GPSScanStop();
                    break;
            }

            // this.Handle is passed instead of hwnd; both refer to this form's window.
            return CallWindowProc(oldWndProc, this.Handle, msg, wParam, lParam);
        }

        /// <summary>
        /// Intentionally empty; all DebugTxt calls are no-ops.
        /// </summary>
        private static void DebugTxt(int x, int y, string str)
        {
        }



        public PowerControlForm()
        {
            InitializeComponent();
        }
        private void PowerControlForm_GotFocus(object sender, EventArgs e)
        {
        }

        private void PowerControlForm_Load(object sender, EventArgs e)
        {
            //本体をINVISIBLEにして表示されないようにした
            //あと、WMの制御を受けないように非表示状態のフォームを持っておく
            this.Visible = false;

            // The delegate is kept in a field so the garbage collector does not free it while
            // native code still calls wndProcPtr.
            wndProc = new WndProcDelegate(WndProc);
            wndProcPtr = Marshal.GetFunctionPointerForDelegate(wndProc);
            // Must run before anything can post power or WM_STOPGPS messages, otherwise they go to
            // the default procedure only.
            oldWndProc = SetWindowLong(this.Handle, GWL_WNDPROC, wndProcPtr);
            
            //GPSイベントのハンドラ追加
            gps.DeviceStateChanged += new DeviceStateChangedEventHandler(gps_DeviceStateChanged);
            gps.LocationChanged += new LocationChangedEventHandler(gps_LocationChanged);

            //昨晩、電源が断められてない可能性がある(saveする時は必ず電源断)
            //再起動したことによって、一日に一回再起動する。
            if (!cc.IsWindowsMobile())
            {
                // Blocks without timeout until the window manager and shell APIs are ready, since
                // VerifyUser needs them.
                WaitForAPIReady(SH_WMGR, INFINITE);
                WaitForAPIReady(SH_SHELL, INFINITE);
                DebugTxt(0, 0, "WindowsCEだと無理やりVerifyUserを呼び出す必要がある");
                VerifyUser(IntPtr.Zero, "", IntPtr.Zero, (int)VU_UNTIL_SUCCESS, IntPtr.Zero);
            }
            // Startup order: GPS on, power-off disabled, then any pending script runs once.
            GPSScanStart();
            Obbetia.SystemLibNet.Api.SysDisablePowerOff();
            cc.ScriptExecute();
            
            //ログオフ処理監視用
            timerLogoff.Enabled = true;
            //起動直後はフォーカスを奪うのでタイマーを動かす
            timerInit.Enabled = true;
        }

        private void gps_LocationChanged(object sender, CASGpsLocation.LocationChangedEventArgs args)
        {
            position = args.Position;
            // Fixes without valid latitude or time are ignored and the last saved position is
            // kept.
            if (position != null && position.LatitudeValid && position.TimeValid)
            {
                DebugTxt(0, 0, "**********************");
                DebugTxt(0, 0, "+Latitude : " + position.Latitude.ToString());
                DebugTxt(0, 0, "+Longitude : " + position.Longitude.ToString());
                DebugTxt(0, 0, "+Time : " + position.Time.ToLocalTime().ToShortDateString() + " " + position.Time.ToLocalTime().ToLongTimeString());
                //最終GPSスキャン情報を保存する
                //今はシステム時刻をGPSから綺麗に変換して入れているので、
                //なるべくシステム時刻を使って欲しいので、現石はシステム時刻に置き換え
                DateTime dt = new DateTime();
                // The system clock, not the GPS fix time, is saved as the scan time.
                cc.GetLocalTime(ref dt);

                cc.SetLastGPSScanTime(dt);
                cc.SetGPSPosition(position.Latitude.ToString(), position.Longitude.ToString());
            }
        }

        private void gps_DeviceStateChanged(object sender, CASGpsLocation.DeviceStateChangedEventArgs args)
        {
            device = args.DeviceState;
        }


        //ログオフ時間になると、ログオフを開始する。
        private void timerLogoff_Tick(object sender, EventArgs e)
        {
            if (cc.IsOverLogoffTime())
            {
                // Disabled before the script runs so a slow script does not let the next tick
                // start logoff again; it stays off until restart.
                timerLogoff.Enabled = false;
                cc.DeleteLogoffTime();
                // The local script, when there is one, replaces a to-do file left from before.
                if (File.Exists(cc.GetLocalScriptFilePath()))
                {
                    File.Copy(cc.GetLocalScriptFilePath(), cc.GetLocalScriptToDoFilePath(), true);
                }
                cc.ScriptExecute();
            }
        }
        private void GPSScanStart()
        {
            // With the GPS thread setting off, neither start nor stop touches the device.
            if (!cc.IsGPSThreadEnable())
            {
                return;
            }
            //手動運用の時、GPSポーリングスレッドは終了しているはず
            if (gps.Opened)
            {
                return;
            }
            //電源断から立ち上がってもGPSスキャン開始
            gps.Open(this.Handle);
        }
        private void GPSScanStop()
        {
            if (!cc.IsGPSThreadEnable())
            {
                return;
            }

            //GPS停止が必要な時には落とす、
            DebugTxt(0, 0, "GPSスキャン停止");
            //WM_POWERBROADCAST と PBT_APMSUSPEND が同時に呼ばれて
            //何度かcloseが呼ばれる。
            //closeを呼び出すと、gps.Closeのイベントが呼ばれるが、
            //スレッドは動きを止めない
            if (gps.Opened)
            {
                DebugTxt(0, 0, "gps.Close");
                gps.Close();
            }
        }
        private void timerInit_Tick(object sender, EventArgs e)
        {
            //本体起動直後、フォーカスを持っているので強引にHide();している
            //一瞬でタイマー切るので、次回Hide();が呼ばれることはない
            timerInit.Enabled = false;
            // Runs once because the timer is disabled first; the form stays hidden afterwards.
            this.Hide();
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
            this.timerLogoff = new System.Windows.Forms.Timer();
            this.timerInit = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // timerLogoff
            // 
            this.timerLogoff.Interval = 1000;
            this.timerLogoff.Tick += new System.EventHandler(this.timerLogoff_Tick);
            // 
            // timerInit
            // 
            this.timerInit.Tick += new System.EventHandler(this.timerInit_Tick);
            // 
            // PowerControlForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(50, 50);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(-1000, -1000);
            this.MinimizeBox = false;
            this.Name = "PowerControlForm";
            this.Load += new System.EventHandler(this.PowerControlForm_Load);
            this.GotFocus += new System.EventHandler(this.PowerControlForm_GotFocus);
            this.ResumeLayout(false);
        }
    }
    //
    //WM_POWERBROADCASTを受け取る
    //PowerControlForm powerを最前面に持ってくる + WM_POWERBROADCASTを
    //コールバック登録するために最前面に持ってきてキックする
    class PowerThreadClass
    {
        private RalsaRa.HTCommonClass cc = new HTCommonClass();
        public void Run()
        {
            // Blocks this thread in a message loop for the life of the form.
            Application.Run(new PowerControlForm());
        }
    }
}
