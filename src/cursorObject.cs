using UnityEngine;

/// <summary>
/// Menu element with a material slot; it adds no per-frame behaviour beyond what menuElement does.
/// </summary>
public class cursorObject : menuElement {
	public Material mat;

	// Use this for initialization
	void Start () {
	}
}
