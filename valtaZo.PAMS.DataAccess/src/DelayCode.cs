using valtaZo.PAMS.DataAccess;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// A Leica delay code entity.
    /// </summary>
    public sealed class DelayCode : TreeStructuredEntityBase
    {
        #region Public Properties

        private string _workState;
        /// <summary>
        /// If specified the device is set to the work state when the device enters the delay code.
        /// </summary>
        public string WorkState
        {
            get { return _workState; }
            set { _workState = value; _commitWorkState = true; }
        }

        private bool _isPlanned;
        public bool IsPlanned
        {
            get { return _isPlanned; }
            set { _isPlanned = value; _commitIsPlanned = true; }
        }
        
        #endregion

        #region Information

        private bool _commitWorkState;
        private bool _commitIsPlanned;

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);
            xelm.Name = "delaycode";

            if (_commitWorkState)
                xelm.AddAttribute("workstate", _workState);

            if (_commitIsPlanned)
                xelm.AddAttribute("planned", (bool?)_isPlanned);
        } 
        #endregion
    }
}
