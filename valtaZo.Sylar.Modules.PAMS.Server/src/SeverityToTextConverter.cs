/*
 * Configures the shared threshold converter with a default label and three further labels set
 * against thresholds 64, 128 and 192.
 */
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class SeverityToTextConverter : ThresholdDoubleToObjectConverter
    {
        public SeverityToTextConverter()
        {
            DefaultObject = "Journal";
            Threshold1 = 64;
            Object1 = "Low";
            Threshold2 = 128;
            Object2 = "High";
            Threshold3 = 192;
            Object3 = "Urgent";
        }
    }
}
