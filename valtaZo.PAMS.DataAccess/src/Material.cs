/*
 * Serializes a material as a tree-structured entity whose element is named material. Each setter
 * also raises a commit flag, so ToSyncXElement writes density, waste and repose angle only once
 * they have been assigned, after the parent and base attributes.
 */
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class Material : TreeStructuredEntityBase
    {
        double? _density;
        bool _isWaste;
        double? _angleOfRepose;
        /// <summary>
        /// The flags start false and are raised only by the matching setters; nothing here lowers
        /// them.
        /// </summary>
        bool _commitDensity;
        bool _commitIsWaste;
        bool _commitAngleOfRepose;

        public double? Density
        {
            get { return _density; }
            set { _density = value; _commitDensity = true; }
        }

        public bool IsWaste
        {
            get { return _isWaste; }
            set { _isWaste = value; _commitIsWaste = true; }
        }

        public double? AngleOfRepose
        {
            get { return _angleOfRepose; }
            set { _angleOfRepose = value; _commitAngleOfRepose = true; }
        }

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            // Set after the base call, so this is the name left on the element.
            xelm.Name = "material";

            if(_commitDensity)
            {
                xelm.AddAttribute("density", Density);
            }

            if(_commitIsWaste)
            {
                xelm.AddAttribute("waste", (bool?)IsWaste);
            }

            if(_commitAngleOfRepose)
            {
                // An unset repose angle is passed as double.NaN, whereas a null density is passed
                // through as null.
                xelm.AddAttribute("reposeangle", AngleOfRepose ?? double.NaN);
            }
        }
    }
}
