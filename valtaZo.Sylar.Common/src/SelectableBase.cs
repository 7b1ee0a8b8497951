/*
 * Gives entities an IsSelected flag that raises PropertyChanged only on a real change; derived
 * classes raise their own changes through the same path.
 */
using System.ComponentModel;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Base of the entities that can be selected on maps, timelines and lists.
    /// </summary>
    public abstract class SelectableBase : ISelectable, INotifyPropertyChanged
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Equal writes are dropped, so repeated selection raises no notification.
                if (value == _isSelected) return;
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Overrides must call the base method, or handlers are never notified.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
    }
}
