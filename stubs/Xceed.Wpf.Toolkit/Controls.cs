// Stand-ins for the Extended WPF Toolkit input controls the program uses: WPF bases with the properties and
// events its views set, bind and handle; they bring no templates of their own.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    // Shows DropDownContent in a popup that stays its logical child, so the content's routed events reach
    // the button; a click on the button opens or closes it.
    public class DropDownButton : ContentControl
    {
        /// <summary>
        /// In this stub, content that is not a UIElement leaves the popup empty, unlike Xceed's
        /// DropDownButton, whose template presents any DropDownContent object through a content
        /// presenter.
        /// </summary>
        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
            nameof(DropDownContent), typeof(object), typeof(DropDownButton),
            new PropertyMetadata(null, (d, e) => ((DropDownButton)d)._popup.Child = e.NewValue as UIElement));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DropDownButton),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly Popup _popup;

        public DropDownButton()
        {
            _popup = new Popup { PlacementTarget = this, StaysOpen = false };
            _popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(IsOpen)) { Source = this, Mode = BindingMode.TwoWay });
            AddLogicalChild(_popup);
        }

        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new ArrayList { _popup };
                IEnumerator others = base.LogicalChildren;
                while (others != null && others.MoveNext()) children.Add(others.Current);
                return children.GetEnumerator();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (e.OriginalSource == this || e.OriginalSource is Visual source && IsAncestorOf(source)) IsOpen = !IsOpen;
        }
    }

    /// <summary>
    /// Here no input changes Value, and Minimum and Increment are only stored, unlike Xceed's
    /// numeric up-downs, where the arrow keys, mouse wheel and spinner buttons step Value by
    /// Increment and keep it at or above Minimum.
    /// </summary>
    public abstract class UpDownBase<T> : Control where T : struct
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(T?), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(T?), typeof(UpDownBase<T>));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            nameof(Increment), typeof(T?), typeof(UpDownBase<T>));

        public event EventHandler<SpinEventArgs> Spinned;

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public T? Minimum
        {
            get { return (T?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T? Increment
        {
            get { return (T?)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }
    }

    public class DoubleUpDown : UpDownBase<double>
    {
    }

    public class IntegerUpDown : UpDownBase<int>
    {
    }

    public class ButtonSpinner : ContentControl
    {
        public event EventHandler<SpinEventArgs> Spinned;

        // No spinner buttons are drawn: the mouse wheel and the up/down keys spin.
        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            Spin(e.Delta > 0 ? SpinDirection.Increase : SpinDirection.Decrease);
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == System.Windows.Input.Key.Up) Spin(SpinDirection.Increase);
            else if (e.Key == System.Windows.Input.Key.Down) Spin(SpinDirection.Decrease);
        }

        private void Spin(SpinDirection direction) => Spinned?.Invoke(this, new SpinEventArgs(direction));
    }

    public enum SpinDirection
    {
        Increase,
        Decrease
    }

    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(SpinDirection direction)
        {
            Direction = direction;
        }

        public SpinDirection Direction { get; }
    }

    public class DateTimePicker : Control
    {
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimePicker));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DateTimePicker)d).RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent))));

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public class CheckComboBox : Primitives.Selector
    {
    }
}

namespace Xceed.Wpf.Toolkit.Primitives
{
    // Keeps the checked items in SelectedItems and raises ItemSelectionChanged for each item added or removed.
    public class Selector : ItemsControl
    {
        /// <summary>
        /// Here only changes made through SelectedItems raise this event, unlike Xceed's Selector,
        /// which also updates SelectedItems from its item check boxes, SelectedValue and
        /// SelectedItemsOverride.
        /// </summary>
        public static readonly RoutedEvent ItemSelectionChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ItemSelectionChanged), RoutingStrategy.Bubble, typeof(ItemSelectionChangedEventHandler), typeof(Selector));

        private readonly System.Collections.ObjectModel.ObservableCollection<object> _selectedItems =
            new System.Collections.ObjectModel.ObservableCollection<object>();

        public Selector()
        {
            _selectedItems.CollectionChanged += (s, e) =>
            {
                foreach (object item in e.OldItems ?? new object[0]) RaiseEvent(new ItemSelectionChangedEventArgs(this, item, false));
                foreach (object item in e.NewItems ?? new object[0]) RaiseEvent(new ItemSelectionChangedEventArgs(this, item, true));
            };
        }

        public event ItemSelectionChangedEventHandler ItemSelectionChanged
        {
            add { AddHandler(ItemSelectionChangedEvent, value); }
            remove { RemoveHandler(ItemSelectionChangedEvent, value); }
        }

        public IList SelectedItems => _selectedItems;
    }

    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);

    public class ItemSelectionChangedEventArgs : RoutedEventArgs
    {
        public ItemSelectionChangedEventArgs(object source, object item, bool isSelected) : base(Selector.ItemSelectionChangedEvent, source)
        {
            Item = item;
            IsSelected = isSelected;
        }

        public object Item { get; }
        public bool IsSelected { get; }
    }
}
