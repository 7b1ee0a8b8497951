/*
 * Base for shapes indexed by NotKdTree, with their coordinates held in parallel X and Y arrays.
 */
using System.Linq;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public abstract class Element
    {
        public double[] XValues;
        public double[] YValues;

        /// <summary>
        /// A coordinate equal to splitValue sets both flags. An empty array sets neither.
        /// </summary>
        public void Split(bool xSplit, double splitValue, out bool left, out bool right)
        {
            var source = xSplit ? XValues : YValues;
            left = source.Any(value => value <= splitValue);
            right = source.Any(value => value >= splitValue);
        }

    }
}
