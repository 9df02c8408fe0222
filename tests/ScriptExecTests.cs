extern alias ScriptExec;
using System;
using System.IO;
using System.Reflection;
using Xunit;
using HTCommonClass = ScriptExec::RalsaRa.HTCommonClass;

namespace Tests
{
    /// <summary>CASScriptExec as it runs: Main takes the pending scripts of the security folder.</summary>
    public class ScriptExecTests
    {
        static readonly HTCommonClass cc = new HTCommonClass();
        /// <summary>
        /// The fake SMS sender writes each message to the file named in WAN_SMS_OUTBOX.
        /// </summary>
        static readonly string Outbox = Device.Temp("outbox.txt");

        public ScriptExecTests()
        {
            Device.Reset();
            Device.Set("AnswerSMSNumber", "0900000099");
            File.Delete(Outbox);
            Environment.SetEnvironmentVariable("WAN_SMS_OUTBOX", Outbox);
        }

        static void RunMain()
        {
            Type program = typeof(ScriptExec::CASScriptExec.SMCommonClass).Assembly.GetType("CASScriptExec.Program");
            // Main is static and non-public, so reflection calls it. Its exceptions arrive wrapped
            // in TargetInvocationException.
            UI.Run(() => program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null));
        }

        /// <summary>Runs one received script and returns the answer sent for it.</summary>
        static string Run(string script, string name = "HT7_42")
        {
            // A received script is a name.sec file in the security folder, with one step per line.
            File.WriteAllText(Path.Combine(cc.GetSecuritySMFolder(), name + ".sec"), script.Replace("|", "\n"));
            RunMain();
            return File.Exists(Outbox) ? File.ReadAllText(Outbox) : "";
        }

        static bool Pending()
        {
            return Directory.GetFiles(cc.GetSecuritySMFolder(), "*.*").Length > 0;
        }

        [Fact]
        public void ResetSavesTheRestAsToDoAndRunsItAfterTheReset()
        {
            string answer = Run("0;|60;|70;");
            Assert.Contains("soft reset", Device.Effects());
            // The answer is the number, a tab, HT7;42 from the file name HT7_42, then one "-" line
            // per step, with \n written as text. The steps after the reset still run.
            Assert.Equal("0900000099\tHT7;42\\n-0;\\n-60;\\n-70;\\n\n", answer);
            Assert.False(Pending());
        }

        [Fact]
        public void DeleteWritesItsResultLine()
        {
            string folder = Device.Temp("delete-me");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            string answer = Run("1;Path=" + folder + "|1;Path=" + folder + "|70;");
            Assert.False(Directory.Exists(folder));
            // The first delete writes 0. The second, finding the folder gone, writes 1.
            Assert.Contains("\\n-1;0\\n-1;1\\n-70;", answer);
        }

        [Fact]
        public void PowerDownSavesTheRestAsToDo()
        {
            Run("2;|51;Time=2");
            string effects = Device.Effects();
            // Power off comes first and the rest of the script after it. Time=2 gives 2000 ms of
            // vibration.
            Assert.True(effects.IndexOf("power off") < effects.IndexOf("vibrate 4 1 2000 100"), effects);
            Assert.False(Pending());
        }

        [Fact]
        public void LockSetsTheStatusAndFakeOffAndLocksTheDevice()
        {
            Environment.SetEnvironmentVariable("SYS_VIRTUAL_OFF_MODE", "3");
            Run("10;");
            // Lock leaves status 99, and step 99 resets it to 0.
            Assert.Equal(99, cc.GetLASSStatus());
            Assert.Contains("device lock", Device.Effects());
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Casio\ActiveMenu"))
                Assert.Equal(1, key.GetValue("FakeOff"));
        }

        [Fact]
        public void UnlockClearsTheStatusAndRunsTheRest()
        {
            cc.SetLASSStatus(99);
            string answer = Run("99;|70;");
            Assert.Equal(0, cc.GetLASSStatus());
            Assert.Contains("-99;\\n-70;", answer);
        }

        [Fact]
        public void LaunchStartsTheApplicationWithItsArgument()
        {
            string made = Device.Temp("launched");
            Run("11;Path=/bin/touch;Option=" + made);
            // The launched process runs on its own, so the test waits for its file.
            Assert.True(UI.WaitFor(() => File.Exists(made)));
            Assert.Contains("\\n-11;\\n-70;", Run("11;Path=/bin/true|70;"));
        }

        [Fact]
        public void GpsWritesThePositionOrDashesWithoutAFix()
        {
            // Without a fix, each GPS field is a dash.
            Assert.Contains("-30;-;-;-", Run("30;Time=1|70;"));

            File.Delete(Outbox);
            Environment.SetEnvironmentVariable("GPS_FIX", Device.Temp("fix.txt", "35.5,139.25"));
            string answer = Run("30;Time=10|70;");
            Assert.Matches(@"-30;35\.5;139\.25;\d{4}/\d\d/\d\d \d\d:\d\d:\d\d\\n-70;", answer);
        }

        [Fact]
        public void SoundAndVibratorPlay()
        {
            Run("50;Path=/sounds/alarm.wav|51;Time=3");
            Assert.Contains("sound /sounds/alarm.wav", Device.Effects());
            Assert.Contains("vibrate 4 1 3000 100", Device.Effects());
        }

        [Fact]
        public void SendResultAnswersOnlyScriptsNamedHtIdAndId()
        {
            // A name not in the form HT<id>_<id> gets no answer, but its file is still consumed.
            Assert.Equal("", Run("60;|70;", "local"));
            Assert.False(Pending());
            Assert.Equal("0900000099\tHT1;5\\n-60;\\n-70;\\n\n", Run("60;|70;", "HT1_5"));
        }

        [Fact]
        public void ASecondRunWaitsWhileAScriptRuns()
        {
            cc.SetScriptRunning(true);
            Run("0;");
            // With the running flag set, the script stays pending and none of its steps run.
            Assert.True(Pending());
            Assert.DoesNotContain("soft reset", Device.Effects());

            // A run that fails on its script still lets the next run go.
            cc.SetScriptRunning(false);
            Assert.Throws<TargetInvocationException>(() => Run("x;"));
            Assert.False(cc.IsScriptRunning());
            // Auto power-off is enabled again even after the failure.
            Assert.Contains("auto power-off enabled", Device.Effects());
        }

        [Fact]
        public void AnAnswerThatCouldNotGoOutIsSentInTheNextRound()
        {
            // A folder as the outbox makes sending fail, so the answer is kept as an .ans file.
            Environment.SetEnvironmentVariable("WAN_SMS_OUTBOX", Path.GetTempPath());
            Run("70;");
            string kept = Path.Combine(cc.GetSecuritySMFolder(), "HT7_42.ans");
            Assert.True(File.Exists(kept));

            Environment.SetEnvironmentVariable("WAN_SMS_OUTBOX", Outbox);
            // The next round sends the kept answers and deletes them.
            new ScriptExec::CASScriptExec.SMCommonClass().SendPreAnsSMtoHT();
            Assert.False(File.Exists(kept));
            Assert.Equal("0900000099\tHT7;42\\n-70;\\n\n", File.ReadAllText(Outbox));
        }
    }
}
