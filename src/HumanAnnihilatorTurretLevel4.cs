/*
 * Empty subclass of AnnihilatorTurretBase; every behavior is inherited unchanged.
 */
using UnityEngine;

public class HumanAnnihilatorTurretLevel4 : AnnihilatorTurretBase {}
