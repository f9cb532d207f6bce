/*
 * Turns a frequency value into label text. Values below 6000 that are not whole thousands stay
 * plain numbers, so 1500 gives "1500". Every other value is rounded to the nearest thousand with a
 * "K" suffix, so 2000 gives "2K".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace Fentetia.Pcee.Editor.Controls
{
    public class FrequencyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            var intValue = System.Convert.ToInt32( value );
            // Negative values also pass this test, so -250 gives "-250". 6400 fails it and becomes
            // (6400 + 500) / 1000 = 6, which is "6K".
            if ( intValue < 6000 && intValue % 1000 != 0 )
            {
                return intValue.ToString(CultureInfo.InvariantCulture);
            }
            // add 500 to get proper rounding (for example, 7.5K becomes 8K)
            return String.Format ( CultureInfo.InvariantCulture, "{0}K", (intValue + 500) / 1000);
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// A single shared instance that markup can reference.
        /// </summary>
        public static FrequencyConverter Instance = new FrequencyConverter();
    }
}
