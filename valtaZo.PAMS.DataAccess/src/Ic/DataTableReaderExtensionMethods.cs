/*
 * Reads typed column values from a DataTableReader row and turns DBNull into a C# null, so callers
 * can map optional columns directly. Two helpers also convert numeric columns into TimeSpan
 * durations.
 */
using System;
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
    public static class DataTableReaderExtensionMethods
    {
        /// <summary>
        /// Each nullable getter checks IsDBNull first because the typed getter for that ordinal
        /// cannot hand back DBNull. The cast to the nullable type lets the conditional expression
        /// unify with null.
        /// </summary>
        public static byte? GetNullableByte(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? (byte?) reader.GetByte(ordinal) : null;
        }

        public static short? GetNullableInt16(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? (short?) reader.GetInt16(ordinal) : null;
        }

        public static int? GetNullableInt32(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? (int?) reader.GetInt32(ordinal) : null;
        }

        public static long? GetNullableInt64(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? (long?) reader.GetInt64(ordinal) : null;
        }

        public static float? GetNullableFloat(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? (float?) reader.GetFloat(ordinal) : null;
        }

        public static double? GetNullableDouble(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? (double?) reader.GetDouble(ordinal) : null;
        }

        /// <summary>
        /// The column must hold a float of seconds: 1.5 gives a TimeSpan of one and a half seconds.
        /// </summary>
        public static TimeSpan? GetNullableTimeSpanFromFloatSeconds(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? TimeSpan.FromSeconds(reader.GetFloat(ordinal)) : (TimeSpan?) null;
        }

        /// <summary>
        /// The column holds a 64-bit count of milliseconds: 90000 gives 1 minute 30 seconds.
        /// </summary>
        public static TimeSpan? GetNullableTimeSpanFromInt64Milliseconds(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? TimeSpan.FromMilliseconds(reader.GetInt64(ordinal)) : (TimeSpan?)null;
        }


        public static DateTime GetUtcDateTime(this DataTableReader reader, int ordinal)
        {
            return reader.GetDateTime(ordinal); // assumes data is in UTC
        }

        /// <summary>
        /// The DateTime is returned as read, with its Kind unchanged, and no time zone conversion
        /// happens here.
        /// </summary>
        public static DateTime? GetNullableUtcDateTime(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? (DateTime?) reader.GetDateTime(ordinal) : null;
        }

        public static string GetNullableString(this DataTableReader reader, int ordinal)
        {
            return !reader.IsDBNull(ordinal) ? reader.GetString(ordinal) : null;
        }
    }
}
