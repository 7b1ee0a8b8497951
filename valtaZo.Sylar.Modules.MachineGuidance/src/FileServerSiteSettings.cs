/*
 * Holds a file server address and port as an XML-serializable object that raises PropertyChanged
 * only when an assigned value differs from the stored one.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// Serialized XML uses the FileServerControllerSettings type name instead of the class name, so
    /// changing it changes the XML form.
    /// </summary>
    [Serializable, XmlType(TypeName = "FileServerControllerSettings")]
    public class FileServerSiteSettings : INotifyPropertyChanged
    {
        // ========== DATA ==========
        private string _fileServerUrl = string.Empty;
        /// <summary>
        /// Stays 2003 when the port is never assigned, including XML lacking that element.
        /// </summary>
        private int _fileServerPort = 2003;

        // ========== PROPERTIES ==========
        public string FileServerUrl
        {
            get => _fileServerUrl;
            set
            {
                // Uses value equality, so setting null over the empty default still notifies.
                if (value != _fileServerUrl)
                {
                    _fileServerUrl = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("FileServerUrl"));
                }
            }
        }

        public int FileServerPort
        {
            get => _fileServerPort;
            set
            {
                if (value != _fileServerPort)
                {
                    _fileServerPort = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("FileServerPort"));
                }
            }
        }

        // ========== EVENTS ==========
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers this does nothing instead of throwing.
            PropertyChanged?.Invoke(this, e);
        }
    }
}
