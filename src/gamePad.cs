using UnityEngine;

/// <summary>
/// The game's controller state, on "OuyaGameObject". The O_ flags come from the OUYA controller
/// through OuyaGamePad; UP, DOWN, LEFT, RIGHT, the shoulder buttons and b_start are the other
/// controllers' path, read each frame from Unity's Input.
/// </summary>
public class gamePad : MonoBehaviour {
	public bool O_O;
	public bool O_U;
	public bool O_Y;
	public bool O_A;
	public bool O_CONFIRM;
	public bool O_CANCEL;
	public bool O_b_start;
	public bool O_UP;
	public bool O_DOWN;
	public bool O_LEFT;
	public bool O_RIGHT;

	public bool UP;
	public bool DOWN;
	public bool LEFT;
	public bool RIGHT;
	public bool LT;
	public bool LB;
	public bool RT;
	public bool RB;
	public bool b_start;

	public float deadZone=0.5f;

	void Update(){
		float h=Input.GetAxis(AxisTypes.Horizontal.ToString());
		float v=Input.GetAxis(AxisTypes.Vertical.ToString());
		UP=v>deadZone;
		DOWN=v<-deadZone;
		RIGHT=h>deadZone;
		LEFT=h<-deadZone;
		LT=Input.GetButtonDown("LT");
		LB=Input.GetButtonDown("LB");
		RT=Input.GetButtonDown("RT");
		RB=Input.GetButtonDown("RB");
		b_start=Input.GetButtonDown("b_start");
	}

	public void ouya_m_confirm(bool b){O_CONFIRM=b;}
	public void ouya_m_cancel(bool b){O_CANCEL=b;}
	public void ouya_systemBtn(bool b){O_b_start=b;}

	public void ouya_up(bool b){O_UP=b;}
	public void ouya_down(bool b){O_DOWN=b;}
	public void ouya_left(bool b){O_LEFT=b;}
	public void ouya_right(bool b){O_RIGHT=b;}
	public void ouya_m_up(bool b){O_UP=b;}
	public void ouya_m_down(bool b){O_DOWN=b;}
	public void ouya_m_left(bool b){O_LEFT=b;}
	public void ouya_m_right(bool b){O_RIGHT=b;}
}
