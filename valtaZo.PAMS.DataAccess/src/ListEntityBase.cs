using System.Collections.Generic;
using valtaZo.PAMS.DataAccess.Sync;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// The base class for all entities that are intrinsically 
    /// named entities and do not have tree structure.
    /// </summary>
    public abstract class ListEntityBase : MasterEntityBase
    {
        protected ListEntityBase() { }

        private string _name = string.Empty;
        /// <summary>
        /// A name associated with the entity. For example: the name of a Location entity.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; _commitName = true; }
        }

        private string _code = string.Empty;
        /// <summary>
        /// A code associated with the entity. For example: the code of a Location entity.
        /// </summary>
        public string Code
        {
            get { return _code; }
            set { _code = value; _commitCode = true; }
        }

        private static readonly int MaxCodeLength = 64;

        private bool _commitName;
        private bool _commitCode;
        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            if (_code != null && _code.Length > MaxCodeLength)
                throw new DataAccessException("List entity code must be less than 64 characters");

            if (_commitName)
                xelm.AddAttribute("name", _name);

            if (_commitCode)
                xelm.AddAttribute("code", _code);
        }
    }
}
