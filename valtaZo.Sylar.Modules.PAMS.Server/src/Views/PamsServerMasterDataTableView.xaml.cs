namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using System.Windows.Controls;

    using Infrastructure;

    using Microsoft.Practices.Unity;

    /// <summary>
    /// Interaction logic for PamsServerMasterDataTableView.xaml
    /// </summary>
    internal partial class PamsServerMasterDataTableView : UserControl, IProvideHeader
    {
        public PamsServerMasterDataTableView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the instance of the PamsServerMasterDataTableViewModel
        /// </summary>
        [Dependency]
        public PamsServerMasterDataTableViewModel Model
        {
            get
            {
                return this.DataContext as PamsServerMasterDataTableViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Returns the header of the table.
        /// </summary>
        public object HeaderInfo => "Master Data";
    }
}
