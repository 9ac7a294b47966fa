/*
 * Six named stages a monster can be in, numbered in order.
 */
namespace Sunflower
{
	public enum MonsterLifeCycle
	{
		WaitToInvade,
		Growing,
		Ripe,
		DyingAway,
		Gone,
		Recalling,
	}
}
