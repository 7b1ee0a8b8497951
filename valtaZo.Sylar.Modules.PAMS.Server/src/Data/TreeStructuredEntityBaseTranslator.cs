/*
 * Adds parent handling on top of ListEntityBaseTranslator for entities arranged as trees.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class TreeStructuredEntityBaseTranslator
    {
        public static void ToEntity<D, T>(D dto, T ent, IndexedObservableCollection<T, long> parentCollection)
            where D : valtaZo.PAMS.DataAccess.TreeStructuredEntityBase
            where T : TreeStructuredEntityBase<T>, new()
        {
            var entity = (TreeStructuredEntityBase<T>)ent;

            // A null ParentId means a root; otherwise the parent comes from parentCollection.
            // Parent is set first, then the list fields, whose translator ends by clearing
            // IsChanged.
            entity.Parent = dto.ParentId.HasValue ? parentCollection.GetOrNewEntity(dto.ParentId.Value) : null;

            ListEntityBaseTranslator.ToEntity(dto, ent);
        }

        public static void ToDTO<T, D>(T ent, D dto)
            where T : TreeStructuredEntityBase<T>
            where D : valtaZo.PAMS.DataAccess.TreeStructuredEntityBase
        {
            // A root writes a null ParentId.
            dto.ParentId = (int?)ent.Parent?.Id;

            ListEntityBaseTranslator.ToDTO(ent, dto);
        }
    }
}
