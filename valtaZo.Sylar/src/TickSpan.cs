/*
 * Pairs a raw tick count with the format string to display it with.
 */
namespace valtaZo.Sylar
{
    class TickSpan
    {
        public TickSpan(long ticks, string stringFormat)
        {
            Ticks = ticks;
            StringFormat = stringFormat;
        }

        public long Ticks { get; set; }
        public string StringFormat { get; set; }
    }
}
