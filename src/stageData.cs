/*
 * Holds the ordered stageSlice array that describes a road and answers position queries from it.
 * These queries return slice midpoints halfway between waypoint_in and waypoint_out, camera and
 * exit waypoint positions, and the index of the slice nearest a point. Out-of-range indices wrap
 * in midWP but clamp in getCam and getWP. OnDrawGizmos draws editor lines joining consecutive
 * slices.
 */
using UnityEngine;

public class stageData : MonoBehaviour {
	public bool isLooping; //tell if a stage is infinite or not
	public bool showPath=true;
	public bool showCam;
	public bool showPlots=true;
	public playerControl player;
	public Camera cam;
	public stageSlice[] slices;
	private Vector3 nextPos;
	
	public void Start(){
		
		}
	
	/// <summary>
	/// The loop starts at 1 so that each pair (i-1, i) is joined; pairs with a missing slice are
	/// skipped. Cubes are drawn only for slice i-1, so the last slice gets lines but no cube.
	/// </summary>
	public void OnDrawGizmos(){
		if(slices.Length>0){
			for(int i=1;i<=slices.Length-1;i++){

				if(slices[i-1] && slices[i]){


					if(showCam){
					Gizmos.color=Color.cyan;
						Gizmos.DrawLine(slices[i-1].camPos.position,slices[i].camPos.position);
						if(showPlots){
							drawCube(slices[i-1].camPos.position,10.0f,Color.cyan,1.0f);
						}
					}
					if(showPath){
					Gizmos.color=Color.green;
						Gizmos.DrawLine(slices[i-1].waypoint_out.position,slices[i].waypoint_out.position);
					
						Gizmos.DrawLine(slices[i-1].waypoint_in.position,slices[i].waypoint_in.position);
						if(showPlots){
							drawCube(slices[i-1].waypoint_in.transform.position,10.0f,Color.green,1.0f);
						}
						if(showPlots){
							drawCube(slices[i-1].waypoint_out.transform.position,10.0f,Color.green,1.0f);
					

						}						
					}
				}
			}
		}
	}

	/// <summary>
	/// Any index at or past the end wraps to 0, and any negative index wraps to the last slice.
	/// With in.x=2 and out.x=6, the midpoint x is 4.
	/// </summary>
	public Vector3 midWP(int cWaypoint){
		
		if(cWaypoint>=slices.Length){
			cWaypoint=0;
		}
		if(cWaypoint<0){
			cWaypoint=slices.Length-1;
			
			
		}
		Vector3 v=new Vector3();
		v.x=(mid1D(slices[cWaypoint].waypoint_in.position.x,slices[cWaypoint].waypoint_out.position.x,0.5f));
		v.y=(mid1D(slices[cWaypoint].waypoint_in.position.y,slices[cWaypoint].waypoint_out.position.y,0.5f));
		v.z=(mid1D(slices[cWaypoint].waypoint_in.position.z,slices[cWaypoint].waypoint_out.position.z,0.5f));
		return v;		
		
	}
	
	
	public Vector2 getPathOrientationVector(Vector3 point){
	
		return midWP(getClosestWPFromPos(point));
	
	}
	
	
	/// <summary>
	/// The strict comparison keeps the lowest index on ties; an empty array returns 0.
	/// </summary>
	int getClosestWPFromPos(Vector3 cp){
	
		float dist=999999;
		int index=0;
		for(int i=0;i<slices.Length;i++){
			
			Vector3 v=midWP(i);
			
			
			float d=Vector3.Distance(v,cp);
		
		
			if(d<dist){
				index=i;
				dist=d;
			}
		}
		
		return index;
	
	}
	
	/// <summary>
	/// TransformPoint(Vector3.zero) is the transform's world position. Indices are clamped to the
	/// ends, but an empty array still indexes slot 0 and throws.
	/// </summary>
	public Vector3 getCam(int cWaypoint){
		if(cWaypoint>=slices.Length){
			cWaypoint=slices.Length-1;
		}
		if(cWaypoint<0){
			cWaypoint=0;	
		}
		
		return slices[cWaypoint].camPos.TransformPoint(Vector3.zero);
	}
	public Vector3 getWP(int cWaypoint){
		if(cWaypoint>=slices.Length){
			cWaypoint=slices.Length-1;
		}
		if(cWaypoint<0){
			cWaypoint=0;
		}
		return slices[cWaypoint].waypoint_out.TransformPoint(Vector3.zero);
	}
	

	
	
	


	public float mid1D(float a, float b, float ratio)
	   {
		   return b - (b - a) * ratio;
	   }
	   
	
   	/// <summary>
   	/// The shared tmpVector is returned by value, so each call's result is unaffected by later
   	/// calls in the same expression.
   	/// </summary>
   	private Vector3 tmpVector=new Vector3();
	private Vector3 assignVector(float x,float y, float z){
		tmpVector.x=x;
		tmpVector.y=y;
		tmpVector.z=z;
		return tmpVector;
	}
   /// <summary>
   /// Draws a cube of edge s centred on op for d seconds. With op at the origin and s=10, the
   /// corners run from -5 to 5. The twelve lines draw the bottom square, the top square and the
   /// four verticals.
   /// </summary>
   public void drawCube(Vector3 op, float s, Color c, float d){
		Vector3 o=assignVector(op.x-s*0.5f,op.y-s*0.5f,op.z-s*0.5f);
			Debug.DrawLine(assignVector(o.x,o.y,o.z),assignVector(o.x+s,o.y,o.z),c,d);
			Debug.DrawLine(assignVector(o.x+s,o.y,o.z),assignVector(o.x+s,o.y,o.z+s),c,d);
			Debug.DrawLine(assignVector(o.x+s,o.y,o.z+s),assignVector(o.x,o.y,o.z+s),c,d);
			Debug.DrawLine(assignVector(o.x,o.y,o.z+s),assignVector(o.x,o.y,o.z),c,d);
			
			Debug.DrawLine(assignVector(o.x,o.y+s,o.z),assignVector(o.x+s,o.y+s,o.z),c,d);
			Debug.DrawLine(assignVector(o.x+s,o.y+s,o.z),assignVector(o.x+s,o.y+s,o.z+s),c,d);
			Debug.DrawLine(assignVector(o.x+s,o.y+s,o.z+s),assignVector(o.x,o.y+s,o.z+s),c,d);
			Debug.DrawLine(assignVector(o.x,o.y+s,o.z+s),assignVector(o.x,o.y+s,o.z),c,d);
			
			Debug.DrawLine(assignVector(o.x,o.y,o.z),assignVector(o.x,o.y+s,o.z),c,d);
			Debug.DrawLine(assignVector(o.x+s,o.y,o.z),assignVector(o.x+s,o.y+s,o.z),c,d);
			Debug.DrawLine(assignVector(o.x+s,o.y,o.z+s),assignVector(o.x+s,o.y+s,o.z+s),c,d);
			Debug.DrawLine(assignVector(o.x,o.y,o.z+s),assignVector(o.x,o.y+s,o.z+s),c,d);
	}
}
