/*
 * Keeps PreStartResults, an observable list for the view, in step with the pre-start results of
 * the current device data. Between ViewLoaded and ViewUnloaded the model listens to the server
 * root's PreStartResultsChanged and holds a count on PreStartResultsReferenceCounter. A change of
 * results, device or timeline state reruns SyncPreStartResults.
 */
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class PreStartResultsTimelineViewModel : DeviceTimelineViewModel
    {
        private readonly ServerRoot _serverRoot;

        public PreStartResultsTimelineViewModel(ServerRoot serverRoot)
            : base(serverRoot)
        {
            _serverRoot = serverRoot;
        }

        public ObservableCollection<PreStartResult> PreStartResults { get; } = new ObservableCollection<PreStartResult>();

        public override void ViewLoaded(Device device, Microsoft.Practices.Prism.ObservableObject<object> timelineStateRegionContext)
        {
            base.ViewLoaded(device, timelineStateRegionContext);
            RegisterEventHandlers();

            // The increment here pairs with the decrement in ViewUnloaded. The sync right after
            // picks up results that already existed before the change handler was attached.
            _serverRoot.PreStartResultsReferenceCounter.Increment(this);
            SyncPreStartResults();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();

            _serverRoot.PreStartResultsReferenceCounter.Decrement(this);
        }

        #region RegisterHandlers

        private void RegisterEventHandlers()
        {
            _serverRoot.PreStartResultsChanged += _serverRoot_PreStartResultsChanged;
        }

        private void UnregisterEventHandlers()
        {
            _serverRoot.PreStartResultsChanged -= _serverRoot_PreStartResultsChanged;
        }

        private void _serverRoot_PreStartResultsChanged(object sender, EntitiesChangedEventArgs<PreStartResult> e)
        {
            SyncPreStartResults();
        }

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            SyncPreStartResults();
        }

        protected override void OnTimelineStateChanged()
        {
            base.OnTimelineStateChanged();
            SyncPreStartResults();
        }

        #endregion

        /// <summary>
        /// Edits the collection in place rather than replacing it, so bound controls get single
        /// add, insert and remove notifications. It walks Data.PreStartResults.Values in order: it
        /// appends past the end, inserts where the item at the same index differs, and finally
        /// trims the leftover tail. For example, with current [A, X, B] and source [A, B], A
        /// matches and B is inserted at 1, giving [A, B, X, B]. The trailing loop then removes from
        /// index 2 on, leaving [A, B]. Without Data the list is emptied.
        /// </summary>
        private void SyncPreStartResults()
        {
            if (Data != null)
            {
                var index = 0;
                foreach (var result in Data.PreStartResults.Values)
                {
                    if (PreStartResults.Count <= index)
                    {
                        PreStartResults.Add(result);
                    }
                    else if (PreStartResults[index] != result)
                    {
                        PreStartResults.Insert(index, result);
                    }
                    ++index;
                }
                while (PreStartResults.Count > index)
                {
                    PreStartResults.RemoveAt(index);
                }
            }
            else
            {
                PreStartResults.Clear();
            }
        }
    }
}
