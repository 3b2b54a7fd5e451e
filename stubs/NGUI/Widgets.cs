// Stand-in for NGUI's widgets and panels: the values the scripts set, no drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = new Color(1, 1, 1, 1);
	public int width;
	public int height;

	/// <summary>
	/// Does nothing here; NGUI's version resizes the widget to its content's pixel size.
	/// </summary>
	public void MakePixelPerfect() {}
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName;
	public float fillAmount = 1;
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1;
}

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
}

public class UISlider : MonoBehaviour {
	public float value;
}

public class UIGrid : MonoBehaviour {}

public class SpringPanel : MonoBehaviour {
	public Vector3 target;
}

public class AnimatedAlpha : MonoBehaviour {
	public float alpha = 1;
}
