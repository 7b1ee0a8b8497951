using netDxf;
using netDxf.Blocks;
using netDxf.Entities;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace valtaZo.Sylar.Modules.Dxf
{
    class DxfDrawerContext
    {
        public Insert CurrentInsert { get; set; }
        public Block CurrentBlock { get; set; }

        readonly Dictionary<int, Brush> brushes = new Dictionary<int, Brush>();
        readonly Dictionary<int, Dictionary<double, Pen>> pens = new Dictionary<int, Dictionary<double, Pen>>();

        private Brush GetBrush(AciColor aciColor)
        {
            if (!brushes.ContainsKey(aciColor.Index))
            {
                var color = aciColor.ToColor();
                var brush = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                brush.Freeze();
                brushes[aciColor.Index] = brush;
            }

            return brushes[aciColor.Index];
        }

        public Brush GetBrush(EntityObject ent)
        {
            var aci = ResolveColor(ent);
            return GetBrush(aci);
        }

        private Pen GetPen(AciColor aciColor, double thickness)
        {
            if (!pens.ContainsKey(aciColor.Index))
            {
                pens[aciColor.Index] = new Dictionary<double, Pen>();
            }

            var thicknessToPen = pens[aciColor.Index];

            if (!thicknessToPen.ContainsKey(thickness))
            {
                var pen = new Pen(GetBrush(aciColor), thickness);
                pen.Freeze();
                thicknessToPen[thickness] = pen;
            }

            return thicknessToPen[thickness];
        }

        public Pen GetPen(EntityObject ent, double thickness)
        {
            return GetPen(ResolveColor(ent), thickness);
        }

        private AciColor ResolveColor(EntityObject ent)
        {
            if (ent.Color.Index == AciColor.ByLayer.Index)
            {
                if (CurrentInsert != null)
                    return CurrentInsert.Layer.Color;
                else
                    return ent.Layer.Color;
            }
            else if (ent.Color.Index == AciColor.ByBlock.Index)
            {
                if (CurrentBlock != null)
                    return CurrentBlock.Layer.Color;
            }

            return ent.Color;
        }
    }
}
