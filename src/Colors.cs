/*
 * Shared colour values as RGBA in the 0 to 1 range; each is opaque except transparentWhite, whose
 * alpha is 0.3.
 */
using UnityEngine;

public static class Colors
{
	public static Color white = new Color(1f, 1f, 1f, 1f);
	public static Color transparentWhite = new Color(1f, 1f, 1f, 0.3f);
	public static Color gameYellow = new Color(0.996f, 0.835f, 0.094f, 1f);
	public static Color gameOrange = new Color(1f, 0.55f, 0f, 1f);
	public static Color darkGray = new Color(0.25f, 0.25f, 0.25f, 1f);
	public static Color purple = new Color(0.6f, 0.2f, 0.8f, 1f);
}
