// Stand-in for NGUI's UIToggle: a value and the change handler that the scene wires in; checking one of a group
// unchecks the others under the same parent. Before its Start a toggle only records the value; its Start calls the
// handler once with that value; after that the handler runs only on a change.
using System;
using UnityEngine;

public class UIToggle : MonoBehaviour {
	public bool value;
	public int group;
	public Action<GameObject, bool> onChange;

	void Start() {
		value = !value;
		Set(!value, true);
	}

	public void Set(bool state, bool notify) {
		if (!started) {
			value = state;
			return;
		}
		if (value == state)
			return;
		if (state && group != 0)
			foreach (Transform t in transform.parent.children) {
				UIToggle o = t.GetComponent<UIToggle>();
				if (o != null && o != this && o.group == group && o.value)
					o.Set(false, notify);
			}
		value = state;
		if (notify && onChange != null)
			onChange(gameObject, state);
	}
}
