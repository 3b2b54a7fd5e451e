/*
 * Steers a stopper obstacle: each frame it turns toward whichever of the player's ball and the
 * opponent ball is nearer, and keeps its shadow fixed below it. In Single mode it may, once the
 * score reaches 20 and a random roll falls under the difficulty, make one short move forward after
 * a second. In other modes it shuttles between points one pivot-forward unit either side of its
 * pivot and flips direction on each arrival. StopperData supplies the pivot, the starting
 * direction and the speed.
 */
using UnityEngine;

public class StopperScript : MonoBehaviour {
	public StopperData data;
	private Transform ballTransform;
	private Transform opponentTransform;
	private Transform myTransform;
	private Transform shadow;
	private bool moving;
	
	void Start () {
		myTransform = transform;
		ballTransform = BallController.ins.ballTransform;
		opponentTransform = OpponentController.ins.myTransform;
		shadow = GetChild.Object(gameObject, "shadow").transform;
		myTransform.position = data.pivot.position;
		if(MainManager.gameMode == GameModes.Single){
			if(Security.score >= 20 && Random.Range(0f, 1f) < GameManager.ins.difficulty){
				Invoke("Move", 1f);
			}
		}else{
			Move();
		}
	}
	
	void Move(){
		moving = true;
	}
	
	void LateUpdate(){
		Quaternion rotation;
		if(Vector3.Distance(myTransform.position, ballTransform.position) > Vector3.Distance(myTransform.position, opponentTransform.position)){
			rotation = Quaternion.LookRotation(opponentTransform.position - myTransform.position, Vector3.forward);
		}else{
			rotation = Quaternion.LookRotation(ballTransform.position - myTransform.position, Vector3.forward);
		}
		// Slerp at 5 times deltaTime eases the turn instead of snapping to the target.
		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rotation, Time.deltaTime * 5f);
		// Reset every frame so the shadow keeps a fixed world pose while its parent rotates.
		shadow.eulerAngles = new Vector3(0, -180, -90);
		shadow.localPosition = new Vector3(0, -0.97f, 0);
		if(moving){
			var target = new Vector3();
			var delta = 0f;
			if(MainManager.gameMode == GameModes.Single){
				// This target follows the current facing, so it can shift during the move; the
				// move ends within 0.01 of it.
				target = data.pivot.position + myTransform.forward * 0.5f;
				delta = Time.deltaTime * 2f;
			}else{
				target = data.pivot.position + (data.direction ? data.pivot.forward : -data.pivot.forward);
				delta = Time.deltaTime * GameManager.ins.difficulty * data.speed;
			}
			myTransform.position = Vector3.MoveTowards(myTransform.position, target, delta);
			if(Vector3.Distance(myTransform.position, target) < 0.01f){
				if(MainManager.gameMode == GameModes.Single){
					moving = false;
				}else{
					data.direction = !data.direction;
				}
			}
		}
	}
}

[System.Serializable]
public class StopperData{
	public Transform pivot;
	public bool direction;
	public float speed;

	public StopperData(Transform inPos, bool inDir, float inSpeed)
	{
		pivot = inPos;
		direction = inDir;
		speed = inSpeed;
	}
}
