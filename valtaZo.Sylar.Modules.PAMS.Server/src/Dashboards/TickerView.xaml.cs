/*
 * Code-behind for an items control whose ticker scrolls only when its items are wider than the
 * host window. When the inner list box changes size, its width is compared with the width of the
 * window's content panel. If the list is wider, the first item is added to the bound collection a
 * second time so a copy can roll in behind it, and the "tickerGo" storyboard starts at a speed
 * scaled by the width ratio. Otherwise the extra copy is removed and the "tickerStop" storyboard
 * runs. TickerItemTemplate is a dependency property that holds the item template.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public partial class TickerView : ItemsControl
    {
        public static readonly DependencyProperty TickerItemTemplateProperty =
            DependencyProperty.Register("TickerItemTemplate", typeof(DataTemplate), typeof(TickerView), new PropertyMetadata(null));

        public DataTemplate TickerItemTemplate
        {
            get { return (DataTemplate)GetValue(TickerItemTemplateProperty); }
            set { SetValue(TickerItemTemplateProperty, value); }
        }

        public TickerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The casts require the sender to be the ListBox holding the items and the control to sit
        /// in a Window whose Content is a Panel; otherwise they throw.
        /// </summary>
        private void _ticker_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Get the size of the listbox
            var tickerHeaderContainerSize = ((ListBox)sender).ActualWidth;

            //Get the size of the parent window
            var windowSize = ((Panel)Window.GetWindow(this).Content).ActualWidth;

            if (tickerHeaderContainerSize > windowSize)
            {
                //We have a problem, the ticker items container is larger then the window itself

                //Add an extra item, so that we have a second version to roll
                if (Items.Count == 1)
                {
                    //We are allowed to add
                    if (((IEditableCollectionView)Items).CanAddNew)
                    {
                        // The same view model instance goes in twice, so both rows show identical
                        // data; the cast requires ItemsSource to be an ObservableCollection of
                        // TickerViewModel.
                        var item = Items.GetItemAt(0);

                        //We always want to use the same item template, so always call the same viewmodels
                        ((ObservableCollection<TickerViewModel>)ItemsSource).Add(item as TickerViewModel);
                    }
                }

                //Set the animation for rolling
                var storyboard = ((ListBox)sender).FindResource("tickerGo") as Storyboard;

                //Determine size ratio
                var sizeRatio = windowSize / tickerHeaderContainerSize;

                //Adjust the speed of the rolling
                storyboard.Begin();
                // Example: a window 1000 wide and a list 2000 wide give a ratio of 0.5, so the
                // storyboard plays at half speed.
                storyboard.SetSpeedRatio(sizeRatio);
            }
            else
            {
                //We should remove the extra item again
                if (Items.Count > 1)
                {
                    IEditableCollectionView items = Items;

                    //We are allowed to delete items (don't know what the object is)
                    if (items.CanRemove)
                    {
                        // Index 1 is the copy added in the wider branch; the item at index 0
                        // stays.
                        var item = Items.GetItemAt(1);
                        items.Remove(item);
                    }
                }

                //Stop the rotating
                var storyboard = ((ListBox)sender).FindResource("tickerStop") as Storyboard;
                storyboard.Begin();
            }
        }
    }
}
