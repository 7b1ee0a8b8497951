// Stand-in for Prism 4: ObservableObject<T> (a bindable value holder) and IActiveAware.
using System;
using System.ComponentModel;
using System.Windows;

namespace Microsoft.Practices.Prism
{
    public class ObservableObject<T> : FrameworkElement, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(ObservableObject<T>),
            new PropertyMetadata((d, e) => ((ObservableObject<T>)d).PropertyChanged?.Invoke(d, new PropertyChangedEventArgs("Value"))));

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public interface IActiveAware
    {
        bool IsActive { get; set; }
        event EventHandler IsActiveChanged;
    }
}
