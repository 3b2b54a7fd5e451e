/*
 * Looks up a child, or a grandchild, of a GameObject by name and returns either that GameObject or
 * one NGUI component on it. Every public method has a one-name form that forwards to its two-name
 * form with an empty second name. Every two-name form repeats the same steps: find objName among
 * obj's children, optionally descend once more to childName, log an error and return null when
 * nothing was found, else return the object or its component. No state is kept between calls.
 */
using UnityEngine;


public static class GetChild  {

	#region Find Object

	// child objenin getirir
	public static GameObject Object (GameObject obj, string childName) {
		// The given name becomes the first-level name and the empty string skips the second level,
		// so only obj's own children are searched.
		return Object (obj, childName, string.Empty);
	}

	public static GameObject Object (GameObject obj, string objName, string childName) {
		
		// obj must not be null, since its transform is read here; a missing objName leaves
		// controlObj null, and the second lookup below is then skipped.
		var controlObj = obj.transform.FindChild (objName);

		// Descends one level only when a second name is given, e.g. Object(panel, "Header",
		// "Title") looks for Title under Header under panel; an empty childName returns Header
		// itself.
		if ( childName != string.Empty && controlObj != null ) 
			controlObj = controlObj.transform.FindChild (childName);
		
		// The logged message names only obj and objName, so a failure at the childName level reads
		// the same as a missing objName.
		if ( controlObj == null )
			Debug.LogError ("'"+ obj.name +"' altında '" + objName + "' <GameObject> bulunamadı !");

		return controlObj == null ? null : controlObj.gameObject;
	}

	#endregion

	#region NGUI

	public static UILabel Label (GameObject obj, string childName) {
		return Label (obj, childName, string.Empty);
	}

	public static UILabel Label (GameObject obj, string objName, string childName) {
		var control = obj.transform.FindChild (objName);

		if ( childName != string.Empty && control != null ) 
			control = control.transform.FindChild (childName);
		
		if ( control == null )
			Debug.LogError ("'"+ obj.name +"' altında '" + objName + "' <UILabel> bulunamadı !");

		// A child that exists but has no UILabel yields null here with no error logged; the same
		// holds for every component lookup below.
		return control == null ? null : control.GetComponent<UILabel>();
	}
	
	public static UISprite Sprite (GameObject obj, string childName) {
		return Sprite (obj, childName, string.Empty);
	}

	public static UISprite Sprite (GameObject obj, string objName, string childName) {
		var control = obj.transform.FindChild (objName);

		if ( childName != string.Empty && control != null ) 
			control = control.transform.FindChild (childName);
		
		if ( control == null )
			Debug.LogError ("'"+ obj.name +"' altında '" + objName + "' <UISprite> bulunamadı !");

		return control == null ? null : control.GetComponent<UISprite>();
	}


	public static UIWidget Widget (GameObject obj, string childName) {
		return Widget (obj, childName, string.Empty);
	}

	public static UIWidget Widget (GameObject obj, string objName, string childName) {
		var control = obj.transform.FindChild (objName);

		if ( childName != string.Empty && control != null ) 
			control = control.transform.FindChild (childName);
		
		if ( control == null )
			Debug.LogError ("'"+ obj.name +"' altında '" + objName + "' <UIWidget> bulunamadı !");

		return control == null ? null : control.GetComponent<UIWidget>();
	}


	public static UITexture Texture (GameObject obj, string childName) {
		return Texture (obj, childName, string.Empty);
	}

	public static UITexture Texture (GameObject obj, string objName, string childName) {
		var control = obj.transform.FindChild (objName);

		if ( childName != string.Empty && control != null ) 
			control = control.transform.FindChild (childName);
		
		if ( control == null )
			Debug.LogError ("'"+ obj.name +"' altında '" + objName + "' <UITexture> bulunamadı !");

		return control == null ? null : control.GetComponent<UITexture>();
	}


	public static UIButton Button (GameObject obj, string childName) {
		return Button (obj, childName, string.Empty);
	}

	public static UIButton Button (GameObject obj, string objName, string childName) {
		var control = obj.transform.FindChild (objName);

		if ( childName != string.Empty && control != null ) 
			control = control.transform.FindChild (childName);
		
		if ( control == null )
			Debug.LogError ("'"+ obj.name +"' altında '" + objName + "' <UIButton> bulunamadı !");

		return control == null ? null : control.GetComponent<UIButton>();
	}


	public static UIToggle Toggle (GameObject obj, string childName) {
		return Toggle (obj, childName, string.Empty);
	}

	public static UIToggle Toggle (GameObject obj, string objName, string childName) {
		var control = obj.transform.FindChild (objName);

		if ( childName != string.Empty && control != null ) 
			control = control.transform.FindChild (childName);
		
		if ( control == null )
			Debug.LogError ("'"+ obj.name +"' altında '" + objName + "' <UIToggle> bulunamadı !");

		return control == null ? null : control.GetComponent<UIToggle>();
	}

	public static UISlider Slider (GameObject obj, string childName) {
		return Slider (obj, childName, string.Empty);
	}

	public static UISlider Slider (GameObject obj, string objName, string childName) {
		var control = obj.transform.FindChild (objName);

		if ( childName != string.Empty && control != null ) 
			control = control.transform.FindChild (childName);
		
		if ( control == null )
			Debug.LogError ("'"+ obj.name +"' altında '" + objName + "' <UISlider> bulunamadı !");

		// As in the other component lookups, GetComponent searches only the final object, not its
		// children.
		return control == null ? null : control.GetComponent<UISlider>();
	}
	#endregion
}
