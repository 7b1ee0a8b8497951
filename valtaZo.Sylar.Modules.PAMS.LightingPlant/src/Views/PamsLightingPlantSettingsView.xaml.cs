using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Views
{
	/// <summary>
	/// Interaction logic for PamsLightingPlantSettingsView.xaml
	/// </summary>
	public partial class PamsLightingPlantSettingsView : UserControl, IPamsLightingPlantSettingsView
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PamsLightingPlantSettingsView"/> class.
		/// </summary>
		public PamsLightingPlantSettingsView()
		{
			InitializeComponent();
		}

        #region IPamsLightingPlantSettingsView Members

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        public PamsLightingPlantSettingsPresentationModel Model
        {
            get => DataContext as PamsLightingPlantSettingsPresentationModel;
            set { if (value != (DataContext as PamsLightingPlantSettingsPresentationModel)) { DataContext = value; } }
        }

        #endregion
    }
}
