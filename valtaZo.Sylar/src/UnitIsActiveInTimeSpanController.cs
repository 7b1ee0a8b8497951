using System;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// When the time mode, the time span or the active site changes, marks every unit of the active site inactive
    /// and asks the modules (UpdateUnitIsActiveInTimeSpanEventEvent) to mark the units they know active again.
    /// </summary>
    internal class UnitIsActiveInTimeSpanController
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ITimeSpanService _timeSpanService;
        private readonly Root _root;

        public UnitIsActiveInTimeSpanController(IEventAggregator eventAggregator, ITimeSpanService timeSpanService, Root root)
        {
            _eventAggregator = eventAggregator;
            _timeSpanService = timeSpanService;
            _root = root;
        }

        public void Start()
        {
            _root.TimeModeChanged += Update;
            _root.ActiveSiteChanged += Update;
            _timeSpanService.Changed += Update;
        }

        private void Update(object sender, EventArgs e)
        {
            foreach (var unit in _root.ActiveSite.Units)
                unit.IsActiveInTimeSpan = false;

            _eventAggregator.GetEvent<UpdateUnitIsActiveInTimeSpanEventEvent>().Publish(new UpdateUnitIsActiveInTimeSpanEventArgs { Sender = this });
        }
    }
}
