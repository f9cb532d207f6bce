using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using Fentetia.Interop;
namespace Fentetia.Pcee.Common
{
    public static class ProgramHelper
    {
        /// <summary>
        /// The program's one gateway: demo mode is turned off on it, and App hands it to the view model.
        /// </summary>
        public static readonly IFentetiaGateway Gateway = new InMemoryFentetiaGateway();

        /// <summary>
        /// Makes WPF format numbers and dates with the user's culture instead of en-US.
        /// </summary>
        public static void InitializeCultures()
        {
            FrameworkElement.LanguageProperty.OverrideMetadata( typeof( FrameworkElement ), new FrameworkPropertyMetadata( XmlLanguage.GetLanguage( CultureInfo.CurrentCulture.IetfLanguageTag ) ) );
        }

        public static void ForceRevertFromDemoMode()
        {
            Gateway.IsDemoModeEnabled = false;
        }
    }
}
