using System;
using System.Threading;
using CASGpsLocation;
using RalsaRa;

namespace CASScriptExec
{
    /// <summary>
    /// GPS測位(コマンド30): 指定秒数まで有効な測位を待ち、位置と時刻を保存する
    /// </summary>
    class GPSThreadClass
    {
        private HTCommonClass cc = new HTCommonClass();
        private ManualResetEvent m_evFixed = new ManualResetEvent(false);
        private int m_nKeepTime = 30;

        /// <summary>測位を待つ最大時間(秒)</summary>
        public void SetKeepTime(int nSeconds)
        {
            m_nKeepTime = nSeconds;
        }

        public void Run()
        {
            Gps gps = new Gps();
            gps.LocationChanged += new LocationChangedEventHandler(gps_LocationChanged);
            gps.Open(IntPtr.Zero);
            m_evFixed.WaitOne(m_nKeepTime * 1000, false);
            gps.Close();
        }

        private void gps_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            GpsPosition position = args.Position;
            // 緯度と時刻が有効な測位だけを保存する(時刻はシステム時刻)
            if (position != null && position.LatitudeValid && position.TimeValid)
            {
                DateTime dt = new DateTime();
                cc.GetLocalTime(ref dt);
                cc.SetLastGPSScanTime(dt);
                cc.SetGPSPosition(position.Latitude.ToString(), position.Longitude.ToString());
                m_evFixed.Set();
            }
        }
    }
}
