/*
 * Contract for a map overlay showing Unit position history and trails, driven through its
 * presenter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System.Windows.Media.Animation;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal interface IPositionHistoryMapOverlayView
	{
		void SetEntities( ObservableCollection< Unit > units );
		/// <summary>
		/// Redraws everything, while RedrawTrail limits the update to the given units.
		/// </summary>
		void Redraw();
		void RedrawTrail( IEnumerable<Unit> units );

		PositionHistoryMapOverlayPresenter Presenter { get; set; }
	}
}
