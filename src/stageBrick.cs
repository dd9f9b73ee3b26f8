/*
 * Menu element carrying one stage's listing data: name, id, file name, music, purchase and unlock
 * flags.
 */
using UnityEngine;

public class stageBrick : menuElement {
	
	public string stageName; //DESCRIPTION
	public bool available;
	public bool bought;
	public int id;
	public string filename="ST_01";
	public string music=string.Empty;
	public bool unlocked;
	public GameObject brick; //STAGE ICON
	public GameObject textMesh;
	
	public GameObject material;
}
