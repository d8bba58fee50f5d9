/*
 * Holds integer codes for multiplayer game events, from players joining and leaving through
 * countdown, loading, start, pause, focus and game end.
 */
using UnityEngine;

namespace TELVEZO
{
	public static class MultiplayerGameEvent
	{
		public const int PLAYER_JOINED = 0;
		public const int PLAYER_LEFT = 1;
		public const int COUNTDOW = 2;
		public const int COUNTDOWN_STOP = 3;
		public const int LOAD_GAME = 4;
		public const int GAME_LOADED = 5;
		public const int START_GAME = 6;
		public const int PAUSE_GAME = 7;
		public const int UNPAUSE_GAME = 8;
		public const int FOCUS = 9;
		public const int UNFOCUS = 10;
		public const int END_GAME = 11;
		/// <summary>
		/// CUSTOM is 20, leaving 12 to 19 unused.
		/// </summary>
		public const int CUSTOM = 20;
	}
}
