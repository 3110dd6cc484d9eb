/*
 * Fires a hitscan shot from shootPoint along its local right axis. Shoot first runs the base
 * cooldown bookkeeping, then casts a ray up to maxShootRadius, pushes a hit rigidbody, passes
 * damage to an IDamageable, spawns an impact particle and draws a tracer. A small sphere at the
 * muzzle then damages other IDamageable colliders. The single bulletLine is animated by at most
 * one coroutine at a time, guarded by bullletLineCoroutine, which is cleared when the animation
 * ends or the component is disabled. A broken joint sets the weapon to broken, and ShootInput then
 * stops firing because it fires only in ready_to_shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerWeapon : WeaponBase
{
    /// <summary>
    /// Speed limit in units per second; the velocity check below compares squared values, so 15
    /// becomes 225.
    /// </summary>
    public const float maxRbVelocity = 15;
    
    public Transform shootPoint;
    public LayerMask shootLayerMask;
    public LineRenderer bulletLine;
    /// <summary>
    /// Non-null while a tracer is animating; shots fired during that time start no new tracer.
    /// </summary>
    private Coroutine bullletLineCoroutine;

    public float maxShootRadius = 10;
    public float recoilForce = 50;
    public float shotForce = 200;
    public float minShotAngleThreshold = 15;
    public float shotTrailTime = 0.5f; //Максимальное время затухания трассера при максимальном fireRate
    public float weaponIKFollowRotation = 180;
    public float shootPointOverlapRadius = 0.1f;

    /// <summary>
    /// Lazily creates an infinite module, so unless _ammoSupplyModule is assigned first, HasAmmo is
    /// always true and the weapon never reloads.
    /// </summary>
    public override IAmmoSupplyModule ammoSupplyModule { 
        get {
            if (_ammoSupplyModule == null) {
                _ammoSupplyModule = new InfiniteAmmoSupplyModule();
            }
            return _ammoSupplyModule;
        } 
    }

    public override void Shoot(){
        //Raycast shooting method

        base.Shoot();
        RaycastHit hit;
        GameObject target;
        Vector3 rbVelocity;
        BulletDamageArgs args;
        // On a miss, hit stays default, so its collider is null for the overlap check below.
        if (Physics.Raycast(shootPoint.position, shootPoint.right, out hit, maxShootRadius, shootLayerMask)){
            target = hit.collider.gameObject;
            if (target.GetComponent<Rigidbody>()){
                rbVelocity = target.GetComponent<Rigidbody>().velocity;
                // Only targets slower than maxRbVelocity get pushed, which keeps repeated shots
                // from accelerating a body without limit.
                if (rbVelocity.sqrMagnitude < maxRbVelocity * maxRbVelocity){
                    target.GetComponent<Rigidbody>().AddForceAtPosition(shootPoint.right * shotForce, hit.point);
                }
            }
            if (target.GetComponent<IDamageable>() != null){
                IDamageable damageable = target.GetComponent<IDamageable>();
                args = new BulletDamageArgs();
                args.bulletDirection = shootPoint.right;
                // Damage reuses shotForce, so changing the push strength also changes damage.
                args.damage = shotForce;
                args.hitInfo = hit;
                damageable.GetBulletDamage(args);
            }

            // The rotation turns the particle's forward axis to the surface normal at the hit
            // point.
            SinglentonMonoBehaviour<EffectsManager>.instance.SummonParticle<BulletImpactParticle>(hit.point, Quaternion.FromToRotation(Vector3.forward, hit.normal), null);
            if (bullletLineCoroutine == null)
                bullletLineCoroutine = StartCoroutine(animateBulletLine(shootPoint.position, hit.point));
        } else {
            if (bullletLineCoroutine == null)
                bullletLineCoroutine = StartCoroutine(animateBulletLine(shootPoint.position, shootPoint.position + shootPoint.right * maxShootRadius));
        }

        // Catches targets touching the muzzle, which the ray can miss when it starts inside them.
        // The collider the ray already damaged is skipped.
        Collider[] overlapColliders = Physics.OverlapSphere(shootPoint.position, shootPointOverlapRadius, shootLayerMask);
        for (int i = 0; i < overlapColliders.Length; i++)
        {
            if (overlapColliders[i].GetComponent<IDamageable>() != null && overlapColliders[i] != hit.collider){
                IDamageable damageable = overlapColliders[i].GetComponent<IDamageable>();
                args = new BulletDamageArgs();
                args.bulletDirection = shootPoint.right;
                args.damage = shotForce;
                args.hitInfo = hit;
                damageable.GetBulletDamage(args);
            }
        }
    }

    IEnumerator animateBulletLine(Vector3 origin, Vector3 hitPoint){
        bulletLine.gameObject.SetActive(true);
        // Tracer duration grows with fireRate, shotTrailTime and distance: 0.5 × 0.5 × 10 units
        // gives 2.5 seconds. If origin equals hitPoint, animTime is 0 and the division makes i
        // infinite or NaN, ending the loop after one frame.
        float animTime = fireRate * shotTrailTime * (origin - hitPoint).magnitude;
        float clipWhenAppears = 0.2f;
        bulletLine.SetPosition(0, origin);
        bulletLine.SetPosition(1, hitPoint);
        // Progress starts at 0.2, so the loop runs for 0.8 of animTime; (i - 0.2) / 0.8 maps that
        // onto 0 to 1 as the line's tail slides from origin to hitPoint.
        for (float i = clipWhenAppears; i < 1; ){
            bulletLine.SetPosition(0, Vector3.Lerp(origin, hitPoint, (i - clipWhenAppears) / (1 - clipWhenAppears)));
            i += Time.deltaTime / animTime;
            yield return null;
        }
        bulletLine.gameObject.SetActive(false);
        bullletLineCoroutine = null;
    }

    // Putting the weapon away stops the tracer's coroutine before its end: its line is hidden and
    // the next shot may draw again.
    void OnDisable(){
        bulletLine.gameObject.SetActive(false);
        bullletLineCoroutine = null;
    }

    public override bool ShootInput(){
        return base.ShootInput();
    }

    /// <summary>
    /// Unity calls this when a joint on this GameObject breaks.
    /// </summary>
    void OnJointBreak(float breakForce){
        weaponState = WeaponState.broken;
    }
}
