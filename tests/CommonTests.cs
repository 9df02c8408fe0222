extern alias GarlaRo;
using System;
using System.Collections;
using System.IO;
using Xunit;
using HTCommonClass = GarlaRo::RalsaRa.HTCommonClass;

namespace Tests
{
    /// <summary>The rules of RalsaRa.HTCommonClass that the programs rest on, as GarlaRo compiles it.</summary>
    public class CommonTests
    {
        readonly HTCommonClass cc = new HTCommonClass();

        public CommonTests()
        {
            Device.Reset();
        }

        [Fact]
        public void ScriptFilesSaveAndLoadNonEmptyLinesAndAnswerFalseOnFailure()
        {
            // Script files live in the folder given by GetScriptFolder.
            string path = Path.Combine(cc.GetScriptFolder(), "a.ass");
            ArrayList lines = new ArrayList { "0;", "", "11;Path=x;Option=y" };
            Assert.True(cc.SaveScriptFile(path, ref lines));

            ArrayList loaded = new ArrayList();
            Assert.True(cc.LoadScriptFile(path, ref loaded));
            // The empty line is dropped between save and load.
            Assert.Equal(new object[] { "0;", "11;Path=x;Option=y" }, loaded.ToArray());

            Assert.False(cc.LoadScriptFile(Path.Combine(cc.GetScriptFolder(), "missing.ass"), ref loaded));
            string folder = Path.Combine(cc.GetScriptFolder(), "folder.ass");
            Directory.CreateDirectory(folder);
            // A folder at the path makes the save answer false instead of throwing.
            Assert.False(cc.SaveScriptFile(folder, ref lines));
        }

        [Fact]
        public void FileNamesRefuseEmptyAndCharactersAFileNameCannotHold()
        {
            // Non-ASCII names are allowed. Only an empty name and characters a Windows file name
            // cannot hold fail.
            Assert.True(cc.IsFileName("夜間スクリプト_1"));
            foreach (string name in new[] { "", "a/b", "a\\b", "a:b", "a*b", "a?b", "a\"b", "a<b", "a>b", "a|b", "a\tb" })
                Assert.False(cc.IsFileName(name), name);
        }

        [Fact]
        public void LogoffTimeIsNowPlusTheIntervalAndOnlyWhenOneIsSet()
        {
            // With no interval set there is no logoff time, so it is never over.
            cc.SetLogoffTime();
            Assert.False(cc.IsOverLogoffTime());

            Device.Set("LogoffInterval", 5);
            cc.SetLogoffTime();
            Assert.False(cc.IsOverLogoffTime());

            // An interval of 0 puts the logoff time at now, so it is over at once. Deleting the
            // time clears that.
            Device.Set("LogoffInterval", 0);
            cc.SetLogoffTime();
            Assert.True(cc.IsOverLogoffTime());
            cc.DeleteLogoffTime();
            Assert.False(cc.IsOverLogoffTime());
        }

        [Fact]
        public void GpsPositionAndScanTimeAreKept()
        {
            DateTime dt = DateTime.MinValue;
            // False until a scan time has been stored.
            Assert.False(cc.GetLastGPSScanTime(ref dt));
            DateTime scan = new DateTime(2026, 12, 14, 9, 30, 15);
            cc.SetLastGPSScanTime(scan);
            cc.SetGPSPosition("35.68", "139.76");
            Assert.True(cc.GetLastGPSScanTime(ref dt));
            Assert.Equal(scan, dt);
            // Latitude and longitude are joined with ';'.
            Assert.Equal("35.68;139.76", cc.GetGPSPosition());
        }

        [Fact]
        public void Md5AndDumpGiveHexText()
        {
            Assert.Equal("81dc9bdb52d04dc20036dbd8313ed055", cc.GetMD5ChecksumFromString("1234"));
            byte[] data = { 0x00, 0x0A, 0xFF, 0x10 };
            // Upper-case hex from offset 1 for two bytes: 0A FF gives 0AFF. The MD5 above is lower
            // case.
            Assert.Equal("0AFF", cc.MakeDumpString(ref data, 1, 2));
        }

        [Fact]
        public void TryDeleteDirectoryRemovesAFolderOrFileAndAnswersFalseForNothing()
        {
            string folder = Device.Temp("tree");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            Assert.True(cc.TryDeleteDirectory(folder));
            Assert.False(Directory.Exists(folder));
            // A plain file is removed as well.
            Assert.True(cc.TryDeleteDirectory(Device.Temp("file.txt", "x")));
            // Nothing at the path gives false.
            Assert.False(cc.TryDeleteDirectory(folder));
        }
    }
}
