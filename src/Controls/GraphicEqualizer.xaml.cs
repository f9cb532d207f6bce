/*
 * Code-behind for a user control of sliders. It exposes range, center and style as dependency
 * properties and handles the sliders' keys and focus. Up and Down change a slider's value, while
 * Left and Right move focus between sliders. Space and focus are raised as events to listeners.
 * When FromDtpcRegulator is set, gaining focus first nudges the slider's value so it repaints.
 * StaticNumberExtension resolves a named static member, returns it as a double for double
 * dependency properties, and returns 0 when the member is not found.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
namespace Fentetia.Pcee.Editor.Controls
{
/// <summary>
/// Interaction logic for GraphicEqualizer.xaml
/// </summary>

public partial class GraphicEqualizer : UserControl
{
    /// <summary>
    /// These properties are registered with no metadata, so each double starts at 0.0 and has no
    /// change callback.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register( "Minimum", typeof(double), typeof(GraphicEqualizer) );
    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register( "Maximum", typeof(double), typeof(GraphicEqualizer) );
    public static readonly DependencyProperty CenterOfScaleProperty = DependencyProperty.Register( "CenterOfScale", typeof(double), typeof(GraphicEqualizer) );
    public static readonly DependencyProperty SliderStyleProperty = DependencyProperty.Register( "SliderStyle", typeof(Style), typeof(GraphicEqualizer) );

    /// <summary>
    /// This is a plain CLR property rather than a dependency property, so it cannot be bound. It is
    /// read on every focus, so it must be set before the sliders get focus.
    /// </summary>
    public bool FromDtpcRegulator { get; set; }

    public GraphicEqualizer()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Raised with the slider as sender. It is raised only when Space is pressed and someone is
    /// listening.
    /// </summary>
    public event EventHandler SpaceKeyPressed;
    public event EventHandler SliderFocused;

    public double Minimum
    {
        get { return (double)GetValue( MinimumProperty ); }
        set { SetValue( MinimumProperty, value ); }
    }

    public double Maximum
    {
        get { return (double)GetValue( MaximumProperty ); }
        set { SetValue( MaximumProperty, value ); }
    }

    public double CenterOfScale
    {
        get { return (double)GetValue( CenterOfScaleProperty ); }
        set { SetValue( CenterOfScaleProperty, value ); }
    }

    public Style SliderStyle
    {
        get { return (Style) GetValue( SliderStyleProperty ); }
        set { SetValue( SliderStyleProperty, value ); }
    }

    /// <summary>
    /// The handler marks every key it handles, so the Slider's own key handling never runs for
    /// those keys. Home jumps to Maximum and End to Minimum. Steps that go past the range are
    /// limited by the Slider's own coercion.
    /// </summary>
    private void Slider_PreviewKeyDown( object sender, KeyEventArgs e )
    {
        var slider = sender as Slider;

        switch( e.Key )
        {
            case Key.Down:
                slider.Value = slider.Value - slider.SmallChange;
                e.Handled = true;
                break;
            case Key.Up:
                slider.Value = slider.Value + slider.SmallChange;
                e.Handled = true;
                break;
            case Key.PageDown:
                slider.Value = slider.Value - slider.LargeChange;
                e.Handled = true;
                break;
            case Key.PageUp:
                slider.Value = slider.Value + slider.LargeChange;
                e.Handled = true;
                break;
            case Key.Right:
                // Left and Right move focus between sliders instead of changing a value.
                slider.MoveFocus( new TraversalRequest( FocusNavigationDirection.Next ) );
                e.Handled = true;
                break;
            case Key.Left:
                slider.MoveFocus( new TraversalRequest( FocusNavigationDirection.Previous ) );
                e.Handled = true;
                break;
            case Key.Home:
                slider.Value = slider.Maximum;
                e.Handled = true;
                break;
            case Key.End:
                slider.Value = slider.Minimum;
                e.Handled = true;
                break;
            // With no listener the key is not marked handled, so the default handling still sees
            // it.
            case Key.Space:
                if( SpaceKeyPressed != null )
                {
                    SpaceKeyPressed(slider, EventArgs.Empty);
                    e.Handled = true;
                }
                break;
        }

    }

    private void Slider_GotFocus( object sender, RoutedEventArgs e )
    {

        if (FromDtpcRegulator)
        {
            // Work around for a painting issue.
            // Setting a value to the min (or max) and back to the saved value causes it to be painted correctly.
            var slider = sender as Slider;
            var gainValue = slider.Value;
            // The slider goes to Minimum unless it is already there, in which case it goes to
            // Maximum, so the assignment always changes the value. For example, with a value of 3
            // and a minimum of -12, it goes to -12 and back to 3. With a value of -12 it goes to
            // Maximum and back.
            slider.Value = ((gainValue != slider.Minimum) ? slider.Minimum : slider.Maximum);
            slider.Value = gainValue;
        }

        // Raised after the repaint step, with the original sender and the routed event args.
        if (SliderFocused != null)
        {
            SliderFocused(sender, e);
        }
    }

}

/// <summary>
/// The static lookup is handed to StaticExtension. A missing member gives 0d whatever the target
/// is. A resolved value is converted only for a double dependency property, and any other target
/// throws InvalidOperationException.
/// </summary>
public class StaticNumberExtension : MarkupExtension
{
    public StaticNumberExtension( string member )
    {
        Member = member;
    }

    /// <summary>
    /// This lets markup pass the member name as a positional argument.
    /// </summary>
    [ConstructorArgument( "member" )]
    public string Member { get; set; }

    public override object ProvideValue( IServiceProvider serviceProvider )
    {
        object value;

        try // first try getting the static value
        {
            value = new StaticExtension( Member ).ProvideValue( serviceProvider );
        }
        catch( ArgumentException ) // the static member was not found
        {
            return 0d;
        }

        var pvt = serviceProvider.GetService( typeof(IProvideValueTarget) ) as IProvideValueTarget;
        var dependencyProperty = pvt.TargetProperty as DependencyProperty;

        if( dependencyProperty != null )
        {
            if( dependencyProperty.PropertyType == typeof(double) )
                return Convert.ToDouble( value );
        }

        // Reached when the target is not a dependency property or its type is not double.
        throw new InvalidOperationException();
    }

}
}
