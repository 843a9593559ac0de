/*
 * Quest goal block with a description label and a hint label, both filled from the data table; its
 * width is the description's.
 */
using UnityEngine;
using System.Collections;

public class SimpleQuestUnitsListDescription : QuestGoalDescriptionItemBase
{
    public UILabel description;
    public UILabel hint;

    public override int width
    {
        get { return description.width; }
    }

    public override int height
    {
        // The hint's top anchor offset is subtracted. Description 40, hint 20 and offset -10 give
        // 40 + 20 + 10 = 70.
        get { return description.height + hint.height - hint.topAnchor.absolute; }
    }
    public override void init(Hashtable data)
    {
        description.text = data["description"] as string;
        hint.text = data["hint"] as string;
    }
}
