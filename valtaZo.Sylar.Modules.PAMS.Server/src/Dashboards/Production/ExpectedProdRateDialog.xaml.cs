/*
 * Modal dialog that binds to itself to edit one expected production rate. The OK command sets
 * DialogResult to true and closes the window, so a caller using ShowDialog reads ExpectedRate
 * afterwards. The command can always execute, and the setter raises CanExecuteChanged only when
 * the value actually differs.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for ExpectedProdRateDialog.xaml
    /// </summary>
    public partial class ExpectedProdRateDialog : Window
    {
        private double _expectedRate;

        public ExpectedProdRateDialog()
        {
            InitializeComponent();

            //Initialize the OkCommand
            OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
            
            // Binding to itself lets the XAML reach ExpectedRate and OkCommand directly.
            Loaded += (s, e) => DataContext = this;
        }

        void ExecuteOk()
        {
            DialogResult = true;
            this.Close();
        }

        bool CanExecuteOk()
        {
            return true;
        }

        public DelegateCommand OkCommand { get; private set; }

        public double ExpectedRate
        {

            get
            {
                return _expectedRate;
            }
            set
            {
                if (value != _expectedRate)
                {
                    _expectedRate = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }


    }
}
