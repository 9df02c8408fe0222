using System;
using Obbetia;

namespace GalraRex
{
    /// <summary>
    /// カードテストとアカウント追加で共通のカード読み取り
    /// </summary>
    static class CardReader
    {
        /// <summary>読み取る順のカード種別: MIFARE, FeliCa1, FeliCa2</summary>
        static readonly int[] NFCTypes = { NFCLibNet.Def.NFC_BAUD_TYPEA, NFCLibNet.Def.NFC_BAUD_FELICA1, NFCLibNet.Def.NFC_BAUD_FELICA2 };

        /// <summary>
        /// リーダーを開いてカードを探し、データを読む(GetNFCDataがリーダーを閉じる)。
        /// カードが無ければnull、読めなければ空文字列.
        /// </summary>
        public static string ReadCard(IntPtr hWnd)
        {
            NFCLibNet.Api.NFCOpen(hWnd);
            // Types are tried in this order, and the first card that answers is read. Later types
            // are not polled then.
            foreach (int nType in NFCTypes)
            {
                int nTarget = 0;
                if (NFCLibNet.Api.NFCPollingCard(nType, 100, IntPtr.Zero, ref nTarget, 0) == NFCLibNet.Def.NFC_OK)
                {
                    return new CASNFCAccessClass.NFCAccessClass().GetNFCData(nType);
                }
            }
            // Reached only when no type answered; null tells callers to keep polling.
            NFCLibNet.Api.NFCClose();
            return null;
        }
    }
}
