namespace valtaZo.Sylar.Modules.ArcGIS.Views.SdkAttribution
{
    /// <summary>
    /// Credit for the map SDK, shown in the about box.
    /// </summary>
    public partial class SdkAttribution
    {
        public SdkAttribution()
        {
            InitializeComponent();
        }
    }
}
