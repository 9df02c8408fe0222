// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the device's soft keyboard: only its Enabled
// switch, which nothing shows on this machine.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public bool Enabled { get; set; }
    }
}
