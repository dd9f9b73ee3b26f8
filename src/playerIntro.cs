/*
 * Replaces tr with utils.copyTransform(tr, st), then cross-fades pl into the idle clip.
 */
using UnityEngine;

public class playerIntro : MonoBehaviour {
	public Animation pl;
	public Transform tr;
	public Transform st;

	public void playIdle(){
		
		tr = utils.copyTransform (tr, st);
	
		pl.CrossFade("BIPED_IDLE");
		
		print ("jkhjkhjkhjkhkjhkjh");
		
		
		
		}

}
