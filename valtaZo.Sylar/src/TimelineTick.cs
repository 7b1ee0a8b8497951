/*
 * Holds one scale tick: the instant it marks and its display text.
 */
using System;

namespace valtaZo.Sylar
{
    internal class TimelineTick
    {
        #region Properties

        public DateTime Date { get; set; }
        public string Label { get; set; }

        #endregion
    }
}
