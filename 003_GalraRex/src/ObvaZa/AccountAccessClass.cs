/*
 * Keeps user accounts in memory as comma-separated lines of the form
 * flag,name,passwordMD5,cardMD5, where a flag of "1" marks an administrator. The lines are read
 * from the data file in the constructor; a missing file makes the StreamReader throw. Lookups
 * split each line and index fields 0 to 3, so a line with fewer than four fields throws
 * IndexOutOfRangeException. Add, change, flag and delete calls edit the list and set the dirty
 * flag. SaveData writes to disk only when that flag is set, copying the current file to the backup
 * first, so edits are lost unless SaveData is called.
 */
namespace ObvaZa
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;

    /// <summary>
    ///  TSW-2000使用者アカウント管理アクセスクラス.
    /// </summary>
    internal class AccountAccessClass
    {
        /// <summary>TSW-2000使用者アカウントデータファイルパス. </summary>
        public const string ACCOUNT_DATAFILE = "\\Program Files\\CASIO\\ActiveSecurity\\ActSecAccount.dat";

        /// <summary>TSW-2000使用者アカウントバックアップファイルパス. </summary>
        public const string ACCOUNT_BACKFILE = "\\Program Files\\CASIO\\ActiveSecurity\\ActSecAccount.bak";

        /// <summary>使用者アカウントデータ. </summary>
        private ArrayList m_dataArray;

        /// <summary>データ更新フラグ. </summary>
        private bool m_bDirty;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AccountAccessClass()
        {
            // 
            // データ配列作成 
            // 
            m_dataArray = new ArrayList();

            //--------------------------------------------------------------------------------------------------
            // アカウント・管理者情報をロード
            //--------------------------------------------------------------------------------------------------
            StreamReader sr = new StreamReader(ACCOUNT_DATAFILE, Encoding.Default);
            // The freshly loaded list matches the file, so nothing needs saving yet.
            m_bDirty = false;
            while (sr.Peek() >= 0)
            {
                string strData = sr.ReadLine();
                // Trimming removes surrounding whitespace, so whitespace-only lines are dropped
                // and every stored line is non-empty.
                strData = strData.Trim();

                // 読み込んだ行を配列に追加する(空行は除く) 
                if (strData.Length != 0)
                {
                    m_dataArray.Add(strData);
                }
            }

            // ファイルクローズ
            sr.Close();
        }

        /// <summary>
        /// 登録アカウントをリストに格納する処理.
        /// </summary>
        /// <param name="pArray">出力先ArrayList.</param>
        /// <returns>取得件数.</returns>
        public int GetAccountList(ref ArrayList pArray)
        {
            // Field 1 of each line is appended to the caller's list. The return value is that
            // list's total Count, so a list that already holds 2 items, given 3 accounts, returns
            // 5.
            foreach (string strLine in m_dataArray)
            {
                // Every stored line is non-empty, because the constructor drops blank lines and
                // AddAccount always adds text, so this test always passes.
                if (strLine.Length != 0)
                {
                    string[] pDataArray;
                    pDataArray = strLine.Split(',');

                    // 配列に変換して結果に格納する 
                    pArray.Add(pDataArray[1]);
                }
            }
            return pArray.Count;
        }

        /// <summary>
        /// 新規アカウント追加処理.
        /// </summary>
        /// <param name="strUserName">ユーザー名.</param>
        /// <param name="strPasswdMD5">パスワードのMD5.</param>
        /// <param name="strNFCMD5">NFCカードのMD5.</param>
        /// <returns>0:正常終了、0以外:エラー.</returns>
        public int AddAccount(string strUserName, string strPasswdMD5, string strNFCMD5)
        {
            string strData;

            // New accounts always get flag 0. Nothing here checks for duplicates, and the values
            // are joined as they are, so none may contain a comma if the field positions are to
            // stay correct.
            strData = string.Format("0,{0},{1},{2}", strUserName, strPasswdMD5, strNFCMD5);

            // The line is kept only in memory until SaveData.
            m_dataArray.Add(strData);
            m_bDirty = true;

            return 0;
        }

        /// <summary>
        /// 指定NFCMD5が使用者アカウントに登録されているかどうかを判定する処理.
        /// </summary>
        /// <param name="strNFCMD5">NFCMD5文字列.</param>
        /// <returns>true:登録済み、false:未登録.</returns>
        public bool IsRegisterdNFCMD5(string strNFCMD5)
        {
            // IndexOf is a quick substring filter; the exact match is then checked on field 3
            // only, so a hash that also appears inside another field does not count. An empty
            // argument passes the filter on every line and matches only a line whose field 3 is
            // empty.
            foreach (string strData in m_dataArray)
            {
                // 元のリストからカード番号を検索 
                if (strData.IndexOf(strNFCMD5) != -1)
                {
                    // 見つかった行のカード番号を比較 
                    string[] pDataArray;
                    pDataArray = strData.Split(',');
                    if (pDataArray[3].CompareTo(strNFCMD5) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 指定ユーザー名が使用者アカウントに登録されているかどうかを判定する処理.
        /// </summary>
        /// <param name="stUserName">ユーザー名文字列.</param>
        /// <returns>true:登録済み、false:未登録.</returns>
        public bool IsRegisterdUserName(string stUserName)
        {
            foreach (string strData in m_dataArray)
            {
                // Both the line and the name are lowercased, so "Bob" matches a stored "bob".
                string strdata = strData.ToLower();

                // 元のリストからユーザー名を検索 
                if (strdata.IndexOf(stUserName.ToLower()) != -1)
                {
                    // 見つかった行のユーザー名を比較 
                    string[] pDataArray = strdata.Split(',');
                    // Field 1 is compared exactly after lowercasing. The substring filter alone
                    // would also accept "al" inside "alice".
                    if (pDataArray[1].CompareTo(stUserName.ToLower()) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 指定PasswdMD5が使用者アカウントに登録されているかどうかを判定する処理.
        /// </summary>
        /// <param name="stPasswdMD5">PasswdMD5文字列.</param>
        /// <returns>true:登録済み、false:未登録.</returns>
        public bool IsRegisterdPasswdMD5(string stPasswdMD5)
        {
            foreach (string strData in m_dataArray)
            {
                // 元のリストからパスワードを検索 
                if (strData.IndexOf(stPasswdMD5) != -1)
                {
                    // 見つかった行のパスワードを比較 
                    string[] pDataArray;
                    // Passwords match case-sensitively on field 2 only.
                    pDataArray = strData.Split(',');
                    if (pDataArray[2].CompareTo(stPasswdMD5) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 指定ユーザー名が管理者アカウントに登録されているかどうかを判定する処理.
        /// </summary>
        /// <param name="stUserName">ユーザー名文字列.</param>
        /// <returns>true:登録済み、false:未登録.</returns>
        public bool IsCheckedUser(string stUserName)
        {
            // Null or empty names give false. Otherwise the flag of the first line whose name
            // matches case-insensitively is returned, and an unknown name gives false.
            if (stUserName != null && stUserName.Length > 0)
            {
                bool bCheck = false;

                foreach (string strData in m_dataArray)
                {
                    // 管理者フラグを確認 
                    bCheck = false;
                    string[] pDataArray;
                    pDataArray = strData.Split(',');
                    // bCheck is reset at the start of each line, so it always holds the flag of
                    // the line being compared.
                    if (pDataArray[0].CompareTo("1") == 0)
                    {
                        bCheck = true;
                    }

                    // 見つかった行のユーザー名を比較 
                    if (pDataArray[1].ToLower().CompareTo(stUserName.ToLower()) == 0)
                    {
                        // 管理者フラグを返す
                        return bCheck;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 指定NFCMD5が管理者アカウントに登録されているかどうかを判定する処理.
        /// </summary>
        /// <param name="stNFCMD5">NFCMD5文字列.</param>
        /// <returns>true:登録済み、false:未登録.</returns>
        public bool IsCheckedNFCMD5(string stNFCMD5)
        {
            // Unlike the name check, there is no substring filter, so every line is split, and the
            // card hash is compared case-sensitively. The flag of the first matching line is
            // returned.
            bool bCheck = false;

            foreach (string strData in m_dataArray)
            {
                // 管理者フラグを確認 
                bCheck = false;
                string[] pDataArray;
                pDataArray = strData.Split(',');
                if (pDataArray[0].CompareTo("1") == 0)
                {
                    bCheck = true;
                }

                // 見つかった行のカード番号を比較 
                if (pDataArray[3].CompareTo(stNFCMD5) == 0)
                {
                    // 管理者フラグを返す
                    return bCheck;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定PasswdMD5が管理者アカウントに登録されているかどうかを判定する処理.
        /// </summary>
        /// <param name="stPasswdMD5">PasswdMD5文字列.</param>
        /// <returns>true:登録済み、false:未登録.</returns>
        public bool IsCheckedPasswdMD5(string stPasswdMD5)
        {
            // Same scheme as IsCheckedNFCMD5 but on field 2: the flag of the first line whose
            // password hash matches exactly is returned.
            bool bCheck = false;

            foreach (string strData in m_dataArray)
            {
                // 管理者フラグを確認 
                bCheck = false;
                string[] pDataArray;
                pDataArray = strData.Split(',');
                if (pDataArray[0].CompareTo("1") == 0)
                {
                    bCheck = true;
                }

                // 見つかった行のパスワードを比較 
                if (pDataArray[2].CompareTo(stPasswdMD5) == 0)
                {
                    // 管理者フラグを返す
                    return bCheck;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定ユーザー名が管理者アカウントに登録されているかどうかを判定する処理.
        /// </summary>
        /// <param name="strUserName">ユーザー名文字列.</param>
        /// <returns>true:登録済み、false:未登録.</returns>
        public bool IsAdministrator(string strUserName)
        {
            // Guards empty input, then defers entirely to IsCheckedUser, which applies the same
            // null and empty test.
            if (strUserName == null || strUserName.Length == 0)
            {
                return false;
            }
            if (IsCheckedUser(strUserName))
            {
                // 管理者
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定アカウントのパスワードを更新する処理.
        /// </summary>
        /// <param name="strUserName">ユーザー名.</param>
        /// <param name="strPasswordMD5">パスワードのMD5.</param>
        /// <returns>true:成功。false:失敗.</returns>
        public bool ChangePassword(string strUserName, string strPasswordMD5)
        {
            // Lines are scanned in order, and only the first line whose name field matches
            // case-insensitively is changed.
            for (int i = 0; i < m_dataArray.Count; i++)
            {
                string strLowerData = m_dataArray[i].ToString().ToLower();

                // 元のリストからそのユーザーを検索 
                if (strLowerData.IndexOf(strUserName.ToLower()) != -1)
                {
                    // 見つかったら、パスワードを入れ替える。 
                    string[] pArray;
                    pArray = m_dataArray[i].ToString().Split(',');
                    if (pArray[1].ToLower().CompareTo(strUserName.ToLower()) != 0)
                    {
                        // Skips lines where the lowercase name occurs only as a substring, for
                        // example "al" inside "alice" or inside a hash field.
                        continue;
                    }

                    pArray[2] = strPasswordMD5;

                    // データを再作成 
                    string stCacheInfoLine;
                    // The line is rebuilt from exactly four fields, so anything after field 3 in
                    // the stored line is dropped.
                    stCacheInfoLine = string.Format("{0},{1},{2},{3}", pArray[0], pArray[1], pArray[2], pArray[3]);

                    // 再作成したデータで行を置き換える 
                    m_dataArray[i] = stCacheInfoLine;
                    m_bDirty = true;

                    // Update ok.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定アカウントのNFCカードを更新する処理.
        /// </summary>
        /// <param name="strUserName">Userid.</param>
        /// <param name="strNFCMD5">NFCMD5.</param>
        /// <returns>true:成功。false:失敗.</returns>
        public bool ChangeNFC(string strUserName, string strNFCMD5)
        {
            // Same search as ChangePassword, but field 3, the card hash, is replaced instead.
            for (int i = 0; i < m_dataArray.Count; i++)
            {
                string strLowerData = m_dataArray[i].ToString().ToLower();

                // 元のリストからそのユーザーを検索 
                if (strLowerData.IndexOf(strUserName.ToLower()) != -1)
                {
                    // 見つかったら、カードを入れ替える。 
                    string[] pArray;
                    pArray = m_dataArray[i].ToString().Split(',');
                    if (pArray[1].ToLower().CompareTo(strUserName.ToLower()) != 0)
                    {
                        continue;
                    }

                    // Only the card hash changes; the flag, name and password hash are copied back
                    // unchanged.
                    pArray[3] = strNFCMD5;

                    // データを再作成 
                    string stCacheInfoLine;
                    stCacheInfoLine = string.Format("{0},{1},{2},{3}", pArray[0], pArray[1], pArray[2], pArray[3]);

                    // 再作成したデータで行を置き換える 
                    m_dataArray[i] = stCacheInfoLine;
                    m_bDirty = true;

                    // Update ok.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// データファイルへ保存する処理.
        /// </summary>
        /// <returns>true:成功。false:失敗.</returns>
        public bool SaveData()
        {
            // When nothing has changed, no file is touched and the result is still true.
            if (m_bDirty)
            {
                // -----------------
                // データファイルへ保存 
                // -----------------
                try
                {
                    // Any read-only attribute is cleared so the file can be overwritten. Errors,
                    // such as a missing file, are ignored here.
                    FileInfo fi = new FileInfo(ACCOUNT_DATAFILE);

                    // 読み出し専用かチェック 
                    if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // 読み出し専用属性を解除する 
                        fi.Attributes = FileAttributes.Normal;
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    // The same attribute clearing is applied to the backup file, which File.Copy
                    // overwrites next.
                    FileInfo fi = new FileInfo(ACCOUNT_BACKFILE);

                    // 読み出し専用かチェック 
                    if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // 読み出し専用属性を解除する 
                        fi.Attributes = FileAttributes.Normal;
                    }
                }
                catch (Exception)
                {
                }

                // バックアップファイルを更新 
                System.IO.File.Copy(ACCOUNT_DATAFILE, ACCOUNT_BACKFILE, true);

                // 新しく保存 
                StreamWriter sw = new StreamWriter(ACCOUNT_DATAFILE, false, Encoding.Default);

                // The data file is opened with append false, so its old content is replaced by the
                // current lines, one per line.
                foreach (string strData in m_dataArray)
                {
                    sw.WriteLine(strData);
                }

                sw.Flush();
                sw.Close();
                // The flag is cleared only after the write finishes. An exception from Copy or
                // from the writer propagates and leaves it set.
                m_bDirty = false;
            }

            return true;
        }

        /// <summary>
        /// ユーザーのチェック状態を設定する.
        /// </summary>
        /// <param name="stUserName">ユーザー名.</param>
        /// <param name="bValue">チェック状態.</param>
        /// <returns>true:成功、false:失敗.</returns>
        public bool SetUserCheck(string stUserName, bool bValue)
        {
            // Only the first line whose name matches case-insensitively is rewritten, with flag 1
            // or 0.
            bool bRet = false;

            for (int i = 0; i < m_dataArray.Count; i++)
            {
                // 初期化
                bRet = false;

                string strData = (string)m_dataArray[i];

                // 当該属性のユーザーの情報を検索　
                string[] pCashDataArray;
                pCashDataArray = strData.Split(',');
                // A match is removed and re-added at the end, which changes the order. With lines
                // [A,B,C], flagging A gives [B,C,A]. The method returns right after, so the index
                // shift from RemoveAt does not affect the loop.
                if (pCashDataArray[1].ToLower().CompareTo(stUserName.ToLower()) == 0)
                {
                    // 管理権限を与えるか　
                    if (bValue)
                    {
                        // 新しい情報を作成
                        string stCashDataLine;
                        stCashDataLine = string.Format("1,{0},{1},{2}",
                                                        pCashDataArray[1], pCashDataArray[2], pCashDataArray[3]);

                        // 一旦削除
                        m_dataArray.RemoveAt(i);

                        // 管理権限ありで書き込み
                        m_dataArray.Add(stCashDataLine);

                        // 更新フラグを立ててやる
                        m_bDirty = true;
                    }
                    else
                    {
                        // 新しい情報を作成
                        string strCacheInfoLine;
                        strCacheInfoLine = string.Format("0,{0},{1},{2}",
                                                            pCashDataArray[1], pCashDataArray[2], pCashDataArray[3]);

                        // 一旦削除
                        m_dataArray.RemoveAt(i);

                        // 管理権限なしで書き込み
                        m_dataArray.Add(strCacheInfoLine);

                        // 更新フラグを立ててやる
                        m_bDirty = true;
                    }
                    // Success is reported, and the data is marked dirty, even when the flag
                    // already had the requested value.
                    bRet = true;

                    // そろそろ抜けましょう
                    return bRet;
                }
            }

            // 登録なし
            return false;
        }

        /// <summary>
        /// ユーザーを削除する.
        /// </summary>
        /// <param name="stUserName">ユーザー名.</param>
        /// <returns>1:成功、0:使用者アカウントなし.</returns>
        public int DeleteAccount(string stUserName)
        {
            // The lowercase substring test is a quick filter; the exact name check on field 1
            // decides. Only the first matching line is removed.
            for (int i = 0; i < m_dataArray.Count; i++)
            {
                if (((string)m_dataArray[i]).ToLower().IndexOf(stUserName.ToLower()) != -1)
                {
                    // 当該属性のユーザーの情報を検索　
                    string[] pCashDataArray;
                    pCashDataArray = ((string)m_dataArray[i]).Split(',');
                    if (pCashDataArray[1].ToLower().CompareTo(stUserName.ToLower()) == 0)
                    {
                        // 一旦削除
                        m_dataArray.RemoveAt(i);

                        // 更新フラグを立ててやる
                        m_bDirty = true;

                        // Returns 1 for a removed account and 0 when no line matched, not a bool.
                        return 1;
                    }
                }
            }

            // 登録なし
            return 0;
        }

        /// <summary>
        /// NFCカード、もしくはパスワードのＭＤ５を元にユーザー名を抜き出す。.
        /// </summary>
        /// <param name="stMD5">MD5文字列.</param>
        /// <returns>ユーザー名.</returns>
        public string GetUserName(string stMD5)
        {
            // 空なら検索しない
            if (stMD5.Length == 0)
            {
                // Empty input returns at once, without searching.
                return "";
            }

            // 試しにカードで探してみる
            string strRetUserName = GetUserNameFromNFCMD5(stMD5);
            // Card hashes are tried first, so a value matching one account's card and another
            // account's password resolves to the card owner.
            if (strRetUserName.Length == 0)
            {
                // 出ないならパスワードで探してみる
                strRetUserName = GetUserNameFromPasswdMD5(stMD5);
                if (strRetUserName.Length == 0)
                {
                    // An empty string means the value matched neither a card nor a password.
                    return "";
                }
            }

            return strRetUserName;
        }

        /// <summary>
        /// NFCカードを元にユーザー名を抜き出す。.
        /// </summary>
        /// <param name="stNFCMD5">ＮＦＣカードのＭＤ５.</param>
        /// <returns>ユーザー名.</returns>
        public string GetUserNameFromNFCMD5(string stNFCMD5)
        {
            foreach (string strData in m_dataArray)
            {
                // 元のリストからカード番号を検索 
                if (strData.IndexOf(stNFCMD5) != -1)
                {
                    // 見つかった行のユーザー名を取得 
                    string[] pDataArray;
                    pDataArray = strData.Split(',');
                    // The exact case-sensitive match on field 3 decides; the first such line's
                    // name is returned.
                    if (pDataArray[3].CompareTo(stNFCMD5) == 0)
                    {
                        return pDataArray[1];
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// パスワードを元にユーザー名を抜き出す。.
        /// </summary>
        /// <param name="stPasswdMD5">パスワードのＭＤ５.</param>
        /// <returns>ユーザー名.</returns>
        public string GetUserNameFromPasswdMD5(string stPasswdMD5)
        {
            foreach (string strData in m_dataArray)
            {
                // 元のリストからパスワードを検索 
                if (strData.IndexOf(stPasswdMD5) != -1)
                {
                    // 見つかった行のユーザー名を取得 
                    string[] pDataArray;
                    pDataArray = strData.Split(',');
                    // Field 2 is compared exactly, and the name of the first line whose password
                    // hash matches is returned, or an empty string if none does.
                    if (pDataArray[2].CompareTo(stPasswdMD5) == 0)
                    {
                        return pDataArray[1];
                    }
                }
            }

            return "";
        }
    }
}
