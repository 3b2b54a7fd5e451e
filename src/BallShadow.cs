/*
 * After each frame's movement, copies the ball's x and y and keeps the shadow at depth 0.1.
 */
using UnityEngine;

public class BallShadow : MonoBehaviour {

	public Transform ball;
	
	private Transform thisTransform;
	
	void Start () {
	
		thisTransform = transform;
	}
	
	void LateUpdate () {
	
		thisTransform.position = new Vector3(ball.position.x, ball.position.y, .1f);
	}
}
