using UnityEngine;

public class PlayerWeaponSystem : MonoBehaviour
{
	public PlayerWeapon playerWeapon;
	// Degrees a second.
	public float rotationSpeed = 90f;
	public int rotationDirection;
	private bool active;

	public void ActivatePlayerWeapon()
	{
		if (active)
			return;
		active = true;
		playerWeapon.gameObject.SetActive(true);
		CanvasManager.instance.inGameCanvasController.ShowPlayerWeaponGroup(true);
	}

	public void DeactivatePlayerWeapon()
	{
		if (!active)
			return;
		active = false;
		playerWeapon.gameObject.SetActive(false);
		CanvasManager.instance.inGameCanvasController.ShowPlayerWeaponGroup(false);
	}

	// While out, the weapon turns with the HUD's rotate buttons and fires at its own rate.
	private void Update()
	{
		if (!active)
			return;
		Transform t = playerWeapon.transform;
		t.localRotation = Quaternion.Euler(0f, 0f, t.localRotation.eulerAngles.z + rotationDirection * rotationSpeed * Time.deltaTime);
		playerWeapon.ShootInput();
	}
}
