using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Common.MVVMLab
{
    /// <summary>
    /// A view whose data context is a <see cref="ViewModelBase"/>: passes on loading, unloading and the
    /// validation errors its bindings report.
    /// </summary>
    public class ViewBase : UserControl
    {
        public ViewBase()
        {
            Loaded += (s, e) => Model?.ViewLoaded(this);
            Unloaded += (s, e) => Model?.ViewUnloaded();
            AddHandler(Validation.ErrorEvent, new RoutedEventHandler(OnValidationError));
        }

        private ViewModelBase Model => DataContext as ViewModelBase;

        private void OnValidationError(object sender, RoutedEventArgs e)
        {
            if (Model != null)
                Model.UIValidationErrorCount += ((ValidationErrorEventArgs)e).Action == ValidationErrorEventAction.Added ? 1 : -1;
        }
    }
}
