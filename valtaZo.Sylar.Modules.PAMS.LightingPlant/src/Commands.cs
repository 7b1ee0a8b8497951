/*
 * Provides static engine on/off commands keyed by unit name over the shared plant list. Executing
 * one sets the plant's desired engine state, which the plant turns into a network request, and
 * then reports the action as a warning issue through the event aggregator. The can-execute checks
 * allow a switch only toward the state opposite the last reported one, and only while the settings
 * flag enables plant commands.
 */
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.LightingPlant.Properties;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    public class Commands
    {
        private static DelegateCommand<string> TurnOnCommand { get; } = new DelegateCommand<string>(ExecuteTurnOn, CanExecuteTurnOn);
        private static DelegateCommand<string> TurnOffCommand { get; } = new DelegateCommand<string>(ExecuteTurnOff, CanExecuteTurnOff);


        /// <summary>
        /// Matches on device name. An unknown name throws ApplicationException instead of returning
        /// null; the can-execute checks below look the plant up directly and return false for such
        /// a name.
        /// </summary>
        private static PamsLightingPlant FindLightingPlant(string unitName)
        {
            var lightingPlant = PamsLightingPlantRoot.Instance.LightingPlants.FirstOrDefault(l => l.Device.Name == unitName);
            if (lightingPlant == null)
                throw new ApplicationException(String.Format("No lighting plant found with name '{0}'", unitName));
            return lightingPlant;
        }

        private static void ExecuteTurnOn(string unitName)
        {
            // Setting the property sends the request at once, and send failures are caught inside
            // the plant, so the issue below is still published after a failed send. If the plant
            // is already On the setter does nothing, but the report still goes out.
            FindLightingPlant(unitName).DesiredEngineState = EngineState.On;

            var eventArgs = new ReportIssueEventArgs(null, "Lighting plant turned on", unitName, IssueLevel.Warning, string.Empty);
            IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            // By this point the state change has already been made; without an aggregator only the
            // issue report is skipped.
            if (eventAggregator == null)
                return;

            eventAggregator.GetEvent<ReportIssueEvent>().Publish(eventArgs);
        }

        private static bool CanExecuteTurnOn(string unitName)
        {
            var lightingPlant = PamsLightingPlantRoot.Instance.LightingPlants.FirstOrDefault(l => l.Device.Name == unitName);

            if (!Settings.Default.IsLightingPlantCommandsEnabled)
            {
                return false;
            }

            // Example: reported Off with desired Unknown gives true. After execution the desired
            // state is On, so this returns false even while polling still reports Off.
            if (lightingPlant == null ||
                lightingPlant.StatusRecord == null ||
                lightingPlant.StatusRecord.EngineState != EngineState.Off ||
                lightingPlant.DesiredEngineState == EngineState.On)
            {
                return false;
            }

            return true;
        }

        private static void ExecuteTurnOff(string unitName)
        {
            FindLightingPlant(unitName).DesiredEngineState = EngineState.Off;

            var eventArgs = new ReportIssueEventArgs(null, "Lighting plant turned off", unitName, IssueLevel.Warning, string.Empty);
            IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            if (eventAggregator == null)
                return;

            eventAggregator.GetEvent<ReportIssueEvent>().Publish(eventArgs);
        }

        private static bool CanExecuteTurnOff(string unitName)
        {
            var lightingPlant = PamsLightingPlantRoot.Instance.LightingPlants.FirstOrDefault(l => l.Device.Name == unitName);

            if (!Settings.Default.IsLightingPlantCommandsEnabled)
            {
                return false;
            }

            if (lightingPlant == null ||
                lightingPlant.StatusRecord == null ||
                lightingPlant.StatusRecord.EngineState != EngineState.On ||
                lightingPlant.DesiredEngineState == EngineState.Off)
            {
                return false;
            }

            return true;
        }
    }
}
