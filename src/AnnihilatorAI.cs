// Annihilator: its beam doubles the damage the longer it stays on one target, so it takes the attacker
// with the most hitpoints in range and keeps it.
public class AnnihilatorAI : TurretAI
{
	public AnnihilatorAI(AnnihilatorTurretBase turret) : base(turret)
	{
	}

	protected override float target_score(ObjectBase obj)
	{
		return -obj.attributes.hitpoints;
	}
}
