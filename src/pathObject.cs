/*
 * Builds a debug preview of the route an object will follow along the stage slices.
 * updatePathPoints first copies the player's waypoint state when asked, then settles which pair of
 * slices brackets the start position. It then fills pathPoints outward from that start, each point
 * moving at most step units toward the midpoint of slice pathWP. getNextWPos advances pathWP
 * through incWP whenever crossedPathWP reports that a point came within 1 unit of that midpoint.
 * Direction 1 walks toward lower slice indices and 2 toward higher ones.
 */
using UnityEngine;

public class pathObject : MonoBehaviour {

	public playerControl p;
	public stageData cStage;
	private Vector3 initialPos;
	[HideInInspector]public bool movingForward;
	[HideInInspector]private Vector3 forward;
	[HideInInspector]public int objectWP1;
	[HideInInspector]public int objectWP2=1;
	[HideInInspector]public float distWP1;
	[HideInInspector]public float distWP2;
	[HideInInspector]private float distWPS;
	[HideInInspector]private float switchWPdist=2f;
	[HideInInspector]public Vector3 posWP1=new Vector3();
	[HideInInspector]public Vector3 posWP2=new Vector3();
	[HideInInspector]public Vector3 posWP3=new Vector3();
	
	[HideInInspector]public Vector3 dirObject=new Vector3();
	
	
	
	[HideInInspector]public float distance;
	[HideInInspector]public float turnRatio;
	[HideInInspector]public int direction=1;
	[HideInInspector]public int lDirection;
	[HideInInspector]public Quaternion q_path;
	[HideInInspector]public Quaternion q_ground;
	[HideInInspector]public int orientationDelay;
	[HideInInspector]public bool firstFrame=true;
	
	
	[HideInInspector]public float step;
	
	
	/// <summary>
	/// Index 0 holds the start position; each later entry is one step on from the entry before it.
	/// </summary>
	[HideInInspector]public Vector3[] pathPoints=new Vector3[99];
	private int pathWP;
	
	
	private Vector3 targetPos=new Vector3();
	private Vector3 lastPos=new Vector3();
	
	
	private Color pathColor;
	
	private float dDelay=2.5f;
	
	
	private Vector3 np=new Vector3();
	
	// Use this for initialization
	void Start () {
	
		getComponentsFromScene();
		updatePathPoints(true,1.0f);
	}
	
	/// <summary>
	/// Looks objects up by name only when the reference is unset, so inspector assignments are
	/// kept; GameObject.Find returns null when nothing matches, and GetComponent on that null then
	/// throws.
	/// </summary>
	private void getComponentsFromScene(){
		
		if(!p){
			p=GameObject.Find("playerCtrl").GetComponent<playerControl>();
		}
		if(!cStage){
			cStage=GameObject.Find ("1_ROAD").GetComponent<stageData>();
		}
	
	}
	
	
	/// <summary>
	/// With setPr false, the previous waypoint state and initialPos are reused unchanged.
	/// </summary>
	private void setVariables(bool setPr){
	
		if(setPr){
		
			direction=p.direction;
			posWP1=p.posWP1;
			posWP2=p.posWP2;
			dirObject=p.dirObject;
			objectWP1=p.playerWP1;
			objectWP2=p.playerWP2;
			distWP1=p.distWP1;
			distWP2=p.distWP2;
			initialPos=p.transform.position;
			}

	
		}

	public void updatePathPoints(bool setPr,float s){
		getComponentsFromScene();
		setVariables(setPr);

		// Must follow setVariables, because the waypoint distances are measured from initialPos.
		setCurrentWaypoints(initialPos);
		
		pathPoints[0]=initialPos;
		
		if(direction==2){
			pathWP=objectWP2;
		}
		if(direction==1){
			pathWP=objectWP1;
		}
		int c=0;
		step=s;
	
		dirObject=initialPos;

		pathColor=Color.red;
		for(int i=0;i<pathPoints.Length;i++){
		
			if(i>0){
				c=i-1;
				if(c<0){
					c=0;
				}
				pathPoints[i]=pathPoints[c];
				np=getNextWPos(direction,pathPoints[i]);
				
				// MoveTowards never overshoots: with step 1, a point 3.5 units from np ends 2.5
				// away, and one 0.6 away lands exactly on np. The height is then taken from np.
				pathPoints[i]=Vector3.MoveTowards(pathPoints[i],np,step);
				pathPoints[i].y=np.y;
		

				
				pathColor.r+=0.1f;
				pathColor.b-=0.1f;
				
				
				
				utils.drawCube(pathPoints[i],1.3f,pathColor,20.0f);
				
			}
			

		
		
		}
		
		
	

		
		lDirection=direction;	
		
			
	}
	
	private float closestPointDist=99999;
	private Vector3 tmp=new Vector3();
	
	
	
	private Vector3 getNextWPos(int dir,Vector3 pos){
		targetPos=pos;
	
	
		if(crossedPathWP(pos)){
			pathWP=incWP(dir,pathWP);
		}
		targetPos=cStage.midWP(pathWP);
		return targetPos;
	}
	
	/// <summary>
	/// lastPos holds the position passed on the previous call. A crossing counts only if the point
	/// is within 1 unit of the current midpoint and has moved more than 0.1 since that call.
	/// lastPos is updated on every call.
	/// </summary>
	private bool crossedPathWP(Vector3 v){
		bool b=(Vector3.Distance(cStage.midWP(pathWP),v)<1 && Vector3.Distance(lastPos,v)>0.1);
		
		lastPos=v;
		return b;
	
	}
	private int closestPoint;
	private float dist;
	private int getClosestPointFromPos(Vector3 cp){
	
		closestPoint=0;
		closestPointDist=99999;
		for(int i=0;i<cStage.slices.Length;i++){
			dist=Vector3.Distance(cStage.midWP(i),cp);
		
			if (i==0){
				closestPointDist=dist;
				closestPoint=i;
			}
			if(dist<closestPointDist){
				closestPoint=i;
				closestPointDist=dist;
			}
		}
		
		return closestPoint;
	
	
	}
	
	
	private void setCurrentWaypoints(Vector3 cObjectPos){
	
		getWPDist(cObjectPos);
		
		// Shifts the bracketing pair one slice in the travel direction once the start is within 2
		// units, on the XZ plane, of the waypoint it is heading toward.
		switchWPdist=2;
		
		if(direction==1  && distWP1<switchWPdist &&objectWP1>-1){
			objectWP2=objectWP1;
			objectWP1-=1;
			
			getWPDist(cObjectPos);
			
		
		}else if(direction==2 && distWP2<switchWPdist && objectWP2<=cStage.slices.Length){
			objectWP1=objectWP2;
			objectWP2+=1;
			
			getWPDist(cObjectPos);
		}
		
		
	}
	
	/// <summary>
	/// Distances ignore height. distance is the distance to WP1 as a fraction of the gap between
	/// the waypoints: WP1 3 units away with waypoints 12 apart gives 0.25. Coincident waypoints
	/// divide by zero and give Infinity or NaN.
	/// </summary>
	private void getWPDist(Vector3 cObjectPos){
	
		posWP1=cStage.midWP(objectWP1);
		posWP2=cStage.midWP(objectWP2);
		posWP1.y=0;
		posWP2.y=0;
		tmp=initialPos;
		tmp.y=0;
		
		distWP1=Vector3.Distance(tmp,posWP1);
		distWP2=Vector3.Distance(tmp,posWP2);
		distWPS=Vector3.Distance(posWP1,posWP2);
		distance=distWP1/distWPS;

			
	}
	
	//SubUtils
	private int incWP(int dir,int cWP){
		// Values of dir other than 1 and 2 leave the index unchanged. Clamping keeps the walk from
		// wrapping: with 10 slices, index 9 with dir 2 stays 9, so the remaining points gather at
		// the last midpoint.
		if(dir==1){
			cWP-=1;
		}
		if(dir==2){
			cWP+=1;
		}
		cWP=clampWP(cWP);
		return cWP;
		
	}
	
	private int clampWP(int wp){
		if(wp<0){
			wp=0;
		}
		if(wp>=cStage.slices.Length){
		wp=cStage.slices.Length-1;
		}
		return wp;
	}
		
	/// <summary>
	/// A ratio of 0 returns b and 1 returns a: mid1D(2,6,0.25) is 6-4*0.25=5.
	/// </summary>
	private float mid1D(float a, float b, float ratio)
	   {
		   return b - (b - a) * ratio;
	   }
	
	
	
	private Vector3 mid3D(Vector3 a, Vector3 b, float ratio)
   {
	   Vector3 r=newVector3(0,0,0);
	   r.x = b.x - (b.x - a.x) * ratio;
	   r.y = b.y - (b.y - a.y) * ratio;
	   r.z = b.z - (b.z - a.z) * ratio;
	   return r;
   }
	   
	   

   
	Vector3 vLerp(Vector3 a, Vector3 b, float t){
	    return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t),  Mathf.Lerp(a.z, b.z, t));
	}
	
	
		
	private Vector3 nv;

	/// <summary>
	/// Returns a copy of the shared nv field, since Vector3 is a struct, so callers don't see later
	/// writes to nv.
	/// </summary>
	private Vector3 newVector3(float x, float y, float z){
		nv.x=x;
		nv.y=y;
		nv.z=z;
		return nv;
	}
	
}
