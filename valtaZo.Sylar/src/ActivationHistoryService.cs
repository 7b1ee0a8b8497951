/*
 * Keeps a linear history with a cursor, as a browser does. Add appends after the cursor and
 * discards any forward entries. Back and forward move the cursor and publish an ActivateEvent for
 * the entry there.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// Remembers the activated entities in order and activates them again on back and forward.
    /// </summary>
    public class ActivationHistoryService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ObservableCollection<object> _history = new ObservableCollection<object>();
        /// <summary>
        /// -1 means the history is empty; otherwise it points at the current entry.
        /// </summary>
        private int _index = -1;

        public ActivationHistoryService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public IList<object> ActivationHistory => _history;

        public void Add(object entity)
        {
            // An entity activated by back or forward is already the current entry.
            if (entity == null || (_index >= 0 && Equals(_history[_index], entity)))
                return;

            // Example: with [A,B,C] and _index 0 after two backs, adding D removes C and B,
            // leaving [A,D] with _index 1.
            while (_history.Count > _index + 1)
                _history.RemoveAt(_history.Count - 1);
            _history.Add(entity);
            _index = _history.Count - 1;
        }

        public void ActivateBack()
        {
            if (_index > 0)
                Activate(--_index);
        }

        public void ActivateForward()
        {
            if (_index < _history.Count - 1)
                Activate(++_index);
        }

        private void Activate(int index)
        {
            _eventAggregator.GetEvent<ActivateEvent>().Publish(new ActivateEventArgs { Sender = this, Entity = _history[index] });
        }
    }
}
