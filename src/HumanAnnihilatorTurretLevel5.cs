/*
 * Adds no members, so it behaves exactly as AnnihilatorTurretBase does.
 */
using UnityEngine;

public class HumanAnnihilatorTurretLevel5 : AnnihilatorTurretBase {}
