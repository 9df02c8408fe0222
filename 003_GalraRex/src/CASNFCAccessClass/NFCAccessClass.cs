/*
 * Reads the card currently held by the NFC reader and returns either its UID or a chosen slice of
 * one data block, formatted by HTCommonClass.MakeDumpString, or an empty string when nothing is
 * read. GetNFCData branches on the baud type. The Type A branch reads the anticollision response
 * and tells MIFARE Standard from Ultralight by UID length; it then dumps the UID, or, for
 * Standard, optionally authenticates before a block read. The FeliCa branch takes the IDm from the
 * polling response and either dumps it or sends a read command for one block. Settings come from
 * the MIFARE_ST, MIFARE_UL and FELICA sections, and each non-throwing path calls Api.NFCClose
 * before returning.
 */
using System;
using System.Text;
using Obbetia;
using Api = Obbetia.NFCLibNet.Api;
using RalsaRa;
using ElraTo;

namespace CASNFCAccessClass
{
    class NFCAccessClass
    {
        /// <summary>
        /// Local card-type markers; in the shown code only MIFARE_STANDARD and MIFARE_ULTRALIGHT
        /// are assigned, and the FeliCa branch switches on the library's baud constants instead.
        /// </summary>
        public const uint MIFARE_STANDARD = 0x00;
        public const uint MIFARE_ULTRALIGHT = 0x01;
        public const uint TYPE_B = 0x02;
        public const uint FELICA1 = 0x03;
        public const uint FELICA2 = 0x04;

        /// <summary>
        /// Supplies every USEUID, key, block and byte-range setting read in GetNFCData.
        /// </summary>
        ClientIniAccessClass iniClass = new ClientIniAccessClass();

        public NFCAccessClass()
        {

        }

        /// <summary>
        /// uNFCType must be one of the library's baud constants; any other value skips both
        /// branches and returns an empty string after the reader is closed.
        /// </summary>
        public string GetNFCData(int uNFCType)
        {
            HTCommonClass htComClass = new HTCommonClass();

            string strNFCData = "";

            switch (uNFCType)
            {
                case NFCLibNet.Def.NFC_BAUD_TYPEA:     // MIFARE
                    {
                        // MIFARE Standardのアンチコリジョン処理
                        int nAntiRes;
                        // Receives the copied UID, and its 10-byte size also caps the UID length
                        // accepted below.
                        byte[] baType = new byte[10];
                        byte[] baData = new byte[1024];
                        uint type;
                        int nUidLen;

                        nAntiRes = 0;
                        nUidLen = 0;
                        // Defaults to Standard, so a failed response or a UID length other than 4
                        // or 7 is handled as MIFARE Standard.
                        type = MIFARE_STANDARD;

                        if (Api.NFCGetCardResponse(baData, ref nAntiRes, 0) == NFCLibNet.Def.NFC_OK)
                        {
                            // Byte 3 of the response is used as the UID length: 4 marks MIFARE
                            // Standard and 7 marks Ultralight.
                            if (baData[3] == 0x04)
                            {
                                type = MIFARE_STANDARD;
                            }
                            else if (baData[3] == 0x07)
                            {
                                type = MIFARE_ULTRALIGHT;
                            }

                            // A length above 10 leaves nUidLen at 0, so the UID copy and any later
                            // UID dump are empty.
                            if (baData[3] <= baType.Length)
                            {
                                nUidLen = baData[3];
                            }

                            // UID
                            Buffer.BlockCopy(baData, 4, baType, 0, nUidLen);
                        }

                        // USEUID for the detected type chooses between dumping the UID and reading
                        // a block; e.g. a 4-byte UID with MIFARE_ST USEUID set returns those four
                        // bytes dumped from offset 0.
                        if (iniClass.GetInt("MIFARE_ST", "USEUID") != 0 &&
                            type == MIFARE_STANDARD)
                        {
                            strNFCData = htComClass.MakeDumpString(ref baType, 0, nUidLen);
                        }
                        else if (iniClass.GetInt("MIFARE_UL", "USEUID") != 0 &&
                            type == MIFARE_ULTRALIGHT)
                        {
                            strNFCData = htComClass.MakeDumpString(ref baType, 0, nUidLen);
                        }
                        else
                        {
                            byte[] data = new byte[1024];
                            byte[] rece = new byte[1024];

                            data.Initialize();
                            rece.Initialize();

                            // Starts as OK so that, when no key type is configured, the block read
                            // below runs without authentication.
                            int nAuthRes = 0;

                            // An authentication frame is built only for Standard; Ultralight goes
                            // straight to its page read.
                            if (type == MIFARE_STANDARD)
                            {
                                string strKeyType;

                                strKeyType = iniClass.GetString("MIFARE_ST", "KEYTYPE");

                                // キータイプが設定されている場合のみ
                                if (strKeyType.Length != 0)
                                {
                                    // キータイプ
                                    if (strKeyType.ToUpper() == "B")
                                    {
                                        data[0] = 0x61; // B
                                    }
                                    else
                                    {
                                        data[0] = 0x60; // A
                                    }

                                    // ブロック位置
                                    int nKeyIndex = iniClass.GetInt("MIFARE_ST", "KEYBLOCK");
                                    // The cast keeps the low 8 bits, so a KEYBLOCK of 260
                                    // addresses block 4.
                                    data[1] = (byte)nKeyIndex;

                                    // キー
                                    string keyStr = iniClass.GetString("MIFARE_ST", "KEY");

                                    // The key must be exactly 12 hex characters, parsed two at a
                                    // time into data[2] through data[7], e.g. a first pair "A1"
                                    // becomes 0xA1; a non-hex pair makes Convert.ToInt32 throw,
                                    // and nothing in this method catches it.
                                    if (keyStr.Length == 12)
                                    {
                                        for (int i = 0; i < 6; i++)
                                        {
                                            string byteStr = keyStr.Substring(i * 2, 2);

                                            data[2 + i] = (byte)Convert.ToInt32(byteStr, 16);
                                        }
                                    }

                                    // UID
                                    Buffer.BlockCopy(baData, 4, data, 8, nUidLen);
                                    // The frame is command, block, six key bytes and the UID, so a
                                    // 4-byte UID gives a 12-byte frame; its result gates the
                                    // Standard block read below.
                                    nAuthRes = Api.NFCExchangeData(data, 8 + nUidLen, rece, ref nAntiRes, 0);
                                }
                            }

                            // Only MIFARE Standard reads with the MIFARE_ST READBLOCK and offsets;
                            // an Ultralight card is read below with its own settings alone.
                            if (nAuthRes == NFCLibNet.Def.NFC_OK && type == MIFARE_STANDARD)
                            {
                                // 認証成功or必要なし

                                int nPage = iniClass.GetInt("MIFARE_ST", "READBLOCK");

                                data.Initialize();
                                rece.Initialize();

                                data[0] = 0x30; // READ BINARY
                                data[1] = (byte)nPage;

                                if (Api.NFCExchangeData(data, 2, rece, ref nAntiRes, 0) == NFCLibNet.Def.NFC_OK)
                                {
                                    int nStart, nSize;

                                    nStart = iniClass.GetInt("MIFARE_ST", "STARTBYTE");
                                    nSize = iniClass.GetInt("MIFARE_ST", "READCOUNT");

                                    // STARTBYTE and READCOUNT pick the slice of the response that
                                    // is dumped; e.g. STARTBYTE 4 and READCOUNT 8 dump rece[4]
                                    // through rece[11].
                                    strNFCData = htComClass.MakeDumpString(ref rece, nStart, nSize);
                                }
                            }

                            // Runs whatever nAuthRes holds, because Ultralight never builds an
                            // authentication frame.
                            if (type == MIFARE_ULTRALIGHT)
                            {
                                int nPage = iniClass.GetInt("MIFARE_UL", "READPAGE");

                                data.Initialize();
                                rece.Initialize();

                                data[0] = 0x30; // READ BINARY
                                data[1] = (byte)nPage;

                                if (Api.NFCExchangeData(data, 2, rece, ref nAntiRes, 0) == NFCLibNet.Def.NFC_OK)
                                {
                                    int nStart, nSize;

                                    nStart = iniClass.GetInt("MIFARE_UL", "STARTBYTE");
                                    nSize = iniClass.GetInt("MIFARE_UL", "READCOUNT");

                                    strNFCData = htComClass.MakeDumpString(ref rece, nStart, nSize);
                                }
                            }
                        }
                    }

                    break;
                case NFCLibNet.Def.NFC_BAUD_FELICA1:     // FeliCa
                case NFCLibNet.Def.NFC_BAUD_FELICA2:
                    // FELICA1 is always read; FELICA2 is read only when
                    // HTCommonClass.IsFelica424Disable returns false, and otherwise the result
                    // stays empty.
                    if (uNFCType != NFCLibNet.Def.NFC_BAUD_FELICA2 || !htComClass.IsFelica424Disable())
                    {
                        // FeliCaのアンチコリジョン処理
                        int nAntiRes;
                        byte[] baPoll = new byte[10];
                        byte[] baData = new byte[1024];

                        nAntiRes = 0;

                        // ポーリングの応答を取り出す
                        if (Api.NFCGetCardResponse(baData, ref nAntiRes, 0) == NFCLibNet.Def.NFC_OK)
                        {
                            // IDm
                            // The first 8 bytes of the polling response are taken as the IDm.
                            Buffer.BlockCopy(baData, 0, baPoll, 0, 8);
                        }
                        else
                        {
                            // 応答が取れなければIDmが無いので読まない
                            break;
                        }

                        // With USEUID set, the 8-byte IDm itself is returned as the dump.
                        if (iniClass.GetInt("FELICA", "USEUID") != 0)
                        {
                            strNFCData = htComClass.MakeDumpString(ref baPoll, 0, 8);
                        }
                        else
                        {
                            // The read frame fills data[0] through data[15]: length, command, IDm
                            // in bytes 2 to 9, service count, two service-code bytes, block count
                            // and a two-byte block list element.
                            byte[] data = new byte[1024];
                            byte[] rece = new byte[1024];

                            data.Initialize();
                            rece.Initialize();

                            // ブロック読み込みデータ作成
                            data[0] = 0x10;     // AP基本構成命令のパケット長(16 Bytes)
                            data[1] = 0x06;     // ブロックの読み込みコマンド

                            // IDm
                            Buffer.BlockCopy(baPoll, 0, data, 2, 8);

                            // Service数Nを1に指定する
                            data[10] = 0x01;

                            // サービスコード
                            string strServiceCode = iniClass.GetString("FELICA", "SERVICECODE");

                            // A 4-character service code is stored low byte first: for "1A2B",
                            // "1A" goes to data[12] and "2B" to data[11]; any other length leaves
                            // both bytes as they were.
                            if (strServiceCode.Length == 4)
                            {
                                for (int i = 0; i < 2; i++)
                                {
                                    string byteStr = strServiceCode.Substring(i * 2, 2);

                                    data[12 - i] = (byte)Convert.ToInt32(byteStr, 16);
                                }
                            }

                            // ブロック数を1にする
                            data[13] = 0x01;

                            // ブロック番号を指定する
                            data[14] = 0x80;

                            // 読み込むブロックの番号
                            int blockNo = iniClass.GetInt("FELICA", "BLOCKNUMBER");
                            // Only the low 8 bits of BLOCKNUMBER fit in the one-byte block number.
                            data[15] = (byte)blockNo;

                            // data[0] doubles as the frame length, so exactly the 16 bytes built
                            // above are sent.
                            int readStatus = Api.NFCExchangeData(data, data[0],
                                                                  rece, ref nAntiRes, 0);

                            if (readStatus == NFCLibNet.Def.NFC_OK)
                            {
                                // A status flag (response byte 10) other than 0x00 is a read
                                // failure and yields an empty string.
                                if(rece[10] != 0x00)
                                {
                                    strNFCData = "";
                                }
                                else
                                {
                                    int nStart, nSize;

                                    nStart = iniClass.GetInt("FELICA", "STARTBYTE");
                                    nSize = iniClass.GetInt("FELICA", "READCOUNT");

                                    // STARTBYTE is counted from rece[13], so a STARTBYTE of 2
                                    // starts the dump at rece[15].
                                    strNFCData = htComClass.MakeDumpString(ref rece, nStart + 13, nSize);
                                }
                            }
                        }
                    }

                    break;
                default:
                    break;
            }

            // 最後に閉じる
            // これをしていないとNFCEjectできない
            Api.NFCClose();

            // Empty whenever no branch produced a dump, including the early FeliCa exit taken when
            // no polling response is available.
            return strNFCData;
        }
    }
}
