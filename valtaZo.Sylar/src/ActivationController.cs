/*
 * Records every entity published in an ActivateEvent in ActivationHistoryService, and lets
 * keyboard shortcuts step back and forward through that history. Start wires both the subscription
 * and the main window's KeyDown handler, so Application.Current.MainWindow must already exist when
 * Start is called.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
	internal class ActivationController
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly ActivationHistoryService _activationHistoryService;

		public ActivationController(IEventAggregator eventAggregator, ActivationHistoryService activationHistoryService)
		{
			_eventAggregator = eventAggregator;
			_activationHistoryService = activationHistoryService;
		}

		private void RegisterEventHandlers()
		{
			// The handler runs on the UI thread, and the true argument keeps a strong reference so
			// the subscription is not dropped when nothing else holds the controller.
			_eventAggregator.GetEvent<ActivateEvent>().Subscribe(HandleActivate, ThreadOption.UIThread, true);

			Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;
		}

		private void MainWindow_KeyDown(object sender, KeyEventArgs e)
		{
			if (!e.Handled)
			{
				// The event is marked handled up front and reset at the end only when no shortcut
				// matched. Alt+arrow combinations arrive as SystemKey, not Key.
				e.Handled = true;
				if ((e.SystemKey == Key.Left && (e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0)
					|| (e.Key == Key.Back || e.Key == Key.BrowserBack))
				{
					_activationHistoryService.ActivateBack();
					return;
				}

				if ((e.SystemKey == Key.Right && (e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0)
				    || e.Key == Key.BrowserForward)
				{
					_activationHistoryService.ActivateForward();
					return;
				}

				e.Handled = false;
			}
		}

		private void HandleActivate(ActivateEventArgs e)
		{
			// don't care about instance, whichever receives activation first should handle activation
			_activationHistoryService.Add(e.Entity);
		}

		public void Start()
		{
			RegisterEventHandlers();
		}
	}
}
