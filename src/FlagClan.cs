/*
 * Derives from DecorBase rather than FlagBase, adding no members itself.
 */
using UnityEngine;

public class FlagClan : DecorBase {}
