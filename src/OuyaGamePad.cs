/*
 * Routes player-one OUYA button events and left-stick input into a gamePad component found on
 * "OuyaGameObject". Awake registers HandleButtonEvent with OuyaInputManager and OnDestroy removes
 * it. Each event re-runs getComponentsFromScene first, so the references are looked up only when
 * missing. Face buttons set O_ flags only while no menu is active, and always forward confirm or
 * cancel. OnGUI polls the stick, zeroes it inside a circular deadzone, and broadcasts four
 * direction booleans under either menu or gameplay message names.
 */
using UnityEngine;
using OuyaSDK;
using System;

public class OuyaGamePad : MonoBehaviour {
	/// <summary>
	/// Events from any other player are ignored.
	/// </summary>
	const OuyaPlayer player = OuyaPlayer.player1;
	
	public gamePad input;
	public playerControl playerCtrl;	
	public bool menu;

	Vector2 point;
    /// <summary>
    /// Record the last event received, from any player.
    /// </summary>
    InputAction m_inputAction;
    KeyEnum m_keyEnum = KeyEnum.NONE;
	
	public void Start() {
		getComponentsFromScene();
	}	

	public void getComponentsFromScene() { 
		// On the splash screen no lookup happens, so input stays whatever the inspector assigned.
		if (!Application.loadedLevelName.Equals("splashScreen")){ 
			// Unity's overloaded null test is also true for a destroyed component, so a reference
			// to a destroyed component is fetched again.
			if (!input) {
				input = GameObject.Find("OuyaGameObject").GetComponent<gamePad>();
            }
			if (!playerCtrl) { 
				playerCtrl = GameObject.Find("OuyaGameObject").GetComponent<playerControl>();
			}
		}
	}

    void Awake()
    {
        OuyaInputManager.OuyaButtonEvent.addButtonEventListener(HandleButtonEvent);
    }

    void OnDestroy()
    {
        OuyaInputManager.OuyaButtonEvent.removeButtonEventListener(HandleButtonEvent);
    }

    void HandleButtonEvent(OuyaPlayer p, KeyEnum b, InputAction bs)
    {
		
		getComponentsFromScene();
        // Stored before the player filter below.
        m_inputAction = bs;
        m_keyEnum = b;

        // Only interested in actions for Player 1
		if (!player.Equals(p)) {
            return;
        }

		// O,Y for confirm
		if (b.Equals (KeyEnum.BUTTON_O) && bs.Equals (InputAction.KeyDown)) {
			// The O_O flag changes only when no menu is open, but confirm is sent either way.
			if (AManager.instance.activeMenu == AManager.CM.none) {
				input.O_O = true;
			}
			input.ouya_m_confirm (true);
		} else if (b.Equals (KeyEnum.BUTTON_O) && bs.Equals (InputAction.KeyUp)) {
			if (AManager.instance.activeMenu == AManager.CM.none) {
				input.O_O = false;
			}				
			input.ouya_m_confirm (false);
		}

		// U and A both send cancel, while O and Y both send confirm.
		if (b.Equals (KeyEnum.BUTTON_U) && bs.Equals (InputAction.KeyDown)) {
			if (AManager.instance.activeMenu == AManager.CM.none) {
				input.O_U = true;
			}									
			input.ouya_m_cancel (true);
		} else if (b.Equals (KeyEnum.BUTTON_U) && bs.Equals (InputAction.KeyUp)) {
			if (AManager.instance.activeMenu == AManager.CM.none) {
				input.O_U = false;
			}
			input.ouya_m_cancel (false);
		}
		
		if (b.Equals (KeyEnum.BUTTON_Y) && bs.Equals (InputAction.KeyDown)) {
			if (AManager.instance.activeMenu == AManager.CM.none) {
				input.O_Y = true;
			}
			input.ouya_m_confirm (true);
		} else if (b.Equals (KeyEnum.BUTTON_Y) && bs.Equals (InputAction.KeyUp)) {
			if (AManager.instance.activeMenu == AManager.CM.none) {
				input.O_Y = false;
			}				
			input.ouya_m_confirm (false);
		}	
		
		if (b.Equals (KeyEnum.BUTTON_A) && bs.Equals (InputAction.KeyDown)) {
			if (AManager.instance.activeMenu == AManager.CM.none) {
				input.O_A = true;
			}
			input.ouya_m_cancel (true);
		} else if (b.Equals (KeyEnum.BUTTON_A) && bs.Equals (InputAction.KeyUp)) {
			if (AManager.instance.activeMenu == AManager.CM.none) {
				input.O_A = false;
			}				
			input.ouya_m_cancel (false);
		}
		
		if (b.Equals (KeyEnum.BUTTON_LB) && bs.Equals (InputAction.KeyDown)) {
		} else if (b.Equals (KeyEnum.BUTTON_LB) && bs.Equals (InputAction.KeyUp)) {
		}
		
		if (b.Equals (KeyEnum.BUTTON_RB) && bs.Equals (InputAction.KeyDown)) {
		} else if (b.Equals (KeyEnum.BUTTON_RB) && bs.Equals (InputAction.KeyUp)) {
		}

		// Triggers and all four d-pad directions share one ouya_systemBtn call, so a release of
		// any of them sends false.
		if (b.Equals (KeyEnum.BUTTON_LT) && bs.Equals (InputAction.KeyDown)) {
				input.ouya_systemBtn (true);
			}
		else if (b.Equals (KeyEnum.BUTTON_LT) && bs.Equals (InputAction.KeyUp)) {
				input.ouya_systemBtn (false);
			}	
		
		if (b.Equals (KeyEnum.BUTTON_RT) && bs.Equals (InputAction.KeyDown)) { 
				input.ouya_systemBtn (true);
			} 
		else if (b.Equals (KeyEnum.BUTTON_RT) && bs.Equals (InputAction.KeyUp)) {
				input.ouya_systemBtn (false);
			}

		if (b.Equals (KeyEnum.BUTTON_DPAD_UP) && bs.Equals (InputAction.KeyDown)) {
				input.ouya_systemBtn (true);
			} 
		else if (b.Equals (KeyEnum.BUTTON_DPAD_UP) && bs.Equals (InputAction.KeyUp)) {
				input.ouya_systemBtn (false);
			}

		if (b.Equals (KeyEnum.BUTTON_DPAD_DOWN) && bs.Equals (InputAction.KeyDown)) {
				input.ouya_systemBtn (true);
			}
		else if (b.Equals (KeyEnum.BUTTON_DPAD_DOWN) && bs.Equals (InputAction.KeyUp)) {
				input.ouya_systemBtn (false);
			}

		if (b.Equals (KeyEnum.BUTTON_DPAD_LEFT) && bs.Equals (InputAction.KeyDown)) {
				input.ouya_systemBtn (true);
			} 
		else if (b.Equals (KeyEnum.BUTTON_DPAD_LEFT) && bs.Equals (InputAction.KeyUp)) {
				input.ouya_systemBtn (false);
			}

		if (b.Equals (KeyEnum.BUTTON_DPAD_RIGHT) && bs.Equals (InputAction.KeyDown)) {
				input.ouya_systemBtn (true);
			} 
		else if (b.Equals (KeyEnum.BUTTON_DPAD_RIGHT) && bs.Equals (InputAction.KeyUp)) {
				input.ouya_systemBtn (false);
			}
    }
	
	void OnGUI( ){
		// Any exception is swallowed, including the one thrown when input is still null.
		try {
            // 0.25 is the deadzone radius passed on to convertRawJoystickCoordinates.
            point = convertRawJoystickCoordinates(OuyaInputManager.GetAxis("LX", player), OuyaInputManager.GetAxis("LY", player), 0.25f);
	        // Each direction fires on any value of its sign outside the deadzone.
            bool m_up = point.y < 0;
            bool m_down = point.y > 0;
            bool m_left = point.x < 0;
            bool m_right = point.x > 0;
			

			// menu selects the ouya_m_ message names; otherwise the ouya_ gameplay names are sent.
			if (menu) {
				input.BroadcastMessage("ouya_m_left", m_left);
				input.BroadcastMessage("ouya_m_right", m_right);	
				input.BroadcastMessage("ouya_m_up", m_up);		
				input.BroadcastMessage("ouya_m_down", m_down);
			} else {
				input.BroadcastMessage("ouya_left", m_left);
				input.BroadcastMessage("ouya_right", m_right);	
				input.BroadcastMessage("ouya_up", m_up);		
				input.BroadcastMessage("ouya_down", m_down);	
			}		
		} catch(Exception){}
	}
	
	/// <summary>
	/// The whole vector is zeroed inside the deadzone and otherwise passed through unscaled: (0.1,
	/// 0.2) has length about 0.224 and becomes (0, 0), while (0.3, 0) stays (0.3, 0).
	/// </summary>
	Vector2 convertRawJoystickCoordinates(float x, float y, float deadzoneRadius) {
		Vector2 m_output = new Vector2(x,y);

		if(testIfRawCoordinatesAreInDeadzone(x, y, deadzoneRadius)){
			m_output.x = 0;
			m_output.y = 0;
		}

		return m_output;
	}

	bool testIfRawCoordinatesAreInDeadzone(float x, float y, float radius) {
		// Euclidean length, so the deadzone is a circle; a length exactly equal to radius counts
		// as outside.
		float m_distance = Mathf.Sqrt(x*x+y*y);
		return m_distance < radius;
	}
}
