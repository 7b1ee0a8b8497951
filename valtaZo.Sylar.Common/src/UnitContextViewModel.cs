/*
 * Base view model exposing a Unit, taken either once from the view or from a context object whose
 * property changes it follows. OnUnitChanging sees the old and new units before the switch, and
 * OnUnitChanged runs after the field is set and before PropertyChanged is raised. A change is
 * detected by reference, not by equality.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using System.ComponentModel;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.ViewModel;
    using valtaZo.Sylar.Infrastructure;

    public class UnitContextViewModel : NotificationObject
    {
        private ObservableObject<object> _context;
        private Unit _unit;

        public Unit Unit
        {
            get { return _unit; }
            private set
            {
                if (!ReferenceEquals(value, _unit))
                {
                    OnUnitChanging(_unit, value);
                    _unit = value;
                    OnUnitChanged();
                    RaisePropertyChanged("Unit");
                }
            }
        }

        protected virtual void OnUnitChanging(Unit oldUnit, Unit newUnit)
        {
        }

        protected virtual void OnUnitChanged()
        {
        }

        public virtual void ViewLoaded(ObservableObject<object> context)
        {
            _context = context;
            RegisterEventHandlers();

            // Subscribing comes before the first read, and any later property change on the
            // context re-reads its value; a value that is not a Unit gives null.
            UpdateUnit();
        }

        public virtual void ViewLoaded(Unit context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("unit");
            }

            Unit = context;
            // This subscribes only if a context was stored by an earlier ViewLoaded call.
            RegisterEventHandlers();
        }

        public virtual void ViewUnloaded()
        {
            // The current unit is kept after unloading; only change tracking stops.
            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            if (_context != null)
            {
                _context.PropertyChanged += _context_PropertyChanged;
            }
        }

        private void UnregisterEventHandlers()
        {
            if (_context != null)
            {
                _context.PropertyChanged -= _context_PropertyChanged;
            }
        }

        private void _context_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateUnit();
        }

        private void UpdateUnit()
        {
            Unit = _context.Value as Unit;
        }
    }
}
