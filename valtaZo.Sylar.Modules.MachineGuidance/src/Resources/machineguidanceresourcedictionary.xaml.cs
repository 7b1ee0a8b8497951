/*
 * Code-behind for a resource dictionary that loads its XAML and then starts the
 * DisplayTimeViewModel defined in it.
 */
using valtaZo.Sylar.Common;
using System.Windows;
using System.Windows.Markup;

namespace valtaZo.Sylar.Modules.MachineGuidance.Resources
{
    /// <summary>
    /// Interaction logic for MachineGuidanceResourceDictionary.xaml
    /// </summary>
    public partial class MachineGuidanceResourceDictionary : ResourceDictionary {
		public MachineGuidanceResourceDictionary() {
			// This must run first because it creates the resources. The lookup that follows needs
			// the "DisplayTimeViewModel" key to hold that type, or the call on the null cast
			// throws.
			InitializeComponent();
			(this["DisplayTimeViewModel"] as DisplayTimeViewModel).ViewLoaded();
		}
    }
}
