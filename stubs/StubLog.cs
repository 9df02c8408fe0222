// Part of the device stand-ins: writes an effect that can't happen here as one line to the file
// named by STUBS_LOG, or to stderr when it is unset.
using System;
using System.IO;

namespace Stubs
{
    public static class StubLog
    {
        public static void Write(string line)
        {
            string path = Environment.GetEnvironmentVariable("STUBS_LOG");
            if (string.IsNullOrEmpty(path))
                Console.Error.WriteLine(line);
            else
                File.AppendAllText(path, line + "\n");
        }
    }
}
