/*
 * Exposes as Device the model's device whose name equals the name of the unit in context. It is
 * null when there is no unit or no match. The lookup runs again whenever the unit changes and
 * whenever the model's devices change. While loaded, the view model holds a reference on the
 * model's device counter. Load and unload subscribe and unsubscribe in pairs.
 */
using System.Linq;
using Microsoft.Practices.Prism;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// The guidance device (file server machine) whose name matches the unit in context.
    /// </summary>
    public class MachineGuidanceUnitContextViewModel : UnitContextViewModel
    {
        private readonly Model _model;
        private Device _device;

        public MachineGuidanceUnitContextViewModel(Model model)
        {
            _model = model;
        }

        public Device Device
        {
            get { return _device; }
            private set
            {
                // No change is raised when the lookup returns the same device.
                if (value != _device)
                {
                    _device = value;
                    RaisePropertyChanged(nameof(Device));
                }
            }
        }

        public override void ViewLoaded(ObservableObject<object> context)
        {
            _model.DevicesEntitiesChanged += Model_DevicesEntitiesChanged;
            _model.DevicesReferenceCounter.Increment(this);
            base.ViewLoaded(context);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _model.DevicesEntitiesChanged -= Model_DevicesEntitiesChanged;
            _model.DevicesReferenceCounter.Decrement(this);
        }

        protected override void OnUnitChanged()
        {
            base.OnUnitChanged();
            UpdateDevice();
        }

        private void Model_DevicesEntitiesChanged(object sender, EntitiesChangedEventArgs e)
        {
            UpdateDevice();
        }

        private void UpdateDevice()
        {
            // When several devices share the unit's name, the first in the model's order is used.
            Device = Unit == null ? null : _model.Devices.FirstOrDefault(d => d.Name == Unit.Name);
        }
    }
}
