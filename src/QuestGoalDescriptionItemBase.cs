/*
 * Base for quest goal description widgets, which fill themselves from a Hashtable and report their
 * width and height.
 */
using UnityEngine;
using System.Collections;

public abstract class QuestGoalDescriptionItemBase : BaseGuiElement
{
    public abstract int width { get; }
    public abstract int height { get; }
    
    public abstract void init(Hashtable data);
}
