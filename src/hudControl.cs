/*
 * Updates the HUD every frame: it fills missing references by name, sets the alpha of the HUD
 * materials from the game state, swaps the mode button materials by availability and fades two
 * GUITexture panels. A newly gained spider or tiger mode is found by comparing the player's flags
 * with the copies taken in Start; notifyAvailability then picks the panel texture and starts a
 * frame countdown. Both panels fade by fixed steps in setAlpha, and applyAlphas writes the results
 * into the panel colors. The ouya_m_* setters only store input flags.
 */
using UnityEngine;

public class hudControl : MonoBehaviour
{
	public playerControl player = null;
	public GameObject text_playerMode = null;
	public Transform camTransform = null;
	public Camera cam = null;

	GameObject gameStatus = null;
	public GameObject xpBar_spider = null;
	public GameObject xpBar_tiger  = null;
	public Material MAT_xpBar_empty = null;
	public Material MAT_xpBar_full = null;
	public Material MAT_menuBar = null;
	public GameObject btn_tiger = null;
	public GameObject btn_spider  = null;
	public GameObject btn_biped = null;
	public GameObject btn_jump  = null;

	public Material MAT_biped_btn_av = null;
	public Material MAT_spider_btn_av = null;
	public Material MAT_tiger_btn_av = null;
	public Material MAT_jump = null;

	public Material MAT_HUD_bar01 = null;
	public Material MAT_HUD_bar02 = null;


	public Material MAT_biped_btn_un = null;
	public Material MAT_spider_btn_un = null;
	public Material MAT_tiger_btn_un = null;

	public Material MAT_full = null;
	public Material MAT_empty = null;
	public Material MAT_biped = null;
	public Material MAT_spider = null;
	public Material MAT_tiger = null;

	/// <summary>
	/// The last reported availability of each mode; Start copies the player's flags, so only later
	/// changes raise a notice.
	/// </summary>
	bool was_spider_av = false;
	bool was_biped_av  = false;
	bool was_tiger_av  = false;

	//new elements
	bool skip_intro = false;

	/// <summary>
	/// Each setter stores one input flag in the matching O_ field.
	/// </summary>
	public void ouya_m_left(bool b){O_LEFT=b;}
	public void ouya_m_right(bool b){O_RIGHT=b;}
	public void ouya_m_up(bool b){O_UP=b;}
	public void ouya_m_down(bool b){O_DOWN=b;}
	public void ouya_m_confirm(bool b){O_CONFIRM=b;}
	public void ouya_m_cancel(bool b){O_CANCEL=b;}

	public GUITexture panel_newModeAvailable = null;
	public Texture tx_skipIntro = null;
	public Texture tx_biped = null;
	public Texture tx_spider = null;
	public Texture tx_tiger = null;

	/// <summary>
	/// Frames left before the new-mode panel starts fading out; each notice reloads it from
	/// availablePanel_delay.
	/// </summary>
	int availablePanel_cDelay=0;
	public int availablePanel_delay=60;
	public float alpha_availablePanel=0f;
	public bool showPanel_availability = false;

	public GUITexture panel_stageComplete = null;
	float alpha_stageComplete = 0f;
	/// <summary>
	/// Alpha written into every HUD material each frame.
	/// </summary>
	public float hudVisibility = 1f;
	bool confirm = false;
	public bool cancel = false;
	
	int currentButton = 0;
	int maxButton = 2;

	int btnList = 0;
	int waitDelay = 0;
	public int btnWaitDelay = 1;
	int switchMenuDelay = 0;

	bool O_UP = false;
	bool O_DOWN = false;
	bool O_LEFT = false;
	bool O_RIGHT = false;
	bool O_CONFIRM = false;
	bool O_CANCEL = false;

	/// <summary>
	/// Makes the first Update skip the availability comparison; Update clears it after that frame.
	/// </summary>
	bool firstFrame = true;

	public void Start () 
	{
		alpha_availablePanel = 0f;
		alpha_stageComplete = 0f;

		was_biped_av  = player.available_biped;
		was_spider_av = player.available_spider;
		was_tiger_av  = player.available_tiger;
	}

	public void getComponentsFromScene(){
		if(!cam){cam =	GameObject.Find("cam_game").GetComponent<Camera>();}
		if(!panel_newModeAvailable){panel_newModeAvailable =			GameObject.Find("panel_newModeAvailable").GetComponent<GUITexture>();}
		if(!panel_stageComplete){panel_stageComplete =				GameObject.Find("panel_stageComplete").GetComponent<GUITexture>();}
		
		if(!btn_biped){	btn_biped =						GameObject.Find("BTN_U");}
		if(!btn_jump){	btn_jump =						GameObject.Find("BTN_O");}
		if(!btn_spider){btn_spider =					GameObject.Find("BTN_Y");}
		if(!btn_tiger){	btn_tiger  =					GameObject.Find("BTN_A");}
		
		if(!text_playerMode){text_playerMode =			GameObject.Find("PL_NAME");}
		if(!xpBar_spider){	xpBar_spider =				GameObject.Find("XP_SPIDER");}
		if(!xpBar_tiger){	xpBar_tiger  =				GameObject.Find("XP_TIGER");}

	}

	public void Update () 
	{
		getComponentsFromScene ();

		setHudControlVisibility (AManager.instance.getActiveMenu()==AManager.CM.main);
		manageAvailability ();
		applyAlphas ();
		firstFrame = false;
	}

	/// <summary>
	/// Rect is a struct, so the caller's rect changes only if the return value is assigned back.
	/// </summary>
	public Rect setPixelInsetY(Rect cRect, float y){
		cRect.Set(cRect.x,y,cRect.width,cRect.height);
		return cRect;
		}//
		
	public void controlStageCompleteMenu(){
	}

	public void applyAlphas(){

		panel_newModeAvailable.color	= applyAlpha(panel_newModeAvailable.color	, alpha_availablePanel	);
		panel_stageComplete.color		= applyAlpha(panel_stageComplete.color		, alpha_stageComplete	);
	}

	/// <summary>
	/// a is true while the main menu is open; pause sets 0.3 first, and the branches below may
	/// replace it.
	/// </summary>
	public void setHudControlVisibility(bool a){
		if (AManager.instance.gamePaused) {
			hudVisibility = 0.3f;
		}

		if (player.stageComplete || AManager.instance.isIntroCamPlaying || AManager.instance.isOutroCamPlaying) {
			hudVisibility = 0f;
		}
		else{
			// Outside flights and stage completion, visibility is 0 with the main menu open, 0.3 in
			// the pause menu and 1 otherwise.
			if(a){hudVisibility = 0f;}
			if(!a && !AManager.instance.gamePaused){hudVisibility = 1f;}
		}

		// The stage-complete panel fades in only when the stage is complete and the main menu is
		// closed.
		bool endLevelCondition = player.stageComplete;
		if (a) {
						endLevelCondition = false;
				}

		alpha_stageComplete		=	setAlpha(alpha_stageComplete, endLevelCondition);


		panel_stageComplete.color		= applyAlpha(panel_stageComplete.color, alpha_stageComplete	);

		//BITMAPS//
		MAT_biped		.color	=	applyAlpha(MAT_biped		.color, hudVisibility	);
		MAT_spider		.color	=	applyAlpha(MAT_spider		.color, hudVisibility	);
		MAT_tiger		.color	=	applyAlpha(MAT_tiger		.color, hudVisibility	);
		
		MAT_biped_btn_av.color	=	applyAlpha(MAT_biped_btn_av	.color, hudVisibility	);
		MAT_spider_btn_av.color	=	applyAlpha(MAT_spider_btn_av.color, hudVisibility	);
		MAT_tiger_btn_av.color	=	applyAlpha(MAT_tiger_btn_av .color, hudVisibility	);
		MAT_jump        .color	=	applyAlpha(MAT_jump         .color, hudVisibility	);
	
		MAT_biped_btn_un.color	=	applyAlpha(MAT_biped_btn_un .color, hudVisibility	);
		MAT_spider_btn_un.color	=	applyAlpha(MAT_spider_btn_un.color, hudVisibility	);
		MAT_tiger_btn_un.color	=	applyAlpha(MAT_tiger_btn_un .color, hudVisibility	);
		
		MAT_full		.color	=	applyAlpha(MAT_full			.color, hudVisibility	);
		MAT_empty		.color	=	applyAlpha(MAT_empty		.color, hudVisibility	);
		
		MAT_HUD_bar01	.color	=	applyAlpha(MAT_HUD_bar01	.color, hudVisibility	);
		MAT_HUD_bar02	.color	=	applyAlpha(MAT_HUD_bar02	.color, hudVisibility	);
		}

	public Color applyAlpha(Color c, float a){return new Color(c.r,c.g,c.b,a);}
	
	public void manageAvailability(){
		//mode buttons
		if(player.available_biped){
								btn_biped.renderer.material = MAT_biped_btn_av;
				}else{
								btn_biped.renderer.material = MAT_biped_btn_un;
		}
		
		
		if(player.available_spider){
								btn_spider.renderer.material = MAT_spider_btn_av;
				}else{
								btn_spider.renderer.material = MAT_spider_btn_un;
		}
		
		
		if(player.available_tiger){
								btn_tiger.renderer.material = MAT_tiger_btn_av;
				}else{
								btn_tiger.renderer.material = MAT_tiger_btn_un;
		}
		
		btn_jump.renderer.material = MAT_jump;
		
	
		// With a delay of 60, the counter reaches -1 on the 61st frame, which clears the flag;
		// setAlpha then fades the panel out.
		if(showPanel_availability){
			availablePanel_cDelay -= 1;
			if(availablePanel_cDelay<0){
				showPanel_availability = false;
				}
			}//


		alpha_availablePanel	=	setAlpha(alpha_availablePanel	, showPanel_availability);


		//player mode
		if(player.mode == player.M_BIPED)	{	text_playerMode.renderer.material = MAT_biped;
		}
		if(player.mode == player.M_SPIDER)	{	text_playerMode.renderer.material = MAT_spider;
		}
		if(player.mode == player.M_TIGER)	{	text_playerMode.renderer.material = MAT_tiger;
		}
		
		//check mode avaibility
		if (!firstFrame) {
						if (was_spider_av != player.available_spider) {
								notifyAvailability (2);
						}
		
						if (was_tiger_av != player.available_tiger) {
								notifyAvailability (3);
						}
		
				}

		}//

	public void manageStageIntro(){


		}//


	/// <summary>
	/// 2 means spider and 3 means tiger; any other value keeps the current texture and the was_
	/// flags but still shows the panel.
	/// </summary>
	public void notifyAvailability(int newAvailable){



				if (skip_intro) {
						setMat (tx_skipIntro);
				} else {

						switch (newAvailable) {
						case 2:
								setMat (tx_spider);
								// Updating the stored flag here stops the next frame from
								// reporting the same change again.
								was_spider_av = player.available_spider;
								break;
						case 3:
								setMat (tx_tiger);
								was_tiger_av = player.available_tiger;
								break;
						default:
								break;
						}

						showPanel_availability = true;

						availablePanel_cDelay = availablePanel_delay;
				}
	}//


	public void notifyStageComplete(){

		}//


	public void setMat(Texture tx){
		panel_newModeAvailable.texture = tx;
		}//


	/// <summary>
	/// Moves a by 0.02 per call, up while below 0.5 or down while above -0.1: from 0, showing takes
	/// 25 calls to reach 0.5, and hiding from 0.5 takes 30 calls.
	/// </summary>
	public float setAlpha(float a, bool appear){

		if (!appear) {
						if (a > -0.1f) {
								a -= 0.02f;
						}
				}
		else{
			if(a<0.5f)
				{
				a+=0.02f;
				}
			}
		return a;
	}//


}//end of class
