/*
 * Event arguments that carry the entity an update concerns, typed by T, or as object in the
 * non-generic form.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
    public class EntityUpdateEventArgs<T> : EventArgs
    {
        public EntityUpdateEventArgs(T entity)
        {
            Entity = entity;
        }

        /// <summary>
        /// Set only by the constructor, which stores the given value unchecked, null included.
        /// </summary>
        public T Entity { get; }
    }

    public class EntityUpdateEventArgs : EntityUpdateEventArgs<object>
    {
        public EntityUpdateEventArgs(object obj)
            : base(obj)
        {
        }
    }
}
