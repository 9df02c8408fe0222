using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace RalsaRa
{
    /// <summary>
    /// 端末共通クラス: 設定と状態(レジストリ)、フォルダとファイル、スクリプト実行、端末機能.
    /// One source, linked into every program that uses it.
    /// </summary>
    class HTCommonClass
    {
        /// <summary>設定と状態を置くレジストリキー(LocalMachine)</summary>
        public const string REGKEY = "Software\\HTCommon";

        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("coredll.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("coredll.dll")]
        private static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hIMC);
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern bool PlaySound(string pszSound, IntPtr hmod, uint fdwSound);

        private const uint SPI_GETPLATFORMTYPE = 257;
        private const int SW_HIDE = 0;
        private const uint SND_SYNC = 0x0000;
        private const uint SND_ASYNC = 0x0001;
        private const uint SND_FILENAME = 0x00020000;

        #region 設定と状態
        /// <summary>
        /// All values live under one LocalMachine key, shared by every program that includes this
        /// class. A missing key or value yields the default.
        /// </summary>
        private object GetValue(string name, object defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REGKEY))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }

        private void SetValue(string name, object value)
        {
            // CreateSubKey makes the key when it is missing, so the first write works on a fresh
            // device.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REGKEY))
            {
                key.SetValue(name, value);
            }
        }

        private void DeleteValue(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REGKEY))
            {
                // Passing false means deleting a value that is not there raises no error.
                key.DeleteValue(name, false);
            }
        }

        private int GetInt(string name, int defaultValue)
        {
            try
            {
                // A value that is not a number or does not fit in an int falls back to the
                // default, as a missing one does.
                return Convert.ToInt32(GetValue(name, defaultValue));
            }
            catch
            {
                return defaultValue;
            }
        }

        private bool GetDateTime(string name, ref DateTime dt)
        {
            long ticks;
            // Times are stored as a tick count in a decimal string. A missing value becomes "" and
            // fails the parse, leaving dt unchanged.
            if (!long.TryParse(Convert.ToString(GetValue(name, "")), out ticks))
            {
                return false;
            }
            dt = new DateTime(ticks);
            return true;
        }

        /// <summary>Windows Mobile端末かどうか(プラットフォーム種別で判定)</summary>
        public bool IsWindowsMobile()
        {
            // If the platform query fails, the device is treated as not Windows Mobile, so forms
            // open maximized.
            StringBuilder platform = new StringBuilder(64);
            if (!SystemParametersInfo(SPI_GETPLATFORMTYPE, (uint)platform.Capacity, platform, 0))
            {
                return false;
            }
            string type = platform.ToString();
            return type == "PocketPC" || type == "SmartPhone";
        }

        public bool IsGPSThreadEnable() { return GetInt("GPSThreadEnable", 0) != 0; }
        public bool GetSipControl() { return GetInt("SipControl", 0) != 0; }
        public bool IsPasswordShow() { return GetInt("PasswordShow", 0) != 0; }
        public bool IsFelica424Disable() { return GetInt("Felica424Disable", 0) != 0; }

        /// <summary>認証アプリが書き込んだログインユーザー名</summary>
        public string GetLoginUserName() { return Convert.ToString(GetValue("LoginUserName", "")); }

        /// <summary>認証アプリが書き込んだログインユーザーの権限(10以上で管理者)</summary>
        public int GetAdminFlag() { return GetInt("AdminFlag", 0); }

        /// <summary>結果SMSの送信先番号</summary>
        public string GetAnswerSMSNumber() { return Convert.ToString(GetValue("AnswerSMSNumber", "")); }

        public bool IsScriptRunning() { return GetInt("ScriptRunning", 0) != 0; }
        public void SetScriptRunning(bool bRunning) { SetValue("ScriptRunning", bRunning ? 1 : 0); }

        /// <summary>現在時刻+ログオフ間隔(分)をログオフ時刻として保存する。間隔の設定が無ければ保存しない</summary>
        public void SetLogoffTime()
        {
            // A missing LogoffInterval reads as -1 and saves nothing. An interval of 0 saves the
            // current time, so the logoff time is reached at once. With 30, a call at 10:00 stores
            // 10:30.
            int nMinutes = GetInt("LogoffInterval", -1);
            if (nMinutes < 0)
            {
                return;
            }
            // Stored as local-time ticks in text, the form GetDateTime reads back.
            SetValue("LogoffTime", DateTime.Now.AddMinutes(nMinutes).Ticks.ToString());
        }

        /// <summary>保存されたログオフ時刻を過ぎたかどうか</summary>
        public bool IsOverLogoffTime()
        {
            DateTime dt = new DateTime();
            // With no stored logoff time this is false.
            return GetDateTime("LogoffTime", ref dt) && DateTime.Now >= dt;
        }

        public void DeleteLogoffTime() { DeleteValue("LogoffTime"); }

        public void SetLastGPSScanTime(DateTime dt) { SetValue("LastGPSScanTime", dt.Ticks.ToString()); }

        /// <summary>最終GPSスキャン時刻。保存されていなければfalse</summary>
        public bool GetLastGPSScanTime(ref DateTime dt) { return GetDateTime("LastGPSScanTime", ref dt); }

        public void SetGPSPosition(string strLatitude, string strLongitude)
        {
            SetValue("GPSLatitude", strLatitude);
            SetValue("GPSLongitude", strLongitude);
        }

        /// <summary>"緯度;経度"</summary>
        public string GetGPSPosition()
        {
            // A missing value leaves its side empty, so nothing stored reads as ";".
            return GetValue("GPSLatitude", "") + ";" + GetValue("GPSLongitude", "");
        }

        public void SetLASSStatus(int nStatus) { SetValue("LASSStatus", nStatus); }
        public int GetLASSStatus() { return GetInt("LASSStatus", 0); }

        public void GetLocalTime(ref DateTime dt) { dt = DateTime.Now; }
        #endregion

        #region フォルダとファイル
        /// <summary>プログラムのフォルダ(各プログラムが並んで置かれる)</summary>
        private string GetProgramFolder()
        {
            // The folder of the assembly that contains this code.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>プログラムのフォルダの下のフォルダ(無ければ作る)</summary>
        private string GetFolder(string name)
        {
            string strFolder = Path.Combine(GetProgramFolder(), name);
            // CreateDirectory does nothing when the folder exists, so every folder getter also
            // creates its folder on first use.
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        /// <summary>スクリプト(.ass)のフォルダ</summary>
        public string GetScriptFolder() { return GetFolder("Script"); }

        /// <summary>受信したセキュリティスクリプト(.sec)と結果(.ToDo)のフォルダ</summary>
        public string GetSecuritySMFolder() { return GetFolder("SecuritySM"); }

        private string GetSoundFolder() { return GetFolder("Wav"); }

        /// <summary>ログオフ時に実行するローカルスクリプト</summary>
        public string GetLocalScriptFilePath() { return Path.Combine(GetScriptFolder(), "Local.ass"); }
        public string GetLocalScriptToDoFilePath() { return Path.Combine(GetScriptFolder(), "Local.ToDo"); }

        /// <summary>空でない行を読み込む。ファイルが無い・読めない時はfalse</summary>
        public bool LoadScriptFile(string strPath, ref ArrayList lst)
        {
            try
            {
                // The whole file is read before any line is added, so on failure lst is left as it
                // was. Lines are appended to what lst already holds, and empty lines are dropped.
                foreach (string strLine in File.ReadAllLines(strPath, Encoding.Default))
                {
                    if (strLine.Length > 0)
                    {
                        lst.Add(strLine);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>1項目1行で書き込む。書けない時はfalse</summary>
        public bool SaveScriptFile(string strPath, ref ArrayList lst)
        {
            try
            {
                // The file is overwritten. An item that fails to write leaves a partly written
                // file and returns false.
                using (StreamWriter sw = new StreamWriter(strPath, false, Encoding.Default))
                {
                    foreach (object o in lst)
                    {
                        sw.WriteLine(o.ToString());
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>端末のファイル名に使えない文字</summary>
        private static readonly char[] InvalidFileNameChars = "\\/:*?\"<>|".ToCharArray();

        public bool IsFileName(string strName)
        {
            if (strName == null || strName.Length == 0 || strName.IndexOfAny(InvalidFileNameChars) >= 0)
            {
                return false;
            }
            foreach (char c in strName)
            {
                // Control characters are rejected as well as the listed characters.
                if (char.IsControl(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>フォルダを中身ごと(またはファイルを)削除する。失敗したらfalse</summary>
        public bool TryDeleteDirectory(string strPath)
        {
            try
            {
                if (Directory.Exists(strPath))
                {
                    // Deletes recursively. A path that is neither a folder nor a file returns
                    // false.
                    Directory.Delete(strPath, true);
                    return true;
                }
                if (File.Exists(strPath))
                {
                    File.Delete(strPath);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>スクリプト実行プログラムを起動する(終了は待たない)</summary>
        public void ScriptExecute()
        {
            // Any error starting the program reaches the caller, unlike the file helpers here.
            Process.Start(Path.Combine(GetProgramFolder(), "CASScriptExec.exe"));
        }

        /// <summary>操作ログに1行追記する</summary>
        public void MoLogOutput(int nKind, int nCode, string strCategory, string strUser, string strMessage, int nParam1, int nParam2)
        {
            // Fields are joined with commas as given, so a comma inside a text field adds a column
            // to the line.
            string strLine = string.Format("{0:yyyy/MM/dd HH:mm:ss},{1},{2},{3},{4},{5},{6},{7}",
                DateTime.Now, nKind, nCode, strCategory, strUser, strMessage, nParam1, nParam2);
            // The log folder is created if needed, and each call opens and closes the file.
            File.AppendAllText(Path.Combine(GetFolder("Log"), "Operation.log"), strLine + "\r\n", Encoding.Default);
        }
        #endregion

        #region 端末機能
        /// <summary>文字列のMD5(16進32文字)</summary>
        public string GetMD5ChecksumFromString(string strText)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Hashes the UTF-8 bytes, so the same text gives the same value on every device.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(strText));
                // The 16 hash bytes give 32 lowercase hex digits with no separators. Stored MD5
                // values must use this same form to match.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>指定範囲のバイトを16進文字列にする</summary>
        public string MakeDumpString(ref byte[] data, int nStart, int nCount)
        {
            // Uppercase hex with no separators, unlike the MD5 text above; bytes 0x0A, 0xFF give
            // "0AFF". A range outside data throws.
            return BitConverter.ToString(data, nStart, nCount).Replace("-", "");
        }

        /// <summary>パターン音(0:認証OK 2:拒否)。サウンドフォルダのtypeNN.wav</summary>
        public void PlayPatternSound(int nPattern, bool bSync)
        {
            // The pattern number is padded to two digits, so pattern 2 plays "type02.wav".
            PlaySoundFile(Path.Combine(GetSoundFolder(), string.Format("type{0:D2}.wav", nPattern)), bSync);
        }

        /// <summary>パターンバイブレーション(0:認証OK 2:拒否)</summary>
        public void PlayPatternVibrator(int nPattern)
        {
            Obbetia.SystemLibNet.Api.SysPlayVibrator(nPattern, 1, 500, 100);
        }

        public void PlaySoundFile(string strPath, bool bSync)
        {
            // With bSync the call returns only after the sound ends.
            PlaySound(strPath, IntPtr.Zero, SND_FILENAME | (bSync ? SND_SYNC : SND_ASYNC));
        }

        /// <summary>デバッグ音の設定が有効な時だけサウンドフォルダの音を鳴らす</summary>
        public void PlayDebugSound(string strName)
        {
            if (GetInt("DebugSound", 0) != 0)
            {
                PlaySoundFile(Path.Combine(GetSoundFolder(), strName), false);
            }
        }

        /// <summary>入力補助(SIP)ボタンを隠す</summary>
        public void HideSipIcon()
        {
            IntPtr hWnd = FindWindow("MS_SIPBUTTON", null);
            // When the SIP button window is not found, nothing is hidden.
            if (hWnd != IntPtr.Zero)
            {
                ShowWindow(hWnd, SW_HIDE);
            }
        }

        public void DisableIME(IntPtr hWnd)
        {
            // Associating a null input context turns the IME off for that window.
            ImmAssociateContext(hWnd, IntPtr.Zero);
        }
        #endregion
    }
}
