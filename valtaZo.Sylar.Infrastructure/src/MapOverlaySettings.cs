using System.ComponentModel;
using System.Xml.Serialization;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// The saved settings of one map overlay, found by the overlay's name in Map.OverlaySettings. They are
    /// kept as inner XML, which derived classes parse into their own properties.
    /// </summary>
    public class MapOverlaySettings : INotifyPropertyChanged
    {
        private string _innerXml;

        [XmlAttribute]
        public string Name { get; set; }

        public string InnerXml
        {
            get => DoGetInnerXml();
            set => DoParseInnerXml(value);
        }

        public virtual void DoParseInnerXml(string innerXml) => _innerXml = innerXml;

        public virtual string DoGetInnerXml() => _innerXml;

        protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
