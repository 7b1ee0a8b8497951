/*
 * Modal dialog, bound to itself, for editing an expected loading time. A button spinner moves the
 * time up or down in 30-minute steps, and the handler writes the new value into the spinner's
 * TextBlock itself. OK sets DialogResult to true and closes the window, so a ShowDialog caller
 * then reads ExpectedLoadingTime.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using Microsoft.Practices.Prism.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for ExpectedLoadingTimeDialog.xaml
    /// </summary>
    public partial class ExpectedLoadingTimeDialog : Window
    {
        private TimeSpan _expectedLoadingTime;

        public ExpectedLoadingTimeDialog()
        {
            InitializeComponent();

            //Initialize the OkCommand
            OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);

            Loaded += (s, e) => DataContext = this;
        }

        public DelegateCommand OkCommand { get; private set; }

        void ExecuteOk()
        {
            DialogResult = true;
            this.Close();
        }

        bool CanExecuteOk()
        {
            return true;
        }

        /// <summary>
        /// Each spin changes the time by exactly 30 minutes, and nothing limits the result: a
        /// decrease from 00:15:00 gives -00:15:00.
        /// </summary>
        void LoadingTime_Spinned(object sender, SpinEventArgs e)
        {
            if(e.Direction == SpinDirection.Increase)
            {
                //Add 30 minutes for an increase
                this.ExpectedLoadingTime =
                    this.ExpectedLoadingTime.Add(TimeSpan.FromMinutes(30));
            }
            else
            {
                //Subtract 30 minutes for decrease
                this.ExpectedLoadingTime =
                    this.ExpectedLoadingTime.Subtract(TimeSpan.FromMinutes(30));
            }

            //Update the text
            var btn = sender as ButtonSpinner;
            // The sender must be a ButtonSpinner whose Content is a TextBlock; otherwise tb is
            // null and the next line throws.
            var tb = btn.Content as TextBlock;
            // The constant "c" format shows the sign and whole days, so 1 day 01:30 is
            // displayed as 1.01:30:00.
            tb.Text = this.ExpectedLoadingTime.ToString("c");
        }

        public TimeSpan ExpectedLoadingTime
        {

            get
            {
                return _expectedLoadingTime;
            }
            set
            {
                if (value != _expectedLoadingTime)
                {
                    _expectedLoadingTime = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
    }
}
