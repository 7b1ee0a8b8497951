/*
 * Contract for a map overlay that shows Event entities, driven through its
 * EventsMapOverlayPresenter.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Unity;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal interface IEventsMapOverlayView
	{
        EventsMapOverlayPresenter Presenter { get; set; }

        void SetEntities(ObservableCollection<Event> events);
        /// <summary>
        /// Lets callers skip redrawing an event this overlay does not hold.
        /// </summary>
        bool HasEntity(Event ev);
        void RedrawEvent(Event ev);
        /// <summary>
        /// Queues a redraw of events rather than redrawing a single one.
        /// </summary>
        void DispatchRedrawEvents();
    }

}
