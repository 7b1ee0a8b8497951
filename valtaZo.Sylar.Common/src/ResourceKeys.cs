/*
 * Central names for the converter resources keyed by fuel percentage and event severity, so code
 * and resource lookups share one spelling.
 */
using System;

namespace valtaZo.Sylar.Common
{
    public static class ResourceKeys
    {
        public static readonly String FuelPercentToBrushConverterKey =
            "FuelPercentToBrushConverter";
        public static readonly String EventSeverityToBrushConverterKey =
            "EventSeverityToBrushConverter";
        public static readonly String EventSeverityToTextConverterKey =
            "EventSeverityToTextConverter";
    }
}
