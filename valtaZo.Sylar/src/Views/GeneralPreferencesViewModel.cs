/*
 * Pairs itself with the injected view and snapshots the time span mode, time span and end margin
 * from Settings.Default when constructed. The page edits those settings directly. Cancel runs the
 * base cancel, then writes the snapshot back, so the values from before the page opened are
 * restored.
 */
using System;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Properties;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// The time span preferences; Cancel restores the values the page started with.
    /// </summary>
    internal class GeneralPreferencesViewModel : PreferencesViewModelBase
    {
        private readonly TimeSpanMode _oldTimeSpanMode;
        private readonly TimeSpan _oldTimeSpan;
        private readonly TimeSpan _oldEndMargin;

        public GeneralPreferencesViewModel(IGeneralPreferencesView view)
            : base("General")
        {
            View = view;
            View.Model = this;
            _oldTimeSpanMode = Settings.Default.TimeSpanMode;
            _oldTimeSpan = Settings.Default.TimeSpan;
            _oldEndMargin = Settings.Default.EndMargin;
        }

        public IGeneralPreferencesView View { get; }

        /// <summary>
        /// Lists each TimeSpanMode value for a selector; Enum.GetValues returns a new array on each
        /// read.
        /// </summary>
        public Array TimeSpanModes => Enum.GetValues(typeof(TimeSpanMode));

        protected override void ExecuteCancel()
        {
            base.ExecuteCancel();

            Settings.Default.TimeSpanMode = _oldTimeSpanMode;
            Settings.Default.TimeSpan = _oldTimeSpan;
            Settings.Default.EndMargin = _oldEndMargin;
        }
    }
}
