using System;
using System.Windows.Forms;

namespace GalraRex
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            // The application ends when MainForm is closed.
            Application.Run(new MainForm());
        }
    }
}
