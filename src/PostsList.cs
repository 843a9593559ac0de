/*
 * Builds the fixed set of wall post kinds once, when the class is first used. post turns a kind
 * name into a WallPostImageType that holds its localisation keys and a one-entry photo table keyed
 * by that name.
 */
using System.Collections;
using socialapi;

/// <summary>
/// The kinds of wall posts. Texts come from the keys "wall_post_<name>_title", "_text",
/// "_wall_text" and "_wall_title"; each kind has one picture.
/// </summary>
public class PostsList
{
	public static readonly WallPostImageType POST_LEVELUP = post("levelup");
	public static readonly WallPostImageType POST_RANKUP = post("rankup");
	public static readonly WallPostImageType POST_NEW_BUILD = post("new_build");
	public static readonly WallPostImageType POST_NEW_UNIT = post("new_unit");
	public static readonly WallPostImageType POST_NEW_HERO = post("new_hero");
	public static readonly WallPostImageType POST_HERO_LEVELUP = post("hero_levelup");
	public static readonly WallPostImageType POST_ACHIEVMENT = post("achievment");
	public static readonly WallPostImageType POST_CLAN_CREATE = post("clan_create");
	public static readonly WallPostImageType POST_CLAN_JOIN = post("clan_join");
	public static readonly WallPostImageType POST_IFRAME_QUEST = post("iframe_quest");

	static WallPostImageType post(string name)
	{
		string key = "wall_post_" + name;
		// For "levelup" this gives {"levelup": {"url": "posts/levelup.jpg", "id": "levelup"}}.
		Hashtable photos = new Hashtable { { name, new Hashtable { { "url", "posts/" + name + ".jpg" }, { "id", name } } } };
		// The order matters: the fourth argument is the _wall_text key and the fifth the
		// _wall_title key.
		return new WallPostImageType(name, key + "_title", key + "_text", key + "_wall_text", key + "_wall_title", photos);
	}
}
