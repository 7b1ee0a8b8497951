/*
 * Creating the dictionary starts its shared DisplayTimeViewModel resource. InitializeComponent
 * must run first so that the keyed resource exists to be looked up.
 */
using System.Windows;

namespace valtaZo.Sylar.Modules.RemoteAccess.Resources
{
	public partial class RemoteAccessResourceDictionary : ResourceDictionary
	{
        public RemoteAccessResourceDictionary()
        {
            InitializeComponent();
            var displayTimeViewModel = this["DisplayTimeViewModel"] as valtaZo.Sylar.Common.DisplayTimeViewModel;
            displayTimeViewModel.ViewLoaded();
        }
	}
}
