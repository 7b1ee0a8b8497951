/*
 * Gives a unit's context view its lighting plant and on/off commands. The base class supplies the
 * selected Device, and this class finds the plant holding that same Device object in the shared
 * list. While the view is loaded it watches the list and the chosen plant, and it re-evaluates
 * both commands whenever either changes. ViewLoaded must run before the commands track anything,
 * and ViewUnloaded detaches every handler. Unlike the static commands, these commands only set the
 * desired state and report no issue.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    public class LightingPlantUnitContextViewModel : Server.PamsUnitContextViewModel
    {
        /// <summary>
        /// Plant whose Device is the same object as the base class's Device; null when no device is
        /// set or none matches.
        /// </summary>
        private PamsLightingPlant _pamsLightingPlant;

        public LightingPlantUnitContextViewModel(IEventAggregator eventAggregator, Server.ServerRoot serverRoot) :
            base(eventAggregator, serverRoot)
        {
            TurnOnCommand = new DelegateCommand(ExecuteTurnOn, CanExecuteTurnOn);
            TurnOffCommand = new DelegateCommand(ExecuteTurnOff, CanExecuteTurnOff);
        }

        /// <summary>
        /// Only the collection is watched here; the per-plant PropertyChanged subscription is moved
        /// by UpdateLightingPlant.
        /// </summary>
        private void RegisterEventHandlers()
        {
            PamsLightingPlantRoot.Instance.LightingPlants.CollectionChanged += LightingPlants_CollectionChanged;
        }

        private void UnregisterEventHandlers()
        {
            PamsLightingPlantRoot.Instance.LightingPlants.CollectionChanged -= LightingPlants_CollectionChanged;
            if (LightingPlant != null)
            {
                LightingPlant.PropertyChanged -= LightingPlant_PropertyChanged;
            }
        }

        /// <summary>
        /// Detaches from the old plant before the new lookup, so a plant that is replaced or
        /// removed stops driving this view model's commands. The setter raises can-execute changes
        /// only when the reference actually changes.
        /// </summary>
        private void UpdateLightingPlant()
        {
            if (LightingPlant != null)
            {
                LightingPlant.PropertyChanged -= LightingPlant_PropertyChanged;
            }

            if (Device != null)
            {
                // Uses reference equality on Device, not the name, so a plant recreated for the
                // same device object is found again.
                LightingPlant = PamsLightingPlantRoot.Instance.LightingPlants.FirstOrDefault(l => l.Device == Device);
            }
            else
            {
                LightingPlant = null;
            }

            if (LightingPlant != null)
            {
                LightingPlant.PropertyChanged += LightingPlant_PropertyChanged;
            }
        }

        private void ExecuteTurnOn()
        {
            // Only sets the desired state; the plant sends the request, and no issue is reported
            // here.
            LightingPlant.DesiredEngineState = EngineState.On;
        }

        private bool CanExecuteTurnOn()
        {
            if (!Properties.Settings.Default.IsLightingPlantCommandsEnabled)
            {
                return false;
            }

            // StatusRecord.EngineState is the last polled value and DesiredEngineState the last
            // requested one; both must allow the switch.
            if (LightingPlant == null ||
                LightingPlant.StatusRecord == null ||
                LightingPlant.StatusRecord.EngineState != EngineState.Off ||
                LightingPlant.DesiredEngineState == EngineState.On)
            {
                return false;
            }

            return true;
        }

        private void ExecuteTurnOff()
        {
            LightingPlant.DesiredEngineState = EngineState.Off;
        }


        private bool CanExecuteTurnOff()
        {
            if (!Properties.Settings.Default.IsLightingPlantCommandsEnabled)
            {
                return false;
            }

            if (LightingPlant == null ||
                LightingPlant.StatusRecord == null ||
                LightingPlant.StatusRecord.EngineState != EngineState.On ||
                LightingPlant.DesiredEngineState == EngineState.Off)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs when the base reports a new device, so the commands follow the newly selected unit.
        /// </summary>
        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            UpdateLightingPlant();
        }

        protected virtual void OnLightingPlantChanged()
        {
            TurnOffCommand.RaiseCanExecuteChanged();
            TurnOnCommand.RaiseCanExecuteChanged();
        }


        #region View lifetime events

        /// <summary>
        /// Registers before the lookup, so a plant added just after the lookup is still caught by
        /// the collection handler.
        /// </summary>
        public override void ViewLoaded(ObservableObject<object> context)
        {
            base.ViewLoaded(context);
            RegisterEventHandlers();
            UpdateLightingPlant();
        }

        /// <summary>
        /// Unsubscribes before base teardown; otherwise the singleton list and the plant would keep
        /// this view model reachable and updating after the view is gone.
        /// </summary>
        public override void ViewUnloaded()
        {
            UnregisterEventHandlers();
            base.ViewUnloaded();
        }

        #endregion

        private void LightingPlants_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateLightingPlant();
        }

        /// <summary>
        /// Any plant property change, including each new polled status record, re-evaluates both
        /// commands; the property name is not checked.
        /// </summary>
        private void LightingPlant_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TurnOffCommand.RaiseCanExecuteChanged();
            TurnOnCommand.RaiseCanExecuteChanged();
        }

        public PamsLightingPlant LightingPlant
        {
            get
            {
                return _pamsLightingPlant;
            }

            // Private, so only UpdateLightingPlant chooses the plant.
            private set
            {
                if (value != _pamsLightingPlant)
                {
                    _pamsLightingPlant = value;
                    RaisePropertyChanged("LightingPlant");
                    OnLightingPlantChanged();
                }
            }
        }

        public DelegateCommand TurnOnCommand { get; set; }
        public DelegateCommand TurnOffCommand { get; set; }

    }
}
