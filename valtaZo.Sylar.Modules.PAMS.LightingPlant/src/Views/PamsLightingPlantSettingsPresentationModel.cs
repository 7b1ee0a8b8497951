namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Views
{
	/// <summary>
	/// Presentation model for view of settings for Pams Lighting Plant
	/// </summary>
	public class PamsLightingPlantSettingsPresentationModel
	{
		/// <summary>
		/// Gets the view this PM is working with.
		/// </summary>
		/// <value>The view.</value>
		public IPamsLightingPlantSettingsView View { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="PamsLightingPlantSettingsPresentationModel"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		public PamsLightingPlantSettingsPresentationModel(IPamsLightingPlantSettingsView view)
		{
			View = view;
			View.Model = this;
		}

		/// <summary>
		/// Gets the header info.
		/// </summary>
		/// <value>The header info.</value>
		public object HeaderInfo
		{
			get { return "PAMS Lighting Plant"; }
		}
	}
}
