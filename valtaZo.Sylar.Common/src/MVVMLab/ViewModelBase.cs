using System.Windows;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Common.MVVMLab
{
    /// <summary>
    /// Base of the view models of <see cref="ViewBase"/> views, told when their view loads and unloads
    /// and how many of its bindings fail validation.
    /// </summary>
    public abstract class ViewModelBase : NotificationObject
    {
        private int _uiValidationErrorCount;

        public int UIValidationErrorCount
        {
            get => _uiValidationErrorCount;
            set
            {
                if (value == _uiValidationErrorCount) return;
                _uiValidationErrorCount = value;
                RaisePropertyChanged(nameof(UIValidationErrorCount));
            }
        }

        /// <summary>
        /// Whether the view has loaded (it stays true once the view unloads).
        /// </summary>
        public bool IsViewLoaded { get; private set; }

        public virtual void ViewLoaded(DependencyObject view)
        {
            IsViewLoaded = true;
        }

        public virtual void ViewUnloaded()
        {
        }
    }
}
