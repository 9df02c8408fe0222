using System;
using Obbetia;
using Xunit;

namespace Tests
{
    public class WrapperTests
    {
        [Fact]
        public void NfcReaderAnswersNoCardWithoutCard()
        {
            Environment.SetEnvironmentVariable("NFCLIB_CARD", null);
            int size = 0;
            Assert.Equal(NFCLibNet.Def.NFC_OK, NFCLibNet.Api.NFCOpen(IntPtr.Zero));
            Assert.Equal(NFCLibNet.Def.NFC_ERROR_NOCARD, NFCLibNet.Api.NFCPollingCard(NFCLibNet.Def.NFC_BAUD_TYPEA, 100, IntPtr.Zero, ref size, 0));
        }
    }
}
