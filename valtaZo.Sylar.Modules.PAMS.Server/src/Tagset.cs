/*
 * Adds a MultiSelect flag to ListEntityBase, written onto the target in CopyTo before the base
 * copy runs.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;

    public class Tagset : ListEntityBase
    {
        public override void CopyTo(object target)
        {
            (target as Tagset).MultiSelect = _multiselect;
            base.CopyTo(target); 
        }

        #region MultiSelect
        private bool _multiselect;
        /// <summary>
        /// Gets or sets the MultiSelect property.
        /// </summary>
        public bool MultiSelect
        {
            get { return _multiselect; }
            set
            {
                // The value is stored only when it differs, and this setter raises no
                // PropertyChanged event for it.
                if (value != _multiselect)
                {
                    _multiselect = value;
                }
            }
        }
        #endregion
    }
}
