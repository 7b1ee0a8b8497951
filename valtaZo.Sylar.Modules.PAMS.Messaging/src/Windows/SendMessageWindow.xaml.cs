/*
 * Dialog for composing an operator message. It is either a new message with the recipient controls
 * shown, or a reply with them hidden and the recipient named in the title. Callers fill
 * PredefinedMessages and Devices, show the window, and read Result, Text and ExpireTime after it
 * closes. The chosen expiry is written to the application settings when the message is sent.
 */
using System.Collections.Generic;
using System.Windows;
using valtaZo.Sylar.Modules.PAMS.Messaging.Properties;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Windows
{
    public partial class SendMessageWindow
    {
        #region Constructors
        public SendMessageWindow()
        {
            InitializeComponent();
            // Restores the expiry that was chosen the last time the send button was clicked.
            ExpireTime = Settings.Default.LastExpiryTime;
        }

        public SendMessageWindow(string recipient)
        {
            InitializeComponent();

            _toLabel.Visibility =
                _toControl.Visibility = Visibility.Collapsed;

            Title = "Reply to " + recipient;
        }
        #endregion

        #region Methods
        private void _sendButton_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Settings.Default.LastExpiryTime = ExpireTime;

            Close();
        }

        private void _cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = false;

            Close();
        }
        #endregion

        #region Properties
        public string[] PredefinedMessages
        {
            get { return _predefinedMessagesListBox.ItemsSource as string[]; }
            set { _predefinedMessagesListBox.ItemsSource = value; }
        }

        public ExpiryTime ExpireTime
        {
            get
            {
                // Falls back to EndOfShift whenever neither of the first two buttons is checked,
                // including when no button is checked at all.
                if (_expiresIn10MinutesRadioButton.IsChecked == true)
                {
                    return ExpiryTime.In10Minutes;
                }
                else if (_expiresIn1HouRadioButton.IsChecked == true)
                {
                    return ExpiryTime.In1Hour;
                }
                else
                {
                    return ExpiryTime.EndOfShift;
                }
            }
            set
            {
                // Each of the three known values checks exactly one of the three buttons and
                // clears the others.
                _expiresIn10MinutesRadioButton.IsChecked = value == ExpiryTime.In10Minutes;
                _expiresIn1HouRadioButton.IsChecked = value == ExpiryTime.In1Hour;
                _expiresEndOfShiftRadioButton.IsChecked = value == ExpiryTime.EndOfShift;
            }
        }

        public string Text
        {
            get { return _messageTextBox.Text; }
        }

        public IEnumerable<Device> Devices
        {
            get { return _deviceItemsControl.ItemsSource as IEnumerable<Device>; }
            set { _deviceItemsControl.ItemsSource = value; }
        }

        /// <summary>
        /// Null until a button is clicked, so a window closed any other way leaves it null. Send
        /// sets it to true and cancel sets it to false.
        /// </summary>
        public bool? Result { get; private set; }
        #endregion

        #region Event Handlers
        private void TextBlock_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking a device entry clears IsSelected on that device's unit. Entries whose data
            // is not a Device, or whose device has no Unit, are left alone.
            Device device = (sender as FrameworkElement).DataContext as Device;
            if (device != null && device.Unit != null)
            {
                device.Unit.IsSelected = false;
            }
        }
        #endregion
    }
}
