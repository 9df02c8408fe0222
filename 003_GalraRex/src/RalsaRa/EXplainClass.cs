/*
 * Holds configurable display strings for a fixed set of numeric command IDs and looks them up by
 * ID. ExchangeIDtoString returns the plain label for an ID. ExchengeIDtoExplain returns the
 * matching explanation, filling {0} and {1} placeholders from an option string of
 * semicolon-separated key=value pairs for the IDs that take parameters. Both methods strip
 * hyphens, parse the rest as an integer and map the same eleven IDs; an unknown or unparsable ID
 * gives an empty string. All strings start empty and are filled through the properties by the
 * caller.
 */
using System;

namespace RalsaRa
{
    class EXplainClass
    {
        /// <summary>
        /// Reset through SendResult are the labels returned by ExchangeIDtoString, one per command
        /// ID.
        /// </summary>
        public string Reset
        {
            get { return m_Reset; }
            set { m_Reset = value; }
        }

        public string Lock
        {
            get { return m_Lock; }
            set { m_Lock = value; }
        }

        public string  Delete
        {
            get { return m_Delete; }
            set { m_Delete = value; }
        }

        public string PowerDown
        {
            get { return m_PowerDown; }
            set { m_PowerDown = value; }
        }

        public string AppLaunch
        {
            get { return m_AppLaunch; }
            set { m_AppLaunch = value; }
        }

        public string GPS
        {
            get { return m_GPS; }
            set { m_GPS = value; }
        }

        public string Sound
        {
            get { return m_Sound; }
            set { m_Sound = value; }
        }

        public string Vibrator
        {
            get { return m_Vibrator; }
            set { m_Vibrator = value; }
        }

        public string Call
        {
            get { return m_Call; }
            set { m_Call = value; }
        }

        public string Unlock
        {
            get { return m_Unlock; }
            set { m_Unlock = value; }
        }

        public string SendResult
        {
            get { return m_SendResult; }
            set { m_SendResult = value; }
        }

        /// <summary>
        /// The Explain properties are returned by ExchengeIDtoExplain; DeleteExplain, GPSExplain,
        /// SoundExplain, VibratorExplain and CallExplain are used as format strings with one
        /// argument, and AppLaunchExplain with two.
        /// </summary>
        public string ResetExplain
        {
            get { return m_ResetExplain; }
            set { m_ResetExplain = value; }
        }

        public string LockExplain
        {
            get { return m_LockExplain; }
            set { m_LockExplain = value; }
        }

        public string DeleteExplain
        {
            get { return m_DeleteExplain; }
            set { m_DeleteExplain = value; }
        }

        public string PowerDownExplain
        {
            get { return m_PowerDownExplain; }
            set { m_PowerDownExplain = value; }
        }

        public string AppLaunchExplain
        {
            get { return m_AppLaunchExplain; }
            set { m_AppLaunchExplain = value; }
        }

        public string GPSExplain
        {
            get { return m_GPSExplain; }
            set { m_GPSExplain = value; }
        }

        public string SoundExplain
        {
            get { return m_SoundExplain; }
            set { m_SoundExplain = value; }
        }

        public string VibratorExplain
        {
            get { return m_VibratorExplain; }
            set { m_VibratorExplain = value; }
        }

        public string CallExplain
        {
            get { return m_CallExplain; }
            set { m_CallExplain = value; }
        }

        public string UnlockExplain
        {
            get { return m_UnlockExplain; }
            set { m_UnlockExplain = value; }
        }

        public string SendResultExplain
        {
            get { return m_SendResultExplain; }
            set { m_SendResultExplain = value; }
        }

        // IDから該当する文字列を返す
        public string ExchangeIDtoString(string ID)
        {
            // Hyphens are removed before parsing, so "1-1" becomes 11 and maps to AppLaunch; a
            // null ID throws from Replace, which runs outside the try, so that exception reaches
            // the caller.
            string replaceID;
            string ret;

            // ハイフンの除去
            replaceID = ID.Replace("-","");

            // 変換
            try
            {
                // Convert.ToInt32 throws for text that is not a decimal integer or that overflows
                // Int32, and the catch turns this into an empty string; e.g. "ab" or an ID made
                // only of hyphens yields "".
                int iconvID = Convert.ToInt32(replaceID);

                switch (iconvID)
                {
                    case 0:         // リセット
                        ret = Reset;
                        break;

                    case 10:        // ロック
                        ret = Lock;
                        break;

                    case 1:         // アプリ削除
                        ret = Delete;
                        break;
                    
                    case 2:         // 強制電源OFF
                        ret = PowerDown;
                        break;

                    case 11:        // アプリ起動
                        ret = AppLaunch;
                        break;

                    case 30:        // GPS測位要求
                        ret = GPS;
                        break;

                    case 50:        // 音再生要求
                        ret = Sound;
                        break;

                    case 51:        // バイブ再生要求
                        ret = Vibrator;
                        break;

                    case 60:        // 発信要求
                        ret = Call;
                        break;

                    case 99:        // ロック解除
                        ret = Unlock;
                        break;

                    case 70:        // 結果送信要求
                        ret = SendResult;
                        break;

                    // IDs outside the eleven cases return an empty string instead of reaching the
                    // final return.
                    default:
                        return "";
                }
            }
            catch
            {
                return "";
            }

            return ret;
        }

        /// <summary>
        /// strOption is read only for IDs 1, 11, 30, 50, 51 and 60, and is expected as key=value
        /// pairs separated by ';', of which only the values are used.
        /// </summary>
        public string ExchengeIDtoExplain(string ID, string strOption)
        {
            string replaceID;
            string ret;
            string[] strPairs;
            string[] strFirstPair;
            string[] strSecondPair;
            
            // ハイフンの除去
            replaceID = ID.Replace("-","");

            // 変換
            try
            {
                int iconvID = Convert.ToInt32(replaceID);

                switch (iconvID)
                {
                    case 0:         // リセット
                        ret = ResetExplain;
                        break;

                    case 10:        // ロック
                        ret = LockExplain;
                        break;

                    case 1:         // アプリ削除
                        // The value taken is the text after the first '=' of the first pair, up to
                        // any second '='; e.g. "file=a=b" gives "a".
                        strPairs = strOption.Split(';');
                        strFirstPair = strPairs[0].Split('=');
                        ret = string.Format(DeleteExplain, strFirstPair[1]);
                        break;
                    
                    case 2:         // 強制電源OFF
                        ret = PowerDownExplain;
                        break;

                    case 11:        // アプリ起動
                        strPairs = strOption.Split(';');
                        strFirstPair = strPairs[0].Split('=');
                        // E.g. the option "name=abc;arg=xyz" fills {0} with "abc" and {1} with
                        // "xyz"; a missing second pair throws IndexOutOfRangeException, which the
                        // catch below handles.
                        strSecondPair = strPairs[1].Split('=');
                        ret = string.Format(AppLaunchExplain, strFirstPair[1], strSecondPair[1]);
                        break;

                    case 30:        // GPS測位要求
                        strPairs = strOption.Split(';');
                        strFirstPair = strPairs[0].Split('=');
                        ret = string.Format(GPSExplain, strFirstPair[1]);
                        break;

                    case 50:        // 再生要求
                        strPairs = strOption.Split(';');
                        strFirstPair = strPairs[0].Split('=');
                        ret = string.Format(SoundExplain, strFirstPair[1]);
                        break;

                    case 51:        // バイブ再生要求
                        strPairs = strOption.Split(';');
                        strFirstPair = strPairs[0].Split('=');
                        ret = string.Format(VibratorExplain, strFirstPair[1]);
                        break;

                    case 60:        // 発信要求
                        strPairs = strOption.Split(';');
                        strFirstPair = strPairs[0].Split('=');
                        ret = string.Format(CallExplain, strFirstPair[1]);
                        break;

                    case 99:        // ロック解除
                        ret = UnlockExplain;
                        break;

                    case 70:        // 結果送信要求
                        ret = SendResultExplain;
                        break;

                    default:
                        return "";
                }
            }
            catch
            {
                // Any failure inside the try, such as a null strOption, a pair without '=', a null
                // template or a template that refers to more arguments than are given, ends here
                // as an empty string.
                return "";
            }

            return ret;
        }

        /// <summary>
        /// Every string starts empty, so an unset label or explanation comes back as "", the same
        /// as an unknown ID.
        /// </summary>
        private string m_Reset = "";
        private string m_Lock = "";
        private string m_Delete = "";
        private string m_PowerDown = "";
        private string m_AppLaunch = "";
        private string m_GPS = "";
        private string m_Sound = "";
        private string m_Vibrator = "";
        private string m_Call = "";
        private string m_Unlock = "";
        private string m_SendResult = "";
        private string m_ResetExplain = "";
        private string m_LockExplain = "";
        private string m_DeleteExplain = "";
        private string m_PowerDownExplain = "";
        private string m_AppLaunchExplain = "";
        private string m_GPSExplain = "";
        private string m_SoundExplain = "";
        private string m_VibratorExplain = "";
        private string m_CallExplain = "";
        private string m_UnlockExplain = "";
        private string m_SendResultExplain = "";
    }
}
