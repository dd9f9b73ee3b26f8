using UnityEngine;

/// <summary>
/// Group of menu elements with its own selected index; cancel returns to previousMenu unless this
/// is a root menu.
/// </summary>
public class subMenu : MonoBehaviour {

	public subMenu previousMenu;

	public bool isEnabled;
	public bool isRootMenu;
	
	[HideInInspector] public bool Active;
	[HideInInspector] public int ID;
	public bool inGame;
	public menuControlMode cMenuControlMode;
	public menuType cMenuType;
	public menuElement[] backgroundObjects;
	public menuElement[] listMenu_elements;
	public int currentButton;
	
	public Material[] gridMenu_materials;
	
	public stageBrick[] gridMenu_row_01;
	public stageBrick[] gridMenu_row_02;
	
	public string caption=string.Empty;
	public enum menuType{
		mainMenu,
		stageSelect,
		addContent,
		pause,
		options,
		purchaseGame
	}
	public enum menuControlMode{
		listMenu,
		gridMenu,
		circularMenu
	}

	public void runMenuFunction(){
		// A null slot in listMenu_elements is skipped here, but isCurrentButtonEnabled would
		// already have thrown on it.
		if(listMenu_elements[currentButton]){
			AManager.instance.debugLog(listMenu_elements[currentButton].caption);
			listMenu_elements[currentButton].runButtonFunction();
		}
	}
	
	//metodo que indica si el boton actual esta "on"
	public bool isCurrentButtonEnabled(){
		if(listMenu_elements[currentButton].enabled){
			return true;
		}else {
			return false;
		}
	}
	
	//metodo que se invoca cuando el jugador cancela las operaciones
	//oculta o vuelve al anterior menu y lo hace visible
	//si estamos en el menu raiz lo oculta simplemente
	//si el juego ha comenzado solo vuelve al juego
	public void cancelMenuFunction(){
		Active=false;
		currentButton=0;
		if(!isRootMenu) {
			// A non-root menu must have previousMenu assigned, or cancel throws here.
			previousMenu.Active=true;
			previousMenu.setMenuVisibility(true,true);
		}
		if(isRootMenu){
			setMenuVisibility(false,true);
		}
		// In game, cancel also resumes play, even from a nested menu.
		if(inGame)	 {
			AManager.instance.returnToGame();
		}
	}
	//***************************
	//this function resets the menu to  it's initial state
	//***************************
	public void resetMenu(){
		// Only clears pressed flags and the cursor; visibility and checkbox states are kept.
		if(listMenu_elements.Length>0){
			for(int a=0;a<listMenu_elements.Length;a++){
				if(listMenu_elements[a]){
					listMenu_elements[a].pressed=false;
				}
			}
		}
		currentButton=0;
	}
	
	//metodo que controla la visibilidad de los menus
	public void setMenuVisibility(bool visible,bool fade){
		//listMenu_elements
		for(int a=0;a<listMenu_elements.Length;a++){
			if(listMenu_elements[a]){
				listMenu_elements[a].setVisibility(visible,fade);
			}
		}
		//background
		for(int b=0;b<backgroundObjects.Length;b++){
			if(backgroundObjects[b]){
				backgroundObjects[b].setVisibility(visible,fade);
			}
		}
	}
}
