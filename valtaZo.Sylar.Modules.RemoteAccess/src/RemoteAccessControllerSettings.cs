/*
 * The remote-access entries of one site, as saved in its site file "RemoteAccessController".
 */
using System;
using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Modules.RemoteAccess
{
    [Serializable]
    public class RemoteAccessControllerSettings
    {
        public ObservableCollection<RemoteAccessEntry> Entries { get; set; } = new ObservableCollection<RemoteAccessEntry>();
    }
}
