/*
 * Game-wide constants: starting wallet, band base speed and price flash colour.
 */
using UnityEngine;

namespace Sunflower
{
	public static class Defaults
	{
		public const int WalletValue = 1500;
		public const float BandSpeed = 50f;

		public static readonly Color dyingAwayColor = new Color32 (219, 133, 104, 255);
	}
}
