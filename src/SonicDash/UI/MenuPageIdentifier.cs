/*
 * Identifies menu pages by fixed explicit integers, some of them negative, so adding or reordering
 * members never shifts the value of an existing page.
 */
namespace SonicDash.UI
{
	public enum MenuPageIdentifier
	{
		/// <summary>
		/// None is the only zero member, so a default-initialised field reads as no page.
		/// </summary>
		None = 0,        
		settings = -594951306,
		landing = 796970992,
		characterselect = -1558488478,
		debug = 1678670568,
		inbox = 1991954038,
		leaderboards = -2085005320,
		results = 1595532785,
		pause = -550391902,
		splash = -1254151031,
		events = 1551920947,
		debug_abilities = 2032608298,
		debug_popups = 2073163824,
		achievements = -1141913583,
		additional_licenses = -1721889355,
		ringstore = -1144520115,
		credits = -2119315301,
		Events_Info = 350517054,
		progressLadder = 1273636416,
		sprite_select = -1420084983,
		sprite_drop = -204539229,
		mission_prize = 524365008,
		multiplierup = -551787562,
		trials = -1575258095
	}
}
