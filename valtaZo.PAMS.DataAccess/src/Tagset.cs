/*
 * Sync list entity for a tagset, whose multiselect value is written only after it has been set.
 */
namespace valtaZo.PAMS.DataAccess
{
	using System.Xml.Linq;
	using valtaZo.PAMS.DataAccess.Sync;

	public class Tagset : ListEntityBase
	{
		private bool _multiSelect;
		private bool _commitMultiselect;

		public bool MultiSelect
		{
			get { return _multiSelect; }
			set 
			{
				_multiSelect = value;
				_commitMultiselect = true;
			}
		}

		public override void ToSyncXElement(SyncXElement xelm)
		{
			base.ToSyncXElement(xelm);

			xelm.Name = (XName)"tagset";
			if (_commitMultiselect)
			{
				xelm.AddAttribute("multiselect", _multiSelect);
			}
		}
	}
}
