/*
 * Three lock stages of a planet, numbered 0 to 2 in order.
 */
namespace Sunflower
{
	public enum PlanetLockState
	{
		Locked,
		WaitToUnlock,
		Unlocked,
	}
}
