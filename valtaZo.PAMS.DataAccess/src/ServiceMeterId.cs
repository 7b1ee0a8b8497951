/*
 * Live aliases PrimarySmu (1); the other meters use 11-17 and 21-22.
 */
namespace valtaZo.PAMS.DataAccess
{
	public enum ServiceMeterId
	{
		PrimarySmu = 1,
		Live = PrimarySmu,
		SlewAndSwing = 11,
		Travel = 12,
		Luff = 13,
		Crowd = 14,
		Hoist = 15,
		Ripper = 16,
		Clutch = 17,
		Engine1 = 21,
		Engine2 = 22
	}
}
