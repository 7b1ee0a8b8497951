/*
 * TIN triangle element holding its index in the source TIN and its vertex coordinates as three
 * parallel arrays, with XValues and YValues inherited from Element.
 */
using System;
using System.Windows.Media.Media3D;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class Triangle: Element
  {
    public Triangle(int index, Point3D p1, Point3D p2, Point3D p3)
    {
      this.Index = index;
      XValues = new double[] { p1.X, p2.X, p3.X };
      YValues = new double[] { p1.Y, p2.Y, p3.Y };
      ZValues = new double[] { p1.Z, p2.Z, p3.Z };
    }

    public int Index { get; }
    public double[] ZValues { get; }
  }
}
