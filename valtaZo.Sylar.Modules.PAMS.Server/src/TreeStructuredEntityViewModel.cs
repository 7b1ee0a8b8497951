/*
 * Wraps tree-structured entities in view-model nodes for display as trees. BuildTrees groups a
 * flat list by parent and recursively builds one tree per root. Each node listens to its entity,
 * so a selected entity expands its parent, and expanding a node expands its ancestors in turn.
 * Reassigning a node's Parent also rewrites the wrapped entity's parent. PreorderTraversal
 * flattens the built trees depth first.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class TreeStructuredEntityViewModel<T> : NotificationObject, IDisposable where T : ListEntityBase
	{
		private readonly TreeStructuredEntityBase<T> _entity;
		private readonly ObservableCollection<TreeStructuredEntityViewModel<T>> _children = new ObservableCollection<TreeStructuredEntityViewModel<T>>();

		private TreeStructuredEntityViewModel<T> _parent;
		private bool _isExpanded;

		#region Constructor/Destructor

		/// <summary>
		/// A non-null parent must wrap this entity's own parent entity, or an ArgumentException is
		/// thrown; a null parent is not checked.
		/// </summary>
		public TreeStructuredEntityViewModel(TreeStructuredEntityBase<T> entity, TreeStructuredEntityViewModel<T> parent)
		{
			if (parent != null)
			{
				if (entity.Parent != parent.Entity)
					throw new ArgumentException("Invalid parent");
			}

			_entity = entity;
			_parent = parent;

			// Dispose must be called to drop this subscription; otherwise the entity keeps the
			// node referenced.
			_entity.PropertyChanged += _entity_PropertyChanged;
		}

		private static TreeStructuredEntityViewModel<T> BuildTree(TreeStructuredEntityBase<T> entity, TreeStructuredEntityViewModel<T> parent, ILookup<TreeStructuredEntityBase<T>, TreeStructuredEntityBase<T>> childLookup)
		{
			var newNode = new TreeStructuredEntityViewModel<T>(entity, parent);

			foreach (var child in childLookup[entity])
				newNode.Children.Add(BuildTree(child, newNode, childLookup));

			return newNode;
		}

		#endregion

		#region Navigation methods

		void OnExpanded()
		{
			// Setting the parent's IsExpanded calls this method again on the parent, so expansion
			// climbs to the root; collapsing does not propagate.
			if (_isExpanded && _parent != null)
				_parent.IsExpanded = true;
		}

		protected void OnParentChanged()
		{
			if (_parent != null)
				_entity.Parent = _parent.Entity as TreeStructuredEntityBase<T>;
			else
				_entity.Parent = null;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Build a forest (collection of trees) from a flat collection of tree structured entities
		/// </summary>
		public static IEnumerable<TreeStructuredEntityViewModel<T>> BuildTrees(IEnumerable<TreeStructuredEntityBase<T>> entities)
		{
			// For A with no parent, and B and C whose parent is A, the lookup maps A to B and C
			// and one tree is yielded; an entity whose parent is absent from the list is never
			// reached.
			var childLookup = entities.Where(e => e.Parent != null).ToLookup(e => e.Parent);

			foreach (var entity in entities.Where(e => e.Parent == null))
				yield return BuildTree(entity, null, childLookup);
		}

		#endregion

		#region Event handlers

		void _entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change on a selected entity, not only a change of selection, expands
			// the parent.
			if (_entity.IsSelected)
			{
				if (_parent != null)
					_parent.IsExpanded = true;
			}
		}

		#endregion

		#region Properties

		public T Entity
		{
			get { return _entity as T; }
		}

		public TreeStructuredEntityViewModel<T> Parent
		{
			get { return _parent; }
			set
			{
				if (value != _parent)
				{
					_parent = value;
					RaisePropertyChanged(() => Parent);
					OnParentChanged();
				}
			}
		}

		public ObservableCollection<TreeStructuredEntityViewModel<T>> Children
		{
			get { return _children; }
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (value != _isExpanded)
				{
					_isExpanded = value;
					OnExpanded();
					RaisePropertyChanged(() => IsExpanded);
				}
			}
		}

		#endregion

		public void Dispose()
		{
			_entity.PropertyChanged -= _entity_PropertyChanged;
		}
	}

	public static class ExtensionMethods
	{
		/// <summary>
		/// Traverses the sequence using the preorder (Depth-First) algorithm.
		/// 
		/// The transversal visits each root followed by its descendants 
		/// recursively starting from the first root to the last.
		/// </summary>
		/// <typeparam name="T">Type of Entity contained</typeparam>
		public static IEnumerable<TreeStructuredEntityViewModel<T>> PreorderTraversal<T>(this IEnumerable<TreeStructuredEntityViewModel<T>> roots) where T : TreeStructuredEntityBase<T>
		{
			foreach (var root in roots)
			{
				yield return root;

				// Recursing into each child's subtree gives, for root A with children B and C
				// where B has child D, the order A, B, D, C.
				foreach (var child in PreorderTraversal(root.Children))
					yield return child;
			}
		}
	}
}
