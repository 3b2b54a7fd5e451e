// Stand-in for NGUI's UIToggle: a value and the change handler that the scene wires in.
using System;
using UnityEngine;

public class UIToggle : MonoBehaviour {
	public bool value;
	public Action<GameObject, bool> onChange;

	public void Set(bool state, bool notify) {
		value = state;
		if (notify && onChange != null)
			onChange(gameObject, state);
	}
}
