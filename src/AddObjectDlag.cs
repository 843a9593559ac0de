using UnityEngine;
using Pathfinding;

/// <summary>
/// Values are implicit ints from 0, so inserting an entry renumbers those after it.
/// </summary>
public enum AddObjectDlag : int
{
    // Checking that is not in build zone
    CHECH_BUILD_ZONE,
    CHECH_PLAY_ZONE,
    // Adding dangerous object
    FORCE_ADD
};
