/*
 * Keeps the remote-access entries of the current unit for the heading views. It filters the shared
 * entry root by the unit's name and filters again whenever the unit changes or the root reports
 * any property change. Views call ViewLoaded to subscribe and build the first list, and
 * ViewUnloaded to unsubscribe, so the two calls must be paired.
 */
using System.ComponentModel;
using System.Linq;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism;

namespace valtaZo.Sylar.Modules.RemoteAccess.Views
{
    internal class RemoteAccessUnitViewModel : UnitContextViewModel
    {
        /// <summary>
        /// Starts as an empty array so that bindings never see null before the first update.
        /// </summary>
        private System.Collections.Generic.IList<RemoteAccessEntry> _entries = new RemoteAccessEntry[0];

        public System.Collections.Generic.IList<RemoteAccessEntry> Entries {
            get { return _entries; }
            set {
                if (value != _entries) {
                    _entries = value;
                    RaisePropertyChanged("Entries");
                }
            }
        }

        void UpdateEntries()
        {
            // A new array is built on every call, so the setter always gets a new reference and
            // raises a change; e.g. entries with unit names A, B, A and a unit named A give two
            // entries.
            if (Unit != null)
                Entries = RemoteAccessRoot.Instance.Entries.Where(ent => ent.UnitName == Unit.Name).ToArray();
            else
                Entries = new RemoteAccessEntry[0];
        }

        private void RegisterEventHandlers()
        {
            RemoteAccessRoot.Instance.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);
        }

        private void UnregisterEventHandlers()
        {
            // Removal matches on target and method, so this new delegate removes the one added in
            // RegisterEventHandlers.
            RemoteAccessRoot.Instance.PropertyChanged -= new PropertyChangedEventHandler(Instance_PropertyChanged);
        }

        protected override void OnUnitChanged()
        {
            UpdateEntries();
        }

        public void ViewLoaded(ObservableObject<object> context)
        {
            base.ViewLoaded(context);
            RegisterEventHandlers();
            UpdateEntries();
        }

        public void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();
        }

        void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateEntries();
        }
    }
}
