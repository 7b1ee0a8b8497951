/*
 * One remote-access target of a site: the unit it belongs to, the protocol (by name) and what that
 * protocol's client is started with. Stored as XML in the site file "RemoteAccessController"; the
 * password is kept in plain text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.RemoteAccess
{
    [Serializable]
    public class RemoteAccessEntry : INotifyPropertyChanged
    {
        private string _name;
        private string _unitName;
        private string _protocol;
        private string _hostname;
        private uint _port;
        private bool _useDefaultPort;
        private bool _useDefaultCommandLine;
        private string _commandLineFileName;
        private string _commandLineArgs;
        private string _userName;
        private string _password;

        public string Name { get { return _name; } set { Set(ref _name, value, "Name"); } }
        public string UnitName { get { return _unitName; } set { Set(ref _unitName, value, "UnitName"); } }
        /// <summary>
        /// The ProtocolName of the IRemoteAccessProtocol that connects this entry.
        /// </summary>
        public string Protocol { get { return _protocol; } set { Set(ref _protocol, value, "Protocol"); } }
        public string Hostname { get { return _hostname; } set { Set(ref _hostname, value, "Hostname"); } }
        public uint Port { get { return _port; } set { Set(ref _port, value, "Port"); } }
        public bool UseDefaultPort { get { return _useDefaultPort; } set { Set(ref _useDefaultPort, value, "UseDefaultPort"); } }
        public bool UseDefaultCommandLine { get { return _useDefaultCommandLine; } set { Set(ref _useDefaultCommandLine, value, "UseDefaultCommandLine"); } }
        public string CommandLineFileName { get { return _commandLineFileName; } set { Set(ref _commandLineFileName, value, "CommandLineFileName"); } }
        public string CommandLineArgs { get { return _commandLineArgs; } set { Set(ref _commandLineArgs, value, "CommandLineArgs"); } }
        public string UserName { get { return _userName; } set { Set(ref _userName, value, "UserName"); } }
        public string Password { get { return _password; } set { Set(ref _password, value, "Password"); } }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
