/*
 * Edits speed limit rules and adds importing them from files. The import command builds an
 * open-file filter from every registered ISpeedLimitRuleImporter, runs the importer that matches
 * the chosen filter, and adds each returned rule to the editable view. Two static helpers keep a
 * rule's device and device type mutually exclusive, and keep LoadedVehicleOnly set only while the
 * rule applies to trucks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Provides a data context for a view that edits speed limit rules.
    /// </summary>
    public class VehicleSpeedRulesEditorViewModel : RuleBaseEditorViewModelBase<SpeedLimitRule>
    {
        /// <summary>
        /// Passed to each importer's Import call as the master data to import against.
        /// </summary>
        private readonly ServerRoot _serverRoot;

        //
        // Exposed properties
        //

        public DelegateCommand<Window> ImportCommand { get; private set; }

        //
        // Constructors
        //

        public VehicleSpeedRulesEditorViewModel(
                IEventAggregator eventAggregator,
                IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.SpeedLimitRules)
        {
            _serverRoot = serverRoot;

            Entities.SortDescriptions.Clear();

            // The command receives the owning Window, so the file dialog opens modally over it.
            ImportCommand = new DelegateCommand<Window>(ExecuteImport);
        }

        //
        // Public methods
        //

        public static void SetDevice1(SpeedLimitRule entity, Device device)
        {
            if (device != null)
            {
                entity.DeviceType1 = null;
            }
            entity.Device1 = device;
            // Setting a device clears the device type, but passing null leaves any device type in
            // place. LoadedVehicleOnly then survives only if the rule applies to trucks: true with
            // AppliesToTruck false becomes false.
            entity.LoadedVehicleOnly &= entity.AppliesToTruck;
        }

        public static void SetDeviceType1(SpeedLimitRule entity, DeviceType deviceType)
        {
            if (deviceType != null)
            {
                entity.Device1 = null;
            }
            entity.DeviceType1 = deviceType;
            // Mirrors SetDevice1 for the device-type side.
            entity.LoadedVehicleOnly &= entity.AppliesToTruck;
        }


        //
        // Protected methods
        //

        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(SpeedLimitRule entity)
        {
            return SpeedLimitRuleTranslator.ToDTO(entity);
        }

        //
        // Private methods
        //

        private void ExecuteImport(Window ownerWindow)
        {
            try
            {
                var importers = ServiceLocator.Current.GetAllInstances<ISpeedLimitRuleImporter>();

                var dlg = new OpenFileDialog
                {
                    Filter = CreateFilterString(importers),
                    CheckFileExists = true,
                    Multiselect = false
                };

                if (dlg.ShowDialog(ownerWindow) == true)
                {
                    // Do the import
                    var fileName = dlg.FileName;

                    using (var status = StatusService.PushStatus("Importing from '" + fileName + "'", Cursors.Wait))
                    {
                        // FilterIndex is one-based, so filter entry n maps to the importer at
                        // position n-1 in the same sequence the filter string was built from.
                        var rules = importers.ElementAt(dlg.FilterIndex - 1).Import(fileName, _serverRoot.MasterData);
                        if (rules != null)
                        {
                            foreach (var r in rules)
                            {
                                // Each rule is added and committed at once, so every imported rule
                                // becomes a regular item of the view before the next one is added.
                                Entities.AddNewItem(r);
                                Entities.CommitNew();
                            }
                            // The count is written onto the status before it is disposed, so the
                            // finished status carries the number of rules added.
                            status.AdditionalInfo = string.Format("{0} speed limit rules were added", rules.Count());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure from the dialog, an importer or adding rules ends here and is shown
                // only as its message.
                MessageBox.Show(e.Message, "iControl Error");
            }
        }

        private string CreateFilterString(IEnumerable<ISpeedLimitRuleImporter> importers)
        {
            var sb = new System.Text.StringBuilder();

            foreach (ISpeedLimitRuleImporter currentEntry in importers)
            {
                sb.Append(currentEntry.FileType);
                sb.Append("(");
                sb.Append(currentEntry.Filter);
                sb.Append(")|");
                sb.Append(currentEntry.Filter);
                sb.Append("|");
            }

            // Each importer contributes FileType(Filter)|Filter|, and the final pipe is removed;
            // FileType CSV with Filter *.csv gives CSV(*.csv)|*.csv.
            sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }
    }
}
