/*
 * Sync entity for a tag in a tree, whose tagset id is written only after it has been set.
 */
namespace valtaZo.PAMS.DataAccess
{
	using System.Xml.Linq;
	using valtaZo.PAMS.DataAccess.Sync;

	public sealed class Tag : TreeStructuredEntityBase
	{
		private int _tagsetId;
		private bool _commitTagsetId;

		public int TagSetId
		{
			get { return _tagsetId; }
			set 
			{
				_tagsetId = value;
				_commitTagsetId = true;
			}
		}

		public override void ToSyncXElement(SyncXElement xelm)
		{
			// Base attributes are added first, then the element is renamed to tag.
			base.ToSyncXElement(xelm);

			xelm.Name = (XName)"tag";
			if (_commitTagsetId)
			{
				xelm.AddAttribute("tagsetid", _tagsetId);
			}
		}
	}
}
