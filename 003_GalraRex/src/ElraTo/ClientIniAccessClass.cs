/*
 * Loads the client configuration lines into memory once, in the constructor, and answers section
 * and key lookups from that list. If the encrypted data file exists, its bytes are read in one
 * block and passed to the native DecryptToString with a 10240-character buffer, and the text is
 * split into lines with any trailing CR removed. Otherwise the plain ini file is read line by
 * line. If neither file exists, the list stays empty, GetString returns an empty string and GetInt
 * returns 0. GetInt is layered on GetString, which walks the stored lines each time it is called.
 */
namespace ElraTo
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// クライアントiniアクセスクラス.
    /// </summary>
    internal class ClientIniAccessClass
    {
        [DllImport("coredll.dll", EntryPoint = "LoadLibraryW", SetLastError = true)]
        private static extern IntPtr LoadLibraryCE(string lpszLib);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("coredll.dll", EntryPoint = "GetProcAddressW", SetLastError = true)]
        private static extern IntPtr GetProcAddress(
                                        IntPtr hModule, string procName);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int GetLastError();

        /// <summary>client ini ファイル. </summary>
        public const string NFCCONFIG_ROWINI = "\\Program Files\\CASIO\\ActiveSecurity\\NFCConfig.ini";

        /// <summary>暗号化client iniファイル. </summary>
        public const string NFCCONFIG_CRYPTINI = "\\Program Files\\CASIO\\ActiveSecurity\\NFCConfigCrypto.dat";

        /// <summary>iniファイルデータ. </summary>
        private ArrayList m_iniDataArray;

        // 文字列を復号化(バッファ限界を指定)：システムDLLを使うため
        [DllImport("ZaldetorCrypto.dll", SetLastError = true)]
        public static extern bool DecryptToString(
            byte[] pInByte, int nInLength, StringBuilder lpOutString, int nSize, string szKeyString);

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public ClientIniAccessClass()
        {
            // 共通クラス.
            new RalsaRa.HTCommonClass();

            // iniファイルデータをリストに格納する 
            m_iniDataArray = new ArrayList();

            // client iniファイルを読み込む処理
            if (System.IO.File.Exists(NFCCONFIG_CRYPTINI))
            {
                // 暗号化ファイルがあればそちらからロード
                int nLength = 0;
                // The whole file goes into one buffer sized from the stream length cast to int, so
                // the file size is taken to fit in an int and the bytes are filled by a single
                // Read call.
                System.IO.FileStream oFS = new System.IO.FileStream(NFCCONFIG_CRYPTINI, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                nLength = (int)oFS.Length;

                byte[] pBuff = new byte[nLength];
                oFS.Read(pBuff, 0, nLength);
                oFS.Close();

                // The capacity 10240 is the same figure passed as nSize to DecryptToString, so the
                // native call is given the buffer limit in characters.
                StringBuilder strBuilder = new StringBuilder(10240);
                try
                {
                    // 暗号化されたファイルを正しく復号化して配列に格納する処理
                    DecryptToString(pBuff, nLength, strBuilder, 10240, "<DECRYPT_KEY>");

                    // 格納されている文字列を配列に確保する処理
                    string[] strLines = strBuilder.ToString().Split('\n');
                    // Each piece becomes one list entry, so decrypted text "a=1\r\nb=2" is stored
                    // as "a=1" and "b=2".
                    foreach (string strLine in strLines)
                    {
                        // 取り出した行は文字列データとして保持(改行のCRは除く)
                        m_iniDataArray.Add(strLine.TrimEnd('\r'));
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from decrypting or splitting is written to the console and
                    // swallowed. Lines added before the failure stay, and construction still
                    // completes.
                    System.Console.Write(ex);
                }
            }
            else if (System.IO.File.Exists(NFCCONFIG_ROWINI))
            {
                //--------------------------------------------------------------------------------------------------
                // 旧フォーマットの設定情報をロード
                //--------------------------------------------------------------------------------------------------
                System.IO.StreamReader sr = new System.IO.StreamReader(NFCCONFIG_ROWINI, System.Text.Encoding.Default);
                // Peek returns -1 at the end of the stream, which ends the loop. ReadLine already
                // strips the line break, so no CR trimming is needed on this path.
                while (sr.Peek() >= 0)
                {
                    string strLine = sr.ReadLine();

                    // 取り出した行は文字列データとして保持
                    m_iniDataArray.Add(strLine);
                }

                // ファイルクローズ
                sr.Close();
            }
        }

        /// <summary>
        /// 読込対象の項目を読み込み、整数数値へ変換して返す.
        /// </summary>
        /// <param name="strSection">セクション名.</param>
        /// <param name="strKey">セクション内のキー.</param>
        /// <returns>設定値（整数数値）.</returns>
        public int GetInt(string strSection, string strKey)
        {
            // A missing key or a missing section comes back as an empty string and is reported as
            // 0.
            string strInt = this.GetString(strSection, strKey);
            if (strInt.Length == 0)
            {
                return 0;
            }

            try
            {
                // Convert.ToInt32 throws on non-numeric or out-of-range text, for example "abc" or
                // "99999999999", and the catch turns both into 0. Spaces were already stripped by
                // GetString.
                return Convert.ToInt32(strInt);
            }
            catch
            {
            }

            // 異常時
            return 0;
        }

        /// <summary>
        /// 読込対象の項目を読み込み、文字列で返す.
        /// </summary>
        /// <param name="strSection">セクション名.</param>
        /// <param name="strKey">セクション内のキー.</param>
        /// <returns>設定値（文字列）.</returns>
        public string GetString(string strSection, string strKey)
        {
            // iniファイルから範囲を抜き出す
            bool bFind = false;
            // bFind is set at the target section header and bRange at the next header after it,
            // which closes the search. The key test runs before the header tests on each line, so
            // the header line itself is never tried as a key.
            bool bRange = false;
            foreach (string strLine in m_iniDataArray)
            {
                if (bFind && !bRange)
                {
                    // All spaces are removed before splitting, so "Port = 80" matches key "Port"
                    // and returns "80". A value "a b" comes back as "ab". Lines with no '=' or
                    // with more than one '=' split into a length other than 2 and are skipped.
                    string strLineBuff = strLine.Replace(" ", "");
                    string[] strTmp = strLineBuff.Split('=');
                    if (strTmp.Length == 2)
                    {
                        // Keys are compared exactly and case-sensitively, and the first match
                        // inside the section wins.
                        if (strTmp[0] == strKey)
                        {
                            return strTmp[1];
                        }
                    }
                }

                // Any line starting with '[' after the target section ends the range. bRange is
                // never cleared, so a repeated header of the same section later in the file is not
                // searched.
                if (strLine.IndexOf("[") == 0)
                {
                    if (bFind)
                    {
                        // [+単語+] タグ発見
                        bRange = true;
                    }
                }

                // The header is matched as a prefix at column 0, so "[Net] ;note" opens section
                // "Net". On this line bFind is still false when the '[' test above runs, so the
                // target header does not close its own range.
                if (strLine.IndexOf("[" + strSection + "]") == 0)
                {
                    if (!bFind && !bRange)
                    {
                        // 対象のタグを発見
                        bFind = true;
                    }
                }
            }

            // Reached when the section or the key is absent, or when the list is empty.
            return "";
        }
    }
}
