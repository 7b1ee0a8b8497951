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

        public virtual void ViewLoaded(DependencyObject view)
        {
        }

        public virtual void ViewUnloaded()
        {
        }
    }
}
