/*
 * Drives a two-legged player mode by writing tuning values, probe rays and velocity or force into
 * a shared playerControl instance, which holds all the movement state. setParams copies collider
 * size, ray lengths and jump and speed limits onto that controller. biped_collisions rebuilds
 * eight probe rays from the player's position on each call, stores their hits on the controller
 * and then calls its registerCollisions. verticalControl counts held frames of the jump button to
 * choose a first jump, a double jump or a super-jump extension, then either rises under a fading
 * upward force or speeds up a fall. horizontalControl and moveForward set horizontal velocity, and
 * manageBipedAnimations maps the controller's motionState to a clip.
 */
using UnityEngine;

public class CTRL_biped : MonoBehaviour {
	
	[HideInInspector]
	public bool ladder_climbing = false;
	
	//Values
	public playerControl p;
	public float DEF_bipedZoom 			= 		50;
	/// <summary>
	/// setParams copies these onto p, so edits take effect only the next time setParams runs.
	/// </summary>
	public float DEF_bipedSpeed 		= 		100f;
	public float DEF_jumpSpeed 			= 		200f;
	public float DEF_playerHeight 		= 		8;
	public float DEF_fallSpeed 			= 		800f;
    public float DEF_biped_jumpHeight     = 7f;
	public float DEF_maxSuperJumpDelay 	= 		7;
    public float DEF_biped_H_maxSpeed = 500f;
    public float DEF_biped_V_maxSpeed = 500f;

    //Player Collider Values
	public Vector3	collisionHeight  = new Vector3(0,10,0);
	public float	pc_radius 		= 	4.21f;
    public Vector3 pc_center = new Vector3(0f, 7.8f, -1.2f);
	public float	pc_height 		= 	15.79f;
    public int pc_direction = 1;

    //Rays distances
    public float dist_h = 3;
    public float dist_v = 12f;

    //Animation strings
    public string IDLE = "BIPED_IDLE";
    public string RUN = "BIPED_RUN";
    public string JUMP = "BIPED_JUMP";
    public string DJUMP = "BIPED_D_JUMP";
    public string FALL = "BIPED_FALL";

    private void getComponentsFromScene()
    {
        // The scene search runs only while p is unassigned, so a value set in the inspector takes
        // precedence. GameObject.Find returns null when no object has that name, and GetComponent
        // then throws.
        if (!p) p = GameObject.Find("playerCtrl").GetComponent<playerControl>();
    }

    public void setParams()
	{
        getComponentsFromScene();
        // Keeps the Y and Z rotation and zeroes X, so the body loses any pitch before the collider
        // is resized.
        p.transform.rotation            = Quaternion.Euler(0,p.transform.rotation.eulerAngles.y,p.transform.rotation.eulerAngles.z);
        p.playerCollisions.radius 		= 	pc_radius;
		p.playerCollisions.center 		= 	pc_center;
		p.playerCollisions.height 		= 	pc_height;
        p.playerCollisions.direction    =   pc_direction;
        p.dist_h                        =   dist_h;
        p.dist_v                        =   dist_v;


		// baseJumpSpeed becomes both jumpSpeed and the starting yForce of every jump. jumpHeight
		// sets how far above takeoff a jump may rise.
		p.baseJumpSpeed 			=	DEF_jumpSpeed;
		p.currentHorizontalSpeed 	= 	DEF_bipedSpeed;
		p.maxSuperJumpDelay 		= 	DEF_maxSuperJumpDelay;
		p.jumpHeight 				= 	DEF_biped_jumpHeight;
		p.H_maxSpeed 				= 	DEF_biped_H_maxSpeed;
		p.V_maxSpeed 				= 	DEF_biped_V_maxSpeed;
	}

	public void biped_collisions(){
        getComponentsFromScene();

        // Left probes point backward and right probes point forward, so left and right follow the
        // facing, not the world axes.
        p.backward 		= 	-p.transform.forward.normalized;
		p.r_up  	    = utils.newRay(p.transform.position + collisionHeight , Vector3.up  );
		p.r_down  	    = utils.newRay(p.transform.position + collisionHeight * 0.05f, Vector3.down  );
		p.r_left_1 	    = utils.newRay(p.transform.position + collisionHeight * 1.00f, p.backward  );
		p.r_left_2	    = utils.newRay(p.transform.position + collisionHeight * 0.50f, p.backward  );
		p.r_left_3 	    = utils.newRay(p.transform.position + collisionHeight * 0.20f, p.backward  );
		p.r_right_1	    = utils.newRay(p.transform.position + collisionHeight * 1.00f, p.transform.forward  );
		p.r_right_2	    = utils.newRay(p.transform.position + collisionHeight * 0.50f, p.transform.forward  );
		p.r_right_3	    = utils.newRay(p.transform.position + collisionHeight * 0.20f, p.transform.forward  );

        // RaycastAll returns every hit along a ray, or an empty array when nothing is hit.
        // registerCollisions on p reads these arrays.
        p.h_up          = Physics.RaycastAll(p.r_up , p.dist_v);
        p.h_down        = Physics.RaycastAll(p.r_down, p.dist_v);
        p.h_left_1      = Physics.RaycastAll(p.r_left_1, p.dist_h);
        p.h_left_2      = Physics.RaycastAll(p.r_left_2, p.dist_h);
        p.h_left_3      = Physics.RaycastAll(p.r_left_3, p.dist_h);
        p.h_right_1     = Physics.RaycastAll(p.r_right_1, p.dist_h);
        p.h_right_2     = Physics.RaycastAll(p.r_right_2, p.dist_h);
        p.h_right_3     = Physics.RaycastAll(p.r_right_3 , p.dist_h);


        draw_debugRays();
        p.registerCollisions();

	}

	private void draw_debugRays(){
		Debug.DrawRay(p.r_down.origin,p.r_down.direction * p.dist_v,Color.blue,0);
		Debug.DrawRay(p.r_up.origin,p.r_up.direction * dist_v,Color.green,0);
		Debug.DrawRay(p.r_right_1.origin,p.r_right_1.direction*dist_h,Color.cyan,0);
		#region draw_debugRays IF BIPED
		// The second and third right probes are drawn only in biped mode. A duration of 0 shows
		// each line for one frame.
		if(p.mode == p.M_BIPED){
			Debug.DrawRay(p.r_right_2.origin,p.r_right_2.direction*dist_h,Color.green,0);
			Debug.DrawRay(p.r_right_3.origin,p.r_right_3.direction*dist_h,Color.green,0);
		}
		#endregion
	}
	
	public void biped_jump(){
		if(!p.stageComplete){
			// Outside biped mode, a first jump already taken clears canJump and blocks any further
			// jump.
			if(p.mode != p.M_BIPED  && p.cJump == 1){
				p.canJump = false;
			}
			// A first jump needs an unused jump count, no rise in progress, canJump set and
			// nothing overhead.
			if(p.cJump == 0 && !p.jumping && p.cJump < p.maxJumps && p.canJump && !p.Collide_up){
				p.playSound(p.snd_jump_biped);
				
				// With jumpHeight 7 and takeoff at y=0, prepare_jump sets the target
				// cMaxJumpHeight to 7.
				p.maxJumpHeight 	= 	p.jumpHeight;
				p.fallOffset 		= 	0.00f;
				p.jumpSpeed 		= 	p.baseJumpSpeed;
				p.yForce 			= 	p.baseJumpSpeed;
				
				prepare_jump();
				
				p.cJump 			= 	1;
				p.jumpDelay 		= 	0;
				p.superJumpDelay 	= 	0;
				p.motionState 		= 	p.isJumping;
				p.isOnGround 		= 	false;
				p.canSuperJump 		= 	false;
				p.jumping 			= 	true;
				p.falling 			= 	false;
				p.isInSuperJump 	= 	false;
				// Clearing unpressed stops a held press from becoming a double jump.
				// verticalControl sets it again only after the button is released.
				p.unpressed 		= 	false;
				
				// Only the vertical velocity is replaced, so horizontal momentum carries into the
				// jump.
				applyVelocityToPlayer();
			}
		}
	}

	public void biped_doubleJump(){
		if(p.cJump == 1 && !p.stageComplete){
			
			p.playSound(p.snd_jump_biped);
			// maxJumpHeight accumulates while prepare_jump measures from the current height. If a
			// second press comes at y=5 after a 7-unit first jump, the target is 5+14=19.
			p.maxJumpHeight 	= 	p.maxJumpHeight + p.jumpHeight;
			p.fallOffset		= 	0.00f;
			p.jumpSpeed 		= 	p.baseJumpSpeed;
			p.yForce 			= 	p.baseJumpSpeed;
			
			prepare_jump();
			
			p.cJump 			= 	2;
			p.motionState  	 	= 	p.isJumping;
			p.isOnGround 		= 	false;
			p.jumping 			= 	true;
			// Setting canSuperJump at once lets a held second press extend the rise through
			// biped_superJump.
			p.canSuperJump 		= 	true;
			p.isInSuperJump 	= 	false;
			p.superJumpDelay 	= 	0;
			p.unpressed 		= 	false;
			
			applyVelocityToPlayer();
			
		}
	}
	
	/// <summary>
	/// Called on every held frame after the first. While isInSuperJump is true, verticalControl
	/// does not end the rise at the target height. With maxSuperJumpDelay 7, the eighth call (count
	/// 8) ends the extension.
	/// </summary>
	public void biped_superJump(){
		if(!p.stageComplete && p.canSuperJump){
			p.isInSuperJump 		= 	true;
			p.superJumpDelay		++;
			if(p.superJumpDelay > p.maxSuperJumpDelay ){
				p.isInSuperJump 	= 	false;
				p.canSuperJump  	= 	false;
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless a rise is in progress. It then switches straight to falling and keeps
	/// canJump false until verticalControl sees isOnGround.
	/// </summary>
	public void cancelJump(){
		if(p.jumping){
			p.motionState 			= 	p.isFalling;
			p.isOnGround 			= 	false;
			p.jumping 				= 	false;
			p.falling 				= 	true;
			p.canJump 				= 	false;
			p.isInSuperJump 		= 	false;
			p.canSuperJump 			= 	false;
			p.cJump 				= 	0;
			p.cJumpHeight 			= 	0f;
		}
	}

	private void prepare_jump(){
		p.cJumpHeight	= 	p.transform.position.y;
		p.cMaxJumpHeight= 	p.transform.position.y + p.maxJumpHeight;
	}

	private void applyVelocityToPlayer(){
        p.rb_setVelocity ( 
			new Vector3(p.rigidbody.velocity.x,
						p.yForce,
						p.rigidbody.velocity.z) 
			);
	}

	public void verticalControl()
	{
        // yForce from the previous call is applied first. It is positive while rising and negative
        // once falling.
        if (!ladder_climbing) p.rb_addForce(new Vector3(0, p.yForce, 0));

        if (!p.scriptedFall)
        {
            if (p.playerInput.O_O)
            {
                // jumpBtnDelay counts consecutive pressed calls, so a value of 1 marks the first
                // frame of a press.
                p.jumpBtnDelay++;
                #region if btn is pressed
                #region conditions to allowe DOUBLE JUMP
                // The double-jump check runs before the first-jump check. On a fresh press after
                // landing, cJump is 0 and biped_doubleJump does nothing, so biped_jump fires. On
                // the next fresh press, biped_doubleJump sets cJump to 2, which then makes
                // biped_jump's condition fail.
                if (p.unpressed)
                {
                    biped_doubleJump();
                }
                #endregion
                if (!p.unpressed && p.jumpBtnDelay > 1)
                {
                    biped_superJump();
                }
                if (p.unpressed)
                {
                    p.isInSuperJump = false;
                }
                if (p.jumpBtnDelay == 1)
                {
                    biped_jump();
                }
                #endregion
            }
            else
            {
                // On release, any super jump ends and unpressed arms the next press for a double
                // jump.
                p.isInSuperJump = false;
                p.canSuperJump = false;
                p.unpressed = true;
                if (p.jumpBtnDelay != 0)
                {

                    p.jumpBtnDelay = 0;
                }
            }
        }


		if(p.jumping){
			p.jumpDelay++;
			if(p.jumpDelay >= p.mJumpDelay){
				p.canSuperJump 		= 	true;
			}
			p.cJumpHeight += p.transform.position.y - p.lastYpos;

			// Geometric decay makes the push fade: 200, 180, 162 and so on.
			p.yForce *= 0.9f;

			p.fallOffset = 0;
			// The rise ends when the tracked height reaches the target, unless a super jump is
			// holding it open.
			if(p.cJumpHeight >= p.cMaxJumpHeight && !p.isInSuperJump){
				p.cJumpHeight = 0;
				if(p.jumping)
					p.motionState = p.isFalling;
				p.jumping = false;
			}
		}
		else
		{
			if(p.isOnGround) {
				p.justLanded 		= 	false;
				p.jumpDelay 		= 	0;
				p.superJumpDelay 	= 	0;
				p.canJump 			= 	true;
				p.canSuperJump 		= 	false;
				p.isInSuperJump 	= 	false;
			}

			#region Fall speed & falloffset
			// fallOffset grows by 0.05 per call from 0 to about 1 over 20 calls, so fall
			// acceleration ramps up. Subtraction stops once yForce passes -V_maxSpeed, and the
			// last step can overshoot.
			p.fallSpeed = p.baseFallSpeed * p.fallOffset;
			if(p.fallOffset < 1.0f){
				p.fallOffset += 0.05f;
			}
			if(p.yForce >= -p.V_maxSpeed)
			{
                p.yForce -= p.fallSpeed;
			}
			#endregion
		}
	}

	public void horizontalControl()
	{
		p.movingForward = false;
		bool anim 		= 	p.motionState != p.isJumping && !p.jumping && p.motionState != p.isFalling;
		anim 			= 	true;
        if (!ladder_climbing)
        {
            // Left is checked first, and a move happens only when noCollisionAhead allows it.
            if (p.playerInput.LEFT || p.playerInput.O_LEFT)
            {
                if (p.noCollisionAhead(p.l_dir))
                {
                    p.direction = p.l_dir;
                    moveForward(anim);
                    p.movingForward = true;
                }
            }
            else if (p.playerInput.RIGHT || p.playerInput.O_RIGHT)
            {
                if (p.noCollisionAhead(p.r_dir))
                {
                    p.direction = 	p.r_dir;		
                    moveForward(anim);
                    p.movingForward = true;
                }
            }
        }
        float _slowDown = 0.5f;
        // Velocity is halved on X and Z after any move. With input at speed 100, the velocity
        // becomes 50. Without input, it decays by half on each call.
        p.rb_setVelocity(new Vector3(p.rigidbody.velocity.x * (_slowDown), p.rigidbody.velocity.y, p.rigidbody.velocity.z * (_slowDown)) );
	}
	public void moveForward(bool anim){
		if(!p.stageComplete)
		{
			if(anim && !p.jumping && p.isOnGround)
				p.motionState = p.isRunning;

			// Velocity follows transform.forward scaled by currentHorizontalSpeed and keeps the
			// current Y velocity. p.direction does not enter this calculation.
			p.tForward = p.transform.forward.normalized;
			p.tForward.x *= p.currentHorizontalSpeed;
			p.tForward.y = p.rigidbody.velocity.y;
			p.tForward.z *= p.currentHorizontalSpeed;
			Debug.DrawRay(p.transform.position,p.tForward.normalized*10,Color.green);
            p.rb_setVelocity(p.tForward);
		}
	}

	/// <summary>
	/// The checks are independent. Jump clips use Play and start at once, while the other clips use
	/// CrossFade. The fall clip uses PingPong wrapping.
	/// </summary>
	public void manageBipedAnimations(Animation playerAnim){
        if (p.motionState == p.isJumping)
        {
            // biped_jump sets cJump to 1 and biped_doubleJump to 2 before this runs.
            if (p.cJump == 1)
            {
                playerAnim.wrapMode = WrapMode.Loop;
                playerAnim.Play(JUMP);
            }
            if (p.cJump == 2)
            {
                playerAnim.wrapMode = WrapMode.Loop;
                playerAnim.Play(DJUMP);
            }
        }
        if (p.motionState == p.isRunning)
        {
            playerAnim.wrapMode = WrapMode.Loop;
            playerAnim.CrossFade(RUN);
        }
        if (p.motionState == p.isIdle)
        {
            playerAnim.wrapMode = WrapMode.Loop;
            playerAnim.CrossFade(IDLE);
        }
        if (p.motionState == p.isFalling)
        {
            playerAnim.wrapMode = WrapMode.PingPong;
            playerAnim.CrossFade(FALL);
        }
	}
}
