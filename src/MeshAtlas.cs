using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puts the sprite named mSpriteName on its renderer's material.
/// </summary>
public class MeshAtlas : MonoBehaviour
{
	public string mSpriteName;
	public List<Texture2D> sprites = new List<Texture2D>();

	public void UpdateMeshTextures()
	{
		for (int i = 0; i < sprites.Count; i++)
		{
			if (sprites[i].name == mSpriteName)
			{
				GetComponent<MeshRenderer>().material.mainTexture = sprites[i];
			}
		}
	}
}
