/*
 * Declares nothing of its own; all behavior comes from AnnihilatorTurretBase.
 */
using UnityEngine;

public class HumanAnnihilatorTurretLevel3 : AnnihilatorTurretBase {}
