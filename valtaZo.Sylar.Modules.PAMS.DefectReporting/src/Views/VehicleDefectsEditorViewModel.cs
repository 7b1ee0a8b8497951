/*
 * Provides the tree editor for the master-data vehicle defect list, built on a generic base that
 * receives the event aggregator, data service, server root, the defect collection and the edit
 * access code. It offers a fixed set of severity names for selection and, through UpdateSeverity,
 * writes the matching byte onto the selected defect; CreateDto turns a defect into its
 * data-transfer form through a translator.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Views;
using ListEntityBase = valtaZo.PAMS.DataAccess.ListEntityBase;
using PredefinedDefect = valtaZo.Sylar.Modules.PAMS.Server.PredefinedDefect;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    public class VehicleDefectsEditorViewModel : TreeEditorViewModelBase<PredefinedDefect>
    {
        private List<string> _severityList = new List<string>();
        public VehicleDefectsEditorViewModel(IEventAggregator eventAggregator, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, dataService, serverRoot, serverRoot.MasterData.VehicleDefects, AccessCode.EditVehicleDefects, true)
        {
            // The order runs from lowest to highest and matches the byte values in UpdateSeverity,
            // which step by 64 from Journal at 0.
            this._severityList.Add("Journal");
            this._severityList.Add("Low");
            this._severityList.Add("High");
            this._severityList.Add("Urgent");
        }

        protected override ListEntityBase CreateDto(PredefinedDefect entity)
        {
            return PredefinedDefectTranslator.ToDTO(entity);
        }


        public List<string> SeverityList
        {
            get
            {
                return _severityList;
            }
        }

        internal void UpdateSeverity(string selectedSeverity)
        {
            TreeStructuredEntityViewModel<PredefinedDefect> item = this.SelectedItem as TreeStructuredEntityViewModel<PredefinedDefect>;
            if (item != null)
            {
                if (item.Entity != null)
                {
                    byte currentSeverity = item.Entity.Severity;
                    // Any string other than Low, High or Urgent, including Journal, null or a
                    // typo, leaves the value at 0; for example High gives 128.
                    byte newSeverity = 0;
                    if (selectedSeverity == "Low")
                    {
                        newSeverity = 64;
                    }
                    if (selectedSeverity == "High")
                    {
                        newSeverity = 128;
                    }
                    if (selectedSeverity == "Urgent")
                    {
                        newSeverity = 192;
                    }

                    // The entity is written only when the value actually changes.
                    if (currentSeverity != newSeverity)
                    {
                        item.Entity.Severity = newSeverity;
                    }
                }
            }
        }

    }
}
