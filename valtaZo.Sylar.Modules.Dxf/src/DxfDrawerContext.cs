/*
 * Resolves the effective color of DXF entities, including ByLayer and ByBlock inheritance from an
 * enclosing insert, and hands out frozen WPF brushes and pens cached by that color. The caller
 * must set CurrentInsert while it draws a block's entities and clear it afterwards. The caches
 * live as long as the context does.
 */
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

        /// <summary>
        /// Brushes are keyed by the ARGB value, so different ACI colors with the same RGB share one
        /// brush.
        /// </summary>
        readonly Dictionary<int, Brush> brushes = new Dictionary<int, Brush>();
        /// <summary>
        /// Pens are keyed first by ARGB and then by thickness, and each pen reuses the cached brush
        /// of its color.
        /// </summary>
        readonly Dictionary<int, Dictionary<double, Pen>> pens = new Dictionary<int, Dictionary<double, Pen>>();

        private Brush GetBrush(AciColor aciColor)
        {
            var color = aciColor.ToColor();
            var key = color.ToArgb();
            if (!brushes.ContainsKey(key))
            {
                var brush = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                // A frozen brush or pen cannot change, so one instance can be shared by every
                // entity of that color.
                brush.Freeze();
                brushes[key] = brush;
            }

            return brushes[key];
        }

        public Brush GetBrush(EntityObject ent)
        {
            var aci = ResolveColor(ent);
            return GetBrush(aci);
        }

        private Pen GetPen(AciColor aciColor, double thickness)
        {
            var key = aciColor.ToColor().ToArgb();
            if (!pens.ContainsKey(key))
            {
                pens[key] = new Dictionary<double, Pen>();
            }

            var thicknessToPen = pens[key];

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
                // Entities on layer 0 inside an insert take the insert's layer color, while
                // entities on any other layer keep their own layer's color.
                if (CurrentInsert != null && ent.Layer.Name == "0")
                    return CurrentInsert.Layer.Color;
                else
                    return ent.Layer.Color;
            }
            else if (ent.Color.Index == AciColor.ByBlock.Index)
            {
                // ByBlock takes the insert's color and follows one level of ByLayer. If the insert
                // is ByBlock too, or there is no insert, the result is AciColor(7).
                if (CurrentInsert != null)
                {
                    if (CurrentInsert.Color.Index == AciColor.ByLayer.Index)
                        return CurrentInsert.Layer.Color;
                    if (CurrentInsert.Color.Index == AciColor.ByBlock.Index)
                        return new AciColor(7);
                    return CurrentInsert.Color;
                }
                return new AciColor(7);
            }

            return ent.Color;
        }
    }
}
