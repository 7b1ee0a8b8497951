/*
 * Per-TIN lookup state: the spatial tree of triangles and the most recent triangle that held a
 * query point.
 */
namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class SearchStructure
  {
    // Fields
    public NotKdTree Tree;
    public Triangle LastTriangle;
  }
}
