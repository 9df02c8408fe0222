using System;
using Obbetia;

// Opens the reader, polls for a MIFARE or FeliCa card, prints its response and closes the reader.
static class Program
{
    static int Main()
    {
        NFCLibNet.Api.NFCOpen(IntPtr.Zero);
        int targets = 0;
        int baud = NFCLibNet.Def.NFC_BAUD_TYPEA | NFCLibNet.Def.NFC_BAUD_FELICA1 | NFCLibNet.Def.NFC_BAUD_FELICA2;
        int ret = NFCLibNet.Api.NFCPollingCard(baud, 1000, IntPtr.Zero, ref targets, 0);
        if (ret == NFCLibNet.Def.NFC_OK)
        {
            byte[] response = new byte[256];
            int size = 0;
            NFCLibNet.Api.NFCGetCardResponse(response, ref size, 0);
            Console.WriteLine("card: " + BitConverter.ToString(response, 0, size));
        }
        else
        {
            Console.WriteLine("no card (" + ret + ")");
        }
        NFCLibNet.Api.NFCClose();
        return ret == NFCLibNet.Def.NFC_OK ? 0 : 1;
    }
}
