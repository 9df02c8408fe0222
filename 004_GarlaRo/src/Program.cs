using System;
using System.Windows.Forms;

namespace GarlaRo
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            Application.Run(new EditScriptForm());
        }
    }
}
