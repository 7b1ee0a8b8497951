/*
 * Shifts DateTime values between UTC and a given time zone for WPF bindings. As a single-value
 * converter it takes the TimeZoneInfo as the converter parameter. As a multi-value converter it
 * takes the zone as the second bound value, so the zone can change at run time. Both directions go
 * through private helpers that catch conversion exceptions and report failure, and the public
 * methods turn that failure into UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace valtaZo.Sylar.Common
{
    [ValueConversion( typeof( DateTime ), typeof( DateTime ) )]
    public class UtcDateTimeToLocalDateTimeConverter : IMultiValueConverter, IValueConverter
    {
        #region IValueConverter Members
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if( value == null )
                return DependencyProperty.UnsetValue;

            // A value that is not a DateTime is returned untouched rather than as UnsetValue, so
            // other bound objects still show.
            if( value is DateTime == false )
                return value;

            // The zone must be passed as a TimeZoneInfo; anything else, such as a zone id string,
            // gives UnsetValue.
            var parameters = parameter as TimeZoneInfo;
            if( parameters == null )
                return DependencyProperty.UnsetValue;

            var dateTime = ( DateTime ) value;
            var timeZone = parameters;
            DateTime convertedDateTime;
            if( !TryConvertTime( dateTime, timeZone, out convertedDateTime ) )
                return DependencyProperty.UnsetValue;

            return convertedDateTime;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if( value == null )
                return DependencyProperty.UnsetValue;

            if( value is DateTime == false )
                return value;

            var parameters = parameter as TimeZoneInfo;
            if( parameters == null )
                return DependencyProperty.UnsetValue;

            var dateTime = ( DateTime ) value;
            var timeZone = parameters;

            DateTime convertedDateTime;
            // ConvertTimeToUtc reads the value by its Kind and throws when the Kind disagrees with
            // the zone or the time falls in a skipped daylight-saving hour; both cases end as
            // UnsetValue.
            if( !TryConvertTimeToUtc( dateTime, timeZone, out convertedDateTime ) )
                return DependencyProperty.UnsetValue;

            return convertedDateTime;
        }
        #endregion

        #region IMultiValueConverter Members

        public object Convert( object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Both the time and the zone are required: fewer than two values, or a null in either
            // slot, gives UnsetValue.
            if( value == null || value == DependencyProperty.UnsetValue || value.Length < 2 || value[0] == null || value[1] == null )
                return DependencyProperty.UnsetValue;

            if( (value[0] is DateTime) == false || (value[1] is TimeZoneInfo) == false)
                return value[0];

            var dateTime = ( DateTime ) value[0];
            var timeZone = ( TimeZoneInfo ) value[1];

            DateTime convertedDateTime;
            if ( !TryConvertTime( dateTime, timeZone, out convertedDateTime ) )
                return DependencyProperty.UnsetValue;

            return convertedDateTime;
        }

        public object[] ConvertBack( object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Multi-bindings using this converter can only be one-way.
            throw new NotSupportedException();
        }
        #endregion

        #region Private utility methods
        bool TryConvertTime(DateTime dateTime, TimeZoneInfo timeZone, out DateTime result)
        {
            try {
                // An Unspecified kind is relabelled as UTC, because ConvertTime would otherwise
                // read it as local machine time. Local and Utc values convert from the zone their
                // Kind names.
                result = TimeZoneInfo.ConvertTime( dateTime.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind( dateTime, DateTimeKind.Utc ) : dateTime, timeZone );
            }
            catch {
                result = default( DateTime );
                return false;
            }
            return true;
        }

        bool TryConvertTimeToUtc(DateTime dateTime, TimeZoneInfo timeZone, out DateTime result)
        {
            try {
                result = TimeZoneInfo.ConvertTimeToUtc( dateTime, timeZone );
            }
            catch {
                result = default( DateTime );
                return false;
            }
            return true;
        }
        #endregion

    }
}
