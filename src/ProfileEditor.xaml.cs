using System.Windows.Controls;
namespace Fentetia.Pcee.Editor
{
    /// <summary>
    /// Interaction logic for ProfileEditor.xaml
    /// </summary>
    public partial class ProfileEditor : UserControl
    {
        public ProfileEditor()
        {
            InitializeComponent();
        }
    }
}
