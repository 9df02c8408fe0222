// Stand-in for the outside sample NonFullscreenDemo.NonFullscreenForm, the base of VeltaDor's
// message box: a form that, with CenterFormOnScreen set, shows centred on the screen.
using System.Windows.Forms;

namespace NonFullscreenDemo
{
    public class NonFullscreenForm : Form
    {
        public bool CenterFormOnScreen
        {
            get { return StartPosition == FormStartPosition.CenterScreen; }
            set { StartPosition = value ? FormStartPosition.CenterScreen : FormStartPosition.Manual; }
        }
    }
}
