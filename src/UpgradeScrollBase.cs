/*
 * Declares UpgradeScrollBase as a ScrollBase subclass with no members of its own.
 */
using UnityEngine;

public class UpgradeScrollBase : ScrollBase
{
}
