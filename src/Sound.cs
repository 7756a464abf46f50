/// <summary>
/// Names sound cues with explicit, gap-free integer values from 0 to 22, so each value stays fixed
/// even if members are reordered.
/// </summary>
public enum Sound
{
	Eback1 = 0,
	Ebtn = 1,
	BuySuccessful = 2,
	BuyFailure = 3,
	EExp = 4,
	EHp = 5,
	EUpLv = 6,
	EBullet1 = 7,
	EBullet2 = 8,
	ESendMissle = 9,
	ESendMissle1 = 10,
	ESendRay = 11,
	EAccidentalDeath = 12,
	EExplosionDeath = 13,
	EMissleExplosion = 14,
	E3K = 15,
	E4K = 16,
	E5K = 17,
	E6K = 18,
	E7K = 19,
	Eback2 = 20,
	EVictory = 21,
	EAlarm = 22,
}
