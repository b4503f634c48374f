/*
 * Registers the default bindings: six named keys and four axes mapped to Unity input axes of the
 * same names. Because qInputSettings updates entries by name, calling this again overwrites
 * bindings rather than duplicating them.
 */
using UnityEngine;

public class qInputSetDefault : MonoBehaviour {
  public static void SetDefault() {
    // KeyCode
    qInputSettings.SetKey("Fire", KeyCode.Mouse0);
    qInputSettings.SetKey("Jump", KeyCode.Space);
    qInputSettings.SetKey("Statistics", KeyCode.Tab);
    qInputSettings.SetKey("Chat", KeyCode.T);
    qInputSettings.SetKey("Reload", KeyCode.R);
    qInputSettings.SetKey("SelectWeapon", KeyCode.E);

    // Axis
    qInputSettings.SetAxis("Horizontal", "Horizontal");
    qInputSettings.SetAxis("Vertical",   "Vertical");
    qInputSettings.SetAxis("Mouse X",    "Mouse X");
    qInputSettings.SetAxis("Mouse Y",    "Mouse Y");
  }
}
