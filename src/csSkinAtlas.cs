/*
 * On Space, or every frame while isUpdate is set, copies the rectangle test out of atlas into a
 * new point-filtered texture and shows it on testMesh through a copy of its material.
 */
using UnityEngine;

public class csSkinAtlas : MonoBehaviour {
	public Texture2D atlas;
	public Texture2D selectTexture;
	public Rect test;
	public bool isUpdate;
	public MeshRenderer testMesh;
	public HeadClass head;
	public TrunkClass trunk;
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space) || isUpdate)
		{
			// Rect values are truncated to ints, so (32,80,16,16) copies 16x16 pixels from 32,80.
			// GetPixel needs atlas to be readable.
			selectTexture = new Texture2D((int)test.width, (int)test.height);
			for(int i = 0; i < (int)test.width; i++)
			{

				for(int j = 0; j < (int)test.height; j++)
				{
					Color col = atlas.GetPixel((int)test.x + i,(int)test.y + j);
					selectTexture.SetPixel(i,j,col);
				}
			}
			// Point filtering keeps small texels sharp; Apply uploads the SetPixel changes.
			selectTexture.filterMode = FilterMode.Point;
			selectTexture.Apply();
			Material m = new Material(testMesh.material);
			m.mainTexture = selectTexture;
			testMesh.material = m;
		}
	}
	/// <summary>
	/// Atlas rectangles for the six head faces, each 16x16.
	/// </summary>
	[System.Serializable]
	public class HeadClass
	{
		public Rect headForward = new Rect(32f,80f,16f,16f);
		public Rect headBack = new Rect(32f,112f,16f,16f);
		public Rect headLeft = new Rect(48f,96f,16f,16f);
		public Rect headRight = new Rect(16f,96f,16f,16f);
		public Rect headUp = new Rect(16f,112f,16f,16f);
		public Rect headDown = new Rect(32f,96f,16f,16f);
	}
	/// <summary>
	/// Trunk faces: front and back are 16x24, the sides 8x24, and top and bottom 16x8.
	/// </summary>
	[System.Serializable]
	public class TrunkClass
	{
		public Rect trunkForward = new Rect(0f,104f,16f,24f);
		public Rect trunkBack = new Rect(64f,104f,16f,24f);
		public Rect trunkLeft = new Rect(0f,72f,8f,24f);
		public Rect trunkRight = new Rect(0f,48f,8f,24f);
		public Rect trunkUp = new Rect(64f,96f,16f,8f);
		public Rect trunkDown = new Rect(0f,96f,16f,8f);
	}
}
