using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Obbetia;
using VeltaDor;
using Xunit;

namespace Tests
{
    /// <summary>The libraries: VeltaDor's message box and the rules of the NFC and GSM wrappers.</summary>
    public class WrapperTests
    {
        public WrapperTests()
        {
            // xUnit builds a new instance per test, so this reset runs before every test.
            Device.Reset();
        }

        [Theory]
        [InlineData(MessageBoxButtons.OK, 1, DialogResult.OK)]
        [InlineData(MessageBoxButtons.OKCancel, 2, DialogResult.Cancel)]
        [InlineData(MessageBoxButtons.YesNo, 2, DialogResult.Yes)]
        public void MessageBoxReturnsThePressedButton(MessageBoxButtons buttons, int count, DialogResult press)
        {
            DialogResult result = DialogResult.None;
            Button[] shown = null;
            UI.Run(() =>
            {
                UI.When<MessageBoxForm>(f =>
                {
                    shown = ((Panel)UI.Field(f, "pnlButtons")).Controls.OfType<Button>().ToArray();
                    // First throws when no button carries the expected result, so each case also
                    // checks which buttons are shown.
                    shown.First(b => b.DialogResult == press).PerformClick();
                });
                result = MessageBoxForm.Show(null, "保存しますか？", "確認", buttons, MessageBoxIcon.Question);
            });
            Assert.Equal(press, result);
            // OK shows one button; OKCancel and YesNo show two.
            Assert.Equal(count, shown.Length);
        }

        [Fact]
        public void MessageBoxSizesToItsText()
        {
            Size one = Size.Empty, many = Size.Empty;
            UI.Run(() =>
            {
                // Setting DialogResult closes the modal form, so Show returns and the next box can
                // open.
                UI.When<MessageBoxForm>(f => { one = f.Size; f.DialogResult = DialogResult.OK; });
                MessageBoxForm.Show(null, "短い", "", MessageBoxButtons.OK, MessageBoxIcon.None);
                UI.When<MessageBoxForm>(f => { many = f.Size; f.DialogResult = DialogResult.OK; });
                MessageBoxForm.Show(null, string.Join(" ", Enumerable.Repeat("word", 200)), "", MessageBoxButtons.OK, MessageBoxIcon.None);
            });
            // Two hundred words wrap onto more lines; only the height is compared, since the width
            // may stay capped.
            Assert.True(many.Height > one.Height, one + " " + many);
        }

        [Fact]
        public void NfcWrapperAnswersUnsupportedWhenTheReaderLibraryFails()
        {
            string folder = Device.Temp("no-reader");
            Directory.CreateDirectory(folder);
            // Only these two files are copied, so the library has nothing else from the build
            // folder beside it and its call fails.
            foreach (string file in new[] { "NFCExample.exe", "Obbetia.NFCLibNet.dll" })
                File.Copy(Path.Combine(Device.Bin, file), Path.Combine(folder, file), true);
            // A separate process keeps the failing library out of the test process.
            Process p = Process.Start(new ProcessStartInfo("mono", Path.Combine(folder, "NFCExample.exe")) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // Trim drops the newline the program writes after its answer.
            Assert.Equal("no card (" + NFCLibNet.Def.FUNCTION_UNSUPPORT + ")", output.Trim());
        }

        [Fact]
        public void GsmWrapperChecksItsArgumentsBeforeTheModule()
        {
            WANGPRSLibNet.WanOperatorInfo[] ops;
            IntPtr none = IntPtr.Zero;
            int id;
            // The requested count must be from 1 to MaxOperatorInfos; both ends are checked
            // without reaching the module.
            Assert.Throws<ArgumentOutOfRangeException>(() => WANGPRSLibNet.Api.WanGetOperatorList(out ops, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => WANGPRSLibNet.Api.WanGetOperatorList(out ops, WANGPRSLibNet.Def.MaxOperatorInfos + 1));
            Assert.Throws<ArgumentNullException>(() => new WANGPRSLibNet.WanSmsAddress(null));
            // Null gives ArgumentNullException, an empty address ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => new WANGPRSLibNet.WanSmsAddress(""));
            // A zero handle is rejected before the message is looked at.
            Assert.Throws<ArgumentOutOfRangeException>(() => WANGPRSLibNet.Api.WanSmsSendMessage(none, new WANGPRSLibNet.WanSmsAddress("1"), 0, "x", out id));
            // With a non-zero handle, a 1025-character message is still refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => WANGPRSLibNet.Api.WanSmsSendMessage(new IntPtr(1), new WANGPRSLibNet.WanSmsAddress("1"), 0, new string('x', 1025), out id));
            Assert.Throws<ArgumentOutOfRangeException>(() => WANGPRSLibNet.Api.WanSimUnlockPhone(new IntPtr(1), "", null));
            Assert.Throws<ArgumentOutOfRangeException>(() => new WANGPRSLibNet.RasDialParams(new string('e', 21)));
            Assert.Throws<ArgumentNullException>(() => WANGPRSLibNet.Api.WanSetOperatorConnectionMode(WANGPRSLibNet.Def.ConnectionMode.WAN_CONNECTION_MODE_MANUAL, null));
            Assert.Throws<ArgumentOutOfRangeException>(() => WANGPRSLibNet.Api.WanSetRasSetting("entry", "*99#", new string('a', 65)));
        }

        [Fact]
        public void GsmWrapperConvertsWhatTheModuleAnswers()
        {
            Assert.Equal(WANGPRSLibNet.Def.WAN_ERROR_SUCCESS, WANGPRSLibNet.Api.WanSetPowerStatus(WANGPRSLibNet.Def.PowerStatus.WAN_MODULE_POWER_ON));
            WANGPRSLibNet.WanModuleInfo info;
            string imei;
            WANGPRSLibNet.Api.WanGetModuleInfo(out info);
            WANGPRSLibNet.Api.WanGetImei(out imei);
            Assert.Equal("GSM stand-in module", info.Name);
            Assert.Equal("350000000000001", imei);

            WANGPRSLibNet.WanOperatorInfo[] ops;
            // With room for one of two operators, the call reports more operators and fills only
            // that one slot.
            Assert.Equal(WANGPRSLibNet.Def.WAN_ERROR_MORE_OPERATOR, WANGPRSLibNet.Api.WanGetOperatorList(out ops, 1));
            Assert.Single(ops);
            Assert.Equal(WANGPRSLibNet.Def.WAN_ERROR_SUCCESS, WANGPRSLibNet.Api.WanGetOperatorList(out ops, 5));
            Assert.Equal(new[] { "Test Network One/TEST1/00101", "Test Network Two/TEST2/00102" }, ops.Select(o => o.LongName + "/" + o.ShortName + "/" + o.NumName));
            WANGPRSLibNet.WanOperatorInfo current;
            WANGPRSLibNet.Def.GprsStatus gprs;
            Assert.Equal(WANGPRSLibNet.Def.WAN_ERROR_SUCCESS, WANGPRSLibNet.Api.WanGetCurrentOperatorID(out current, out gprs));
            Assert.Equal("00101", current.NumName);

            // Each inbox line is sender, tab, text; a literal \n in the text becomes a newline.
            Environment.SetEnvironmentVariable("WAN_SMS_INBOX", Device.Temp("inbox.txt", "0901112222\tline1\\nline2\n"));
            IntPtr sms, available;
            WANGPRSLibNet.WanSmsAddress sender;
            DateTime received;
            string text;
            Assert.Equal(WANGPRSLibNet.Def.WAN_ERROR_SUCCESS, WANGPRSLibNet.Api.WanSmsOpen(out sms, WANGPRSLibNet.Def.SmsModes.WAN_SMS_MODE_RECEIVE_SEND, out available));
            WANGPRSLibNet.EventWaitHandle waiting = new WANGPRSLibNet.EventWaitHandle(available);
            // A zero timeout polls without blocking; the event is set while a message is waiting.
            Assert.True(waiting.WaitOne(0, false));
            Assert.Equal(WANGPRSLibNet.Def.WAN_ERROR_SUCCESS, WANGPRSLibNet.Api.WanSmsReceiveMessage(sms, out sender, out received, out text));
            Assert.Equal("0901112222", sender.Address);
            Assert.Equal("line1\nline2", text);
            Assert.True((DateTime.Now - received).TotalMinutes < 1);
            // Reading the only message clears the event, and the next read answers NOMAIL.
            Assert.False(waiting.WaitOne(0, false));
            waiting.Close();
            Assert.Equal(WANGPRSLibNet.Def.WAN_ERROR_NOMAIL, WANGPRSLibNet.Api.WanSmsReceiveMessage(sms, out sender, out received, out text));
            WANGPRSLibNet.Api.WanSmsClose(sms);
        }

        [Fact]
        public void EventWaitHandleReleasesOneWaiterPerSetOfAnAutoResetEvent()
        {
            WANGPRSLibNet.EventWaitHandle first = new WANGPRSLibNet.EventWaitHandle(false, WANGPRSLibNet.EventResetMode.AutoReset);
            WANGPRSLibNet.EventWaitHandle second = new WANGPRSLibNet.EventWaitHandle(false, WANGPRSLibNet.EventResetMode.ManualReset);
            System.Threading.WaitHandle[] both = { first, second };
            // Neither event is set, so WaitAny returns WaitTimeout after 50 ms.
            Assert.Equal(WANGPRSLibNet.EventWaitHandle.WaitTimeout, WANGPRSLibNet.EventWaitHandle.WaitAny(both, 50, false));
            first.Set();
            // WaitAny returns the index of the set handle and consumes the auto-reset signal, so
            // the next wait fails.
            Assert.Equal(0, WANGPRSLibNet.EventWaitHandle.WaitAny(both, 50, false));
            Assert.False(first.WaitOne(50, false));
            second.Set();
            // A manual-reset event stays set through any number of waits until Reset.
            Assert.True(second.WaitOne(50, false));
            Assert.Equal(1, WANGPRSLibNet.EventWaitHandle.WaitAny(both, 50, false));
            second.Reset();
            Assert.False(second.WaitOne(50, false));
            first.Close();
            second.Close();
        }
    }
}
