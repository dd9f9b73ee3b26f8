using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class utils {

	/// <summary>
	/// A usable float: neither NaN nor infinite.
	/// </summary>
	public static bool checkFloat(float f){
		return !float.IsNaN(f) && !float.IsInfinity(f);
	}

	//a toma la posicion y la rotacion de b
	public static Transform copyTransform(Transform a,Transform b){
		a.position=b.position;
		a.rotation=b.rotation;
		return a;
	}

	/// <summary>
	/// Wireframe cube of edge s centered on op, shown for d seconds: four edges round the bottom,
	/// four round the top and four uprights.
	/// </summary>
	public static void drawCube(Vector3 op,float s,Color c,float d){
		Vector3 o=new Vector3(op.x-s*0.5f,op.y-s*0.5f,op.z-s*0.5f);
		Vector3[] corner={new Vector3(0,0,0),new Vector3(s,0,0),new Vector3(s,0,s),new Vector3(0,0,s)};
		Vector3 up=new Vector3(0,s,0);
		for(int i=0;i<4;i++){
			Vector3 a=o+corner[i];
			Vector3 b=o+corner[(i+1)%4];
			Debug.DrawLine(a,b,c,d);
			Debug.DrawLine(a+up,b+up,c,d);
			Debug.DrawLine(a,a+up,c,d);
		}
	}

	/// <summary>
	/// ratio 0 gives b and ratio 1 gives a.
	/// </summary>
	public static Vector3 mid3D(Vector3 a,Vector3 b,float ratio){
		return new Vector3(b.x-(b.x-a.x)*ratio,b.y-(b.y-a.y)*ratio,b.z-(b.z-a.z)*ratio);
	}

	public static Ray newRay(Vector3 origin,Vector3 direction){
		return new Ray(origin,direction);
	}

	public static Vector2 newVector2(float x,float y){
		return new Vector2(x,y);
	}

	public static Vector3 newVector3(float x,float y,float z){
		return new Vector3(x,y,z);
	}

	/// <summary>
	/// A vertical wall has a level normal; any normal with some height is not one.
	/// </summary>
	public static bool notVertical(Vector3 n){
		return Mathf.Abs(n.normalized.y)>0.1f;
	}

	/// <summary>
	/// One fade step of speed toward 1 when visible and toward 0 when not, kept inside 0 to 1.
	/// </summary>
	public static float setAlpha(float alpha,bool visible,float speed){
		if(visible){
			alpha+=speed;
		}else{
			alpha-=speed;
		}
		return Mathf.Clamp01(alpha);
	}

	public static Vector3 vLerp(Vector3 a,Vector3 b,float t){
		return new Vector3(Mathf.Lerp(a.x,b.x,t),Mathf.Lerp(a.y,b.y,t),Mathf.Lerp(a.z,b.z,t));
	}
}
