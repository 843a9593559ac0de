/*
 * Shows one quest goal as two lines of text above a row of stars.
 */
using UnityEngine;
using System.Collections;

public class WinQuestGoalDescriptionItem : QuestGoalDescriptionItemBase
{
	public UILabel part1;
	public UILabel part2;
	public UISprite[] stars;
	
	public override int width {
		get {
			return part2.width;
		}
	}
	
	public override int height {
		get {
			return part1.height + part2.height;
		}
	}
	
	public override void init(Hashtable data)
	{
		part1.text = data["part1"] as string;
		part2.text = data["part2"] as string;
		int number = (int)data["stars_number"];
		// Example: stars_number 2 with three sprites lights the first two and leaves the third
		// passive.
		for (int i = 0; i < this.stars.Length; i++)
			this.stars[i].spriteName = ((i < number) ? "star_active" : "star_pasive");
	}
}
