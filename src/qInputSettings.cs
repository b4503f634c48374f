/*
 * Holds name-to-key and name-to-axis bindings on a persistent singleton. Each frame on non-mobile
 * platforms it polls Unity Input for every binding and forwards the result to qInput under the
 * binding's name. Static SetKey and SetAxis create the singleton on demand, then update an entry
 * with the same name or append a new one, so names stay unique.
 */
using UnityEngine;
using System.Collections.Generic;

public class qInputSettings : MonoBehaviour {
  [System.Serializable]
  public class InputClass {
    public string name;
    public KeyCode key;
  }

  [System.Serializable]
  public class AxesClass {
    public string name;
    public string axis;
  }

  public List<InputClass> inputs = new List<InputClass>();
  public List<AxesClass> axes    = new List<AxesClass>();

  private bool isMobile;

  private static qInputSettings instance;

  private void Awake() {
    // The last instance to wake becomes the singleton, and DontDestroyOnLoad keeps the bindings
    // across scene loads.
    instance = this;
    DontDestroyOnLoad(gameObject);

    if(Application.platform == RuntimePlatform.Android ||
       Application.platform == RuntimePlatform.IPhonePlayer) {
      isMobile = true;
    }
  }

  private void Update() {
    for(int i = 0; i < inputs.Count; i++) {
      if (isMobile == false) {
        // A held key is reported on every frame it is down, and a separate key-up is reported on
        // the release frame.
        if (Input.GetKey(inputs[i].key)) qInput.SetKey(inputs[i].name);
        if (Input.GetKeyUp(inputs[i].key)) qInput.SetKeyUp(inputs[i].name);
      }
    }

    for(int i = 0; i < axes.Count; i++) {
      if (isMobile == false)
        qInput.SetAxis(axes[i].name, Input.GetAxis(axes[i].axis));
    }
  }

  private static void CreateObject() {
    if(instance == null) {
      GameObject g = new GameObject("qInputSettings");
      // AddComponent runs Awake immediately on the new active object, which assigns instance
      // before SetKey or SetAxis dereference it.
      g.AddComponent<qInputSettings>();
    }
  }

  /// <summary>
  /// Linear search by exact name, returning -1 when no entry matches.
  /// </summary>
  private int FindKey(string name) {
    for (int i = 0; i < inputs.Count; i++) {
      if (inputs[i].name == name) return i;
    }
    return -1;
  }

  private int FindAxes(string name) {
    for (int i = 0; i < axes.Count; i++) {
      if (axes[i].name == name) return i;
    }
    return -1;
  }

  public static void SetKey(string name, KeyCode key) {
    CreateObject();
    int i = instance.FindKey(name);
    if(i == -1) {
      InputClass inp = new InputClass();
      inp.key = key;
      inp.name = name;
      instance.inputs.Add(inp);
    } else {
      instance.inputs[i].key = key;
    }
  }

  public static void SetAxis(string name, string axis) {
    CreateObject();
    int i = instance.FindAxes(name);
    if (i == -1) {
      AxesClass inp = new AxesClass();
      inp.name = name;
      inp.axis = axis;
      instance.axes.Add(inp);
    } else {
      instance.axes[i].axis = axis;
    }
  }
}
