/*
 * View model for the Nexis webpage menu item. Its command opens a browser address built from the
 * current device's IP address and a configured port. Any failure to start it is shown in a message
 * box and not rethrown.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using valtaZo.Sylar.Common;
	using valtaZo.Sylar.Modules.PAMS.Server.Properties;
	using Microsoft.Practices.Prism.Commands;
	using Microsoft.Practices.Prism.Events;
	using System;
	using System.Diagnostics;
	using System.Windows;

	/// <summary>
	/// Load and unload only pass through to the base context view model, which supplies Device.
	/// </summary>
	internal class NexisWebpageUnitContextMenuViewModel: PamsUnitContextViewModel
	{
		public NexisWebpageUnitContextMenuViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot)
			: base(eventAggregator, serverRoot)
		{
			OpenNexisWebpageCommand = new DelegateCommand(ExecuteOpenNexisWebpage);
		}

		public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
		{
			base.ViewLoaded(context);
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();
		}

		public DelegateCommand OpenNexisWebpageCommand { get; }

		private void ExecuteOpenNexisWebpage()
		{
			try
			{
				Process.Start($"http://{Device.IPAddress}:{Settings.Default.ManagePamsWebPort}/home.php");
			}
			catch (Exception ex)
			{
				MessageBox.Show("Failed to open the Nexis webpage: " + ex.Message);
			}
		}
	}
}
