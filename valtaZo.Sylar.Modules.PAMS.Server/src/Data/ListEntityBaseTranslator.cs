/*
 * Copies the shared list fields (Id, Name, Code, IsEnabled and the last-modified time) between the
 * DTO and entity base types for the other translators.
 */
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class ListEntityBaseTranslator
    {
        public static void ToEntity(valtaZo.PAMS.DataAccess.ListEntityBase dto, ListEntityBase ent)
        {
            ent.Id              = dto.Id;
            ent.Name            = dto.Name;
            ent.Code            = dto.Code;
            ent.IsEnabled       = dto.IsEnabled;
            ent.UtcLastModified = dto.UtcLastModified ?? EntityBase.UtcMinValue;
            // Runs last, so the entity reads as unchanged once loaded. Callers set their own
            // fields before calling this.
            ent.IsChanged       = false;
        }
        public static void ToDTO(ListEntityBase ent, valtaZo.PAMS.DataAccess.ListEntityBase dto)
        {
            dto.Id          = (int)ent.Id;
            dto.Name        = ent.Name;
            dto.Code        = ent.Code;
            dto.IsEnabled   = ent.IsEnabled;
        }

    }
}
