/*
 * Maps a numeric code to a display name through a fixed switch; values that cannot be read as a
 * byte are returned as they came.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    [ValueConversion(typeof(byte), typeof(string))]
    public class VendorIdToVendorNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Convert.ToByte accepts any numeric type or numeric string from 0 to 255; null
                // becomes 0 and so reads as Other, while larger, negative or non-numeric input
                // throws and is caught below.
                switch (System.Convert.ToByte(value))
                {
                    case 1: return "valtaZo";
                    case 2: return "CAT";
                    case 3: return "Hitachi";
                    case 4: return "valtaZo";
                    case 5: return "Bucyrus";
                    case 6: return "Terex";
                    case 7: return "Komatsu";
                    case 8: return "Isuzu";
                    case 9: return "MACK";
                    case 10: return "Toyota";
                    case 11: return "P&H MinePro";
                    case 12: return "Liebherr";
                    case 13: return "J1587";
                    case 14: return "Hitachi (Contronic)";
                    case 15: return "Liebherr (LITES)";
                    case 16: return "Bucyrus (MIDAS PLC)";
                    case 17: return "J1939";
                    case 18: return "Haulmax";
                    case 19: return "LC Engineering";
                    case 20: return "Komatsu (Komtrax)";
                    case 21: return "AveryWeighTronix";
                    case 22: return "JohnDeere";
                    case 23: return "Kress";
                    case 24: return "Kenworth";
                    case 25: return "EasiPour";
                    case 26: return "RDS";
                    case 27: return "Wabtec";
                    case 28: return "SANY";
                    case 29: return "Bell";
                    // 255 has its own label; every other byte outside 1 to 29 falls to the
                    // default.
                    case 255: return "Unknown";
                    default: return "Other";
                }
            }
            catch
            {
            }

            // Reached only when the conversion threw, so the original object is returned.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
