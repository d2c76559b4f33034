// Player health state that JObject's COLLAPSED/PLUNGED/HEALTHY_STATE (0..2) don't name; nothing enters it.
public static class HEALTH_STATE
{
	/// <summary>
	/// Keep this value distinct from the 0..2 JObject states listed above.
	/// </summary>
	public const int INVULNERABLE = 3;
}
