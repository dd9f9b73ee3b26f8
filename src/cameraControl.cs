/*
 * Drives the scene camera through an intro flight, an outro flight and the in-play follow view,
 * switching between them with AManager flags and the active menu. Each FixedUpdate fills missing
 * scene references by name and reloads the per-mode zoom values. With no menu open, it then either
 * plays the intro or outro animation, whose Invoke clears its flag when the clip ends, or runs
 * updateGameCam. updateGameCam builds a target nextPos, from stage waypoint cameras or behind the
 * model during a scripted fall, aims the camera and eases toward the target. The checkpoint
 * methods save and restore the camera pose.
 */
using UnityEngine;

public class cameraControl : MonoBehaviour
{
	public GUITexture introTxt = null;
	public CTRL_biped pBiped = null;
	public CTRL_tiger pTiger = null;
	public CTRL_spider pSpider = null;

	public Transform camTransform = null;
	public Camera gameCamera = null;
	public Camera introCamera = null;
	public Camera outroCamera = null;

	public playerControl player = null;
	public Transform player_mdl = null;
	public gamePad playerInput = null;
	public stageData stage = null;

	/// <summary>
	/// Per-mode zoom distances; getComponentsFromScene and every FixedUpdate overwrite these
	/// defaults from the CTRL_* parameter components.
	/// </summary>
	float zoom_biped = 1300f;
	float zoom_tiger = -150f;
	float zoom_spider = -10f;

	/// <summary>
	/// Added to the look-at point in camera_lookat.
	/// </summary>
	[HideInInspector]
	public Vector3 offset_player = Vector3.zero;

	/// <summary>
	/// Added to nextPos in camera_waypoints; its y part is lost when the height is reset to the
	/// model's.
	/// </summary>
	[HideInInspector]
	public Vector3 offset_cam = Vector3.zero;

	/// <summary>
	/// ALT_target raises or lowers the look-at point relative to the model; ALT_camera is added
	/// along the camera's up axis when building nextPos.
	/// </summary>
	public float ALT_target = -950f;
	public float ALT_camera = 350f;

	public bool smoothLookat=true;
	public float damping = 10f;

	public float Pan = 11f;
	public float Zoom = 1f;
	public float endLevelZoom = 200f;

	public float MIN_Zoom = -200;
	public float MAX_Zoom = 100;
	/// <summary>
	/// Pan is clamped to MIN_Pan..MAX_Pan at the start of every camera_waypoints call.
	/// </summary>
	public float MIN_Pan  = -100;
	public float MAX_Pan  = 100;

	Vector3 basePos = new Vector3();
	Vector3 positionToAssign = new Vector3 ();
	/// <summary>
	/// nextPos carries over between calls, so a branch that sets only its y, such as ladder
	/// climbing, keeps the previous x and z.
	/// </summary>
	Vector3 nextPos = new Vector3();

	Vector3 iNextPos = new Vector3(0.1f,0.1f,0.1f);

	float dist = 0.01f;
	float tmphudControlPos;

	bool startedGame = false;

	Vector3 finalLookat;
	Vector3 trZoom;

	Vector3 checkpoint_pos = new Vector3();
	Quaternion checkpoint_rot = new Quaternion();

	/// <summary>
	/// Holds the last pan direction pressed (-Pan or +Pan); releasing the input does not clear it,
	/// so the sideways shift stays.
	/// </summary>
	float cPan;

	/// <summary>
	/// When set, updateGameCam follows the model from a fixed offset instead of the waypoint path.
	/// </summary>
	[HideInInspector]
	public bool scriptedFall;

	/// <summary>
	/// After replaceCameraAtCheckPoint, camera_waypoints uses checkpoint_pos as its base for 21
	/// calls (recoverDelay 1 to 21), then returns to the waypoints.
	/// </summary>
	bool recoverPos = false;
	int recoverDelay = 0;

	public void Awake(){
		playIntro ();
	}

	public void Start () 
	{
		playIntro ();
		getComponentsFromScene ();
		basePos = gameCamera.transform.position;
	}

	public void getComponentsFromScene(){
		if(!gameCamera){gameCamera =				GameObject.Find("cam_game").GetComponent<Camera>();}
		if(!introCamera){introCamera =				GameObject.Find("INTRO_CAM").GetComponent<Camera>();}
		if(!outroCamera){outroCamera =				GameObject.Find("OUTRO_CAM").GetComponent<Camera>();}

		if(!camTransform){camTransform =			GameObject.Find("cam_game").GetComponent<Transform>();}

		if(!stage){stage =							GameObject.Find("1_ROAD").GetComponent<stageData>();}

		if(!pBiped){pBiped =						GameObject.Find("params_biped").GetComponent<CTRL_biped>();}
		if(!pSpider){pSpider =						GameObject.Find("params_spider").GetComponent<CTRL_spider>();}
		if(!pTiger){pTiger =						GameObject.Find("params_tiger").GetComponent<CTRL_tiger>();}

		if(!playerInput){playerInput =				GameObject.Find("OuyaGameObject").GetComponent<gamePad>();}
		if(!player){player	=						GameObject.Find("playerCtrl").GetComponent<playerControl>();}

		zoom_biped = pBiped.DEF_bipedZoom;
		zoom_spider = pSpider.DEF_spiderZoom;
		zoom_tiger = pTiger.DEF_tigerZoom;
	}

	public void FixedUpdate () 
	{
		// Each lookup runs only while its field is empty, so only missing references cost a
		// GameObject.Find.
		getComponentsFromScene ();

		zoom_biped = pBiped.DEF_bipedZoom;
		zoom_spider = pSpider.DEF_spiderZoom;
		zoom_tiger = pTiger.DEF_tigerZoom;

		if (AManager.instance.getActiveMenu () != AManager.CM.none || startedGame) {
			return;
		} else {
			startedGame = false;
		}

		//INTRO CAMERA
		if(AManager.instance.isIntroCamPlaying && AManager.instance.activeMenu == AManager.CM.none){
			playIntro ();
		}

		//OUTRO CAMERA
		if(AManager.instance.isOutroCamPlaying && AManager.instance.activeMenu == AManager.CM.none){
			playOutro();
		}

		//GAME CAMERA
		if (!AManager.instance.isIntroCamPlaying && !AManager.instance.isOutroCamPlaying && AManager.instance.activeMenu == AManager.CM.none) {
			updateGameCam ();			
		}
	}

	//INTRO
	void playIntro(){
		if (AManager.instance.isIntroCamPlaying) {
			if(!introCamera){introCamera = GameObject.Find("INTRO_CAM").GetComponent<Camera>();}
			// Depth 30 draws this camera over lower-depth cameras; updateGameCam later drops it to
			// -30.
			introCamera.depth = 30;
			introCamera.animation.CrossFade("ST01_I");
			introCamera.animation.wrapMode = WrapMode.Once;
			
			// The IsInvoking guard keeps a single pending finishIntro, although playIntro runs
			// from Awake, Start and every eligible fixed step.
			if (!IsInvoking ("finishIntro")) {
				Invoke ("finishIntro", introCamera.animation.clip.length);
			}
		} else {
			finishIntro (); }
	}

	void playOutro(){
		if (AManager.instance.isOutroCamPlaying) {
			if(!outroCamera){outroCamera = GameObject.Find("OUTRO_CAM").GetComponent<Camera>();}
			outroCamera.depth = 30;
			outroCamera.animation.CrossFade("ST01_O");
			outroCamera.animation.wrapMode = WrapMode.Once;
			
			if (!IsInvoking ("finishOutro")) {
				Invoke ("finishOutro", outroCamera.animation.clip.length);
			}
		} else {
			finishOutro ();}
	}

	void finishIntro(){
		AManager.instance.isIntroCamPlaying = false;
	}

	void finishOutro(){
		AManager.instance.isOutroCamPlaying = false;
		outroCamera.depth = -30;
	}

	void unfreezePlayer(){
		AManager.instance.freezePlayer = false;
	}

	void updateGameCam(){
	
		// Entering the play view hides the intro text and sinks the intro camera below the game
		// camera on every step.
		introTxt.enabled = false;
		AManager.instance.isIntroCamPlaying = false;
		introCamera.depth = -30;

		if (!player.getPlayerPausedStatus ()) {
				
			//CAMERA
			if (scriptedFall) {
				follow_player ();
			} else {
				camera_waypoints ();
				camera_lookat ();
			}

			// Moves 10% of the remaining gap each fixed step: a 100-unit gap becomes 90, then 81.
			positionToAssign = Vector3.Lerp (transform.position, nextPos, 0.10f);


			// A position with any coordinate failing utils.checkFloat is not applied.
			if (canMoveCam (positionToAssign)) {
				transform.position = positionToAssign;			
			}
			else if(player.playerStart){
				// Falls back to 50 units along -x from the spawn point, aimed at the player;
				// without a spawn point, the player re-finds its references and the camera stays
				// put this step.
				transform.position = player.playerStart.position - utils.newVector3 (50f,0f,0f);
				transform.LookAt(player.transform.position);
			}
			else{
				player.getComponentsFromScene ();
			}
		}//
	}

	//SCRIPTED FALL
	public void follow_player(){
		nextPos = player_mdl.position;
		nextPos -= utils.newVector3 (50f, 0f, 0f);
		camTransform.transform.LookAt (player_mdl.position);
	}

	//BASIC FOLLOW
	public void camera_waypoints(){
		
		if(Pan >= MAX_Pan){Pan=MAX_Pan;}
		if(Pan <= MIN_Pan){Pan=MIN_Pan;}
		
		// On a ladder only the height follows the model; the look, zoom and pan steps below are
		// skipped.
		if (player.pBiped.ladder_climbing) {
			nextPos.y = player_mdl.position.y;
			return;
			} 
		
		if (!recoverPos) {
			nextPos = utils.mid3D (stage.getCam (player.playerWP2), stage.getCam (player.playerWP1), player.distance);
		} else {
			nextPos = checkpoint_pos;
			recoverDelay++;
			if (recoverDelay > 20) {
				recoverPos = false;
				recoverDelay = 0;
			}
		}
		// Aims at the model's ground-level point, so forward tilts downward.
		transform.LookAt (utils.newVector3 (player_mdl.position.x, 0f, player_mdl.position.z));
		
		if (!player.stageComplete) {
			if (player.mode == player.M_BIPED) {	Zoom = zoom_biped;	}
			if (player.mode == player.M_SPIDER) {	Zoom = zoom_spider;	}
			if (player.mode == player.M_TIGER) {	Zoom = zoom_tiger;	}
		} else {
			Zoom = endLevelZoom;
		}
		
		if (player.mode != player.M_SPIDER) {
			if (playerInput.LEFT) {cPan = -Pan;}
			if (playerInput.RIGHT) {cPan = Pan;}
		}
		
		// The forward vector is flattened after scaling, so the horizontal move shrinks with the
		// tilt: forward (0.6,-0.8,0) and Zoom 100 give (60,0,0); a negative Zoom pulls back.
		trZoom = transform.forward.normalized * Zoom;
		trZoom.y = 0f;
		nextPos += trZoom;
		
		if (player.mode != player.M_SPIDER) {
			// Half of cPan is applied: Pan 11 shifts the camera 5.5 units sideways.
			nextPos += transform.right.normalized * cPan * 0.5f;
		}

		if (!player.pSpider.spiderClimbing) {
			nextPos += transform.up.normalized * ALT_camera;
		} else {
			nextPos.y = player_mdl.position.y;
		}


		nextPos += offset_cam;
		// This sets nextPos.y to the model's height, so only the horizontal parts of the earlier
		// additions remain.
		nextPos.y += player_mdl.position.y - nextPos.y;
		
		// The height may not drop below the height of the waypoint base point.
		if(nextPos.y < utils.mid3D(stage.getCam(player.playerWP2),stage.getCam(player.playerWP1), player.distance).y){
			nextPos.y = utils.mid3D(stage.getCam(player.playerWP2),stage.getCam(player.playerWP1), player.distance).y;
		}
	}


	/// <summary>
	/// Places the camera directly on the computed target, without the Lerp easing or the canMoveCam
	/// check.
	/// </summary>
	public void resetCamera(){
		camera_waypoints ();
		camera_lookat ();
		transform.position = nextPos;
	}


	public void recordCheckPoint(){
		checkpoint_pos = transform.position;
		checkpoint_rot = transform.rotation;
	}


	public void replaceCameraAtCheckPoint(){
		transform.position = checkpoint_pos;
		transform.rotation = checkpoint_rot;
		recoverPos = true;
	}


	
	public void camera_lookat(){
		finalLookat = player_mdl.position;
		finalLookat.y += ALT_target;
		finalLookat += offset_player;

		if(smoothLookat){
			// The Slerp fraction is Time.deltaTime*damping; in FixedUpdate with a 0.02 s step and
			// damping 10, that closes 0.2 of the remaining angle per step.
			Quaternion targetRotation = Quaternion.LookRotation(finalLookat - gameCamera.transform.position);
			gameCamera.transform.rotation = Quaternion.Slerp (gameCamera.transform.rotation, targetRotation, Time.deltaTime*damping);
		}
		else{
			gameCamera.transform.LookAt(finalLookat);
		}
		
	}

	public bool canMoveCam (Vector3 p)
	{
		if (!utils.checkFloat (p.x)){return false;}
		if (!utils.checkFloat (p.y)){return false;}
		if (!utils.checkFloat (p.z)){return false;}
		return true; }

}//end of class
