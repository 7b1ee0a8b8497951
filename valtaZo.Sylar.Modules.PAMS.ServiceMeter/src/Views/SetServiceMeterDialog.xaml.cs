/*
 * Modal dialog that binds to itself. Each change to MeterHours re-evaluates the OK command, which
 * stays disabled while the form reports validation errors. On OK the dialog sets DialogResult to
 * true, which ShowDialog returns to the caller.
 */
namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter.Views {
    using System;
    using System.Windows;

    using valtaZo.Sylar.Common;

    using Microsoft.Practices.Prism.Commands;

    public partial class SetServiceMeterDialog {
        #region Fields

        private Double _totalMeterHours;

        #endregion

        #region  Constructors and Destructors

        public SetServiceMeterDialog() {
            InitializeComponent();
            // The command is created before any MeterHours assignment, because the setter calls
            // RaiseCanExecuteChanged on it.
            OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
            DataContext = this;
        }

        public DelegateCommand OkCommand { get; private set; }

        public Double MeterHours {
            get => _totalMeterHours;
            set {
                // Assigning an equal value does nothing, so the command is not re-queried
                // needlessly.
                if (value != _totalMeterHours) {
                    _totalMeterHours = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion
        #region The private methods

        private void ExecuteOk() {
            DialogResult = true;
            Close();
        }

        private Boolean CanExecuteOk() {
            return !this.FormHasErrors();
        }

        #endregion
    }
}
