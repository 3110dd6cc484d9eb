/// <summary>
/// Takes a bullet hit; physics limbs implement it and pass it on.
/// </summary>
public interface IDamageable
{
	void GetBulletDamage(BulletDamageArgs args);
}
