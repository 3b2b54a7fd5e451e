/*
 * Animates a crowd by stepping the material's vertical texture offset through frames, rescheduling
 * itself with Invoke every timer seconds while state is true. When idle, the frame swings between
 * 0 and 5; while cheering, it swings between 9 and 14. Cheer cancels any pending EndCheer and
 * schedules a new one, so repeated calls extend the cheer. Chains stops the loop and resets the
 * offset, and Crowds toggles cheering and restarts a stopped loop.
 */
using UnityEngine;

public class CrowdScript : MonoBehaviour {
	
	public Material crowdsMaterial;
	
	public float frameCount = 15;
	
	private int frame = 2;
	
	private bool cheer;
	
	private bool direct;
	
	private bool state = true;
	
	private float timer = 0.1f;
	
	void Start () {
		
		Anim();
	}
	
	public void Cheer(float time){
		
		cheer=true;
		
		CancelInvoke("EndCheer");
		Invoke("EndCheer", time);
	}
	
	void EndCheer(){
		
		cheer = false;
	}
	
	void Anim(){
		
		if(state){
			
			if(direct){
				
				frame++;
				
			}else{ 
				
				frame--;
			}
			
			if(cheer==false){
				
				if(direct){
				
					if(frame>=5){
				
						direct=false;
					}
				
				}else{
				
					if(frame<=0){
						
						direct=true;
					}
				
				}
				
			}else{ 
				
				if(direct){
					
					if(frame>=14){
						direct=false;
					}
				}else{
					
					if(frame<=9){
						
						direct=true;
					}
				}
			}
			
			// The offset is frame/frameCount; with 15 frames, frame 14 gives about 0.933.
			float offsetY = (1.0f/frameCount)*frame;
		
			crowdsMaterial.SetTextureOffset("_MainTex", new Vector2(0,offsetY));
		
			Invoke("Anim", timer);
		}
		
	}
	
	void Chains(){
		
		state = false;
		CancelInvoke("Anim");
		
		crowdsMaterial.SetTextureOffset("_MainTex", new Vector2(0,0));
	}
	
	void Crowds(){
		
		if(cheer==false){
			
			cheer = true;
			direct = true;
			
			timer=0.1f;
		
		}else{
			
			cheer = false;
			direct = false;
			
			timer=0.1f;
		}
		
		if(state==false){
			
			state = true;
			
			Invoke("Anim", timer);
		}
	}
}
