/*
 * Keeps the game's menu and pause state and drives the menu browsers each frame. Awake publishes
 * the instance, and Start finds the player and music if they are not set, then opens the first
 * submenu of gameMenus[0]. Each Update refreshes every browser's visibility, then, once the
 * function delay has run out, lets only the first active browser handle input. Actions that leave
 * a menu arm that delay so the press that chose them is not read again, and togglePause does
 * nothing while it runs. gameMenus must hold the main browser at 0 and the in-game one at 1.
 */
using UnityEngine;
using OuyaSDK;

/// <summary>
/// The game's manager, on "gameManager": which menu is open, pause, the flights' flags, music and
/// sound settings, stage state and the purchase. menuBrowser has no Update of its own, so this
/// drives the menus each frame.
/// </summary>
public class AManager : MonoBehaviour {
	public static AManager instance;

	public enum CM{
		none,
		main,
		pause
	}
	public CM activeMenu=CM.main;

	public menuBrowser[] gameMenus;
	public cursorObject Cursor;
	public GUITexture loadingScreen;
	public AudioSource music;
	public AudioClip snd_button;
	public playerControl player;

	public bool gamePaused;
	public bool isIntroCamPlaying;
	public bool isOutroCamPlaying;
	public bool freezePlayer;
	public bool requestLevelChange;
	public bool musicEnabled=true;
	public bool soundEnabled=true;

	//stage settings: one entry per stage id
	public bool[] levelUnlocked;
	public bool[] levelAvailable;
	public int freeLevels=1;
	public bool gameBought;
	public string productId="full_game";

	public int menuFunctionDelay=20;
	public int pauseExitDelay=10;
	private int cMenuFunctionDelay;

	void Awake(){
		instance=this;
	}

	void Start(){
		getComponentsFromScene();
		switchToMenu(gameMenus[0],gameMenus[0].subMenus[0]);
	}

	void getComponentsFromScene(){
		if(!player){
			player=GameObject.Find("playerCtrl").GetComponent<playerControl>();
		}
		if(!music){
			music=GetComponent<AudioSource>();
		}
	}

	void Update(){
		getComponentsFromScene();
		// Counts down every frame with no floor. setMenuFunctionDelay sets it to 20, and the menus
		// take input again on the 20th Update after that, when it reaches 0.
		cMenuFunctionDelay--;
		for(int a=0;a<gameMenus.Length;a++){
			gameMenus[a].manageMenuVisibility();
		}
		if(cMenuFunctionDelay<=0){
			for(int a=0;a<gameMenus.Length;a++){
				// Only the first active browser gets baseUpdate in a frame.
				if(gameMenus[a].Active){
					gameMenus[a].baseUpdate();
					break;
				}
			}
		}
		// Music follows musicEnabled every frame, so changing the flag starts or stops it within
		// one Update.
		if(musicEnabled && !music.isPlaying){
			music.Play();
		}
		if(!musicEnabled && music.isPlaying){
			music.Stop();
		}
	}

	public CM getActiveMenu(){
		return activeMenu;
	}

	public void setMenuFunctionDelay(){
		cMenuFunctionDelay=menuFunctionDelay;
	}

	public void newGame(){
		gameMenus[0].Active=false;
		activeMenu=CM.none;
		gamePaused=false;
		player.retryLevel();
		isIntroCamPlaying=true;
		setMenuFunctionDelay();
	}

	//abre o cierra el menu de pausa
	public void togglePause(){
		if(cMenuFunctionDelay>0){
			return;
		}
		if(activeMenu==CM.none){
			gameMenus[1].Active=true;
			gameMenus[1].exitDelay=pauseExitDelay;
			activeMenu=CM.pause;
			gamePaused=true;
			player.pausePlayer();
		}else if(activeMenu==CM.pause){
			backToGame();
		}
	}

	public void backToGame(){
		gameMenus[1].Active=false;
		activeMenu=CM.none;
		gamePaused=false;
		player.unPausePlayer();
		setMenuFunctionDelay();
	}

	public void returnToGame(){
		backToGame();
	}

	public void restartLevel(){
		player.retryLevel();
		backToGame();
	}

	public void setMainMenu(){
		backToGame();
		player.backToMainMenu();
	}

	public void switchToMenu(menuBrowser mb,subMenu sm){
		for(int a=0;a<gameMenus.Length;a++){
			gameMenus[a].Active=gameMenus[a]==mb;
		}
		// The index is -1 when sm is not one of mb's submenus.
		mb.currentSubMenu=System.Array.IndexOf(mb.subMenus,sm);
		mb.currentButton=0;
		sm.currentButton=0;
		sm.Active=true;
		activeMenu=mb.inGame ? CM.pause : CM.main;
		gamePaused=true;
	}

	public void quitGame(){
		Application.Quit();
	}

	public void purchaseGame(){
		if(OuyaStore.requestPurchase(productId)){
			gameBought=true;
		}else{
			debugLog("purchase not completed");
		}
	}

	public bool isLevelUnlocked(int id){
		// Ids past the end of the array give false instead of throwing.
		return id<levelUnlocked.Length && levelUnlocked[id];
	}

	public bool isLevelAvailable(int id){
		return id<levelAvailable.Length && levelAvailable[id];
	}

	public bool isLevelBought(int id){
		// With freeLevels at 1, only id 0 counts as bought until gameBought is set.
		return gameBought || id<freeLevels;
	}

	public bool isLevelLoading(){
		return Application.isLoadingLevel;
	}

	/// <summary>
	/// Whether any controller button is down now.
	/// </summary>
	public bool keyPressed(){
		gamePad p=player.playerInput;
		return p.O_O || p.O_U || p.O_Y || p.O_A || p.O_CONFIRM || p.O_CANCEL || p.O_b_start ||
			p.LT || p.LB || p.RT || p.RB || p.b_start;
	}

	public void pressedButton(){
		if(soundEnabled){
			music.PlayOneShot(snd_button);
		}
	}

	public void debugLog(string s){
		Debug.Log(s);
	}
}
