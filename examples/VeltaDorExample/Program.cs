using System;
using System.Windows.Forms;
using VeltaDor;

// Shows a message box and prints the button pressed.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        string text = args.Length > 0 ? args[0] : "スクリプトを保存しますか？";
        DialogResult result = MessageBoxForm.Show(null, text, "VeltaDor", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        Console.WriteLine(result);
    }
}
