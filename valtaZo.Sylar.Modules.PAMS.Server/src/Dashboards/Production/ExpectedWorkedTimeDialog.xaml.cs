/*
 * Modal dialog, bound to itself, for editing an expected worked time. A button spinner adds or
 * removes 30 minutes on each spin, and the handler writes the result into the spinner's TextBlock.
 * OK sets DialogResult to true and closes the window, so the caller then reads ExpectedWorkTime.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using Microsoft.Practices.Prism.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for ExpectedWorkedTimeDialog.xaml
    /// </summary>
    public partial class ExpectedWorkedTimeDialog : Window
    {
        private TimeSpan _expectedWorkedTime;

        public ExpectedWorkedTimeDialog()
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
        /// Each step is exactly 30 minutes and nothing limits the value, so it can pass 24 hours or
        /// fall below zero.
        /// </summary>
        void WorkTime_Spinned(object sender, SpinEventArgs e)
        {
            if(e.Direction == SpinDirection.Increase)
            {
                //Add 30 minutes for an increase
                this.ExpectedWorkTime =
                    this.ExpectedWorkTime.Add(TimeSpan.FromMinutes(30));
            }
            else
            {
                //Subtract 30 minutes for decrease
                this.ExpectedWorkTime =
                    this.ExpectedWorkTime.Subtract(TimeSpan.FromMinutes(30));
            }

            //Update the text
            var btn = sender as ButtonSpinner;
            // This requires the sender to be a ButtonSpinner whose Content is a TextBlock;
            // anything else leaves tb null and the next line throws.
            var tb = btn.Content as TextBlock;
            // Total hours are shown, with a minus sign when negative, so 24:30:00 keeps its day.
            var duration = this.ExpectedWorkTime.Duration();
            tb.Text = (this.ExpectedWorkTime < TimeSpan.Zero ? "-" : "") +
                ((long)duration.TotalHours).ToString("00") + duration.ToString(@"\:mm\:ss");
        }

        public TimeSpan ExpectedWorkTime
        {

            get
            {
                return _expectedWorkedTime;
            }
            set
            {
                if (value != _expectedWorkedTime)
                {
                    _expectedWorkedTime = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
    }
}
