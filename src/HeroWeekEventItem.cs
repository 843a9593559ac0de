/*
 * Uses the base event dialog unchanged; it adds no members.
 */
using UnityEngine;

public class HeroWeekEventItem : EventDialogBaseUI
{
}
