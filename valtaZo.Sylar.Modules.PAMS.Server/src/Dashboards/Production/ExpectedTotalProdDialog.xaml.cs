/*
 * Modal dialog that binds to itself to edit an expected production total. OK sets DialogResult to
 * true and closes the window, after which a ShowDialog caller reads ExpectedTotal. The command is
 * always enabled, and CanExecuteChanged is raised only when the total actually changes.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for ExpectedTotalProdDialog.xaml
    /// </summary>
    public partial class ExpectedTotalProdDialog : Window
    {
        private double _expectedTotal;

        public ExpectedTotalProdDialog()
        {
            InitializeComponent();

            //Initialize the OkCommand
            OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);

            // Setting the window as its own DataContext exposes ExpectedTotal and OkCommand to the
            // XAML bindings.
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

        public double ExpectedTotal
        {

            get
            {
                return _expectedTotal;
            }
            set
            {
                if (value != _expectedTotal)
                {
                    _expectedTotal = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
    }
}
