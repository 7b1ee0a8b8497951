/*
 * Base view model that keeps Resource equal to the loader's entry for the current unit's key, with
 * subclasses supplying that key through GetResourceKey. It recomputes when the unit is replaced,
 * when one of the listed unit properties changes, and when the loader raises ResourcesChanged. The
 * loader subscription exists only between ViewLoaded and ViewUnloaded. The unit's PropertyChanged
 * subscription follows the unit through OnUnitChanging.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.UnitModels.Views
{
    public abstract class UnitResourceViewModel : UnitContextViewModel
    {
        private readonly ResourceLoader _resourceLoader;
        /// <summary>
        /// Last resolved resource; null while there is no unit.
        /// </summary>
        private object _resource;


        public UnitResourceViewModel(ResourceLoader resourceLoader)
        {
            _resourceLoader = resourceLoader;
        }

        protected abstract string GetResourceKey(Unit unit);

        public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
        {
            base.ViewLoaded(context);

            RegisterEventHandlers();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            _resourceLoader.ResourcesChanged += _resourceLoader_ResourcesChanged;
        }


        private void UnregisterEventHandlers()
        {
            // Also detaches from the current unit, because the unloaded view no longer shows it.
            _resourceLoader.ResourcesChanged -= _resourceLoader_ResourcesChanged;

            if (Unit != null)
            {
                Unit.PropertyChanged -= Unit_PropertyChanged;
            }
        }

        /// <summary>
        /// Moves the property-change handler from the old unit to the new one, so a replaced unit
        /// no longer triggers updates.
        /// </summary>
        protected override void OnUnitChanging(Unit oldUnit, Unit newUnit)
        {
            base.OnUnitChanging(oldUnit, newUnit);

            if (oldUnit != null)
            {
                oldUnit.PropertyChanged -= Unit_PropertyChanged;
            }

            if (newUnit != null)
            {
                newUnit.PropertyChanged += Unit_PropertyChanged;
            }
        }

        protected override void OnUnitChanged()
        {
            base.OnUnitChanged();

            UpdateResouce();
        }

        private void _resourceLoader_ResourcesChanged(object sender, EventArgs e)
        {
            UpdateResouce();
        }


        private void Unit_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these property names trigger a recompute; any other change leaves Resource as
            // it is.
            if (e.PropertyName == nameof(Unit.DeviceCategory) ||
                e.PropertyName == nameof(Unit.DeviceModel) ||
                e.PropertyName == nameof(Unit.DeviceVendorId) ||
                e.PropertyName == nameof(Unit.Name) ||
                e.PropertyName == nameof(Unit.Site))
            {
                UpdateResouce();
            }
        }

        private void UpdateResouce()
        {
            if (Unit != null)
            {
                var key = GetResourceKey(Unit);

                // Unless GetResourceKey fell back to the default key, this key has already passed
                // a Contains check against the same dictionary.
                Resource = _resourceLoader.Resources[key];
            }
            else
            {
                Resource = null;
            }
        }

        protected ResourceLoader ResourceLoader => _resourceLoader;

        public object Resource
        {
            get
            {
                return _resource;
            }
            set
            {
                // Using != on object compares references. Assigning the same instance raises no
                // PropertyChanged, while an equal but distinct object does.
                if (value != _resource)
                {
                    _resource = value;

                    RaisePropertyChanged(nameof(Resource));
                }
            }
        }
    }
}
