/*
 * Records which posts were shown during the run. AddPost returns true the first time a post type,
 * or a type and tag pair, is seen.
 */
using UnityEngine;
using System.Collections;

public class WallPostManager {
	static Hashtable posts_showed;

	static WallPostManager() {
		posts_showed = new Hashtable();
	}
	
	// Returns if post must be sent
	public static bool AddPost(string post_type,string tag="")
    {
		if (posts_showed.ContainsKey(post_type))
        {
			if (string.IsNullOrEmpty(tag))
				return false;
			// A type already recorded without a tag is refused for every tag.
			if (!(posts_showed[post_type] is Hashtable) || (posts_showed[post_type] as Hashtable).ContainsKey(tag))
				return false;
		}
		
		if (string.IsNullOrEmpty(tag)) {
			posts_showed.Add(post_type,true);
		}
		else {
			if (!posts_showed.ContainsKey(post_type))
				posts_showed.Add(post_type,new Hashtable());
			(posts_showed[post_type] as Hashtable).Add(tag,true);
		}
		return true;
	}
}
