/*
 * Event names as short numeric strings; the listener table is keyed by these strings, so equal
 * values would share listeners.
 */
namespace Sunflower
{
	/// <summary>
	/// Event names for Messenger.
	/// </summary>
	public static class MessageDef
	{
		public const string SUCCESS_HIT_BY_MONSTER = "1";
		public const string BEGIN_GAME_SEQ = "4";
		public const string RESET_GAME = "5";
		public const string UPDATE_BACKGROUND = "6";
		public const string GAME_CLEAR = "7";
		public const string PAUSE_GAME = "8";
		public const string GAME_OVER = "9";
		public const string RECYCLE_BAND_BOX = "10";
	}
}
