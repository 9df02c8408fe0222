using System;
using System.IO;
using Obbetia;
using RalsaRa;

namespace CASScriptExec
{
    /// <summary>
    /// スクリプト結果のSMS返信: 返信はセキュリティフォルダに.ansファイルとして残し、
    /// 送信できたものから削除する(送れなかったものは次回送る)
    /// </summary>
    class SMCommonClass
    {
        private HTCommonClass cc = new HTCommonClass();

        /// <summary>結果を返信として残し、送信する</summary>
        public void SendAnsSMtoHT(string strResult, string strHTID, string strID)
        {
            string strPath = Path.Combine(cc.GetSecuritySMFolder(), strHTID + "_" + strID + ".ans");
            File.WriteAllText(strPath, strHTID + ";" + strID + "\n" + strResult);
            SendPreAnsSMtoHT();
        }

        /// <summary>残っている返信をすべて送信する</summary>
        public void SendPreAnsSMtoHT()
        {
            string[] files = Directory.GetFiles(cc.GetSecuritySMFolder(), "*.ans");
            if (files.Length == 0)
            {
                return;
            }

            WANGPRSLibNet.Def.PowerStatus power;
            WANGPRSLibNet.Api.WanGetPowerStatus(out power);
            if (power != WANGPRSLibNet.Def.PowerStatus.WAN_MODULE_POWER_ON)
            {
                WANGPRSLibNet.Api.WanSetPowerStatus(WANGPRSLibNet.Def.PowerStatus.WAN_MODULE_POWER_ON);
            }

            IntPtr hSms, hEvent;
            if (WANGPRSLibNet.Api.WanSmsOpen(out hSms, WANGPRSLibNet.Def.SmsModes.WAN_SMS_MODE_SEND, out hEvent) != WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
            {
                return;
            }
            try
            {
                foreach (string strPath in files)
                {
                    int nMessageID;
                    try
                    {
                        WANGPRSLibNet.WanSmsAddress address = new WANGPRSLibNet.WanSmsAddress(cc.GetAnswerSMSNumber());
                        if (WANGPRSLibNet.Api.WanSmsSendMessage(hSms, address, WANGPRSLibNet.Def.WAN_SMS_TP_VP_DEFAULT,
                                File.ReadAllText(strPath), out nMessageID) == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS)
                        {
                            File.Delete(strPath);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // 送信先が未設定など: 残して次回送る
                    }
                }
            }
            finally
            {
                WANGPRSLibNet.Api.WanSmsClose(hSms);
            }
        }
    }
}
