using UnityEngine;

/// <summary>
/// The lobby's weapon camera: shows a weapon on the model system of its type and reads the picture.
/// </summary>
public class mWeaponCamera : MonoBehaviour
{
	private static mWeaponCamera instance;

	public WeaponModelsSystem[] weapons;
	public int width = 256;
	public int height = 128;

	void Awake()
	{
		instance = this;
	}

	public static Texture2D Capture(WeaponData.WData data)
	{
		for (int i = 0; i < instance.weapons.Length; i++)
		{
			bool selected = instance.weapons[i].weapon == data.weapon;
			instance.weapons[i].gameObject.SetActive(selected);

			if (selected)
			{
				instance.weapons[i].SetWeapon(data.elements);
			}
		}

		instance.camera.Render();
		Texture2D picture = new Texture2D(instance.width, instance.height);
		picture.ReadPixels(new Rect(0, 0, instance.width, instance.height), 0, 0);
		picture.Apply();
		return picture;
	}
}
