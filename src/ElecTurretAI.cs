// Electric turret: its INSTA_LASER damage ignores armour, so it takes the most armoured attacker in range.
public class ElecTurretAI : TurretAI
{
	public ElecTurretAI(ElecTurretBase turret) : base(turret)
	{
	}

	protected override float target_score(ObjectBase obj)
	{
		return -obj.attributes.armor.value;
	}
}
