using System;

namespace RalsaRa
{
    /// <summary>
    /// Holds the display names and explanation templates for each command ID; all start empty.
    /// </summary>
    class EXplainClass
    {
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
        public string Delete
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
        /// <summary>
        /// 大項目をIDから見て該当文字列を渡す
        /// </summary>
        public string ExchangeIDtoString(string ID)
        {
            // A null ID throws here, outside the try, and is not caught.
            string strID = ID.Replace("-", "");
            string strReturn;
            try
            {
                // Non-numeric or overflowing IDs throw inside the try and return an empty string.
                int id = Convert.ToInt32(strID);
                switch (id)
                {
                    case 0:
                        strReturn = Reset;
                        break;
                    case 10:
                        strReturn = Lock;
                        break;
                    case 1:
                        strReturn = Delete;
                        break;
                    case 2:
                        strReturn = PowerDown;
                        break;
                    case 11:
                        strReturn = AppLaunch;
                        break;
                    case 30:
                        strReturn = GPS;
                        break;
                    case 50:
                        strReturn = Sound;
                        break;
                    case 51:
                        strReturn = Vibrator;
                        break;
                    case 60:
                        strReturn = Call;
                        break;
                    case 70:
                        strReturn = SendResult;
                        break;
                    case 99:
                        strReturn = Unlock;
                        break;
                    default:
                        // Unknown numeric IDs also give an empty string.
                        return "";
                }
                return strReturn;
            }
            catch
            {
            }
            return "";      //例外
        }
        /// <summary>
        /// IDとオプションから説明文字列を渡す
        /// </summary>
        public string ExchengeIDtoExplain(string ID, string strOption)
        {
            // A null ID throws here, outside the try.
            string strID = ID.Replace("-", "");
            string strReturn;
            try
            {
                int id = Convert.ToInt32(strID);
                switch (id)
                {
                    case 0:
                        strReturn = ResetExplain;
                        break;
                    case 10:
                        strReturn = LockExplain;
                        break;
                    case 1:
                        // Delete takes the value of the first pair; for example "path=A;x=1"
                        // formats DeleteExplain with "A".
                        string[] strDeleteOptions = strOption.Split(';');
                        string[] strDeletePair = strDeleteOptions[0].Split('=');
                        strReturn = string.Format(DeleteExplain, strDeletePair[1]);
                        break;
                    case 2:
                        strReturn = PowerDownExplain;
                        break;
                    case 11:
                        // AppLaunch needs at least two pairs; the first two values fill {0} and
                        // {1}.
                        string[] strLaunchOptions = strOption.Split(';');
                        string[] strLaunchPathPair = strLaunchOptions[0].Split('=');
                        // If the option has only one pair or lacks '=', the index throws and an
                        // empty string is returned.
                        string[] strLaunchOptionPair = strLaunchOptions[1].Split('=');
                        strReturn = string.Format(AppLaunchExplain, strLaunchPathPair[1], strLaunchOptionPair[1]);
                        break;
                    case 30:
                        string[] strGPSOptions = strOption.Split(';');
                        string[] strGPSPair = strGPSOptions[0].Split('=');
                        // GPS, Sound, Vibrator and Call each use only the first pair's value.
                        strReturn = string.Format(GPSExplain, strGPSPair[1]);
                        break;
                    case 50:
                        string[] strSoundOptions = strOption.Split(';');
                        string[] strSoundPair = strSoundOptions[0].Split('=');
                        strReturn = string.Format(SoundExplain, strSoundPair[1]);
                        break;
                    case 51:
                        string[] strVibratorOptions = strOption.Split(';');
                        string[] strVibratorPair = strVibratorOptions[0].Split('=');
                        strReturn = string.Format(VibratorExplain, strVibratorPair[1]);
                        break;
                    case 60:
                        string[] strCallOptions = strOption.Split(';');
                        string[] strCallPair = strCallOptions[0].Split('=');
                        strReturn = string.Format(CallExplain, strCallPair[1]);
                        break;
                    case 70:
                        strReturn = SendResultExplain;
                        break;
                    case 99:
                        strReturn = UnlockExplain;
                        break;
                    default:
                        return "";
                }
                // A template with more placeholders than supplied values throws FormatException,
                // which also ends as an empty string.
                return strReturn;
            }
            catch
            {
            }
            return "";      //例外
        }
    }
}
