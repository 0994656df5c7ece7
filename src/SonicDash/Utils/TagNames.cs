/*
 * Groups tag name strings as constants, so code can compare or look up tags without repeating
 * literals; the class holds no state or behaviour.
 */
namespace SonicDash.Utils
{
	public class TagNames
	{
		/// <summary>
		/// The first seven values are Unity's built-in tag names.
		/// </summary>
		public const string Untagged = "Untagged";

		public const string Respawn = "Respawn";

		public const string Finish = "Finish";

		public const string EditorOnly = "EditorOnly";

		public const string MainCamera = "MainCamera";

		public const string Player = "Player";

		public const string GameController = "GameController";

		/// <summary>
		/// Several values contain spaces that the constant names lack, e.g. MenuCamera is "Menu
		/// Camera", while CharacterRoot and SpriteRoot have none; match on the value, not the
		/// identifier.
		/// </summary>
		public const string MenuCamera = "Menu Camera";

		public const string MenuRoot = "Menu Root";

		public const string DialogRoot = "Dialog Root";

		public const string OverlayRoot = "Overlay Root";

		public const string BackgroundCamera = "Background Camera";

		public const string DialogCamera = "Dialog Camera";

		public const string CharacterRoot = "CharacterRoot";

		public const string SpriteRoot = "SpriteRoot";

		public const string RankingLeaderboardEntry = "Ranking Leaderboard Entry";

		public const string RankingPrizeBoxEntry = "Ranking Prize Box Entry";

		public const string EventBanner = "Event Banner";

		public const string InboxBanner = "InboxBanner";

		public const string SpriteDatabase = "SpriteDatabase";

		public const string SpritePacks = "SpritePacks";

		public const string AchievementMenuEntry = "Achievement Menu Entry";
	}
}
