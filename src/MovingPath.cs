/*
 * Turns the ordered children of this object into control points for a PathSpline, building them in
 * Start, which also runs in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MovingPath : MonoBehaviour {
	Transform myTransform;
	Transform[] movingPoses;
	PathSpline movingPath;

	[ExecuteInEditMode]
	void Start () {
		myTransform = transform;
		InitMovingPaths ();
	}

	public void InitMovingPaths () {
		// Middle children add their own positions, the first child is preceded by a point 5 units
		// behind it, and the last is followed by one 5 units ahead, so 3 children give 5 points
		// and 2 spline sections that reach both end children.
		if(myTransform.childCount > 0){
			int last = -1;
			List<Vector3> list = new List<Vector3>();
			for(int i = 0; i < myTransform.childCount; i++){
				if(i == 0 || i == myTransform.childCount - 1){
					if(last == -1){
						last = 0;
						if(i == 0) list.Add (myTransform.GetChild (i).position + myTransform.GetChild (i).forward * -5f);
						else list.Add (myTransform.GetChild (i - 1).position);
						list.Add (myTransform.GetChild (i).position);
					}
					else {
						last = 1;
						list.Add (myTransform.GetChild (i).position);
						list.Add (myTransform.GetChild (i).position + myTransform.GetChild (i).forward * 5f);
					}
				}
				else list.Add (myTransform.GetChild (i).position);
			}
			Vector3[] points = new Vector3[list.Count];
			for(int i = 0;i  < points.Length; i++) points[i] =list[i];
			movingPath = new PathSpline(points);
		}
	}
}
