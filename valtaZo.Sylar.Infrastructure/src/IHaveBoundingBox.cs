/*
 * Exposes a bounding box together with a flag saying whether one exists.
 */
namespace valtaZo.Sylar.Infrastructure
{
    public interface IHaveBoundingBox
    {
        bool HasBoundingBox { get; }

        BoundingBox BoundingBox { get; }
    }
}
