/*
 * This window takes its view model in the constructor. It assigns the view model as DataContext
 * before InitializeComponent, so markup bindings resolve against it during loading.
 */
using System.Windows;
namespace Fentetia.Pcee.Editor
{
    /// <summary>
    /// Interaction logic for EditorView.xaml
    /// </summary>
    public partial class EditorView : FentetiaWindow
    {
        private EditorViewModel viewModel;

        public EditorView( EditorViewModel viewModel )
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
