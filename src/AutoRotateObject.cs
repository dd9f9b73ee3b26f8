/*
 * Plays idle1 on a loop and spins the object around its up axis at a randomized speed; clicking
 * toggles spinning, and each restart reverses direction.
 */
using UnityEngine;

public class AutoRotateObject : MonoBehaviour {
	
	private bool rotating;
	public int dir = 1;
	private float speed = 50f;
	
	// Use this for initialization
	void Start () {
		animation.GetClip("idle1").wrapMode = WrapMode.Loop;
		animation.Play("idle1");
		speed += Random.Range(-10f, 10f);
		rotating = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(rotating)
			transform.Rotate(Vector3.up * speed * Time.deltaTime * dir);
	}
	
	void OnMouseDown(){
		rotating = !rotating;
		if(rotating)
			dir = dir < 0 ? 1 : -1;
	}
	
}
