using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyShotgun : EnemyWeapon
{
    public float shotSpreadAngle = 15f;
    public int bulletsCount = 4;
    public LineRenderer[] lineRenderes;



    public override bool ShootInput()
    {
        return base.ShootInput();
    }

    public override void Shoot()
    {
        // Cooldown starts even when the checks below cancel the shot.
        weaponState = WeaponState.cooldown;
        lastShotTime = Time.time;

        //cancels shotting when enemy is not aligned with weapon 
        if (Vector3.Angle(shootPoint.right, weaponIK.GetTargetDirection()) > minShotAngleThreshold)
            return;

        //cancels shotting when enemy is too far 
        if ((shootPoint.position - weaponIK.currentIKTarget.target.position).sqrMagnitude > maxShootRadius * maxShootRadius)
            return;


        Vector3[] trailOrigins = new Vector3[bulletsCount];
        Vector3[] trailHitPoints = new Vector3[bulletsCount];
        rb.AddForce(-shootPoint.right * recoilForce);
        for (int bulletNumber = 0; bulletNumber < bulletsCount; bulletNumber++) {
            // Spreads pellets evenly from -half to +half of shotSpreadAngle; with 15 and 4 pellets
            // the angles are -7.5, -2.5, 2.5 and 7.5 degrees. A single pellet flies straight.
            float spreadAngle = Mathf.Lerp(-shotSpreadAngle * 0.5f, shotSpreadAngle * 0.5f, bulletsCount > 1 ? (float)bulletNumber / (bulletsCount-1) : 0.5f);
            Vector3 shotDirection = Quaternion.Euler(0, 0, spreadAngle) * shootPoint.right;
            RaycastHit hit;
            
            //if raycast hits target play effect on player and push it
            if (Physics.Raycast(shootPoint.position, shotDirection, out hit, maxShootRadius, shootLayerMask)) {
                
                GameObject hitObject = hit.collider.gameObject;

                // This local rb hides the weapon's own rb used for recoil above.
                Rigidbody rb = hitObject.GetComponent<Rigidbody>();
                if (rb)
                    rb.AddForceAtPosition(shotDirection * shotForce, hit.point);



                if (hitObject.GetComponent<IDamageable>() != null) {
                    IDamageable damageable = hitObject.GetComponent<IDamageable>();
                    
                    BulletDamageArgs args = new BulletDamageArgs();
                    args.bulletDirection = shotDirection;
                    // Damage reuses shotForce, so changing push strength also changes damage.
                    args.damage = shotForce;
                    args.hitInfo = hit;

                    damageable.GetBulletDamage(args);
                }

            
                trailOrigins[bulletNumber] = shootPoint.position;
                trailHitPoints[bulletNumber] = hit.point;

            } else {
                
                //used for bullet trail effect
                trailOrigins[bulletNumber] = shootPoint.position;
                // A miss draws its trail out to the full shooting radius.
                trailHitPoints[bulletNumber] = shootPoint.position + shotDirection * maxShootRadius;

            }


        }

        // A shot fired while trails are still animating shows no trails of its own, since only one
        // trail coroutine runs at a time.
        if (bullletLineCoroutine == null) {
            bullletLineCoroutine = StartCoroutine(animateBulletLine(trailOrigins, trailHitPoints));
        }




    }

    IEnumerator animateBulletLine(Vector3[] origins, Vector3[] hitPoints) {

        //bullet line effect
        int bulletsCount = origins.Length;

        //enables all the visible linerenderes
        for (int bulletNumber = 0; bulletNumber < bulletsCount; bulletNumber++)
            lineRenderes[bulletNumber].gameObject.SetActive(true);

       

        float bulletOriginReductionProcentage = 0.2f;
        float[] trailTimesPerBullet = new float[bulletsCount];
        
        //sets trail times for each bullet and sets origin and hit points on all the linerenderes at the same time
        for (int bulletNumber = 0; bulletNumber < bulletsCount; bulletNumber++) {
            // Trail time grows with the length of the pellet's path, so a miss at full range lasts
            // longer than a close hit.
            trailTimesPerBullet[bulletNumber] = fireRate * shotTrailTime * (origins[bulletNumber] - hitPoints[bulletNumber]).magnitude;


            lineRenderes[bulletNumber].SetPosition(0, origins[bulletNumber]);
            lineRenderes[bulletNumber].SetPosition(1, hitPoints[bulletNumber]);
        }
            

        // Waits until the middle pellet's trail has used the first 20% of its time before the tail
        // starts moving, so every trail is timed by that one pellet.
        yield return new WaitForSeconds(trailTimesPerBullet[bulletsCount/2] * bulletOriginReductionProcentage);

        //interpolates all linerenderes at the same time, timed by the middle bullet
        float time = bulletOriginReductionProcentage;
        while (time < 1) {
            for (int bulletNumber = 0; bulletNumber < bulletsCount; bulletNumber++) {
                // Remaps time from the 0.2..1 range onto 0..1, so the tail slides from the muzzle
                // to the hit point.
                lineRenderes[bulletNumber].SetPosition(0, Vector3.Lerp(origins[bulletNumber], hitPoints[bulletNumber], (time - bulletOriginReductionProcentage) / (1- bulletOriginReductionProcentage)));
            }

            time += Time.deltaTime / trailTimesPerBullet[bulletsCount/2];
            yield return null;
        }
            
        //when the interpolation on linerendere is done disable it 
        for (int bulletNumber = 0; bulletNumber < bulletsCount; bulletNumber++)
            lineRenderes[bulletNumber].gameObject.SetActive(false);

        // Cleared here so the next shot can start a new trail animation.
        bullletLineCoroutine = null;

        
       
        
    }



}

[System.Serializable]
public class EnemyWeaponCustomSettings {
    public float fireRate = 1;
    public float maxShootRadius = 10f;
    public float recoilForce = 50;
    public float shotForce = 200;
    public float minShotAngleThreshold = 15;
    public float shotTrailTime = 0.5f;
    public float weaponIKFollowRotation = 180f;
}
