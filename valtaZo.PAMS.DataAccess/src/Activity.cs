using valtaZo.PAMS.DataAccess.Sync;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// A Leica activity entity.
    /// </summary>
    public sealed class Activity : TreeStructuredEntityBase
    {
        #region Public Properties

        private string _workState;
        /// <summary>
        /// The corresponding device work state for when the contracted vehicle
        /// is active.
        /// </summary>
        public string WorkState
        {
            get { return _workState; }
            set { _workState = value; _commitWorkState = true; }
        }
        
        #endregion

        #region Information

        private bool _commitWorkState;
        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);
            xelm.Name = "activity";

            if (_commitWorkState)
                xelm.AddAttribute("workstate", _workState);
        } 
        #endregion
    }
}
