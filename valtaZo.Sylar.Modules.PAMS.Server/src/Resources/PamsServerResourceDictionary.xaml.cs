using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Resources
{
    /// <summary>
    /// The module's shared resources (the keys of <see cref="ResourceKeys"/>), merged into the application resources.
    /// </summary>
    public partial class PamsServerResourceDictionary : ResourceDictionary
    {
        public PamsServerResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
