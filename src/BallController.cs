/*
 * Moves the game ball: it holds the skin and trail catalogue, parks the ball kinematic on a pivot
 * or at a start spot, and turns kicks and tagged hits into velocities. A match runs ReadyToGame,
 * then FirstKick, then Kick calls; the first kick clears isKinematic and stamps startTime. Hits
 * report to GameManager, SoundManager and MenuManager, and in Multi mode also to MultiPlayer with
 * the seconds since startTime. Once onOut is set, kicks and collisions are ignored until
 * ReadyToGame clears it.
 */
using UnityEngine;

public class BallController : MonoBehaviour {
	
	public Transform ballPivot;
	
	public GameObject[] trails;
	
	public Ball[] balls;
	
	[HideInInspector]
	public bool avaiable;
	
	private static BallController _ins;
	/// <summary>
	/// Finds the scene's BallController on first access and caches it; returns null if the scene
	/// has none.
	/// </summary>
	public static BallController ins{
		
		get{
			
			if(_ins==null){
				
				_ins = (BallController)FindObjectOfType(typeof(BallController));
			}
			
			return _ins;
		}
	}
	
	[HideInInspector]
	public Transform ballTransform;
	
	private Rigidbody myRigidbody;
	
	private float speed = 5.0f;
	
	private float bounce = 6.0f;
	
	[HideInInspector]
	public bool onOut;
	
	private bool direction = true; // true = right, false=left
	
	[HideInInspector]
	public bool isStart = false;
	
	private float startTime;
	
	void Awake(){
		
		ballTransform = transform;
		
		myRigidbody = this.rigidbody;
		
		for(int i=0; i<balls.Length; i++){
			
			// Saved under the ball's name; with no saved value a ball is available exactly when it
			// is not locked.
			balls[i].available = UserPrefs.GetBool( balls[i].name, !balls[i].locked);
		}
	}
	
	void FixedUpdate(){
		
		if(myRigidbody.isKinematic==false){ 
			
			// Extra downward push, applied only while the ball is simulated; inside FixedUpdate
			// Time.deltaTime is the fixed timestep.
			myRigidbody.AddForce( 0, Time.deltaTime*(-800), 0);
		}
	}
	
	public void ShowBall(int id){
		
		DisableTrails();
		
		myRigidbody.isKinematic = true;
		ballTransform.parent = ballPivot;
		ballTransform.localPosition = Vector3.zero;
		ballTransform.localRotation = Quaternion.identity;
		
		SetBall(id,false);
	}
	
	public void SetBall(int id, bool trail){
		
		renderer.material = balls[id].material;
		
		// Trails change only when asked: the trail whose object name matches the ball's trail
		// value turns on and all others turn off.
		if(trail){
			
			for(int i=0; i<trails.Length; i++){
				
				if(trails[i].name==balls[id].trail.ToString()){
					
					trails[i].SetActive(true);
					
				}else{
					
					trails[i].SetActive(false);
				}
			}
		}
	}
	
	public Ball GetBall(string name){
		
		int id = GetBallId(name);
		
		// Returns null for an unknown name; with duplicate names the first entry wins.
		return id<0?null:balls[id];
	}
	
	public int GetBallId(string name){
		
		for(int i=0; i<balls.Length; i++){
			
			if(balls[i].name==name)return i;
		}
		
		return -1;
	}
	
	public void Stop(){
		
		myRigidbody.isKinematic = true;
	}
	
	public void ReadyToGame(){
		
		DisableTrails();
		
		onOut = false;
		
		direction = true;
		
		isStart = false;
		
		ballTransform.parent = null;
		
		// Single mode starts the ball at height 0, other modes at -0.75.
		if(MainManager.gameMode==GameModes.Single){
			
			ballTransform.position = new Vector3(0, 0, 1);
		}else {
			
			ballTransform.position = new Vector3(0, -0.75f, 1);
		}
		
		ballTransform.localRotation = Quaternion.identity;
		
		myRigidbody.isKinematic = true;
		
		SetBall(MenuManager.ins.currentBall, true);
		
		startTime = 0;
	}
	
	void DisableTrails(){
		
		// Deactivates every child of the ball transform, whatever the trails array holds.
		for(int i=0; i<ballTransform.childCount; i++){
			
			ballTransform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public void FirstKick(){
		
		if(isStart==false){
			
			if(MainManager.gameMode!=GameModes.Multi){
			
				GameManager.ins.GameStart();
			}
			
			Kick();
		}		
	}
	
	public void Kick(){
		
		if(onOut)return;
		
		// The first kick releases the ball into physics and sets startTime, the zero point for
		// times sent to MultiPlayer.
		if(isStart==false){
			
			isStart = true;
			
			myRigidbody.isKinematic = false;
			
			SoundManager.ins.PlayFromPool( AudioType.DUDUKSTART);
			
			startTime = Time.time;
		}
		
		// Skipped while kinematic, so after Stop or a Limit hit, kicks do nothing until
		// ReadyToGame resets isStart. A rightward kick sets velocity (5, 6, 0).
		if(myRigidbody.isKinematic==false){
		
			myRigidbody.velocity = new Vector3(direction?speed:-speed, bounce, 0);
			
			myRigidbody.angularVelocity = new Vector3(Random.Range(0.0f,90.0f),Random.Range(0.0f,90.0f),Random.Range(0.0f,90.0f));
			
			SoundManager.ins.PlayFromPool(AudioType.SHOOT);
			
			if(MainManager.gameMode == GameModes.Multi){
					
				MultiPlayer.ins.AddData(Time.time-startTime, myRigidbody.position, myRigidbody.velocity, GameEvents.Kick);
			}
		}
	}
	
	void OnCollisionEnter(Collision collision){
	
		if(onOut)return;
		
		// A left goal sends the ball left at half bounce, (-5, 3, 0), and scores with the first
		// argument true; the right goal mirrors this.
		if(collision.transform.tag == "GoalLeft"){
			
			direction = false;
			
			myRigidbody.velocity = new Vector3(-speed, bounce/2, 0);
			
			GameManager.ins.Goal(true, 1);
			
			if(MainManager.gameMode == GameModes.Multi){
					
				MultiPlayer.ins.AddData(Time.time-startTime, myRigidbody.position, myRigidbody.velocity, GameEvents.Goal);
			}
		
		}else if(collision.transform.tag == "GoalRight"){
			
			direction = true;
			
			myRigidbody.velocity = new Vector3(speed, bounce/2, 0);
			
			GameManager.ins.Goal(false, 1);
			
			if(MainManager.gameMode == GameModes.Multi){
					
				MultiPlayer.ins.AddData(Time.time-startTime, myRigidbody.position, myRigidbody.velocity, GameEvents.Goal);
			}
			
		}else if(collision.transform.tag == "GoalPost"){
			
			if(MainManager.gameMode == GameModes.Multi){
					
				MultiPlayer.ins.AddData(Time.time-startTime, myRigidbody.position, myRigidbody.velocity, GameEvents.GoalPost);
			}
			
			SoundManager.ins.PlayFromPool(AudioType.GOALPOST);
			
		}else if(collision.transform.tag == "Stopper"){
			
			float bounceScale = 1;
			
			// A ball above the stopper gets y velocity 6*5 = 30 and a ball below it gets -30, both
			// with x speed/5 = 1; the rally then ends through onOut.
			if(ballTransform.position.y>collision.transform.position.y)
			{
				bounceScale = 5.0f;
			}else {
				
				bounceScale = -5.0f;
			}
			
			myRigidbody.velocity = new Vector3( speed/5, bounce*bounceScale, 0);
			
			SoundManager.ins.PlayFromPool(AudioType.STOPPER);
			
			onOut = true;
			
			if(MainManager.gameMode == GameModes.Multi){
					
				MultiPlayer.ins.AddData(Time.time-startTime, myRigidbody.position, myRigidbody.velocity, GameEvents.Stopper);
			}
			
			MenuManager.ins.GameContinue(1);
		}
	}
	
	void OnTriggerEnter(Collider collider){
		
		// Checked before the onOut guard, so a Limit trigger freezes the ball even after it has
		// gone out.
		if(collider.transform.tag == "Limit"){
			
			myRigidbody.isKinematic = true;
		}
		
		if(onOut)return;
		
		if(collider.transform.tag == "Out"){
				 
			onOut = true;
			
			if(MainManager.gameMode == GameModes.Multi){
					
				MultiPlayer.ins.AddData(Time.time-startTime, myRigidbody.position, myRigidbody.velocity, GameEvents.Out);
			}
			
			MenuManager.ins.GameContinue(1);
		}
	}
}
