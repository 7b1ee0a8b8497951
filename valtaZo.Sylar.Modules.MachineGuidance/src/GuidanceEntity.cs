/*
 * Base for server entities identified by an integer Id. Two instances are equal, and hash alike,
 * whenever their Ids match, regardless of any other field.
 */
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class GuidanceEntity : SelectableBase
    {
        public GuidanceEntity(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public override bool Equals(object obj)
        {
            var entity = obj as GuidanceEntity;
            return entity != null &&
                   Id == entity.Id;
        }

        public override int GetHashCode()
        {
            var hashCode = -1404174677;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            return hashCode;
        }
    }
}
