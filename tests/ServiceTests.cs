extern alias CASService;
using System;
using System.IO;
using System.Windows.Forms;
using CASGpsLocation;
using CASService::CASService;
using Xunit;
using HTCommonClass = CASService::RalsaRa.HTCommonClass;

namespace Tests
{
    /// <summary>CASService: PowerControlForm as its start runs it, through its window procedure and timers.</summary>
    public class ServiceTests
    {
        /// <summary>
        /// Posted as the message id; the tests use wParam 4 to suspend and 7 to resume, as the
        /// asserts after each post show.
        /// </summary>
        const uint WM_POWERBROADCAST = 0x0218;
        readonly HTCommonClass cc = new HTCommonClass();

        public ServiceTests()
        {
            // Each test starts from a reset device, so registry values, the log and script files
            // left by an earlier test can't change its outcome.
            Device.Reset();
        }

        /// <summary>Starts the service as Main does and hands its hidden form to the test.</summary>
        static void WithService(Action<PowerControlForm> test)
        {
            UI.Run(() =>
            {
                // Registered before the service starts, so the hidden form is caught as soon as it
                // is created.
                UI.When(f => f is PowerControlForm, f =>
                {
                    try
                    {
                        // The start's CASScriptExec runs to its end first, so it can't meet a later test.
                        Assert.True(UI.WaitFor(() => Device.Effects().Contains("auto power-off enabled")), "CASScriptExec did not run");
                        test((PowerControlForm)f);
                    }
                    finally
                    {
                        // Closing the form ends the service even when an assert throws, so the
                        // next test does not meet a running service.
                        f.Close();
                    }
                }, false);
                new PowerThreadClass().Run();
            });
        }

        static Gps GpsOf(PowerControlForm f) { return (Gps)UI.Field(f, "gps"); }


        [Fact]
        public void StartOpensGpsDisablesPowerOffAndRunsThePendingScripts()
        {
            Device.Set("GPSThreadEnable", 1);
            // The fix file uses a comma, but the saved position joins latitude and longitude with
            // a semicolon.
            Environment.SetEnvironmentVariable("GPS_FIX", Device.Temp("fix.txt", "35.5,139.25"));
            WithService(f =>
            {
                Assert.True(GpsOf(f).Opened);
                Assert.True(UI.WaitFor(() => cc.GetGPSPosition() == "35.5;139.25"));
                Assert.Contains("power-off disabled", Device.Effects());
            });
        }

        [Fact]
        public void OnlyValidFixesAreSaved()
        {
            WithService(f =>
            {
                // GPSThreadEnable is not set here, so GPS stays closed and the handler is called
                // directly.
                Assert.False(GpsOf(f).Opened);
                UI.Call(f, "gps_LocationChanged", f, new LocationChangedEventArgs(new GpsPosition { Latitude = 1.5, Longitude = 2.5, LatitudeValid = true, TimeValid = true }));
                // A fix with LatitudeValid or TimeValid false is ignored, so the saved position
                // stays at 1.5;2.5.
                UI.Call(f, "gps_LocationChanged", f, new LocationChangedEventArgs(new GpsPosition { Latitude = 9, Longitude = 9, LatitudeValid = false, TimeValid = true }));
                UI.Call(f, "gps_LocationChanged", f, new LocationChangedEventArgs(new GpsPosition { Latitude = 9, Longitude = 9, LatitudeValid = true, TimeValid = false }));
                DateTime scan = DateTime.MinValue;
                Assert.Equal("1.5;2.5", cc.GetGPSPosition());
                Assert.True(cc.GetLastGPSScanTime(ref scan));
                Assert.True((DateTime.Now - scan).TotalMinutes < 1);
            });
        }

        [Fact]
        public void SuspendAndResumeGoThroughTheWindowProcedure()
        {
            Device.Set("GPSThreadEnable", 1);
            Device.Set("LogoffInterval", 10);
            WithService(f =>
            {
                // Emptying the log first makes Effects show only what the next message causes.
                File.WriteAllText(Device.Log, "");
                UI.PostMessage(f.Handle, WM_POWERBROADCAST, 4, 0);
                Assert.False(GpsOf(f).Opened);
                Assert.NotNull(Device.Get("LogoffTime"));
                Assert.Contains("power off", Device.Effects());

                File.WriteAllText(Device.Log, "");
                UI.PostMessage(f.Handle, WM_POWERBROADCAST, 7, 0);
                Assert.True(GpsOf(f).Opened);
                Assert.Contains("power-off disabled", Device.Effects());

                // While a script runs, suspend only disables power-off again; the exact match
                // proves nothing else happens.
                cc.SetScriptRunning(true);
                File.WriteAllText(Device.Log, "");
                UI.PostMessage(f.Handle, WM_POWERBROADCAST, 4, 0);
                Assert.True(GpsOf(f).Opened);
                Assert.Equal("power-off disabled\n", Device.Effects());

                UI.PostMessage(f.Handle, PowerControlForm.WM_STOPGPS, 0, 0);
                Assert.False(GpsOf(f).Opened);

                // With this ResumeStatus, the resume that follows must leave GPS closed.
                using (var pmc = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Drivers\\BuiltIn\\PMC"))
                    pmc.SetValue("ResumeStatus", 0xf0);
                UI.PostMessage(f.Handle, WM_POWERBROADCAST, 7, 0);
                Assert.False(GpsOf(f).Opened);
            });
        }

        [Fact]
        public void TheLogoffTimerRunsTheLocalScriptOnce()
        {
            // The local script file must still exist after the logoff run; only the to-do script
            // is consumed.
            File.WriteAllText(cc.GetLocalScriptFilePath(), "51;Time=1\n");
            WithService(f =>
            {
                File.WriteAllText(Device.Log, "");
                File.WriteAllText(cc.GetLocalScriptToDoFilePath(), "51;Time=2\n");
                // An interval of 0 puts the logoff time in the past, so the timer fires without
                // waiting.
                Device.Set("LogoffInterval", 0);
                cc.SetLogoffTime();
                Assert.True(UI.WaitFor(() => Device.Effects().Contains("auto power-off enabled")), "the local script did not run");
                Assert.Contains("vibrate 4 1 1000 100", Device.Effects());
                Assert.False(cc.IsOverLogoffTime());
                Assert.False(((Timer)UI.Field(f, "timerLogoff")).Enabled);
                Assert.True(File.Exists(cc.GetLocalScriptFilePath()));

                // Without a local script the logoff still ends, and the service goes on.
                File.Delete(cc.GetLocalScriptFilePath());
                File.WriteAllText(Device.Log, "");
                cc.SetLogoffTime();
                UI.Call(f, "timerLogoff_Tick", f, EventArgs.Empty);
                Assert.True(UI.WaitFor(() => Device.Effects().Contains("auto power-off enabled")));
                Assert.False(cc.IsOverLogoffTime());
            });
        }
    }
}
