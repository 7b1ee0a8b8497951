/*
 * Converts bound values to GridLength with the type converter registered for GridLength, so any
 * value type that converter accepts can size a row or column. Null values, and values it cannot
 * take, yield UnsetValue; the latter also write a trace error. The reverse direction asks the same
 * converter to turn the value into the requested target type.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using Trace = System.Diagnostics.Trace;

namespace valtaZo.Sylar.Common
{
    [SuppressMessage( "Microsoft.Performance", "CA1812", Justification = "This class is used in the View for databinding by use of reflection." )]
    [ValueConversion( typeof( object ), typeof( GridLength ) )]
    public class ObjectToGridLengthConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if( value == null )
                return DependencyProperty.UnsetValue;

            var converter = TypeDescriptor.GetConverter( typeof( GridLength ) );

            if( converter.CanConvertFrom( value.GetType() ) )
            {
                return converter.ConvertFrom( value );
            }

            Trace.TraceError( "Unable to convert value of type: " + value.GetType().ToString() + " to GridLength" );

            // UnsetValue makes the binding use its FallbackValue or the property default instead
            // of a wrong length.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            return TypeDescriptor.GetConverter( typeof( GridLength ) ).ConvertTo( value, targetType );
        }
    }
}
