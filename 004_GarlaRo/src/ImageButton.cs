using System.Windows.Forms;

namespace GarlaRo
{
    /// <summary>Imageを表示するボタン</summary>
    public class ImageButton : Button
    {
    }
}
