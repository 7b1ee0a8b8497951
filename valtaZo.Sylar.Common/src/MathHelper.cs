/*
 * Number helpers: a test for boxed primitive numeric types, which excludes char and bool, and a
 * base-2 logarithm.
 */
using System;

namespace valtaZo.Sylar.Common
{
    public static class MathHelper
    {
        public static bool IsNumber(object value) =>
            value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint ||
            value is long || value is ulong || value is float || value is double || value is decimal;

        public static double Log2(double value) => Math.Log(value, 2);
    }
}
