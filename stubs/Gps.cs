// Stand-in for CASGpsLocation, the device's GPS library. The fix comes from the file named by
// GPS_FIX ("latitude,longitude"): while open, a background thread raises DeviceStateChanged once,
// then LocationChanged about once a second with that position (valid, time now), or an invalid
// position while the file is missing.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace CASGpsLocation
{
    public class GpsDeviceState
    {
    }

    public class GpsPosition
    {
        public double Latitude;
        public double Longitude;
        public bool LatitudeValid;
        public bool TimeValid;
        public DateTime Time;
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        public DeviceStateChangedEventArgs(GpsDeviceState state) { DeviceState = state; }
        public GpsDeviceState DeviceState { get; private set; }
    }

    public class LocationChangedEventArgs : EventArgs
    {
        public LocationChangedEventArgs(GpsPosition position) { Position = position; }
        public GpsPosition Position { get; private set; }
    }

    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);
    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);

    public class Gps
    {
        public event DeviceStateChangedEventHandler DeviceStateChanged;
        public event LocationChangedEventHandler LocationChanged;

        private Thread thread;
        private readonly ManualResetEvent closing = new ManualResetEvent(false);

        public bool Opened
        {
            get { return thread != null; }
        }

        public void Open(IntPtr hwnd)
        {
            if (Opened)
                return;
            closing.Reset();
            thread = new Thread(Poll);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Close()
        {
            Thread t = thread;
            thread = null;
            closing.Set();
            if (t != null && t != Thread.CurrentThread)
                t.Join();
        }

        private void Poll()
        {
            DeviceStateChanged?.Invoke(this, new DeviceStateChangedEventArgs(new GpsDeviceState()));
            do
            {
                LocationChanged?.Invoke(this, new LocationChangedEventArgs(ReadFix()));
            } while (!closing.WaitOne(1000));
        }

        private static GpsPosition ReadFix()
        {
            GpsPosition position = new GpsPosition();
            string path = Environment.GetEnvironmentVariable("GPS_FIX");
            if (path == null || !File.Exists(path))
                return position;
            string[] parts = File.ReadAllText(path).Trim().Split(',');
            position.LatitudeValid = parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out position.Latitude)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out position.Longitude);
            position.TimeValid = true;
            position.Time = DateTime.UtcNow;
            return position;
        }
    }
}
