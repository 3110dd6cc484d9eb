/*
 * Runs the firing state machine that all weapons share. ShootInput fires only in ready_to_shot
 * with ammo. Shoot enters cooldown and records lastShotTime. Reading weaponState turns cooldown
 * back into ready once fireRate seconds have passed, so no timer or Update loop is needed.
 */
using UnityEngine;

public enum WeaponState { ready_to_shot, cooldown, broken, reloading }
public enum WeaponAmmoSupplyType { limited, infinite }

public class WeaponBase : MonoBehaviour {
    public WeaponAmmoSupplyType ammoSupplyType;
    WeaponState _weaponState;
    public WeaponState weaponState {
        get {
            // The switch happens on read: with lastShotTime 3.0 and fireRate 0.5, the first read
            // after time 3.5 returns ready_to_shot and stores it.
            if (_weaponState == WeaponState.cooldown && Time.time > lastShotTime + fireRate) {
                _weaponState = WeaponState.ready_to_shot;
                return WeaponState.ready_to_shot;
            }
            return _weaponState;
        }
        set {
            _weaponState = value;
        }
    }

    protected IAmmoSupplyModule _ammoSupplyModule;
    public virtual IAmmoSupplyModule ammoSupplyModule { 
        get {
            if (_ammoSupplyModule == null) {
                _ammoSupplyModule = new InfiniteAmmoSupplyModule();
            }
            return _ammoSupplyModule;
        } 
    }

    /// <summary>
    /// Seconds of cooldown between shots, not shots per second.
    /// </summary>
    public float fireRate = 0.5f;
    protected float lastShotTime;

    /// <summary>
    /// An empty weapon refills at once but spends this call entering reloading; the next call sees
    /// ammo and returns to ready, also without firing, so a shot needs a third call. Broken and
    /// cooldown states always return false.
    /// </summary>
    public virtual bool ShootInput(){
        if (weaponState == WeaponState.ready_to_shot) {
            if (ammoSupplyModule.HasAmmo()) {
                ammoSupplyModule.OnShoot();
                Shoot();
                return true;
            } else {
                ammoSupplyModule.Reload();
                weaponState = WeaponState.reloading;
            }
        } else if (weaponState == WeaponState.reloading && ammoSupplyModule.HasAmmo()) { 
            weaponState = WeaponState.ready_to_shot;
        }

        return false;
    }

    public virtual void Shoot(){
        weaponState = WeaponState.cooldown;
        lastShotTime = Time.time;
    }

}
