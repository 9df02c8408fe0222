extern alias GarlaRo;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarlaRo::GarlaRo;
using Xunit;
using Resources = GarlaRo::GarlaRo.Properties.Resources;

namespace Tests
{
    /// <summary>GarlaRo: EditScriptForm as Main creates it, driven through its buttons.</summary>
    public class ScriptEditorTests
    {
        static readonly string ScriptFolder = new GarlaRo::RalsaRa.HTCommonClass().GetScriptFolder();

        public ScriptEditorTests()
        {
            Device.Reset();
            UI.Messages.Clear();
        }

        /// <summary>Shows the editor on a UI thread of its own and hands it to the test.</summary>
        static void WithEditor(Action<EditScriptForm> test)
        {
            // This editor has no boot flag to wait on.
            UI.Run(() =>
            {
                EditScriptForm form = new EditScriptForm();
                form.Show();
                test(form);
                form.Dispose();
            });
        }

        static ListView List(EditScriptForm f) { return (ListView)UI.Field(f, "listViewTask"); }
        static ComboBox Names(EditScriptForm f) { return (ComboBox)UI.Field(f, "cbScriptList"); }
        static bool Enabled(EditScriptForm f, string button) { return ((Button)UI.Field(f, button)).Enabled; }

        /// <summary>"number:id:option" of each step.</summary>
        static string Steps(EditScriptForm f)
        {
            // Column 2, the explanation, is left out. The Resources.GPS assert checks it.
            return string.Join(" ", List(f).Items.Cast<ListViewItem>().Select(i => i.Text + ":" + i.SubItems[1].Text + ":" + i.SubItems[3].Text));
        }

        static void Select(EditScriptForm f, int index)
        {
            foreach (ListViewItem i in List(f).Items)
                i.Selected = false;
            List(f).Items[index].Selected = true;
        }

        [Fact]
        public void StepsAddUpToTenAndTheOnceOnlyStepsOnce()
        {
            WithEditor(f =>
            {
                foreach (string once in new[] { "btnAddTelCall", "btnAddGPS", "btnAddResultSend", "btnDelLock", "btnAddPowerDown" })
                {
                    // Each of these steps can be added once, and its button is disabled after the
                    // first use.
                    UI.Click(f, once);
                    Assert.False(Enabled(f, once), once);
                }
                // btnDelLock disables only itself, not btnAddLock.
                Assert.True(Enabled(f, "btnAddLock"));
                for (int i = 0; i < 5; i++)
                    UI.Click(f, "btnAddSound");
                // Numbers run from 1 to 10. GPS starts with Time=15, and each sound starts with
                // the type04.wav path.
                Assert.Equal(@"1:60:CallNumber= 2:30:Time=15 3:70: 4:99: 5:2: 6:50:Path=\Program Files\DORDARIO\ActiveSecurity\Wav\type04.wav 7:50:Path=\Program Files\DORDARIO\ActiveSecurity\Wav\type04.wav 8:50:Path=\Program Files\DORDARIO\ActiveSecurity\Wav\type04.wav 9:50:Path=\Program Files\DORDARIO\ActiveSecurity\Wav\type04.wav 10:50:Path=\Program Files\DORDARIO\ActiveSecurity\Wav\type04.wav", Steps(f));
                Assert.Equal(Resources.GPS, List(f).Items[1].SubItems[2].Text);
                // At ten steps every add button is disabled, and labelInfo says why.
                foreach (string add in new[] { "btnAddReset", "btnAddLock", "btnAddDeleteFile", "btnAddLaunchApp", "btnAddSound", "btnAddVibrator" })
                    Assert.False(Enabled(f, add), add);
                Assert.Equal(Resources.Max10Command, ((Label)UI.Field(f, "labelInfo")).Text);
            });
        }

        [Fact]
        public void AStepsOptionsChangeThroughItsDialog()
        {
            WithEditor(f =>
            {
                UI.Click(f, "btnAddLaunchApp");
                UI.Click(f, "btnAddDeleteFile");
                UI.Click(f, "btnAddVibrator");

                Select(f, 0);
                UI.When<LaunchAppPropertyForm>(d =>
                {
                    ((TextBox)UI.Field(d, "tbPath")).Text = @"\Windows\calc.exe";
                    ((TextBox)UI.Field(d, "tbOption")).Text = "-x";
                    // OK writes both fields as Path=...;Option=....
                    UI.ClickText(d, Resources.OK);
                });
                // Activating a row opens the dialog for that step's type.
                UI.Call(f, "listViewTask_ItemActivate", f, EventArgs.Empty);

                Select(f, 1);
                UI.When<DeleteFilePropertyForm>(d =>
                {
                    ((TextBox)UI.Field(d, "tbPath")).Text = @"\Temp";
                    // Cancel leaves the options as they were, so Path= stays empty.
                    UI.ClickText(d, Resources.Cancel);
                });
                UI.Call(f, "listViewTask_ItemActivate", f, EventArgs.Empty);
                Assert.Equal(@"1:11:Path=\Windows\calc.exe;Option=-x 2:1:Path= 3:51:Time=3", Steps(f));

                Select(f, 2);
                // A resume from a property dialog aborts the whole editor.
                UI.When<VibratorPropertyForm>(d => UI.Resume(d));
                UI.Call(f, "listViewTask_ItemActivate", f, EventArgs.Empty);
                Assert.Equal(DialogResult.Abort, f.DialogResult);
            });
        }

        [Fact]
        public void StepsMoveAndDeleteWithTheirNumbers()
        {
            WithEditor(f =>
            {
                UI.Click(f, "btnAddReset");
                UI.Click(f, "btnAddLock");
                UI.Click(f, "btnDelLock");
                Select(f, 2);
                // Moves renumber the steps. Up on the first row and Down on the last do nothing.
                UI.Click(f, "btnUp");
                Assert.Equal("1:0: 2:99: 3:10:", Steps(f));
                UI.Click(f, "btnUp");
                UI.Click(f, "btnUp");
                Assert.Equal("1:99: 2:0: 3:10:", Steps(f));
                Select(f, 1);
                UI.Click(f, "btnDown");
                UI.Click(f, "btnDown");
                Assert.Equal("1:99: 2:10: 3:0:", Steps(f));
                Select(f, 0);
                UI.Click(f, "btnDelete");
                Assert.Equal("1:10: 2:0:", Steps(f));
                // Deleting the unlock step frees its button again.
                Assert.True(Enabled(f, "btnDelLock"));
            });
        }

        [Fact]
        public void ScriptsSaveLoadAndDeleteByName()
        {
            WithEditor(f =>
            {
                UI.Click(f, "btnAddGPS");
                UI.Click(f, "btnAddResultSend");
                // ':' is refused in a script name before any file is written.
                Names(f).Text = "night:1";
                UI.AnswerMessageBox(DialogResult.OK);
                UI.Click(f, "btnSaveScript");
                Assert.Equal(Resources.ScriptNameError, UI.Messages.Last());

                Names(f).Text = "night";
                UI.AnswerMessageBox(DialogResult.OK);
                UI.Click(f, "btnSaveScript");
                Assert.Equal(string.Format(Resources.SaveSuccess, "night"), UI.Messages.Last());
                // A script file holds id;options for each step, in order.
                Assert.Equal(new[] { "30;Time=15", "70;" }, File.ReadAllLines(Path.Combine(ScriptFolder, "night.ass")));
                Assert.Contains("night", Names(f).Items.Cast<string>());

                UI.Click(f, "btnAddReset");
                UI.AnswerMessageBox(DialogResult.Yes);
                // With unsaved steps, load asks first. Yes discards them and loads.
                UI.Click(f, "btnLoadScript");
                Assert.Equal(Resources.WithoutSave, UI.Messages.Last());
                Assert.Equal("1:30:Time=15 2:70:", Steps(f));

                Names(f).Text = "missing";
                UI.AnswerMessageBox(DialogResult.OK);
                UI.Click(f, "btnLoadScript");
                Assert.Equal(Resources.ScriptReadError, UI.Messages.Last());
                // A failed load also clears the steps.
                Assert.Equal("", Steps(f));

                Names(f).Text = "night";
                UI.AnswerMessageBox(DialogResult.Yes);
                UI.Click(f, "btnDelScript");
                Assert.Equal(string.Format(Resources.IsDeleteScript, "night"), UI.Messages.Last());
                Assert.False(File.Exists(Path.Combine(ScriptFolder, "night.ass")));
                // Deleting the script empties the name box.
                Assert.Equal("", Names(f).Text);
            });
        }

        [Fact]
        public void OkWithUnsavedChangesAsksFirst()
        {
            WithEditor(f =>
            {
                UI.Click(f, "btnAddReset");
                // No keeps the editor open with its steps. Yes closes it.
                UI.AnswerMessageBox(DialogResult.No);
                UI.Click(f, "btnOK");
                Assert.Equal(Resources.WithoutSave, UI.Messages.Last());
                Assert.True(f.Visible);
                UI.AnswerMessageBox(DialogResult.Yes);
                UI.Click(f, "btnOK");
                Assert.False(f.Visible);
            });
        }

        [Fact]
        public void ExplainRulesIgnoreHyphensAndAnswerEmptyForUnknownIdsOrMissingPairs()
        {
            var exp = new GarlaRo::RalsaRa.EXplainClass();
            exp.GPS = "GPS";
            exp.AppLaunchExplain = "{0} ({1})";
            exp.DeleteExplain = "del {0}";
            // A leading hyphen is ignored. An unknown or non-numeric id gives "".
            Assert.Equal("GPS", exp.ExchangeIDtoString("-30"));
            Assert.Equal("", exp.ExchangeIDtoString("31"));
            Assert.Equal("", exp.ExchangeIDtoString("x"));
            Assert.Equal("a.exe (-x)", exp.ExchengeIDtoExplain("-11", "Path=a.exe;Option=-x"));
            // An explanation needs every pair its text uses. A missing Option, or Path without
            // '=', gives "", while extra pairs are ignored.
            Assert.Equal("", exp.ExchengeIDtoExplain("11", "Path=a.exe"));
            Assert.Equal("", exp.ExchengeIDtoExplain("1", "Path"));
            Assert.Equal("del b", exp.ExchengeIDtoExplain("1", "Path=b;More=c"));
        }
    }
}
