/*
 * Declares nothing of its own; all behavior comes from FlagBase.
 */
using UnityEngine;

public class FlagIQ : FlagBase {}
