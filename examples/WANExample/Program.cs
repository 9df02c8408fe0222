using System;
using Obbetia;

// Powers the GSM module on, prints its information and sends one SMS: WANExample <number> <text>
static class Program
{
    static int Main(string[] args)
    {
        WANGPRSLibNet.Api.WanSetPowerStatus(WANGPRSLibNet.Def.PowerStatus.WAN_MODULE_POWER_ON);

        WANGPRSLibNet.WanModuleInfo info;
        string imei;
        WANGPRSLibNet.Api.WanGetModuleInfo(out info);
        WANGPRSLibNet.Api.WanGetImei(out imei);
        Console.WriteLine("module: {0} {1} {2}, IMEI {3}", info.Vendor, info.Name, info.Revision, imei);

        WANGPRSLibNet.WanOperatorInfo[] operators;
        WANGPRSLibNet.Api.WanGetOperatorList(out operators, WANGPRSLibNet.Def.MaxOperatorInfos);
        foreach (WANGPRSLibNet.WanOperatorInfo op in operators ?? new WANGPRSLibNet.WanOperatorInfo[0])
            Console.WriteLine("operator: {0} ({1})", op.LongName, op.NumName);

        if (args.Length < 2)
            return 0;
        IntPtr sms, available;
        int id;
        WANGPRSLibNet.Api.WanSmsOpen(out sms, WANGPRSLibNet.Def.SmsModes.WAN_SMS_MODE_SEND, out available);
        int ret = WANGPRSLibNet.Api.WanSmsSendMessage(sms, new WANGPRSLibNet.WanSmsAddress(args[0]), WANGPRSLibNet.Def.WAN_SMS_TP_VP_DEFAULT, args[1], out id);
        WANGPRSLibNet.Api.WanSmsClose(sms);
        Console.WriteLine(ret == WANGPRSLibNet.Def.WAN_ERROR_SUCCESS ? "SMS sent, id " + id : "SMS not sent (" + ret + ")");
        return ret;
    }
}
