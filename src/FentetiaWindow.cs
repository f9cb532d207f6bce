/*
 * A window with the editor's title that sizes itself to fit its content.
 */
using System.Windows;
namespace Fentetia.Pcee.Editor
{
    public class FentetiaWindow : Window
    {
        public FentetiaWindow()
        {
            Title = "Fentetia PCEE Editor";
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
