/*
 * Map overlay settings holding one IsEnabled flag, written as an IsEnabled attribute on a
 * LazyMapOverlaySettings element and read back from it on parse.
 */
namespace valtaZo.Sylar.Common
{
    using System.Diagnostics;
    using System.Xml.Linq;
    using valtaZo.Sylar.Infrastructure;

    public class LazyMapOverlaySettings : MapOverlaySettings
    {
        private bool _isEnabled;

        #region Overrides of MapOverlaySettings

        public override void DoParseInnerXml(string innerXml)
        {
            try
            {
                var lazyMapOverlaySettings = XElement.Parse(innerXml);
                // Malformed XML or a missing or non-boolean attribute throws here and is only
                // traced, so the previous flag is kept. The field is set directly, so parsing
                // raises no PropertyChanged.
                _isEnabled = (bool) lazyMapOverlaySettings.Attribute("IsEnabled");                
            }
            catch
            {
                Trace.TraceWarning("Failed to parse inner xml for LazyMapOverlaySettings");
            }
        }

        public override string DoGetInnerXml()
        {
            var settings = new XElement(
                "LazyMapOverlaySettings",
                new XAttribute("IsEnabled", _isEnabled));

            return settings.ToString();
        }

        #endregion

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Notification is raised only when the value actually changes.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
    }
}
