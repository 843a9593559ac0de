/*
 * Declares an empty subclass inheriting all behavior from HumanStorageControllerBase unchanged.
 */
using UnityEngine;

public class HumanStorageLevel9 : HumanStorageControllerBase
{
}
