using UnityEngine;

/// <summary>
/// One button, checkbox or other piece of a sub-menu; it fades its own renderer every frame and
/// runs its assigned action when confirmed.
/// </summary>
public class menuElement : MonoBehaviour {
	public elementType cElementType=elementType.button;
	public bool elementEnabled;
	public string caption;
	public elementFunction cButtonFunction;
	public subMenu newSubMenu;
	public menuBrowser newMenuBrowser;
	public bool once=true;
	[HideInInspector] public bool pressed;
	public bool isChecked;
	
	//checkbox settings
	public Material elementMaterial;
	public Material checkBox_on;
	public Material checkBox_off;

	private float cValue=0.50f;
	private float alpha_changeSpeed=0.04f;
	private float alpha=1.0f;
	private bool visible=true;
	
	//relative z-position
	private float frontOffset=1.0f;
	private float backOffset=0.0f;
	
	//default element position
	[HideInInspector] public Vector3 defaultPosition;
	//default element rotation
	[HideInInspector] public Quaternion defaultRotation;

	public enum elementType{
		background,
		button,
		checkBox,
		setBar,
		cursor
	}
	public enum elementFunction{
		newGame,
		switchMenu,
		purchaseGame,
		backToGame,
		backToMainMenu,
		restartLevel,
		soundToggle,
		musicToggle,
		yes,
		no,
		stageBrick,
		quitGame
	}
	//get default position and rotation
	public void Awake(){
		// The rest pose is taken in Awake, so menus must be in their layout position at load;
		// animateMenuObject clamps against it.
		defaultPosition=transform.position;
		defaultRotation=transform.rotation;
		//if element is checkbox, check its state
		if(cElementType==elementType.checkBox){
			// Applies the checkbox material and the music or sound setting once at load from the
			// serialized isChecked value.
			manageCheckBox();
		}
	}
	public void Update(){
		manageVisibility();
		if(cElementType==elementType.checkBox){
			// Each frame this also rewrites the music or sound flag from isChecked, so changing
			// that flag elsewhere is overwritten while the checkbox exists. The on/off material is
			// set only at load and on a toggle.
			manageVisibility();
			applyCheckBoxParameters();
		}
	}
	
	void OnDrawGizmos(){
	}
	

	//metodo para inicializar el objeto MenuButton
	public void initButton(Vector3 dPos,Vector3 dRot){
		pressed=false;
	}

	public void runButtonFunction(){
		// This is the component's enabled flag, not elementEnabled.
		if(!enabled){
			print("not enabled");
		}else{
			switch(cElementType){
			case elementType.button:
				applyButtonBehaviour();
				break;
			case elementType.checkBox:
				applyCheckBoxBehaviour();
				break;
			}
		}
	}
	//alterna el modo del checkbox apenas se invoca la funcion de ejecutar, es decir si esta en On lo deja en off 
	//y cuando esta en off, lo deja en on el boleano se invierte
	public void applyCheckBoxBehaviour(){
		isChecked=!isChecked;
		manageCheckBox();
	}
	//manejo de los parametros de un checkbox
	public void applyCheckBoxParameters(){
		switch(cButtonFunction){
		case elementFunction.musicToggle:
			musicToggle();
			break;
		case elementFunction.soundToggle:
			soundToggle();
			break;
		}
	}
	//manejo de los efectos que tiene un checkbox una vez se invoca y se manejan los parametros
	public void manageCheckBox(){
		if(renderer){
			if(isChecked){
				renderer.material=checkBox_on;
			}
			if(!isChecked){
				renderer.material=checkBox_off;
			}
			manageVisibility();
		}
		applyCheckBoxParameters();
	}
	//metodo de comportamiento del boton cuando se invoca su funcion
	public void applyButtonBehaviour(){
		// pressed is only cleared, never set, in the shown code, so this guard stays open unless
		// something else sets it.
		if(!pressed){
			switch(cButtonFunction){
			case elementFunction.newGame:
				AManager.instance.newGame();
				break;
			case elementFunction.switchMenu:
				switchMenu();
				break;
			case elementFunction.restartLevel:
				AManager.instance.restartLevel();
				break;
			case elementFunction.purchaseGame:
				AManager.instance.purchaseGame();
				break;
			case elementFunction.backToGame:
				AManager.instance.backToGame();
				break;
			case elementFunction.backToMainMenu:
				AManager.instance.setMainMenu();
				break;
			case elementFunction.quitGame:
				AManager.instance.quitGame();
				break;
			}
		}
	}

	//metodos que controlan los comportamientos de los OPTION BOX
	public void musicToggle(){
		AManager.instance.musicEnabled=isChecked;
	}
	public void soundToggle(){
		AManager.instance.soundEnabled=isChecked;
	}

	//metodo que ejecuta el cambio de menu
	public void switchMenu(){
		pressed=false;
		if(newMenuBrowser && newSubMenu){
			AManager.instance.switchToMenu(newMenuBrowser,newSubMenu);
		}else {
			AManager.instance.debugLog("ERROR!!! CAN'T SWITCH TO MENU");
		}
	}


	public void setVisibility(bool v,bool f){
		// With fade false alpha jumps straight to 0 or 1; with fade true it moves 0.04 per frame
		// toward the target.
		visible=v;
		if(!f){
			if(v){
				alpha=1.0f;
			}
			if(!v){
				alpha=0.0f;
			}
		}
		manageVisibility();
	}

	private void manageVisibility(){
		if(renderer){
			alpha=utils.setAlpha(alpha,visible,alpha_changeSpeed);
			// At exactly 0.1 both tests pass and the renderer ends up enabled.
			if(alpha<=0.1f){
				renderer.enabled=false;
			}
			if(alpha>=0.1f){
				renderer.enabled=true;
				renderer.material.color=new Color(1.0f,1.0f,1.0f,alpha);
			}
		}
	}
}
