using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs forms the way a user drives them: on their own UI thread, answering dialogs.</summary>
    static class UI
    {
        /// <summary>Texts of the system message boxes answered so far.</summary>
        public static readonly List<string> Messages = new List<string>();

        public static void Run(Action action)
        {
            Exception error = null;
            Thread t = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(60000), "the UI thread did not finish");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Once a visible form matches, acts on it (from the UI thread's message loop).</summary>
        public static void When(Func<Form, bool> match, Action<Form> act, bool visible = true)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if ((f.Visible || !visible) && match(f))
                    {
                        timer.Stop();
                        timer.Dispose();
                        act(f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        public static void When<T>(Action<T> act) where T : Form
        {
            When(f => f is T, f => act((T)f));
        }

        /// <summary>Answers the next system message box with the given button, keeping its text.</summary>
        public static void AnswerMessageBox(DialogResult answer)
        {
            When(f => f.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm", f =>
            {
                Messages.Add((string)Field(f, "msgbox_text"));
                f.DialogResult = answer;
            });
        }

        public static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (m != null)
                    return m.Invoke(o, args);
            }
            throw new MissingMethodException(o.GetType().Name, name);
        }

        /// <summary>Clicks the button kept in the form's field.</summary>
        public static void Click(object form, string button)
        {
            ((Button)Field(form, button)).PerformClick();
        }

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern bool PostMessage(IntPtr hwnd, uint msg, int wParam, int lParam);

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern int RegisterWindowMessage(string name);

        /// <summary>The OS's resume broadcast, as the forms' window procedures receive it.</summary>
        public static void Resume(Form form)
        {
            PostMessage(form.Handle, 0x0218, 7, 0);
        }

        /// <summary>Clicks the button of the form that shows the given text.</summary>
        public static void ClickText(Form form, string text)
        {
            foreach (Control c in form.Controls)
                if (c is Button && c.Text == text)
                {
                    ((Button)c).PerformClick();
                    return;
                }
            throw new ArgumentException("no button " + text);
        }

        /// <summary>Waits up to 15 seconds for the condition, letting the message loop run meanwhile.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(15);
            while (!condition() && DateTime.Now < until)
                Pump(50);
            return condition();
        }

        /// <summary>Lets the UI thread's message loop run for a while.</summary>
        public static void Pump(int ms)
        {
            DateTime until = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }

    /// <summary>The settings, folders and effect log that the programs share on this machine.</summary>
    static class Device
    {
        public const string Key = "Software\\HTCommon";
        public static readonly string Bin = Path.GetDirectoryName(typeof(Device).Assembly.Location);
        public static readonly string Log = Path.Combine(Path.GetTempPath(), "security-tests-stubs.log");

        /// <summary>Clears the settings, the script folders and the effect log.</summary>
        public static void Reset()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            Registry.LocalMachine.DeleteSubKeyTree("Drivers\\BuiltIn\\PMC", false);
            foreach (string folder in new[] { "Script", "SecuritySM", "Log" })
            {
                string path = Path.Combine(Bin, folder);
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
            }
            Environment.SetEnvironmentVariable("STUBS_LOG", Log);
            File.WriteAllText(Log, "");
            foreach (string name in new[] { "NFCLIB_CARD", "GPS_FIX", "WAN_SMS_OUTBOX", "WAN_SMS_INBOX", "SYS_VIRTUAL_OFF_MODE" })
                Environment.SetEnvironmentVariable(name, null);
        }

        public static void Set(string name, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Key))
                key.SetValue(name, value);
        }

        public static object Get(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Key))
                return key == null ? null : key.GetValue(name);
        }

        public static string Effects()
        {
            return File.ReadAllText(Log);
        }

        /// <summary>A file of the test's own, named for the test, in the temp folder.</summary>
        public static string Temp(string name, string content = null)
        {
            string path = Path.Combine(Path.GetTempPath(), "security-tests-" + name);
            if (content != null)
                File.WriteAllText(path, content);
            else if (File.Exists(path))
                File.Delete(path);
            return path;
        }
    }
}
