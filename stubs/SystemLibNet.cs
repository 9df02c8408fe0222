// Stand-in for Obbetia.SystemLibNet, the device's system library (power, reset, auto power-off,
// vibrator): each call logs its effect through StubLog and returns 0. The virtual-off mode comes
// from the environment variable SYS_VIRTUAL_OFF_MODE (0 when unset).
using System;
using Stubs;

namespace Obbetia
{
    public class SystemLibNet
    {
        public class Api
        {
            static int Effect(string what)
            {
                StubLog.Write(what);
                return 0;
            }

            public static int SysDisablePowerOff() { return Effect("power-off disabled"); }
            public static int SysPowerOff() { return Effect("power off"); }
            public static int SysSoftReset() { return Effect("soft reset"); }
            public static int SysDisableAPO() { return Effect("auto power-off disabled"); }
            public static int SysEnableAPO() { return Effect("auto power-off enabled"); }

            public static int SysPlayVibrator(int pattern, int count, int onTime, int offTime)
            {
                return Effect(string.Format("vibrate {0} {1} {2} {3}", pattern, count, onTime, offTime));
            }

            public static int SysGetVirtualOffMode(ref int mode)
            {
                int.TryParse(Environment.GetEnvironmentVariable("SYS_VIRTUAL_OFF_MODE"), out mode);
                return 0;
            }
        }
    }
}
