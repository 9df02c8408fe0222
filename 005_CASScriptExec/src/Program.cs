using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Collections;

using RalsaRa;

namespace CASScriptExec
{
    static class Program
    {
        /// <summary>
        /// Native lock call used by command 10; its return value is never read.
        /// </summary>
        [DllImport("aygshell.dll", EntryPoint = "SHDeviceLockAndPrompt")]
        public static extern IntPtr SHDeviceLockAndPrompt();

        /// <summary>
        /// Ignores its arguments and returns at once, so every DebugTxt call in this class has no
        /// effect.
        /// </summary>
        private static void DebugTxt(int x, int y, String str)
        {
            return;
        }
        /***********************************************************************/
        /// <summary>
        /// 偽OFF状態を更新
        /// </summary>
        /// <param name="nStatus">0:無効 1:有効</param>
        /***********************************************************************/
        private static void SetFakeOffStatus(int nStatus)
        {
            try
            {
                // CreateSubKey opens the key under HKLM or creates it if absent; any failure is
                // swallowed, so command 10 still goes on to lock the device.
                RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Casio\ActiveMenu");
                key.SetValue("FakeOff", nStatus);
                key.Close();
            }
            catch (Exception)
            {

            }
        }
        /***********************************************************************/
        /// <summary>
        /// スクリプト実行
        /// </summary>
        /// <returns>
        /// なし
        /// </returns>
        /***********************************************************************/
        private static void ScriptRun(string strScriptPath)
        {
            HTCommonClass htCommonClass = new HTCommonClass();
            SMCommonClass smCommonClass = new SMCommonClass();

            // If LoadScriptFile returns false, nothing runs and the script file is left in place
            // rather than deleted.
            ArrayList lst = new ArrayList();
            if (!htCommonClass.LoadScriptFile(strScriptPath, ref lst))
            {
                return;
            }

            // コマンド実行
            int
                nCnt = 0,
                nReturnCode = -1
                ;
            // nReturnCode stays -1 while commands run; a command that sets it to 0 or more stops
            // the loop with nCnt still on that line, already rewritten as done.
            for (nCnt = 0; nCnt < lst.Count; nCnt++)
            {
                // Field 0 is the numeric command code and later fields are name=value parameters,
                // e.g. "50;x=a.wav" gives code 50 and the value a.wav.
                String[] strCommandSplit = lst[nCnt].ToString().Split(';');
                // Blank first fields, lines already marked done with a leading "-", and "//" lines
                // are skipped, so a resumed script does not repeat finished commands.
                if (strCommandSplit[0].Length == 0 ||
                    strCommandSplit[0].StartsWith("-") ||
                    strCommandSplit[0].StartsWith("//"))
                {
                    continue;
                }

                // A code with no matching case leaves its line unchanged and does not end the
                // pass.
                switch (Convert.ToInt32(strCommandSplit[0]))
                {
                    // システムリセット
                    case 0:
                        htCommonClass.PlayDebugSound("Reset.wav");
                        lst[nCnt] = "-0;";
                        nReturnCode = 0;
                        break;
                    // ファイル削除
                    case 1:
                        htCommonClass.PlayDebugSound("DeleteFile.wav");
                        // The parameter must split into exactly two parts on '='; the line becomes
                        // "-1;0" on success or when malformed, and "-1;1" when TryDeleteDirectory
                        // returns false.
                        String[] strDirParam = strCommandSplit[1].Split('=');
                        if (strDirParam.Length == 2)
                        {
                            if (htCommonClass.TryDeleteDirectory(strDirParam[1]))
                            {
                                lst[nCnt] = "-1;0";
                            }
                            else
                            {
                                lst[nCnt] = "-1;1";
                            }
                        }
                        else
                        {
                            lst[nCnt] = "-1;0";
                        }
                        break;
                    // PowerDown
                    case 2:
                        htCommonClass.PlayDebugSound("PowerDown.wav");
                        nReturnCode = 2;
                        lst[nCnt] = "-2;";
                        break;
                    // キーロック
                    case 10:
                        htCommonClass.PlayDebugSound("Lock.wav");
                        // Status 99 is written before locking; command 99 sets it back to 0, while
                        // Main only clears it when it reads 1.
                        htCommonClass.SetLASSStatus(99);
                        int nMode = 0;
                        Obbetia.SystemLibNet.Api.SysGetVirtualOffMode(ref nMode);
                        // Only mode 3 writes FakeOff as 1; any other mode writes 0.
                        if (nMode == 3)
                        {
                            SetFakeOffStatus(1);
                        }
                        else
                        {
                            SetFakeOffStatus(0);
                        }
                        SHDeviceLockAndPrompt();
                        lst[nCnt] = "-10;";
                        break;
                    // アプリ起動
                    case 11:
                        htCommonClass.PlayDebugSound("AppLaunch.wav");
                        String strPath = "";
                        String strArg = "";
                        String[] strPathSplit = strCommandSplit[1].Split('=');
                        // The argument field is optional: with only two fields the process starts
                        // with an empty argument string, and a path field without exactly one '='
                        // leaves strPath empty so nothing starts.
                        String[] strArgSplit = (strCommandSplit.Length > 2) ? strCommandSplit[2].Split('=') : new String[0];
                        if (strPathSplit.Length == 2)
                        {
                            strPath = strPathSplit[1];
                        }
                        if (strArgSplit.Length == 2)
                        {
                            strArg = strArgSplit[1];
                        }
                        if (strPath.Length > 0)
                        {
                            System.Diagnostics.Process.Start(strPath, strArg);
                        }
                        lst[nCnt] = "-11;";
                        break;
                    // GPS取得
                    case 30:
                        htCommonClass.PlayDebugSound("GPS.wav");
                        String[] strTimeSplit = strCommandSplit[1].Split('=');
                        // 30 is kept when the value after '=' is missing or not a whole number,
                        // e.g. "30;t=abc" runs with 30.
                        int nTime = 30;
                        try { nTime = Convert.ToInt32(strTimeSplit[1]); }
                        catch (Exception) { }
                        DebugTxt(0, 0, "**** GPS取得スレッド起動 *****");
                        GPSThreadClass gpsThreadClass = new GPSThreadClass();
                        gpsThreadClass.SetKeepTime(nTime);
                        // Start followed at once by Join blocks this command until
                        // gpsThreadClass.Run returns, so the last scan time is read only after Run
                        // has finished.
                        Thread thGPS = new Thread(new ThreadStart(gpsThreadClass.Run));
                        thGPS.IsBackground = true;
                        thGPS.Start();
                        thGPS.Join();
                        DebugTxt(0, 0, "**** GPS取得スレッド終了 *****");
                        DateTime dtLastScanTime = new DateTime();
                        // On success the line becomes "-30;" plus the GetGPSPosition text, ";" and
                        // the scan time with a four-digit year and two-digit month, day, hour,
                        // minute and second; otherwise it becomes "-30;-;-;-".
                        if (htCommonClass.GetLastGPSScanTime(ref dtLastScanTime))
                        {
                            lst[nCnt] =
                                "-30;" +
                                htCommonClass.GetGPSPosition() +
                                ";" +
                                (String.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}",
                                dtLastScanTime.Year, dtLastScanTime.Month, dtLastScanTime.Day,
                                dtLastScanTime.Hour, dtLastScanTime.Minute, dtLastScanTime.Second));
                        }
                        else
                        {
                            lst[nCnt] = "-30;-;-;-";
                        }
                        break;
                    // サウンド
                    case 50:
                        String[] strFileName = strCommandSplit[1].Split('=');
                        if (strFileName.Length == 2)
                        {
                            // Plays the value only when the parameter has exactly one '='; the
                            // line is marked done either way.
                            htCommonClass.PlaySoundFile(strFileName[1], true);
                        }
                        lst[nCnt] = "-50;";
                        break;
                    // バイブレーター
                    case 51:
                        htCommonClass.PlayDebugSound("Vibrator.wav");
                        String[] strTime = strCommandSplit[1].Split('=');
                        if (strTime.Length == 2)
                        {
                            try
                            {
                                // The value is multiplied by 1000, so "3" passes 3000; a
                                // non-numeric value throws in Convert.ToInt32, is swallowed by the
                                // catch, and the vibrator is not called.
                                Obbetia.SystemLibNet.Api.SysPlayVibrator(
                                    4,
                                    1,
                                    Convert.ToInt32(strTime[1]) * 1000,
                                    100);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        lst[nCnt] = "-51;";
                        break;
                    // 発信
                    case 60:
                        // Code 60 only marks its line done.
                        lst[nCnt] = "-60;";
                        break;
                    // 結果送信
                    case 70:
                        htCommonClass.PlayDebugSound("SendResult.wav");
                        lst[nCnt] = "-70;";
                        // The remaining lines run only after the result is sent, through the
                        // recursive call further down.
                        nReturnCode = 70;
                        break;
                    // キーロック解除
                    case 99:
                        htCommonClass.PlayDebugSound("Unlock.wav");
                        htCommonClass.SetLASSStatus(0);
                        lst[nCnt] = "-99;";
                        nReturnCode = 99;
                        break;
                }
                // Only codes 0, 2, 70 and 99 set nReturnCode, so only they stop the pass early;
                // otherwise every line is visited.
                if (nReturnCode >= 0)
                {
                    break;
                }
            }
            try
            {
                System.IO.File.Delete(strScriptPath);
            }
            catch (Exception)
            {

            }
            // スクリプト結果送信
            if (nReturnCode >= 0)
            {
                String strFilePath = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(strScriptPath),
                    System.IO.Path.GetFileNameWithoutExtension(strScriptPath) + ".ToDo");

                switch (nReturnCode)
                {
                    // リセットレバー引き
                    case 0:
                        if (nCnt < lst.Count)
                        {
                            htCommonClass.SaveScriptFile(strFilePath, ref lst);

                        }
                        Obbetia.SystemLibNet.Api.SysSoftReset();
                        break;
                    // パワーダウン（フルパワーオフ）
                    case 2:
                        // As with the reset, the unfinished lines are saved before the device
                        // powers off.
                        if (nCnt < lst.Count)
                        {
                            htCommonClass.SaveScriptFile(strFilePath, ref lst);
                        }
                        Obbetia.SystemLibNet.Api.SysPowerOff();
                        break;
                    // 結果送信
                    case 70:
                        htCommonClass.SaveScriptFile(strFilePath, ref lst);
                        // スクリプト結果SIA送信前にHTIDとID抽出
                        String[] strId = Path.GetFileNameWithoutExtension(strScriptPath).Split('_');
                        if (strId.Length != 2)
                        {
                            // 運用支援モードによるセキュリティファイルを生成しない結果ファイルの場合は返信不要
                            break;
                        }

                        String strScriptResult = "";
                        // Every line, including those not yet run, is joined with "\n" endings
                        // into the reply text.
                        foreach (String strLine in lst)
                        {
                            strScriptResult += strLine + "\n";
                        }
                        smCommonClass.SendAnsSMtoHT(strScriptResult, strId[0], strId[1]);
                        ScriptRun(strFilePath);
                        break;
                    // キーロック解除
                    case 99:
                        htCommonClass.SaveScriptFile(strFilePath, ref lst);
                        // Same recursive resume as code 70, without sending a reply.
                        ScriptRun(strFilePath);
                        break;
                }
            }
        }
        /***********************************************************************/
        /// <summary>
        /// メイン
        /// </summary>
        /// <returns>
        /// なし
        /// </returns>
        /***********************************************************************/
        [MTAThread]
        static void Main()
        {
            Cursor.Current = Cursors.Default;
            HTCommonClass htCommonClass = new HTCommonClass();
            SMCommonClass smCommonClass = new SMCommonClass();

            // Returns at once if the running flag is already set, so two runs do not process the
            // same scripts; the flag is cleared in finally.
            if (htCommonClass.IsScriptRunning())
            {
                return;
            }

            htCommonClass.SetScriptRunning(true);

            DebugTxt(0, 0, "オートパワーオフ禁止");
            // Auto power off stays disabled for the whole loop and is re-enabled in finally, even
            // if a script throws.
            Obbetia.SystemLibNet.Api.SysDisableAPO();
            string[] strToDoFiles;
            string[] strSecFiles;
            try
            {
                do
                {
                    // Called at the start of every pass, before any script is chosen.
                    smCommonClass.SendPreAnsSMtoHT();
                    strToDoFiles = Directory.GetFiles(htCommonClass.GetSecuritySMFolder(), "*.ToDo");
                    strSecFiles = Directory.GetFiles(htCommonClass.GetSecuritySMFolder(), "*.sec");
                    if (strToDoFiles.Length > 0)
                    {
                        ScriptRun(strToDoFiles[0]);
                    }
                    else if (File.Exists(htCommonClass.GetLocalScriptToDoFilePath()))
                    {
                        ScriptRun(htCommonClass.GetLocalScriptToDoFilePath());
                    }
                    else if (strSecFiles.Length > 0)
                    {
                        // .todoファイルに変更して実行
                        string strScriptPath = Path.Combine(Path.GetDirectoryName(strSecFiles[0]), Path.GetFileNameWithoutExtension(strSecFiles[0]) + ".ToDo");
                        // After the move the .sec file is gone, so the next pass does not choose
                        // it again.
                        File.Move(strSecFiles[0], strScriptPath);
                        ScriptRun(strScriptPath);
                    }
                    strToDoFiles = Directory.GetFiles(htCommonClass.GetSecuritySMFolder(), "*.ToDo");
                    strSecFiles = Directory.GetFiles(htCommonClass.GetSecuritySMFolder(), "*.sec");
                } while (strToDoFiles.Length > 0 || strSecFiles.Length > 0);

                // Status 1 is cleared after all scripts finish, while the 99 set by command 10 is
                // left as it is.
                if (htCommonClass.GetLASSStatus() == 1)
                {
                    htCommonClass.SetLASSStatus(0);
                }
            }
            finally
            {
                DebugTxt(0, 0, "オートパワーオフ許可");
                Obbetia.SystemLibNet.Api.SysEnableAPO();

                // Clearing the flag last lets the next start pass the IsScriptRunning check.
                htCommonClass.SetScriptRunning(false);
            }
        }
    }
}
