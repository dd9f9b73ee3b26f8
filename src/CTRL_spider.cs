/*
 * Drives a crawling player mode through the same shared playerControl, choosing which surface the
 * body clings to and pressing it onto that surface. spider_collisions casts probe rays along the
 * body's own up and forward axes plus a longer upward jump ray, registers the hits and, unless the
 * player is transforming, calls groundOrientation_spider to pick a surface normal. verticalControl
 * then pushes against that normal, drives along jumpDir during a jump to the surface above, or
 * falls under yForce when not climbing. horizontalControl and moveForward move along the body's
 * forward axis. The gp_ flags, cGroundNormal, foundGroundOrientation and spiderJumping carry the
 * chosen surface from one call to the next.
 */
using UnityEngine;

public class CTRL_spider : MonoBehaviour {
	
	public playerControl p;

	[HideInInspector]
	public bool spiderClimbing 		= 	true;
	private bool isUpsideDown;
	private bool isReversed;
	private bool wasSpiderClimbing;
	
	private float angle;
	private float snapForce 		= 	2800;
	/// <summary>
	/// Set to 5 on each call while p.jumping is true, then counted down by one per call afterwards.
	/// </summary>
	private int landDelay;
	/// <summary>
	/// Set in spider_jump to the negated normal of the surface hit above, so the force points
	/// toward that surface.
	/// </summary>
	private Vector3 jumpDir;

	[HideInInspector]
	public bool spiderJumping;
	private float spJumpSpeed 		= 	6400;
	/// <summary>
	/// Refreshed by spider_collisions and read by spider_jump, so the collisions pass must run
	/// first for the jump to see the current hits.
	/// </summary>
	private RaycastHit[] sp_jumpRay;

	public float DEF_spiderZoom 		= 		-10;
	public float DEF_spiderSpeed 		= 		300;
	public float DEF_spider_H_maxSpeed 	= 		500;
	public float DEF_spider_V_maxSpeed 	= 		500;
	public float DEF_playerHeight 		= 		8;
	public float DEF_fallSpeed 			= 		800;
	[HideInInspector]
	public bool smoothRotation 	= 	true;

	//Player Collider Values
	public float	pc_radius 		= 		4.21f;
	public Vector3	pc_center  		= Vector3.zero;
	public float	pc_height 		= 		10;
	public int 		pc_direction	= 2;

	//Rays distances
	public float dist_h 			=	15;
    public float dist_v 			= 	12f;
	public float spJumpDist 		=	12f;

	public string SPIDER_IDLE 		= 	"SPIDER_IDLE";
	public string SPIDER_RUN 		= 	"SPIDER_RUN";
	public string SPIDER_JUMP 		= 	"SPIDER_JUMP";
	/// <summary>
	/// Holds the same clip name as SPIDER_JUMP, so falling plays the jump clip with PingPong
	/// wrapping.
	/// </summary>
	public string SPIDER_FALL 		= 	"SPIDER_JUMP";


	/// <summary>
	/// Records which probe supplied the current ground normal. groundOrientation_spider resets it
	/// to none on each pass.
	/// </summary>
	public enum gn
	{
		up = 0,down,down_left,down_right,left,right,none
	}
	public gn cGroundNormal	 		=   gn.none;

	/// <summary>
	/// These hold surface normals, not positions, from each probe's last walkable hit. A probe that
	/// stops hitting keeps its old value.
	/// </summary>
	[HideInInspector]
	public Vector3 groundPos_up 			= 	new Vector3();
	[HideInInspector]
	public Vector3 groundPos_down 			= 	new Vector3();
	[HideInInspector]
	public Vector3 groundPos_down_left		= 	new Vector3();
	[HideInInspector]
	public Vector3 groundPos_down_right		= 	new Vector3();
	[HideInInspector]
	public Vector3 groundPos_left 			= 	new Vector3();
	[HideInInspector]
	public Vector3 groundPos_right 			= 	new Vector3();

	private void getComponentsFromScene()
	{
		if (!p) p = GameObject.Find("playerCtrl").GetComponent<playerControl>();
	}
	
	/// <summary>
	/// Sets only collider shape and speed limits, so ray lengths and jump values on p keep whatever
	/// they held before.
	/// </summary>
	public void setParams(){
        getComponentsFromScene();
        p.playerCollisions.radius = pc_radius;
        p.playerCollisions.center = pc_center;
        p.playerCollisions.height = pc_height;
        p.playerCollisions.direction = pc_direction;

		p.currentHorizontalSpeed 	= DEF_spiderSpeed;
		p.H_maxSpeed 				= DEF_spider_H_maxSpeed;
		p.V_maxSpeed 				= DEF_spider_V_maxSpeed;
	}

	public void manageSpiderAnimations(Animation playerAnim){
        getComponentsFromScene();
        if (p.motionState == p.isJumping)
        {
            playerAnim.wrapMode = WrapMode.Loop;
            playerAnim.Play(SPIDER_JUMP);
        }
        if (p.motionState == p.isRunning)
        {
            playerAnim.wrapMode = WrapMode.Loop;
            playerAnim.CrossFade(SPIDER_RUN);
        }
        if (p.motionState == p.isIdle)
        {
            playerAnim.wrapMode = WrapMode.Loop;
            playerAnim.CrossFade(SPIDER_IDLE);
        }
        if (p.motionState == p.isFalling)
        {
            playerAnim.wrapMode = WrapMode.PingPong;
            playerAnim.CrossFade(SPIDER_FALL);
        }
	}

	public void spider_jump(){
		// Fires only when no spider jump is in progress and the upward jump ray has a walkable
		// hit. Element 0 is the first entry RaycastAll returned.
		if(!spiderJumping && p.walkable(sp_jumpRay))
		{
			p.playSound(p.snd_jump_spider);

			jumpDir   			    = -sp_jumpRay[0].normal.normalized;
			gp_up 					= true;
			cGroundNormal			= gn.up;
			spiderJumping 			= true;
			// While spiderJumping is true, the surface-selection block in groundOrientation_spider
			// is skipped, so these values hold until landing.
			foundGroundOrientation  =  true;
			
		}
	}
	
	public void spider_collisions(){
        p.backward 		= 	-transform.forward.normalized;
		p.r_up 			= 	utils.newRay(transform.position,  transform.up);   
		p.r_down 		= 	utils.newRay(p.transform.position, -p.transform.up);
		// The down_left probe starts 10.5 ahead and down_right 10.5 behind, both cast along the
		// body's down axis.
		p.r_down_left 	= 	utils.newRay(p.transform.position + (p.transform.forward * 10.5f), -p.transform.up);
		p.r_down_right 	= 	utils.newRay(p.transform.position - (p.transform.forward * 10.5f), -p.transform.up);
		p.r_left_1 		= 	utils.newRay(p.transform.position + p.offset*0.2f, -p.transform.forward);

        p.r_right_1 = utils.newRay(p.transform.position + p.offset * 0.2f, p.transform.forward);
	
        p.h_up = Physics.RaycastAll(p.r_up , dist_v);
        p.h_down = Physics.RaycastAll(p.r_down, dist_v * 1.5f);

        p.h_down_left = Physics.RaycastAll(p.r_down_left, dist_v * 1.5f);
        p.h_down_right = Physics.RaycastAll(p.r_down_right, dist_v * 1.0f);
	
        p.h_left_1 = Physics.RaycastAll(p.r_left_1, dist_h);
        p.h_right_1 = Physics.RaycastAll(p.r_right_1, dist_h);
	
        draw_debugRays();

		sp_jumpRay = Physics.RaycastAll(new Ray(p.transform.position,p.transform.up), spJumpDist);
		
		// A jump also ends when nothing lies above within spJumpDist, and groundOrientation_spider
		// ends it on landing.
		if(sp_jumpRay.Length == 0 && spiderJumping){
			spiderJumping = false;
		}
        p.registerCollisions();

		// While transforming, orientation is not updated and climbing is turned off, so
		// verticalControl applies yForce instead of the snap force.
		if(!p.isTransforming){
			groundOrientation_spider();
		}else{
			spiderClimbing = false;
		}
		wasSpiderClimbing = spiderClimbing;
	}

	private void draw_debugRays(){
		Debug.DrawRay(p.r_down.origin,p.r_down.direction * dist_v,Color.blue,0);
		Debug.DrawRay(p.r_up.origin,p.r_up.direction * dist_v,Color.green,0);
		Debug.DrawRay(p.r_down_left.origin,p.r_down_left.direction * (dist_v*1.5f),Color.yellow,0);
		Debug.DrawRay(p.r_down_right.origin,p.r_down_right.direction * (dist_v*1.5f),Color.magenta,0);
		Debug.DrawRay(p.r_right_1.origin,p.r_right_1.direction*(dist_h),Color.cyan,0);
		Debug.DrawRay(p.r_left_1.origin,p.r_left_1.direction*(dist_h),Color.red,0);
	}

	public void resetCollisions(){
		// Does nothing until p is assigned. Otherwise it forces the last down-probe normal as the
		// current surface.
		if(p){
			foundGroundOrientation 	= 	true;
			p.groundNormal 				= 	groundPos_down;
			cGroundNormal 			=	gn.down;
			gp_down 				= 	true;
		}
	}

	public void horizontalControl(){
		p.movingForward = false;
		bool anim = p.motionState != p.isJumping && !p.jumping && p.motionState != p.isFalling;
		anim = true;
		// No steering during a spider jump. Up and down input work only while climbing and reuse
		// the right and left directions.
		if(!spiderJumping){
			if(p.playerInput.LEFT || p.playerInput.O_LEFT ){			
				p.direction = p.l_dir;
				moveForward(anim);
				p.movingForward = true;
			}
			else if(p.playerInput.RIGHT|| p.playerInput.O_RIGHT){
				p.direction = p.r_dir;
				moveForward(anim);
				p.movingForward = true;
			}
			else if(p.playerInput.UP && spiderClimbing){
				p.direction = p.r_dir;
				moveForward(anim);
				p.movingForward = true;
			}
			else if(p.playerInput.DOWN && spiderClimbing){
				p.direction = p.l_dir;
				moveForward(anim);
				p.movingForward = true;
			}
		}
		float slowDown = 0.5f;

		if (!spiderClimbing)
		{
			p.rb_setVelocity(utils.newVector3(p.rigidbody.velocity.x * (slowDown), p.rigidbody.velocity.y, p.rigidbody.velocity.z * (slowDown)));
		}
		else
		{
			// While climbing, Y velocity is halved as well, since no yForce holds the body then.
			p.rb_setVelocity(utils.newVector3(p.rigidbody.velocity.x * (slowDown), p.rigidbody.velocity.y * (slowDown), p.rigidbody.velocity.z * (slowDown)));
		}
	}

	public void verticalControl(){
		if(!spiderClimbing)
			p.rb_addForce(utils.newVector3(0,p.yForce,0));
		if(spiderClimbing){
			if(spiderJumping){
                p.rb_addForce(jumpDir * spJumpSpeed);
			}else{
				// The push toward the surface is 900 within 16.5 units of groundPosition and 1500
				// beyond. On a floor with normal (0,1,0), that is a downward force of 900.
				if(Vector3.Distance(p.groundPosition,p.transform.position) < 16.5){
					snapForce 	= 	900;
				}
				else{
					snapForce 	= 	1500;
				}
				p.rb_addForce(-p.groundNormal.normalized * snapForce);
			}
		}

		#region BTN INPUT CONTROL
		if(p.playerInput.O_O){		
			p.jumpBtnDelay++;
			
			// The jump fires only on the first frame of a press. This mode has no double jump.
			if(p.jumpBtnDelay == 1){spider_jump();}
		}else{
			p.unpressed = true;
			if(p.jumpBtnDelay != 0){
				p.jumpBtnDelay = 0;
			}
		}
		if(p.jumping){		
			p.fallOffset = 0f;
            landDelay = 5;
			if(p.cJumpHeight >= p.cMaxJumpHeight){
				p.cJumpHeight = 0f;
				if(p.jumping)
					p.motionState = p.isFalling;
				p.jumping = false;
			}
		}else{	
			#region ON GROUND
			if(p.isOnGround){
				p.justLanded 			= 	false;
				p.jumpDelay 			= 	0;
				p.superJumpDelay 		= 	0;
				p.canJump 				= 	true;
				p.canSuperJump 			= 	false;
				p.isInSuperJump 		= 	false;
				p.horizontalAcceleration= 	false;
			}
			#endregion
			#region landDelay
            if (landDelay > 0 ){
				landDelay--;
			}
			#endregion
			#region Fall speed & falloffset
			// The same 20-call ramp as the biped fall, but yForce is applied only while not
			// climbing.
			p.fallSpeed = p.baseFallSpeed * p.fallOffset;
			if(p.fallOffset < 1.0f)
			{
				p.fallOffset += 0.05f;
			}
			if(p.yForce >= -p.V_maxSpeed)
			{
				p.yForce -= p.fallSpeed;
			}
			#endregion
		}
		#endregion
	}
	public void moveForward(bool anim){
		if(anim && !p.jumping && p.isOnGround)
			p.motionState = p.isRunning;
		
		p.tForward = p.transform.forward.normalized;
		p.tForward.x *= p.currentHorizontalSpeed;
		// While climbing, Y is scaled too, so motion follows the full facing. On a wall facing
		// (0,1,0) at speed 300, the velocity is (0,300,0) before horizontalControl halves it.
		if(spiderClimbing){
			p.tForward.y *= p.currentHorizontalSpeed;
		}
		else{
			p.tForward.y = p.rigidbody.velocity.y;
		}
		p.tForward.z *= p.currentHorizontalSpeed;
		Debug.DrawRay(p.transform.position,p.tForward.normalized*10,Color.green);
        p.rb_setVelocity(p.tForward);
	}
	/// <summary>
	/// Once true, the down probe no longer replaces the chosen normal, so a surface picked from a
	/// side or ahead probe persists. A direction change clears it.
	/// </summary>
	private bool foundGroundOrientation;
	public bool gp_up;
	public bool gp_down;
	public bool gp_down_left;
	public bool gp_down_right;
	public bool gp_left;
	public bool gp_right;

	public void groundOrientation_spider()
	{
		// True when points farther along the up ray sit lower, that is, when body-up points
		// downward.
		if(p.r_up.GetPoint(dist_v*0.5f).y < p.r_up.GetPoint(dist_v*0.1f).y){
			isUpsideDown = true;
		}else{
			isUpsideDown =  false;
		}

		isReversed = false;

		// Set when the ground normal's x or z lies between 0.9 and 1.1.
		if(p.groundNormal.x > 0.9f && p.groundNormal.x < 1.1f){
			isReversed = true ;
		}
		if(p.groundNormal.z > 0.9f && p.groundNormal.z < 1.1f){
			isReversed = true;
		}

		if(p.walkable(p.h_up)){
			p.groundPosition = p.h_up[0].point;
			groundPos_up = p.h_up[0].normal;
			gp_up = true;
		}else{
			gp_up = false;
		}

		// Checked after the up probe, so the down hit wins groundPosition when both probes hit.
		if(p.walkable(p.h_down)){
			p.groundPosition = p.h_down[0].point;
			groundPos_down = p.h_down[0].normal;
			gp_down = true;
			utils.drawCube(p.h_down[0].point,5f,Color.blue,0.1f);
		}else{
			gp_down = false;
		}

		if(p.walkable(p.h_right_1)){
			groundPos_right = p.h_right_1[0].normal;
			gp_right= true;	
			utils.drawCube(p.h_right_1[0].point,5f,Color.blue,0.1f);
		}else{
			gp_right = false;
		}

		if(p.walkable(p.h_left_1)){
			groundPos_left = p.h_left_1[0].normal;
			gp_left = true;
		}else{
			gp_left = false;
		}

		if(p.walkable(p.h_down_left)){
			groundPos_down_left	= p.h_down_left[0].normal;
			gp_down_left 	= true;
			utils.drawCube(p.h_down_left[0].point,5f,Color.red,0.05f);
		}else{
			gp_down_left = false;
		}

		if(p.walkable(p.h_down_right)){
			groundPos_down_right	= p.h_down_right[0].normal;
			gp_down_right 	= true;
		}else{
			gp_down_right = false;
		}

		// Later assignments below override earlier ones. A hit to the right beats one to the left,
		// and the up probe wins only when it and down_right are the sole hits.
		cGroundNormal 		= gn.none;

		if(p.direction != p.lDirection){
			foundGroundOrientation = false; 
		}
		if(!spiderJumping){
			smoothRotation = true;
			if(gp_down ){
				if(!foundGroundOrientation){
					p.groundNormal = groundPos_down;
					cGroundNormal = gn.down;
				}
			}else{smoothRotation = false;}
			// This probe sits 10.5 ahead, so when moving toward an edge or corner its normal is
			// adopted before the body reaches it.
			if(gp_down_left && p.movingForward){
				p.groundNormal = groundPos_down_left;
				cGroundNormal = gn.down_left;
				foundGroundOrientation = true;
			}

			if(gp_right && p.canWalkOn(groundPos_right)){
				AManager.instance.debugLog("groundPosRight  " + groundPos_right);
				p.groundNormal = groundPos_right;
				cGroundNormal = gn.right;
				foundGroundOrientation = true;
			}
			else if(!foundGroundOrientation && gp_left && p.canWalkOn(groundPos_left)){
				p.groundNormal = groundPos_left;
				cGroundNormal = gn.left;
				foundGroundOrientation = true;
			}
			if(gp_up && !gp_down && !gp_down_left && gp_down_right && !gp_left && !gp_right){
				p.groundNormal = groundPos_up;
				cGroundNormal = gn.up;
				foundGroundOrientation =true;
			}
            if (p.Collide_down  || foundGroundOrientation)
			{
				if(p.mode == p.M_SPIDER){
					spiderClimbing = true;
				}
			}
			// With none of the four main probes hitting, climbing stops and the normal resets to
			// world up, so yForce falls resume.
			if(!gp_up && !gp_down && !gp_left && !gp_right){
				spiderClimbing 		= 	false;
				p.groundNormal 		= 	Vector3.up;
			}
			if(gp_up || gp_down || gp_left || gp_right){
				smoothRotation = true;
			}
		}
			

		// Landing needs the down probe to hit while the controller was not on the ground before.
		if(spiderJumping && gp_down && !p.wasOnGround){
			p.groundNormal = groundPos_down;
			cGroundNormal = gn.down;
			foundGroundOrientation = true;
			spiderJumping =false;
			smoothRotation = false;
			// Landing on the opposite surface mirrors left and right, so direction 1 becomes 2 and
			// 2 becomes 1, keeping the spider moving the same way on screen.
			if(p.direction == p.l_dir){
				p.direction = p.r_dir;
			}else if(p.direction == p.r_dir){
				p.direction = p.l_dir;
			}
		}

		if(smoothRotation){
			// Each call closes 10% of the gap. From (0,1,0) toward (1,0,0), the first step gives
			// (0.1,0.9,0), which is not renormalized.
			p.rotationGroundNormal = Vector3.Lerp(p.rotationGroundNormal,p.groundNormal,0.1f);
		}else{
			p.rotationGroundNormal = p.groundNormal;
		}
	}
}
