extern alias GalraRex;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalraRex::GalraRex;
using Xunit;
using AccountAccessClass = GalraRex::ObvaZa.AccountAccessClass;
using ClientIniAccessClass = GalraRex::ElraTo.ClientIniAccessClass;
using HTCommonClass = GalraRex::RalsaRa.HTCommonClass;
using NFCAccessClass = GalraRex::CASNFCAccessClass.NFCAccessClass;
using Resources = GalraRex::GalraRex.Properties.Resources;

namespace Tests
{
    /// <summary>GalraRex: MainForm as Main creates it with its dialogs, and the classes under them.</summary>
    public class AccountEditorTests
    {
        /// <summary>
        /// One shared instance makes every hash, both in the account file and in the asserts. Each
        /// account line is flag, name, password hash, card hash. carol and alice hold their
        /// password hash in the card field.
        /// </summary>
        static readonly HTCommonClass cc = new HTCommonClass();
        static string Md5(string text) { return cc.GetMD5ChecksumFromString(text); }

        /// <summary>alice is the administrator; bob has a card whose UID is 11223344.</summary>
        static readonly string Accounts = string.Join("\r\n", new[]
        {
            "0,carol," + Md5("pc") + "," + Md5("pc"),
            "1,alice," + Md5("pa") + "," + Md5("pa"),
            "0,bob," + Md5("pb") + "," + Md5("11223344"),
        }) + "\r\n";

        /// <summary>
        /// A type 1 card with UID 11223344, which is bob's registered card.
        /// </summary>
        const string MifareCard = "1\n00 44 00 04 11 22 33 44\n";

        public AccountEditorTests()
        {
            // Clears the fake device and the recorded messages, so effects and message boxes from
            // an earlier test cannot satisfy these asserts.
            Device.Reset();
            UI.Messages.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(AccountAccessClass.ACCOUNT_DATAFILE));
            File.WriteAllText(AccountAccessClass.ACCOUNT_DATAFILE, Accounts);
            // Deleted so that a backup found later was written by the test itself.
            File.Delete(AccountAccessClass.ACCOUNT_BACKFILE);
            File.Delete(ClientIniAccessClass.NFCCONFIG_CRYPTINI);
            // Every card kind reads its UID or IDm unless a test writes its own ini.
            Ini("[MIFARE_ST]\nUSEUID=1\n[MIFARE_UL]\nUSEUID=1\n[FELICA]\nUSEUID=1\n");
            Device.Set("LoginUserName", "alice");
            // alice, with flag 10, may edit. The first test shows that 9 may not.
            Device.Set("AdminFlag", 10);
        }

        static void Ini(string text) { File.WriteAllText(ClientIniAccessClass.NFCCONFIG_ROWINI, text); }
        /// <summary>
        /// The fake reader takes the card from the file named in NFCLIB_CARD. Calling this again
        /// swaps the card under an open dialog, as the card test does.
        /// </summary>
        static void Card(string text) { Environment.SetEnvironmentVariable("NFCLIB_CARD", Device.Temp("card.txt", text)); }

        static void WithEditor(Action<MainForm> test)
        {
            UI.Run(() =>
            {
                MainForm form = new MainForm();
                form.Show();
                // Accounts are loaded while m_bBooting is set, so a test starts only once booting
                // ends.
                while ((bool)UI.Field(form, "m_bBooting"))
                    UI.Pump(20);
                test(form);
                form.Dispose();
            });
        }

        static ListView List(MainForm f) { return (ListView)UI.Field(f, "AccountList"); }
        static AccountAccessClass Accounts_(MainForm f) { return (AccountAccessClass)UI.Field(f, "m_AccountAccessClass"); }

        /// <summary>Names in list order, an administrator marked with '*'.</summary>
        static string Names(MainForm f)
        {
            // A checked item is an administrator.
            return string.Join(" ", List(f).Items.Cast<ListViewItem>().Select(i => (i.Checked ? "*" : "") + i.Text));
        }

        static void Select(MainForm f, string name)
        {
            foreach (ListViewItem i in List(f).Items)
                i.Selected = i.Text == name;
        }


        [Fact]
        public void TheListShowsTheAccountsSortedAndEditsOnlyForAnAdministrator()
        {
            WithEditor(f =>
            {
                // The file order carol, alice, bob is shown sorted by name.
                Assert.Equal("*alice bob carol", Names(f));
                Assert.True(((Button)UI.Field(f, "btnAddAccount")).Enabled);
            });
            // A flag of 9 keeps the list readable but disables every editing button.
            Device.Set("AdminFlag", 9);
            WithEditor(f =>
            {
                Assert.Equal("*alice bob carol", Names(f));
                foreach (string b in new[] { "btnAddAccount", "btnDelAccount", "btnCardTest", "btnPasswdTest", "btnOK" })
                    Assert.False(((Button)UI.Field(f, b)).Enabled, b);
            });
        }

        [Fact]
        public void AddTakesANewAccountWithTheCardOnTheReader()
        {
            // A type 4 card. Only its first eight bytes, the IDm, go into the card hash, so AA BB
            // are left out (see the hash asserted below).
            Card("4\n01 02 03 04 05 06 07 08 AA BB\n");
            WithEditor(f =>
            {
                // The handler is set before the click that opens the dialog. The click returns
                // once the dialog has closed.
                UI.When<AddUserAccountForm>(d =>
                {
                    // The card is read while the dialog is open. The fields are filled only after
                    // the label reports the read.
                    Assert.True(UI.WaitFor(() => ((Label)UI.Field(d, "labelCard")).Text == Resources.CardRead));
                    ((TextBox)UI.Field(d, "tbUserName")).Text = "dave";
                    ((TextBox)UI.Field(d, "tbPasswd")).Text = "pd";
                    ((TextBox)UI.Field(d, "tbPasswdConf")).Text = "pd";
                    UI.Click(d, "btnOK");
                });
                UI.Click(f, "btnAddAccount");
                // A new account goes to the top of the list, not into sorted order.
                Assert.Equal("dave *alice bob carol", Names(f));
                Assert.Equal("dave", Accounts_(f).GetUserNameFromNFCMD5(Md5("0102030405060708")));
                Assert.Equal("dave", Accounts_(f).GetUserNameFromPasswdMD5(Md5("pd")));
            });
        }

        [Fact]
        public void AddRefusesWhatCannotMakeANewAccount()
        {
            Card(MifareCard);
            WithEditor(f =>
            {
                UI.When<AddUserAccountForm>(d =>
                {
                    Assert.True(UI.WaitFor(() => ((Label)UI.Field(d, "labelCard")).Text == Resources.CardRead));
                    Func<string, string, string, string> add = (name, passwd, conf) =>
                    {
                        ((TextBox)UI.Field(d, "tbUserName")).Text = name;
                        ((TextBox)UI.Field(d, "tbPasswd")).Text = passwd;
                        ((TextBox)UI.Field(d, "tbPasswdConf")).Text = conf;
                        UI.Click(d, "btnOK");
                        return ((Label)UI.Field(d, "labelInfo")).Text;
                    };
                    // Each case passes every earlier rule, so the order shows which check comes
                    // first: name shape, characters, password, match, then duplicate name,
                    // password and card.
                    Assert.Equal(Resources.UserNameError, add("", "p1", "p1"));
                    Assert.Equal(Resources.UserNameError, add("da ve", "p1", "p1"));
                    Assert.Equal(Resources.UserNameError, add("da\u0001ve", "p1", "p1"));
                    // Non-ASCII text is a character error, not a name error.
                    Assert.Equal(Resources.CharactorError, add("だいぶ", "p1", "p1"));
                    Assert.Equal(Resources.CharactorError, add("dave", "パス", "パス"));
                    Assert.Equal(Resources.PasswdError, add("dave", "", ""));
                    Assert.Equal(Resources.MissmatchPasswd, add("dave", "p1", "p2"));
                    // Names clash without regard to case.
                    Assert.Equal(Resources.AlreadyRegisteredUserName, add("Bob", "p1", "p1"));
                    // pa is alice's password, and a password may belong to one account only.
                    Assert.Equal(Resources.AlreadyRegisteredPasswd, add("dave", "pa", "pa"));
                    // Everything else is valid now, and the card on the reader is bob's.
                    Assert.Equal(Resources.AlreadyRegisteredCard, add("dave", "p1", "p1"));
                    // No refusal closes the dialog.
                    Assert.Equal(DialogResult.None, d.DialogResult);
                    UI.Click(d, "btnCancel");
                });
                UI.Click(f, "btnAddAccount");
                Assert.Equal("*alice bob carol", Names(f));
                // A refusal plays a sound.
                Assert.Contains("sound", Device.Effects());
            });
        }

        [Fact]
        public void DeleteRefusesTheLastAdministrator()
        {
            WithEditor(f =>
            {
                Select(f, "alice");
                // The answer is queued before the click that shows the box.
                UI.AnswerMessageBox(DialogResult.OK);
                // alice is the only administrator.
                UI.Click(f, "btnDelAccount");
                Assert.Equal(Resources.Over1Administrator, UI.Messages.Last());
                Assert.Equal("*alice bob carol", Names(f));

                Select(f, "bob");
                // No on the confirmation keeps bob.
                UI.AnswerMessageBox(DialogResult.No);
                UI.Click(f, "btnDelAccount");
                Assert.True(f.Visible);
                Assert.Equal("*alice bob carol", Names(f));

                UI.AnswerMessageBox(DialogResult.Yes);
                UI.Click(f, "btnDelAccount");
                Assert.Equal(string.Format(Resources.DeleteUser, "bob"), UI.Messages.Last());
                Assert.Contains("bob", UI.Messages.Last());
                Assert.Equal("*alice carol", Names(f));
                Assert.False(Accounts_(f).IsRegisterdUserName("bob"));
            });
        }

        [Fact]
        public void AdministratorFlagTogglesButOneAdministratorStays()
        {
            WithEditor(f =>
            {
                // A check takes effect in the account data at once, so alice can be unchecked
                // while carol is an administrator.
                List(f).Items[2].Checked = true;
                Assert.True(Accounts_(f).IsAdministrator("carol"));
                List(f).Items[0].Checked = false;
                Assert.False(Accounts_(f).IsAdministrator("alice"));

                UI.AnswerMessageBox(DialogResult.OK);
                // Unchecking the last administrator is refused and the check is put back. Pumping
                // lets that happen before the asserts.
                List(f).Items[2].Checked = false;
                UI.Pump(200);
                Assert.Equal(Resources.Over1Administrator, UI.Messages.Last());
                Assert.True(Accounts_(f).IsAdministrator("carol"));
                // The list order stays, and only the marks move.
                Assert.Equal("alice bob *carol", Names(f));

                Select(f, "carol");
                UI.AnswerMessageBox(DialogResult.OK);
                UI.Click(f, "btnDelAccount");
                Assert.Equal(Resources.Over1Administrator, UI.Messages.Last());
                Assert.True(Accounts_(f).IsRegisterdUserName("carol"));
            });
        }

        [Fact]
        public void CardTestTellsARegisteredCardFromAnUnknownOne()
        {
            Card(MifareCard);
            WithEditor(f =>
            {
                UI.When<CardTestForm>(d =>
                {
                    // type00.wav means a registered card. The dialog keeps polling, so the
                    // swapped, unknown card then gives type02.wav.
                    Assert.True(UI.WaitFor(() => Device.Effects().Contains("type00.wav")));
                    Assert.DoesNotContain("type02.wav", Device.Effects());
                    Card("1\n00 44 00 04 99 99 99 99\n");
                    Assert.True(UI.WaitFor(() => Device.Effects().Contains("type02.wav")));
                    UI.Click(d, "btnCancel");
                });
                UI.Click(f, "btnCardTest");
                // Cancel returns to the editor.
                Assert.True(f.Visible);
            });
        }

        [Fact]
        public void PasswordTestTellsARegisteredPasswordAndAResumeClosesTheEditor()
        {
            WithEditor(f =>
            {
                UI.When<PasswdTestForm>(d =>
                {
                    ((TextBox)UI.Field(d, "tbPasswd")).Text = "pb";
                    UI.Click(d, "btnOK");
                    Assert.Contains("type00.wav", Device.Effects());
                    ((TextBox)UI.Field(d, "tbPasswd")).Text = "nobody";
                    UI.Click(d, "btnOK");
                    Assert.Contains("type02.wav", Device.Effects());
                    // A resume from the dialog closes the editor as well.
                    UI.Resume(d);
                });
                UI.Click(f, "btnPasswdTest");
                Assert.False(f.Visible);
            });
        }

        [Fact]
        public void OkSavesWithABackupAndCancelDiscards()
        {
            WithEditor(f =>
            {
                Select(f, "carol");
                UI.AnswerMessageBox(DialogResult.Yes);
                UI.Click(f, "btnDelAccount");
                UI.AnswerMessageBox(DialogResult.Yes);
                // Yes to leaving without saving discards the deletion.
                UI.Click(f, "btnCancel");
                Assert.Equal(Resources.WithoutSave, UI.Messages.Last());
                Assert.False(f.Visible);
            });
            Assert.Equal(Accounts, File.ReadAllText(AccountAccessClass.ACCOUNT_DATAFILE));

            WithEditor(f =>
            {
                Select(f, "carol");
                UI.AnswerMessageBox(DialogResult.Yes);
                UI.Click(f, "btnDelAccount");
                UI.Click(f, "btnOK");
            });
            // The backup holds the file as it was before the save.
            Assert.Equal(Accounts, File.ReadAllText(AccountAccessClass.ACCOUNT_BACKFILE));
            Assert.Equal(new[] { "1,alice," + Md5("pa") + "," + Md5("pa"), "0,bob," + Md5("pb") + "," + Md5("11223344") },
                File.ReadAllLines(AccountAccessClass.ACCOUNT_DATAFILE));
        }

        [Fact]
        public void EditPasswdFormChangesTheUsersPassword()
        {
            // Reads the account file the constructor wrote.
            AccountAccessClass accounts = new AccountAccessClass();
            UI.Run(() =>
            {
                EditPasswdForm form = new EditPasswdForm("bob");
                form.SetAccountAccessClass(accounts);
                form.Show();
                ((TextBox)UI.Field(form, "tbPasswd")).Text = "new";
                ((TextBox)UI.Field(form, "tbPasswdConf")).Text = "new";
                UI.Click(form, "btnOK");
                Assert.Equal(DialogResult.OK, form.DialogResult);
                form.Dispose();
            });
            Assert.Equal("bob", accounts.GetUserNameFromPasswdMD5(Md5("new")));
            // A new password also sets the card hash to the same value, even for bob, whose card
            // was 11223344.
            Assert.Equal("bob", accounts.GetUserNameFromNFCMD5(Md5("new")));
        }

        [Fact]
        public void AccountRulesMatchNamesWithoutCaseAndWholeFields()
        {
            AccountAccessClass accounts = new AccountAccessClass();
            // Names match as whole fields and without regard to case. Hashes match only as whole
            // fields.
            Assert.True(accounts.IsRegisterdUserName("BOB"));
            Assert.False(accounts.IsRegisterdUserName("bo"));
            Assert.False(accounts.IsRegisterdPasswdMD5(Md5("pa").Substring(1)));
            // GetUserName matches a card hash or a password hash. Empty input gives "".
            Assert.Equal("bob", accounts.GetUserName(Md5("11223344")));
            Assert.Equal("carol", accounts.GetUserName(Md5("pc")));
            Assert.Equal("", accounts.GetUserName(""));
            // The Checked queries answer true for alice's hash and false for bob's, and alice is
            // the only administrator.
            Assert.True(accounts.IsCheckedNFCMD5(Md5("pa")));
            Assert.False(accounts.IsCheckedPasswdMD5(Md5("pb")));
            Assert.True(accounts.ChangePassword("Bob", Md5("pb2")));
            Assert.True(accounts.ChangeNFC("bob", Md5("pb2")));
            Assert.False(accounts.ChangePassword("nobody", Md5("pn")));
            Assert.True(accounts.SetUserCheck("BOB", true));
            Assert.False(accounts.SetUserCheck("nobody", true));
            Assert.True(accounts.IsAdministrator("bob"));
            // DeleteAccount returns how many accounts it removed.
            Assert.Equal(0, accounts.DeleteAccount("nobody"));
            Assert.Equal(1, accounts.DeleteAccount("CAROL"));
            ArrayList names = new ArrayList();
            // alice and bob remain.
            Assert.Equal(2, accounts.GetAccountList(ref names));
        }

        [Fact]
        public void IniValuesAreReadFromTheirOwnSectionOnly()
        {
            // Spaces around '=' are dropped and each section keeps its own KEY. A non-number reads
            // as 0, a missing key as "".
            Ini("[FELICA]\nSTARTBYTE = 3\nKEY=X\n[MIFARE_ST]\nKEY=FFFFFFFFFFFF\nREADCOUNT=abc\n");
            ClientIniAccessClass ini = new ClientIniAccessClass();
            Assert.Equal(3, ini.GetInt("FELICA", "STARTBYTE"));
            Assert.Equal("FFFFFFFFFFFF", ini.GetString("MIFARE_ST", "KEY"));
            Assert.Equal("X", ini.GetString("FELICA", "KEY"));
            Assert.Equal(0, ini.GetInt("MIFARE_ST", "READCOUNT"));
            Assert.Equal("", ini.GetString("MIFARE_UL", "KEY"));
        }

        /// <summary>Polls the card as the forms do, then reads it.</summary>
        static string Read(string card, int type)
        {
            Card(card);
            int targets = 0;
            // As in the forms, the reader is opened and polled for the card type before GetNFCData
            // reads.
            Obbetia.NFCLibNet.Api.NFCOpen(IntPtr.Zero);
            Obbetia.NFCLibNet.Api.NFCPollingCard(type, 100, IntPtr.Zero, ref targets, 0);
            return new NFCAccessClass().GetNFCData(type);
        }

        [Fact]
        public void MifareCardsGiveTheUidOrTheConfiguredBlock()
        {
            Assert.Equal("11223344", Read(MifareCard, 1));
            // A seven-byte UID is returned whole.
            Assert.Equal("01020304050607", Read("1\n00 44 00 07 01 02 03 04 05 06 07\n", 1));

            Ini("[MIFARE_ST]\nUSEUID=0\nKEYTYPE=B\nKEYBLOCK=4\nKEY=A0A1A2A3A4A5\nREADBLOCK=4\nSTARTBYTE=1\nREADCOUNT=3\n");
            // With USEUID=0 the configured block is read. From the block bytes AA BB CC DD EE,
            // STARTBYTE=1 and READCOUNT=3 give BBCCDD.
            Assert.Equal("BBCCDD", Read(MifareCard + "AA BB CC DD EE\n", 1));
            // A card without block data gives "".
            Assert.Equal("", Read(MifareCard, 1));
            Ini("[MIFARE_ST]\nUSEUID=0\nKEYTYPE=A\nKEY=ZZZZZZZZZZZZ\n");
            // A key that is not hex throws rather than giving "".
            Assert.Throws<FormatException>(() => Read(MifareCard + "AA\n", 1));
            // Asking for type 2 from a type 1 card gives "".
            Assert.Equal("", Read(MifareCard, 2));
        }

        [Fact]
        public void FelicaCardsGiveTheIdmOrTheConfiguredBlock()
        {
            const string felica = "4\n01 02 03 04 05 06 07 08 AA\n";
            Assert.Equal("0102030405060708", Read(felica, 4));

            Ini("[FELICA]\nUSEUID=0\nSERVICECODE=090F\nBLOCKNUMBER=1\nSTARTBYTE=2\nREADCOUNT=2\n");
            string answer = "00 00 00 00 00 00 00 00 00 00 00 00 00 10 11 12 13 14\n";
            // The block data follows thirteen bytes of the answer: 10 11 12 13 14. From byte 2,
            // two bytes give 1213.
            Assert.Equal("1213", Read(felica + answer, 4));
            Assert.Equal("", Read(felica + "00 00 00 00 00 00 00 00 00 00 01 00 00 10 11 12 13\n", 4));
            Device.Set("Felica424Disable", 1);
            // With Felica424Disable set, a type 8 card reads as "".
            Assert.Equal("", Read(felica.Replace("4\n", "8\n") + answer, 8));
            Ini("[FELICA]\nUSEUID=0\nSERVICECODE=XYZW\n");
            // A service code that is not hex throws.
            Assert.Throws<FormatException>(() => Read(felica + answer, 4));
        }
    }
}
