/*
 * Drives the opponent ball. In Duello mode it is simulated locally from kicks and collisions,
 * while in Multi mode FixedUpdate replays the other player's recorded samples, mirrored through
 * the origin. The onOut flag ends a turn and hands control back through
 * MenuManager.GameContinue(2), and isStart gates replay until FirstKick or Kick runs. ReadyToGame
 * must run before each new turn because it clears onOut and isStart, parks the ball kinematic and
 * reapplies its look.
 */
using UnityEngine;

public class OpponentController : MonoBehaviour {
	
	/// <summary>
	/// Found lazily: the first access scans the scene, and later ones reuse the cached instance
	/// until Unity reports it destroyed.
	/// </summary>
	private static OpponentController _ins;
	public static OpponentController ins{
		get{
			if(_ins == null){
				_ins = FindObjectOfType<OpponentController>();
			}
			return _ins;
		}
	}
	
	public GameObject[] trails;
	public Material[] balls;
	[HideInInspector]
	public Transform myTransform;
	private Rigidbody myRigidbody;
	private Transform ballTransform;
	private Renderer myRenderer;
	private float speed = 5f;
	[HideInInspector]
	public bool onOut;
	private bool direction;
	private float bounce = 6f;
	private bool isStart;
	private bool isClose;
	
	
	
	private float startTime;
	
	void Start () {
		myTransform = transform;
		myRigidbody = rigidbody;
		myRenderer = renderer;
		ballTransform = BallController.ins.ballTransform;
	}
	
	void FixedUpdate () {
		#region Down Force
		// Adds a constant +y force while the body is simulated; inside FixedUpdate, Time.deltaTime
		// is the fixed timestep.
		if(!myRigidbody.isKinematic){
			myRigidbody.AddForce(0, Time.deltaTime * 800, 0);
		}
		#endregion
		if(MainManager.gameMode == GameModes.Multi && isStart && !onOut){
			MultiAction();
			float dist = Vector3.Distance(myTransform.position, ballTransform.position);
			if(dist <= 2f){
				isClose = true;
			}
			if(isClose){
				// The reflection alpha fades as the player's ball nears: at dist 1 it is 0.5, and
				// it is clamped to 0.1 on contact. Once dist passes 2, alpha is set to 1 one last
				// time and the flag is cleared, so the material stops being touched.
				var alpha = Mathf.Clamp(dist / 2f, 0.1f, 1f);
				if(dist > 2f){
					alpha = 1f;
					isClose = false;
				}
				myRenderer.material.SetColor("_ReflectColor", new Color(0.2f, 0.2f, 0.2f, alpha));
			}
		}
	}
	
	public void MultiAction() {
		// Samples are requested relative to startTime, which FirstKick sets; a null result leaves
		// the ball as it is this step.
		var data = MultiPlayer.ins.GetNextData(startTime);
		if(data != null){
			if(myRigidbody.isKinematic){
				myRigidbody.isKinematic = false;
			}
			// Recorded x and y are negated to mirror the other player's view, so posX 3 and posY
			// -2 place the ball at (-3, 2, 1).
			myRigidbody.MovePosition(new Vector3(-data.posX, -data.posY, 1));
			myRigidbody.velocity = new Vector3(-data.velX, -data.velY, 0);
			myRigidbody.angularVelocity = new Vector3(Random.Range(0f, 90f), Random.Range(0f, 90f), Random.Range(0f, 90f));
			// Only a stopper or an out ends the opponent's turn.
			if(data.evnt == (int)GameEvents.Kick){
				SoundManager.ins.PlayFromPool(AudioType.SHOOT);
			}else if(data.evnt == (int)GameEvents.Goal){
				SoundManager.ins.PlayFromPool(AudioType.FILE);
				SoundManager.ins.PlayFromPool(AudioType.GOAL);
			}else if(data.evnt == (int)GameEvents.GoalPost){
				SoundManager.ins.PlayFromPool(AudioType.GOALPOST);
			}else if(data.evnt == (int)GameEvents.Stopper){
				SoundManager.ins.PlayFromPool(AudioType.STOPPER);
				onOut = true;
				MenuManager.ins.GameContinue(2);
			}else if(data.evnt == (int)GameEvents.Out){
				onOut = true;
				MenuManager.ins.GameContinue(2);
			}
		}
	}

	public void HideBall() {
		DisableTrails();
		myTransform.position = new Vector3(-50, 0, 1);
		myRigidbody.isKinematic = true;
	}
	
	/// <summary>
	/// When colored is true, this controller's own material is used; otherwise the material is
	/// BallController's for that id. Only the trail child whose name matches that ball's trail
	/// value stays active.
	/// </summary>
	public void SetBall(int id, bool trail, bool colored = true) {
		if(colored){
			renderer.material = balls[id];
		}else{
			renderer.material = BallController.ins.balls[id].material;
		}
		if(trail){
			for(var i = 0; i < trails.Length; i++){
				trails[i].SetActive(trails[i].name == BallController.ins.balls[id].trail.ToString());
			}
		}
	}
	
	public void Stop(){
		myRigidbody.isKinematic = true;
	}
	
	public void ReadyToGame(){
		DisableTrails();
		onOut = false;
		direction = false;
		isStart = false;
		myTransform.position = new Vector3(0, 0.75f, 1);
		myTransform.localRotation = Quaternion.identity;
		myRigidbody.isKinematic = true;

		startTime = 0;
		if(MainManager.gameMode == GameModes.Duello){
			SetBall(MenuManager.ins.currentBall, true);
		}else if(MainManager.gameMode == GameModes.Multi){
			// Colored is true only when the local ball selection equals the game's ball id.
			SetBall(MultiPlayer.ins.currentGame.ballId, true, MenuManager.ins.currentBall == MultiPlayer.ins.currentGame.ballId);
		}
	}
	
	/// <summary>
	/// Deactivates every direct child, not only the entries of trails.
	/// </summary>
	void DisableTrails(){
		for (int i = 0; i < myTransform.childCount; i++) {
			myTransform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public void FirstKick(){
		if(!isStart){
			// Kick runs while isStart is still false, so it switches physics on and launches
			// before the turn is marked started.
			Kick();
			isStart = true;
			startTime = Time.time;
			if(MainManager.gameMode == GameModes.Duello){
				GameManager.ins.GameStart();
			}
		}
	}

	public void Kick() {
		if(!onOut){
			if(!isStart){
				isStart = true;
				myRigidbody.isKinematic = false;
			}
			if(!myRigidbody.isKinematic){
				// The horizontal sign follows direction, which the last goal side sets; with
				// direction true the velocity is (5, -6, 0).
				myRigidbody.velocity = new Vector3(direction ? speed : -speed, -bounce, 0);
				myRigidbody.angularVelocity = new Vector3(Random.Range(0f, 90f), Random.Range(0f, 90f), Random.Range(0f, 90f));
				SoundManager.ins.PlayFromPool(AudioType.SHOOT);
			}
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if(onOut){
			return;
		}
		if(collision.transform.tag == "GoalLeft"){
			if(MainManager.gameMode == GameModes.Duello){
				myRigidbody.velocity = new Vector3(-speed, -bounce / 2, 0);
				direction = false;
				GameManager.ins.Goal(true, 2);
			}
		}else if(collision.transform.tag == "GoalRight"){
			if(MainManager.gameMode == GameModes.Duello){
				myRigidbody.velocity = new Vector3(speed, -bounce / 2, 0);
				direction = true;
				GameManager.ins.Goal(false, 2);
			}
		}else if(collision.transform.tag == "GoalPost"){
			if(MainManager.gameMode == GameModes.Duello){
				SoundManager.ins.PlayFromPool(AudioType.GOALPOST);
			}
		}else if(collision.transform.tag == "Stopper"){
			if(MainManager.gameMode != GameModes.Single){
				float mod;
				// A hit from above gives mod -2, so the velocity is (1, 12, 0); a hit from below
				// gives mod 4, so it is (1, -24, 0).
				if(myTransform.position.y > collision.transform.position.y){
					mod = -2f;
				}else{
					mod = 4f;
				}
				myRigidbody.velocity = new Vector3(speed / 5, -bounce * mod, 0);
				onOut = true;
				MenuManager.ins.GameContinue(2);
			}
		}
	}

	void OnTriggerEnter(Collider collider){
		// Limit is checked before the onOut guard, so the ball freezes even after its turn has
		// ended.
		if(collider.transform.tag == "Limit"){
			myRigidbody.isKinematic = true;
		}
		if(onOut){
			return;
		}
		if(collider.transform.tag == "Out"){
			onOut = true;
			MenuManager.ins.GameContinue(2);
		}
	}
}
