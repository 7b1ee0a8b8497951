/*
 * The remote-access entries of the active site, shared by the unit heading views. The site
 * controller replaces Entries whenever the active site or its settings file changes.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.RemoteAccess
{
    public class RemoteAccessRoot : NotificationObject
    {
        public static RemoteAccessRoot Instance { get; } = new RemoteAccessRoot();

        private IList<RemoteAccessEntry> _entries = new RemoteAccessEntry[0];

        public IList<RemoteAccessEntry> Entries
        {
            get { return _entries; }
            set
            {
                if (value != _entries)
                {
                    _entries = value;
                    RaisePropertyChanged("Entries");
                }
            }
        }
    }
}
