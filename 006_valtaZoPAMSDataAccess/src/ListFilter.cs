namespace valtaZo.PAMS.DataAccess
{
	public enum ListFilter
	{
		Any = 0,
		Enabled = 1,
		Disabled = 2
	}
}
