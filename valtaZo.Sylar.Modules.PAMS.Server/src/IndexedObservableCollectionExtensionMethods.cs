/*
 * Extensions for keyed observable collections: merging incoming entities into existing instances,
 * listing tree roots, and getting or creating placeholder entities by id so that references can
 * resolve before the full data arrives.
 */
using valtaZo.Sylar.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public static class IndexedObservableCollectionExtensionMethods
	{
		/// <summary>
		/// If an item with the same key and the exact same runtime type exists, newItem's values
		/// are copied onto it and the existing instance is returned, so existing references stay
		/// valid; otherwise ReplaceOrAdd stores newItem and it is returned.
		/// </summary>
		public static T CopyOrAddEntity<T, S>(this IndexedObservableCollection<T, S> collection, T newItem) where T : EntityBase
		{
			T oldItem;
			if (collection.TryGetItem(collection.KeyOf(newItem), out oldItem) && oldItem.GetType() == newItem.GetType())
			{
				newItem.CopyTo(oldItem);
				return oldItem;
			}

			collection.ReplaceOrAdd(newItem);
			return newItem;
		}
		public static void CopyOrAddRange<T, S>(this IndexedObservableCollection<T, S> collection, IEnumerable<T> newEntities) where T : EntityBase
		{
			foreach (var item in newEntities)
			{
				collection.CopyOrAddEntity(item);
			}
		}

		public static IEnumerable<T> Roots<T>(this IndexedObservableCollection<T, long> collection) where T : TreeStructuredEntityBase<T>
		{
			// Roots are the entities with no Parent.
			return collection.Where(ent => ent.Parent == null);
		}

		public static T GetOrNewEntity<T>(this IndexedObservableCollection<T, long> collection, long id) where T : ListEntityBase, new()
		{
			return collection.GetOrNew(id, key =>
				 {
					 // A placeholder carries only its Id.
					 var ent = new T();
					 ent.Id = key;
					 ent.ResetChanged();
					 return ent;
				 });
		}

		public static T GetOrNewOrDefault<T>(this IndexedObservableCollection<T, long> collection, long? id) where T : ListEntityBase, new()
		{
			// A null id returns null instead of a placeholder, so optional references stay empty.
			if (id == null)
			{
				return null;
			}
			return collection.GetOrNewEntity(id.Value);
		}

	}
}
