/*
 * Three temperature levels, Cold first, numbered 0 to 2 in order.
 */
namespace Sunflower
{
	public enum Temperature
	{
		Cold,
		Comfortable,
		Hot,
	}
}
