/*
 * Handles focus and two popups for the goto panel: a suggestion list under the location text box
 * and a history list. Loaded and Unloaded are forwarded to the GotoViewModel held in DataContext,
 * and Enter presses run its GotoCommand. Escape hands keyboard focus back to the element that had
 * it before.
 */
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Input;
using static valtaZo.Sylar.Infrastructure.Commands;


namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Interaction logic for GotoView.xaml
    /// </summary>
    internal partial class GotoView
    {
        IInputElement _oldFocus;

        public GotoView()
        {
            InitializeComponent();

            Loaded += GotoView_Loaded;
            Unloaded += GotoView_Unloaded;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Remembers the element that held focus before this one, so Escape can return focus
            // there.
            _oldFocus = e.OldFocus;
            base.OnGotKeyboardFocus(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Both popups close whenever the view loses logical focus.
            _identifiedPopup.IsOpen = false;
            _historyPopup.IsOpen = false;
            base.OnLostFocus(e);
        }


        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Escape && _oldFocus != null)
            {
                _oldFocus.Focus();
                e.Handled = true;
            }
            base.OnKeyUp(e);
        }

        void GotoView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        void GotoView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        void _showHistoryButton_Click(object sender, RoutedEventArgs e)
        {
            _identifiedPopup.IsOpen = false;
            // The suggestion popup is closed first so only one list is showing, and selecting
            // index 0 lets arrow keys start from the top entry.
            _historyPopup.IsOpen = true;
            _historyEntitiesItemsControl.Focus();
            _historyEntitiesItemsControl.SelectedIndex = 0;
        }

        void _locationTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // StaysOpen true keeps suggestions visible while typing; the LostFocus handler sets it
            // back to false so a click elsewhere can close the popup.
            _identifiedPopup.StaysOpen = true;
            _identifiedPopup.IsOpen = true;
        }

        void _locationTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            _identifiedPopup.StaysOpen = false;
        }

        void _locationTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.Down)
            {
                // Tab or Down moves focus into the suggestion list and selects its first entry.
                _identifiedEntitiesItemsControl.Focus();
                _identifiedEntitiesItemsControl.SelectedIndex = 0;
                e.Handled = true;
            }
            else if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // Passing null makes the view model go to its current suggestion, which is the
                // highest-relevance match.
                Model.GotoCommand.Execute(null);
                e.Handled = true;
            }
        }

        void _identifiedEntitiesItemsControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && _identifiedEntitiesItemsControl.SelectedItem != null)
            {
                if (_identifiedEntitiesItemsControl.SelectedItem is Infrastructure.IdentifiedEntity identifiedEntity)
                {
                    Model.GotoCommand.Execute(identifiedEntity);
                }

                // Focus returns to the text box after Enter on a selected item, whether or not it
                // was an IdentifiedEntity.
                _locationTextBox.Focus();
                e.Handled = true;
            }
        }
        #region Public Properties

        #region Model Property

        /// <summary>
        /// Unity injects the view model through this property; it is stored only as DataContext, so
        /// XAML bindings and Model refer to the same object.
        /// </summary>
        [Dependency]
        public GotoViewModel Model
        {
            get { return DataContext as GotoViewModel; }
            set { DataContext = value; }
        }

        #endregion //Model Property
        #endregion //Public Properties
    }
}
