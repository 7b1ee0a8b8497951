/*
 * Maps an integer position fix type to a colored brush for display in bindings, and does not
 * support converting back. Each converter instance creates its brushes once and freezes them.
 * Convert then returns one of these brushes by fix type, or null for any value it does not
 * recognise.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    [ValueConversion(typeof(int), typeof(Brush))]
    public class FixTypeToBrushConverter : IValueConverter
    {
        #region Brushes

        /// <summary>
        /// A brush used to represent a null refrence or an unknown fix type
        /// </summary>
        private Brush _unknownFixTypeBrush;
        private Brush _noFixBrush;
        private Brush _deadReckoningBrush;
        private Brush _2dBrush;
        private Brush _3dBrush;
        private Brush _dgpsbrush;
        private Brush _rtkFloatBrush;
        private Brush _rtkBrush;
        private Brush _lockedBrush;

        #endregion        

        #region Public Methods

        public FixTypeToBrushConverter() : base()
        {
            _unknownFixTypeBrush = null;

            _noFixBrush = new SolidColorBrush(Colors.Red);
            // Freezing makes the brush read-only, so the same instance can be handed to every
            // binding and used across threads without change tracking.
            _noFixBrush.Freeze();

            _deadReckoningBrush = new SolidColorBrush(Colors.Black);
            _deadReckoningBrush.Freeze();

            _2dBrush = new SolidColorBrush(Colors.Yellow);
            _2dBrush.Freeze();

            _3dBrush = new SolidColorBrush(Colors.Green);
            _3dBrush.Freeze();

            _dgpsbrush = new SolidColorBrush(Colors.Blue);
            _dgpsbrush.Freeze();

            _rtkFloatBrush = new SolidColorBrush(Colors.Violet);
            _rtkFloatBrush.Freeze();

            _rtkBrush = new SolidColorBrush(Colors.Magenta);
            _rtkBrush.Freeze();

            _lockedBrush = new SolidColorBrush(Colors.DarkGray);
            _lockedBrush.Freeze();
        }

        #endregion

        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value converts to 0 and, like any number outside 1 to 7, falls to the default
            // case; a value that cannot be converted to an integer makes this call throw.
            var valueType = System.Convert.ToInt32(value);

            switch (valueType)
            {
                case 1: 
                    {
                        return _noFixBrush;
                    }

                case 2: 
                    {
                        return _2dBrush;
                    }

                case 3: 
                    {
                        return _3dBrush;
                    }

                case 4:
                    {
                        return _dgpsbrush;
                    }

                // Code 5 maps to the RTK brush, 6 to the RTK float brush and 7 to dead reckoning,
                // so the numeric order differs from the order in which the fields are declared.
                case 5:
                    {
                        return _rtkBrush;
                    }

                case 6:
                    {
                        return _rtkFloatBrush;
                    }

                case 7:
                    {
                        return _deadReckoningBrush;
                    }               

                // Returning null gives the bound property no brush for 0, negative or unlisted
                // codes such as 8.
                default:
                    {
                        return _unknownFixTypeBrush;
                    }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion        
    }
}
