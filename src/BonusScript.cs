/*
 * A pickup that deactivates itself lifeTime seconds after each enable, or when a Car-tagged
 * collider enters its trigger; state stops a second Car hit from being handled.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour {
	
	public BonusTypes bonusType;
	
	public float lifeTime;
	
	private float timer;
	
	private bool state;
	
	void OnEnable(){
		
		timer = Time.time;
		
		state = true;
	}
	
	void Update(){
		
		if(Time.time-timer>lifeTime){ 
			
			state = false;
			
			gameObject.SetActive(false);
		}
	}
	
	void OnTriggerEnter(Collider other){
		
		if(other.tag == "Car"){
				
			if(state){
				
				gameObject.SetActive(false);
				
				state = false;
			}
		}
	}
}
