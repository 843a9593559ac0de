/*
 * Quest goal block that shows the "description" string from its data table and reports the label's
 * size as its own.
 */
using UnityEngine;
using System.Collections;

public class SimpleQuestDescription : QuestGoalDescriptionItemBase
{
    public UILabel description;

    public override int width
    {
        get { return description.width; }
    }

    public override int height
    {
        get { return description.height; }
    }

    public override void init(Hashtable data)
    {
        // A missing or non-string entry leaves the text null because of the as cast.
        description.text = data["description"] as string;
    }
}
