using UnityEngine;

/// <summary>
/// Drives one set of sub-menus: reads pad input, runs or cancels the selected element, and animates
/// the list buttons and cursor each time baseUpdate runs.
/// </summary>
public class menuBrowser : MonoBehaviour {
	public string menuName=string.Empty;
	public string mbCaption=string.Empty;
	public gamePad playerInput;
	public playerControl player;
	public bool canResetMenu=false;

	public bool inGame;
	[HideInInspector] public bool Active;
	[HideInInspector] public int ID;

	[HideInInspector] public bool disableMenuRequested;
	[HideInInspector] public int disableDelay=0;
	[HideInInspector] public int exitDelay;

	private int playerSelection;
	public int currentSubMenu;
	private int newMenu;
	private int lastMenu;
	public subMenu[] subMenus;
	[HideInInspector] public int currentButton;
	[HideInInspector] public int maxButton;
	private int btnList;
	private int btnWaitDelay=15;
	public float element_off=0.5f;
	public float element_on=0.1f;
	public float element_unit=0.2f;
	private float alpha_changeSpeed=0.04f;

	private int waitDelay;
	private int cursor_y=1;
	private int cursor_m_x=10;
	private int cursor_m_y=2;
	private int switchMenuDelay;

	//movement
	private int c_obj=0;
	private bool selB=false;
	private bool val=false;
	
	//mouse
	public float y_speed=0.1f;
	public float p_speed=0.1f;
	public float y_r=0.1f;
	public float p_r=0.1f;
	
	//background management
	public GameObject[] bgArray;
	private float alpha_inGameMenuPanel;
	private int cursor_x=0;
	private int currentLevel;
	private bool menuSet;
	
	// Use this for initialization
	void Start () {
		// menuSet is recomputed by manageSubMenus on every pass, so this initial value is
		// overwritten straight away.
		menuSet=true;
		currentSubMenu=0;
		getComponentsFromScene();
		for(int a=0;a<subMenus.Length;a++){
			//store subMenu index
			subMenus[a].ID=a;

			// Passing false for fade makes every element snap to alpha 0 at once instead of fading
			// out on the first frames.
			subMenus[a].setMenuVisibility(false,false); 
		}
		// This already runs one update of the current list menu, so subMenus must be filled and
		// index 0 must exist before Start runs.
		manageSubMenus();
		subMenus[currentSubMenu].Active=true;
		initMenuPosition();
	}

	//obtener los componentes de la escena
	protected void getComponentsFromScene() {
		// Looks the components up by object name only when they are unassigned; a missing object
		// makes Find return null and the GetComponent call then throws.
		if(!playerInput){
			playerInput=GameObject.Find("OuyaGameObject").GetComponent<gamePad>();
		}
		if(!player){
			player=GameObject.Find("playerCtrl").GetComponent<playerControl>();
		}
	}
	
	//inicializar la posicion de los menus
	private void initMenuPosition(){
		for(int a=0;a<subMenus.Length;a++){
			if(subMenus[a]) {
				subMenus[a].ID=a;
				subMenus[a].inGame=inGame;
				switch(subMenus[a].cMenuControlMode){
				case subMenu.menuControlMode.listMenu:
					// These updates always act on currentSubMenu, not on subMenus[a], so with
					// several list menus the current one gets stepped once per list menu.
					updateListMenu();
					break;
				case subMenu.menuControlMode.gridMenu:
					updateGridMenu();
					break;
				}
				subMenus[a].setMenuVisibility(false,false); 
			}
		}
	}
	
	
	
	/// <summary>
	/// Must be called from outside each frame; this class has no Update of its own.
	/// </summary>
	public void baseUpdate(){
		//obtener los componentes
		getComponentsFromScene();

		//leer el input del jugador
		managePlayerInput();

		//pausa
		if(inGame){
			manageInGameControls();
		}

		//manejar los submenus
		if(!AManager.instance.isLevelLoading() && !AManager.instance.requestLevelChange){
			manageSubMenus();
		}
	}
	
	public void manageInGameControls(){

		// Counts down on every call, so exitInGameMenu only works once this has dropped below
		// zero; whoever opens the pause menu has to set it higher to block an instant close.
		exitDelay--;

		// Input is read here and again in baseUpdate, so confirm and cancel can be handled twice
		// in one frame while in game.
		managePlayerInput();
		if(player.getPlayerPausedStatus()){	

			if(AManager.instance.getActiveMenu()==AManager.CM.pause){
			
				// Fades the panel alpha up by 0.04 per frame while paused; from 0 it reaches about
				// 1 after 25 frames.
				alpha_inGameMenuPanel=setAlpha(alpha_inGameMenuPanel,player.getPlayerPausedStatus());		

				// Any shoulder button, trigger or start button closes the pause menu, not just the
				// menu key.
				if (Input.GetKey (KeyCode.Menu) || 
				    playerInput.LT || playerInput.LB || playerInput.RT || playerInput.RB ||
				    playerInput.b_start || playerInput.O_b_start) {
					exitInGameMenu();
				}
			}

		}

	}
	
	public void managePlayerInput(){
		// Cooldown in frames: after a confirm or cancel, no further press is handled for 30 calls.
		switchMenuDelay--;
		if(switchMenuDelay<=0){
			// These four face buttons all act as confirm; this is read before the null check on
			// playerInput below.
			bool checkMenuFunction=playerInput.O_O || playerInput.O_U || playerInput.O_Y || playerInput.O_A;
			if (playerInput) {
				if(playerInput.O_CONFIRM || checkMenuFunction) {
					runMenuFunction();
					setSwitchMenuDelay();
				}
				if(playerInput.O_CANCEL) {
					cancelMenuFunction();
					setSwitchMenuDelay();
				}
				// Once input exists the method always returns here, so the lookup below only runs
				// when playerInput is null.
				return;
			}
			playerInput=GameObject.Find("gameManager").GetComponent<gamePad>();
			AManager.instance.debugLog("can't find player input");
		}else{
			print("switchMenu>=0");
		}
	}

	public void exitInGameMenu(){
		if (exitDelay<0) {
			print("exitIn");
			Hide();
			Active=false;
			alpha_inGameMenuPanel=0.0f;
			// Resets to the first sub-menu so the pause menu opens at its root next time.
			currentSubMenu=0;
			AManager.instance.backToGame();
		}
	}

	public void setSwitchMenuDelay(){
		switchMenuDelay=30;
	}

	//ocultar
	private void Hide(){
		for(int a=0;a<subMenus.Length;a++){
			if(subMenus[a]) {
 				// Fade is true, so elements fade out over several frames instead of vanishing at
 				// once.
 				subMenus[a].setMenuVisibility(false,true); 
			}
		}
	}
	//Mostrar
	private void Show(){
		for(int a=0;a<subMenus.Length;a++){
			if(subMenus[a]){
				if(currentSubMenu==subMenus[a].ID) {
					subMenus[a].setMenuVisibility(true,true);
				}else{
					subMenus[a].setMenuVisibility(false,true);
				}
			}
		}
	}
	
	public void manageMenuVisibility() {
		if(Active){
			setMenuBackgroundVisibility(1.0f);
			Show();
		}else {
			setMenuBackgroundVisibility(0.0f);
			Hide();
		}
	}
	
	
	
	//manejar submenus
	protected void manageSubMenus(){
		//get current button
		subMenus[currentSubMenu].currentButton=currentButton;
		//check if current menu has been set
		if(currentSubMenu!=lastMenu){
			menuSet=false;
		}else{
			menuSet=true;
		}
		// Runs before the visibility pass so a reset also zeroes the sub-menu cursors on this
		// frame.
		checkResetMenu();
		for(int a=0;a<subMenus.Length;a++){
			if(subMenus[a]){
				subMenus[a].ID=a;
				subMenus[a].inGame=inGame;
				// Only the current sub-menu is shown and updated; the others keep whatever
				// visibility they were last given.
				if(currentSubMenu==subMenus[a].ID) {
					subMenus[a].setMenuVisibility(true,true); 
					switch(subMenus[a].cMenuControlMode){
					case subMenu.menuControlMode.listMenu:
						updateListMenu();
						break;
					case subMenu.menuControlMode.gridMenu:
						updateGridMenu();
						break;
					}
				}
			}else{
				AManager.instance.debugLog("menu "+a+"is missing");
			}
		}
	}
	//function used to reset menus
	protected void checkResetMenu(){
		// One-shot flag: cleared after a single reset so it must be set again for the next one.
		if(canResetMenu){
			for(int a=0;a<subMenus.Length;a++){
				subMenus[a].resetMenu();
			}
			canResetMenu=false;
		}
	}
	
	//manejo del menu a cuadricula
	private void menuScroll_grid(){
		if(playerInput.O_UP || playerInput.UP){
			selectButton_y(false);
		}
		if(playerInput.O_DOWN || playerInput.DOWN){
			selectButton_y(true);
		}
		if(playerInput.O_LEFT || playerInput.LEFT){
			selectButton_x(false);
		}
		if(playerInput.O_RIGHT || playerInput.RIGHT){
			selectButton_x(true);
		}
		if(!playerInput.O_UP && !playerInput.UP && !playerInput.O_DOWN && !playerInput.DOWN && !playerInput.O_LEFT && !playerInput.LEFT && !playerInput.O_RIGHT && !playerInput.RIGHT){
			// While no direction is held the delay is primed past the threshold, so the next press
			// moves the cursor at once; holding repeats every btnWaitDelay frames.
			waitDelay=btnWaitDelay+1;
		}
	}
	//manejo del menu a lista
	private void menuScroll_list(){
		// maxButton follows the current list length, so wrap-around stays inside
		// listMenu_elements.
		maxButton=subMenus[currentSubMenu].listMenu_elements.Length;
		selB=false;
		val=false;
		// Up passes false and selects the element above (index - 1), down passes true and selects
		// the one below.
		if(playerInput.O_UP || playerInput.UP){
			selB=true;
		}
		if(playerInput.O_DOWN || playerInput.DOWN){
			selB=true;
			val=true;
		}
		if(selB){
			selectButton(val);
		}
		if(!playerInput.O_UP && !playerInput.UP && !playerInput.O_DOWN && !playerInput.DOWN){
			waitDelay=btnWaitDelay+1;
		}
	}
	//metodo para seleccionar opciones en el menu
	public void selectButton(bool inc){
		waitDelay++;
		// With btnWaitDelay 15 a held direction moves one step every 15 frames; the wrap sends
		// index -1 to the last element and maxButton to 0.
		if(waitDelay>=btnWaitDelay){
			if(inc){
				currentButton++;
			}
			if(!inc){
				currentButton--;
			}
			if(currentButton<0){
				currentButton=maxButton-1;
			}
			if(currentButton>(maxButton-1)){
				currentButton=0;
			}
			waitDelay=0;
		}
		subMenus[currentSubMenu].currentButton=currentButton;
	}
	
	//metodo para seleccionar opciones en el menu
	private void selectButton_x(bool inc){
		waitDelay++;
		// Uses a strict > test, so a held direction here repeats one frame slower than in the list
		// menu.
		if(waitDelay>btnWaitDelay){
			if(inc){
				cursor_x++;
			}
			if(!inc){
				cursor_x--;
			}
			if(cursor_x<0){
				// cursor_x wraps over 0 to cursor_m_x inclusive, giving 11 columns with the
				// defaults.
				cursor_x=cursor_m_x;
			}
			if(cursor_x>cursor_m_x){
				cursor_x=0;
			}
			waitDelay=0;
		}
	}
	//metodo para seleccionar opciones en el menu
	private void selectButton_y(bool inc){
		waitDelay++;
		if(waitDelay>btnWaitDelay){
			if(inc){
				// Down lowers cursor_y and up raises it; the range 0 to cursor_m_y wraps at
				// both ends.
				cursor_y--;
			}
			if(!inc){
				cursor_y++;
			}
			if(cursor_y<0){
				cursor_y=cursor_m_y;
			}
			if(cursor_y>cursor_m_y){
				cursor_y=0;
			}
			waitDelay=0;
		}
	}
	
	
	
	//metodo que calcula la accion de los botones
	private void runMenuFunction(){
		// Only the browser's currentButton indexes the element here, while the sub-menu runs its
		// own currentButton; both are kept equal by manageSubMenus and selectButton.
		if(subMenus[currentSubMenu].isCurrentButtonEnabled()){
			if(requestHideMenu(subMenus[currentSubMenu].listMenu_elements[currentButton])){
				// Menus that switch away fade out the current sub-menu before the action runs, so
				// the new one can fade in.
				subMenus[currentSubMenu].setMenuVisibility(false,true);
			}
			subMenus[currentSubMenu].runMenuFunction();
			AManager.instance.setMenuFunctionDelay();
		}else{
			print("notenabled");
		}
		// Counts as a button press even when the element is disabled.
		AManager.instance.pressedButton();
	}
	//metodo que calcula la accion de cancel
	private void cancelMenuFunction(){
		subMenus[currentSubMenu].cancelMenuFunction();
		if(!subMenus[currentSubMenu].isRootMenu){
			currentSubMenu=subMenus[currentSubMenu].previousMenu.ID;
			currentButton=0;
		}
	}
	
	
	private bool requestHideMenu(menuElement mb){
		return mb.cButtonFunction==menuElement.elementFunction.backToMainMenu || mb.cButtonFunction==menuElement.elementFunction.switchMenu;
	}
	public void setMenuBackgroundVisibility(float f){
		for(int a=0;a<bgArray.Length;a++){
			// Every background object must have a renderer, or this throws; the colour is always
			// white with only alpha set.
			if(bgArray[a].renderer.material){
				bgArray[a].renderer.material.color=new Color(1.0f,1.0f,1.0f,f);
			}
		}
	}
	public Color applyAlpha(Color c,float a){
		// Returns a new colour only when alpha differs, keeping the original otherwise.
		if(c.a!=a){
			return new Color(c.r,c.g,c.b,a);
		}else{
			return c;
		}
	}
			
	//metodo para actualizar la interfaz
	private void updateListMenu(){
		menuScroll_list();
		for(c_obj=0;c_obj<subMenus[currentSubMenu].listMenu_elements.Length;c_obj++){
			// Only the selected button moves forward and carries the cursor; the rest sink back
			// toward their rest position.
			setButtonAnimation(c_obj,subMenus[currentSubMenu].listMenu_elements[c_obj].transform,c_obj==currentButton,true);
		}
	}
	//metodo para actualizar la interfaz
	private void updateGridMenu(){
		menuScroll_grid();
		setGridTextures();
	}

	//*********************************************
	//function used to reset all menus to it initial values
	//*********************************************
	public void resetMenu(){
		for(int a=0;a<subMenus.Length;a++){
			subMenus[a].resetMenu();
		}
		currentButton=0;
	}
	
	//metodo que asigna los materiales a la capa inferior del menu por cuadricula
	private void setGridTextures(){
		// Assumes row 2 is at least as long as row 1; row 2 gets level ids offset by 10.
		for(c_obj=0;c_obj<subMenus[currentSubMenu].gridMenu_row_01.Length;c_obj++){
			setLevelBrickTexture(subMenus[currentSubMenu].gridMenu_row_01[c_obj],c_obj);
			setLevelBrickTexture(subMenus[currentSubMenu].gridMenu_row_02[c_obj],c_obj+10);
		}
	}
	//metodo que informa el material de un boton en particular
	private void setLevelBrickTexture(stageBrick lvl,int id){

		lvl.unlocked=AManager.instance.isLevelUnlocked(id);
		lvl.available=AManager.instance.isLevelAvailable(id);
		lvl.bought=AManager.instance.isLevelBought(id);
		lvl.id=id;
		if(lvl.bought){
			// Material slots 0 to 19 are per-level labels and 20 to 23 are shared brick and lock
			// materials, so gridMenu_materials needs at least 24 entries.
			lvl.brick.renderer.material=subMenus[currentSubMenu].gridMenu_materials[21];
			if(lvl.unlocked) {
				lvl.textMesh.renderer.material=subMenus[currentSubMenu].gridMenu_materials[id];
			}else {
				lvl.textMesh.renderer.material=subMenus[currentSubMenu].gridMenu_materials[20];
			}
		}
		if(!lvl.bought){
			lvl.brick.renderer.material=subMenus[currentSubMenu].gridMenu_materials[22];
			lvl.textMesh.renderer.material=subMenus[currentSubMenu].gridMenu_materials[23];
		}
	}

	private void setGridMenuButtonAnimation(stageBrick obj,bool selected,bool element){
	}

	//metodo que anima un objeto en el menu
	private void setButtonAnimation(int btnID,Transform obj,bool selected,bool element){
		if(obj){
			obj.position=animateMenuObject(btnID,obj.position,selected);
			setCursorAnimation(obj,selected,element);
		}
	}
	private void setCursorAnimation(Transform obj,bool selected,bool element){
		if(selected){
			if(AManager.instance.Cursor){
				AManager.instance.Cursor.transform.position=obj.position;
				if(element){
					// Places the cursor 3.7 units to the left of the selected element.
					AManager.instance.Cursor.transform.position=new Vector3(AManager.instance.Cursor.transform.position.x-3.7f,
					                                                    AManager.instance.Cursor.transform.position.y,
					                                                    AManager.instance.Cursor.transform.position.z);
				}
			}
		}
	}
	//metodo que aparece y desaparece elementos del menu
	private float setAlpha(float a,bool appear){
		if(!appear){
			// Alpha is allowed to overshoot slightly past 0 and 1 before it stops changing, so
			// callers may get values just outside that range.
			if(a>(0.0f-0.1f)) {
				a-=alpha_changeSpeed;
			}
		}else {
			if(a<(1.0f+0.01f)) {
				a+=alpha_changeSpeed;
			}
		}
		return a;
	}
	
	//metodo que calcula la posicion del elemento entre dos parametros (arriba y abajo)
	private float mid1D(float a,float b,float ratio){
		// ratio 0 gives b and ratio 1 gives a; for example a=0, b=10, ratio 0.25 gives 7.5.
		return b-((b-a)*(ratio));
	}
	//metodo que calcula la posicion del elemento entre dos parametros (arriba y abajo) en 3D
	private Vector3 mid3D(Vector3 a,Vector3 b,float ratio){
		Vector3 res=new Vector3();
		res.x=b.x-((b.x-a.x)*(ratio));
		res.y=b.y-((b.y-a.y)*(ratio));
		res.z=b.z-((b.z-a.z)*(ratio));
		return res;
	}
	//metodo que anima el objeto del menu
	//sube y baja el objeto un rango entre la posicion por defecto y la animada 
	private Vector3 animateMenuObject(int btnID,Vector3 zPos,bool selected){		
		// Moves 0.2 units per frame toward the camera when selected and back otherwise, clamped to
		// defaultPosition.z minus 0.1 and plus 0.5.
		if(selected){
			zPos.z-=element_unit;
		}else {
			zPos.z+=element_unit;
		}
		if(zPos.z<=(subMenus[currentSubMenu].listMenu_elements[btnID].defaultPosition.z-element_on)){
			zPos.z=(subMenus[currentSubMenu].listMenu_elements[btnID].defaultPosition.z-element_on);
		}
		if(zPos.z>=(subMenus[currentSubMenu].listMenu_elements[btnID].defaultPosition.z+element_off)){
			zPos.z=(subMenus[currentSubMenu].listMenu_elements[btnID].defaultPosition.z+element_off);
		}
		return zPos;
	}

}
