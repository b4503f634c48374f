/*
 * Test helper: after SceneList.Init at start, each Space press replaces scene with what
 * SceneList.GetNextScene returns for the chosen mode and the current scene.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
	#region Public Static Variables
	#endregion
	#region Static Variables
	#endregion
	#region Public Variables
	public GameMode.GameList mode;
	public string scene;
    #endregion
    #region Private Variables
    #endregion

	#region MonoBehaviour Functions
	void Start ()
	{
		SceneList.Init();
	}

	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			scene = SceneList.GetNextScene(mode, scene);
		}
	}
	#endregion
}
