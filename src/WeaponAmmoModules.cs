/*
 * Defines the ammo policies a weapon consults: WeaponBase calls HasAmmo before each shot, OnShoot
 * when firing, and Reload when empty. The base class behaves as a module that never has ammo and
 * reports -1 counts. The limited module counts rounds down and refills to maxAmmo. The infinite
 * module always has ammo and reports int.MaxValue.
 */
using UnityEngine;

public class IAmmoSupplyModule
{
    //Вызывается каждый выстрел
    public virtual void OnShoot() { }

    //Вызывается каждую перезарядку
    public virtual void Reload() { }

    //Используетя для проверки возможности выстрелить
    public virtual bool HasAmmo() { return false; }

    //Удобно для UI
    public virtual int GetCurrentAmmoCount() { return -1; }

    //Удобно для UI
    public virtual int GetMaxAmmoCount() { return -1; }

}

[System.Serializable]
public class LimitedAmmoSupplyModule : IAmmoSupplyModule
{
    public int maxAmmo;
    public int currentAmmo;
    /// <summary>
    /// The current count is passed separately, so a weapon can start partly loaded; neither value
    /// is clamped.
    /// </summary>
    public LimitedAmmoSupplyModule(int _maxAmmo, int _currentAmmo) {
        maxAmmo = _maxAmmo;
        currentAmmo = _currentAmmo;
    }
    public override void OnShoot(){
        // Not checked against zero here; ShootInput calls this only after HasAmmo returns true.
        currentAmmo--;
    }
    public override void Reload(){
        currentAmmo = maxAmmo;
    }

    public override bool HasAmmo(){
        return currentAmmo > 0;
    }
    
    public override int GetCurrentAmmoCount(){
        return currentAmmo;
    }
    public override int GetMaxAmmoCount(){
        return maxAmmo;
    }
}


[System.Serializable]
public class InfiniteAmmoSupplyModule : IAmmoSupplyModule
{
    public InfiniteAmmoSupplyModule() { }
    
    public override bool HasAmmo() { return true; }

    public override int GetCurrentAmmoCount() { return int.MaxValue; }
    public override int GetMaxAmmoCount() { return int.MaxValue; }
    /// <summary>
    /// Reload is inherited as a no-op, since there is nothing to refill.
    /// </summary>
    public override void OnShoot() { }

}
