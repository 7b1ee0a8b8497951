/*
 * Wraps one surface of a loaded design with its owning DesignFile and its display color. The
 * bounding box is taken once from the surface extents at construction. HasBoundingBox is true only
 * when the surface has points. ShowOnMap starts true and notifies only when its value changes.
 */
using PelleTor;
using valtaZo.Sylar.Common;
using System.Windows.Media;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class Tin : SelectableBase, IHaveBoundingBox
    {
        private bool _showOnMap = true;

        public Tin(DesignFile designFile, PelleTor.Tin data, System.Windows.Media.Color color)
        {
            DesignFile = designFile;
            Data = data;
            Color = color;
            BoundingBox = BoundingBox.FromRect(Data.Extents);
        }

        public DesignFile DesignFile { get; }
        public PelleTor.Tin Data { get; }
        public System.Windows.Media.Color Color { get; }
        public bool HasBoundingBox => Data.NumberOfPoints > 0;
        public BoundingBox BoundingBox { get; }
        public bool ShowOnMap
        {
            get { return _showOnMap; }
            set
            {
                if (value != _showOnMap)
                {
                    _showOnMap = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ShowOnMap"));
                }
            }
        }

    }
}
