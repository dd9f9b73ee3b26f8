/*
 * Drives the tiger form of a shared player controller. setParams copies this component's collider
 * shape, speeds and jump height into playerControl; tiger_collisions casts six probe rays and
 * derives a ground normal from what they hit; horizontalControl and verticalControl turn input
 * into rigidbody velocity. A jump follows an arcCurve: starting one builds an arc at the player's
 * position, holding the button grows it, and each call steers the rigidbody toward a point ahead
 * on it until the arc ends, is cancelled or the player lands. State persists between calls in
 * fields on p (motionState, isOnGround, groundNormal, jump counters) and in this component's own
 * flags, such as the gp_* contact flags and stabilizePlayer.
 */
using UnityEngine;

public class CTRL_tiger : MonoBehaviour
{
    public playerControl p;

    [HideInInspector]
    public bool curveDebugMode = false;
    private bool jumping = false;
    public bool canWalkOnWalls = false;
    public bool tryMovingForward = false;

    [HideInInspector]
    public arcCurve arcJump;
    public float DEF_tigerZoom = -3200.0f;

    public float DEF_tigerSpeed = 350.0f;

    public float DEF_tiger_H_maxSpeed = 500.0f;

    public float DEF_tiger_V_maxSpeed = 500.0f;

    [HideInInspector]
    public float DEF_tigerAccelSpeed_H = 200.0f;

    [HideInInspector]
    public float DEF_tigerAccelSpeed_V = 50.0f;

    [HideInInspector]
    public float speed;

    [HideInInspector]
    public int nextPoint;

    [HideInInspector]
    public bool startedJump;

    [HideInInspector]
    public int posInCurve;

    public float scale = 0.5f;
    public Vector3 collisionHeight = new Vector3(0.0f, 5.0f, 0.0f);

    public float pc_radius = 4.21f;
    public Vector3 pc_center = new Vector3(0.0f, 7.8f, -1.2f);
    public float pc_height = 15.79f;
    public int pc_direction = 1;

    public float dist_h = 3.0f;
    public float dist_v = 0.1f;

    public string TIGER_IDLE = "TIGER_IDLE";
    public string TIGER_RUN = "TIGER_JUMP";
    public string TIGER_JUMP = "TIGER_JUMP";
    public string TIGER_FALL = "TIGER_JUMP";

    [HideInInspector]
    public float archJumpForce = 0.1f;
    private float tr = 0.01f;

    [HideInInspector]
    public Vector3 initialJumpPosition = new Vector3();

    [HideInInspector]
    public Vector3 jumpVector = new Vector3();

    [HideInInspector]
    public Vector3 finalJumpPosition = new Vector3();

    public float DEF_playerHeight = 8.0f;

    public float DEF_fallSpeed = 800.0f;
    public float DEF_tiger_jumpHeight = 14.0f;
    public float DEF_maxSuperJumpDelay = 25.0f;



    private Vector3 vDownLeft = new Vector3();
    private Vector3 vDownRight = new Vector3();
    [HideInInspector]
    public bool smoothRotation = true;

    public gn cGroundNormal = gn.none;
    [HideInInspector]
    public Vector3 groundPos_up = new Vector3();
    [HideInInspector]
    public Vector3 groundPos_down = new Vector3();
    [HideInInspector]
    public Vector3 groundPos_down_left = new Vector3();
    [HideInInspector]
    public Vector3 groundPos_down_right = new Vector3();
    [HideInInspector]
    public Vector3 groundPos_left = new Vector3();
    [HideInInspector]
    public Vector3 groundPos_right = new Vector3();

    public enum gn
    {
        up, down, down_left, down_right, left, right, none
    }

    private bool isArchFalling = false;
    private bool isInArcJump = false;
    private bool jumpCancelled = false;
    private bool superArchJump = false;

    public float arcJumpSpeed = 0.0f;

    private Vector3 nextCurvePos = new Vector3();

    private Vector3 forwardJump = new Vector3();
    private float afterJump = 0.0f;

    private bool onCurvyGround = false;

    [HideInInspector]
    public bool stabilizePlayer = false;
    [HideInInspector]
    public bool foundGroundOrientation = false;
    public bool gp_up = false;
    public bool gp_down = false;
    public bool gp_down_left = false;
    public bool gp_down_right = false;
    public bool gp_left = false;
    public bool gp_right = false;

    /// <summary>
    /// Looks up the controller and the arc by scene object name only while the references are
    /// unassigned. If the named object is absent, Find returns null and the GetComponent call
    /// throws.
    /// </summary>
    void getComponentsFromScene()
    {
        if (!p)
        {
            p = GameObject.Find("playerCtrl").GetComponent<playerControl>();
        }

        if (!arcJump)
        {
            arcJump = GameObject.Find("curveObject").GetComponent<arcCurve>();
        }
    }

    /// <summary>
    /// Pushes the tiger's capsule dimensions, horizontal speed, super-jump delay, jump height and
    /// speed limits into the shared controller.
    /// </summary>
    public void setParams()
    {
        getComponentsFromScene();

        p.playerCollisions.radius = this.pc_radius;
        p.playerCollisions.center = this.pc_center;
        p.playerCollisions.height = this.pc_height;
        p.playerCollisions.direction = this.pc_direction;

        p.currentHorizontalSpeed = this.DEF_tigerSpeed;
        p.maxSuperJumpDelay = this.DEF_maxSuperJumpDelay;
        p.jumpHeight = this.DEF_tiger_jumpHeight;

        p.H_maxSpeed = this.DEF_tiger_H_maxSpeed;
        p.V_maxSpeed = this.DEF_tiger_V_maxSpeed;
    }

    /// <summary>
    /// Rebuilds the six probe rays from the current transform and casts them. It then lets the
    /// controller register the hits before ground orientation runs, because groundOrientation_tiger
    /// reads the h_* arrays filled here.
    /// </summary>
    public void tiger_collisions()
    {
        p.backward = -(transform.forward.normalized);
        p.r_up = utils.newRay(transform.position, transform.up);
        p.r_down = utils.newRay(p.transform.position, -p.transform.up);

        // The diagonal directions are the backward and forward axes tipped down by 0.5 in y.
        // down_left therefore looks behind and below, and down_right ahead and below.
        vDownLeft = utils.newVector3(-p.transform.forward.x, -p.transform.forward.y - 0.5f, -p.transform.forward.z);
        vDownRight = utils.newVector3(p.transform.forward.x, p.transform.forward.y - 0.5f, p.transform.forward.z);

        // Side and diagonal rays start from the position shifted by a fifth of p.offset.
        p.r_down_left = utils.newRay(p.transform.position + (p.offset * 0.2f), vDownLeft * 1.5f);
        p.r_down_right = utils.newRay(p.transform.position + (p.offset * 0.2f), vDownRight * 1.5f);

        p.r_left_1 = utils.newRay(p.transform.position + (p.offset * 0.2f), -p.transform.forward);
        p.r_right_1 = utils.newRay(p.transform.position + (p.offset * 0.2f), p.transform.forward);

        // With the defaults dist_v 0.1 and scale 0.5, the up ray reaches 0.05, the down ray 0.075
        // and each diagonal 0.05, while the side rays reach dist_h, 3.
        p.h_up = Physics.RaycastAll(p.r_up, (dist_v * scale));
        p.h_down = Physics.RaycastAll(p.r_down, (dist_v * (1.5f * scale)));

        p.h_down_left = Physics.RaycastAll(p.r_down_left, (dist_v * (1.0f * scale)));
        p.h_down_right = Physics.RaycastAll(p.r_down_right, (dist_v * (1.0f * scale)));

        p.h_left_1 = Physics.RaycastAll(p.r_left_1, dist_h);
        p.h_right_1 = Physics.RaycastAll(p.r_right_1, dist_h);

        draw_debugRays();

        //checking collisions with each ray
        p.registerCollisions();


        // While the controller is transforming, the ground normal is held at world up instead of
        // following surfaces.
        if (!p.isTransforming)
        {
            groundOrientation_tiger();
        }
        else
        {
            p.groundNormal = Vector3.up;
        }
    }

    /// <summary>
    /// Each of the four rays is drawn with length dist_v, whatever distance it was cast with.
    /// </summary>
    private void draw_debugRays()
    {

        Debug.DrawRay(p.r_down_left.origin, p.r_down_left.direction * dist_v, Color.green);
        Debug.DrawRay(p.r_down_right.origin, p.r_down_right.direction * dist_v, Color.green);

        Debug.DrawRay(p.r_left_1.origin, p.r_left_1.direction * dist_v, Color.blue);
        Debug.DrawRay(p.r_right_1.origin, p.r_right_1.direction * dist_v, Color.blue);

    }

    /// <summary>
    /// Starts an arc jump only at the start of a sequence: cJump must be 0, no jump may be active,
    /// and a leftover arc blocks it until ground contact or canJump clears isInArcJump.
    /// </summary>
    public void tiger_jump()
    {
        if (!p.stageComplete)
        {
            if (p.isOnGround || p.canJump)
            {
                isInArcJump = false;
            }

            if (p.cJump == 0 && !jumping && p.cJump < p.maxJumps && !isInArcJump)
            {
                initialJumpPosition = p.transform.position;
                // Passing true resets the arc to its minimum scale and bend and anchors it at the
                // current position, so every jump starts from the shortest arc.
                arcJump.buildCurve(initialJumpPosition, true);

                p.playSound(p.snd_jump_biped);

                p.maxJumpHeight = p.jumpHeight;
                afterJump = 0.0f;

                p.motionState = p.isJumping;
                p.isOnGround = false;
                p.canSuperJump = false;

                jumping = true;
                p.falling = false;
                p.isInSuperJump = false;
                // unpressed false lets verticalControl grow the arc while the button stays held.
                // The first release sets it true and stops growth for this jump.
                p.unpressed = false;

            }
        }
    }

    /// <summary>
    /// Aborts an active jump and hands over to falling. Resetting the arc also marks it finished,
    /// and the jump counters and forward steering direction are zeroed. It has no effect when no
    /// jump is active, so the calls from ground orientation do nothing while walking.
    /// </summary>
    public void cancelJump()
    {
        if (p && jumping)
        {
            arcJump.resetArc();
            p.motionState = p.isFalling;

            p.isOnGround = false;
            jumping = false;
            p.falling = true;
            p.isInSuperJump = false;
            p.canSuperJump = false;
            p.cJump = 0;
            p.cJumpHeight = 0.0f;
            afterJump = 1.5f;
            forwardJump *= 0.0f;
        }
    }

    /// <summary>
    /// Handles left/right input only when no jump is active, and left wins when both are held.
    /// Horizontal velocity is then halved on every call: with speed 350 a step moves at 175, and
    /// with no input a drift of 100 decays to 50, then 25.
    /// </summary>
    public void horizontalControl()
    {
        p.movingForward = false;

        bool enableAnim = p.motionState != p.isJumping && !jumping && p.motionState != p.isFalling;

        enableAnim = true;

        // Set before the collision check because noCollisionAhead reads it to allow moving onto
        // ground detected below.
        tryMovingForward = false;

        if (!jumping)
        {
            //turn tiger left

            if (p.playerInput.LEFT || p.playerInput.O_LEFT)
            {

                tryMovingForward = true;
                if (noCollisionAhead(p.l_dir))
                {
                    p.direction = p.l_dir;
                    moveForward(enableAnim);
                    p.movingForward = true;
                }
            }

            //turn tiger right
            else if (p.playerInput.RIGHT || p.playerInput.O_RIGHT)
            {
                tryMovingForward = true;
                if (noCollisionAhead(p.r_dir))
                {
                    p.direction = p.r_dir;
                    moveForward(enableAnim);
                    p.movingForward = true;
                }
            }

            float slowDown = 0.5f;
            p.rb_setVelocity(utils.newVector3(p.rigidbody.velocity.x * slowDown, p.rigidbody.velocity.y, p.rigidbody.velocity.z * slowDown));
        }
    }


    /// <summary>
    /// The arc keeps steering the rise only while the tracked curve index is under 70. Past that,
    /// verticalControl switches to arch_fall.
    /// </summary>
    public bool enableArchJump()
    {
        return  arcJump.closestPoint < 70;
    }

    /// <summary>
    /// Runs the jump state machine each call: it syncs the jump flag to the controller, cancels on
    /// landing and reads the jump button. It then either steers along the arc or, when not jumping,
    /// applies the controller's vertical force.
    /// </summary>
    public void verticalControl()
    {

        // startedJump stays true only while the arc index is 10 or less, early in a jump.
        startedJump = true;
        if (arcJump.closestPoint > 10)
        {
            startedJump = false;
        }
              
        p.jumping = jumping;

        // Landing ends the jump only once the arc is past its first 10 points, so ground contact
        // at take-off does not cancel it.
        if (p.isOnGround && jumping && arcJump.closestPoint > 10)
        {
            cancelJump();
        }

        if (!p.scriptedFall)
        {
            //jump
            if (p.playerInput.O_O)
            {
                //after press
                p.jumpBtnDelay += 1;

                // Each held call while rising lengthens the arc by 0.5 in scale and bend. From the
                // minimum of 6/20, scale caps at 14 after 16 calls and bend at 40 after 40.
                if (jumping && !p.unpressed && !isArchFalling)
                {
                    arcJump.increaseCurveLenght(0.5f);
                }


                //first press
                if (!jumping && p.jumpBtnDelay == 1)
                {
                    // jumpBtnDelay counts consecutive held calls, and the jump starts only when it
                    // equals 1, so holding the button does not retrigger it.
                    tiger_jump();
                }
            }
            else
            {
                if (jumping)
                {
                    // Releasing after point 4 turns the arc into a fall (arch_fall below);
                    // releasing earlier drops the jump without a fall arc.
                    if (arcJump.closestPoint <= 4)
                    {
                        cancelArcJump();
                    }
                }

                // Releasing marks the button unpressed, which blocks arc growth for the rest of
                // this jump even if it is pressed again, and clears the hold counter.
                p.unpressed = true;
                if (p.jumpBtnDelay != 0)
                {
                    p.jumpBtnDelay = 0;
                }
            }
        }

        arcJump.playerRotation = p.transform.rotation.eulerAngles.y;
        displayArcJump();

        if (jumping)
        {

            // Holding the button keeps the rising arc. Releasing it, or passing point 70, switches
            // to the shrinking fall arc.
            if (enableArchJump() && p.playerInput.O_O)
            {
                arch_Jump(superArchJump);
            }
            else
            {
                arch_fall();
            }
        }
        else
        {
            p.rb_addForce(utils.newVector3(0.0f, p.yForce, 0.0f));
        }
    }

    private void displayArcJump()
    {
    }

    /// <summary>
    /// Ends the jump only in this component's flags. Unlike cancelJump, it leaves the arc and the
    /// controller's falling state untouched.
    /// </summary>
    private void cancelArcJump()
    {
        jumpCancelled = true;
        jumping = false;
        forwardJump = Vector3.zero;
    }

    /// <summary>
    /// Treats the way as clear when the controller reports no collision. It is also clear when the
    /// player is pushing a direction and the down ray found walkable ground; in that case the
    /// orientation is set to down so the move goes ahead.
    /// </summary>
    bool noCollisionAhead(int dir)
    {
        bool r = false;

        if (p.noCollisionAhead(dir))
        {
            r = true;
        }
        else if(tryMovingForward && gp_down)
        {
            foundGroundOrientation = true;
            cGroundNormal = gn.down;
            r = true;
        }

        return r;
    }

    /// <summary>
    /// Marks the rising phase before moving along the arc.
    /// </summary>
    public void arch_Jump(bool superArchJump)
    {
        isArchFalling = false;
        isInArcJump = true;

        arch_gravity();
    }

    /// <summary>
    /// Each call shrinks curveScale by 0.07 and rebuilds, flattening the arc while falling. The arc
    /// ends once scale is within 3 of the minimum or the index is within 10 points of the end. An
    /// arc grown to 14 with minimum 6 lasts about (14 − 9) / 0.07 ≈ 72 calls; an ungrown arc at 6
    /// ends on the first call.
    /// </summary>
    private void arch_fall()
    {
        isArchFalling = true;
        isInArcJump = true;

        p.motionState = p.isFalling;

        arcJump.curveScale -= 0.07f;
        arcJump.rebuildCurve();

        if (arcJump.curveScale <= arcJump.minCurveScale + 3.0f || arcJump.closestPoint >= (arcJump.curveVertices - 10))
        {
            cancelArcJump();
        }

        arch_gravity();
    }

    /// <summary>
    /// While the arc is unfinished, velocity points from the player to the next target on it at
    /// currentHorizontalSpeed. The arc holds 2·curveBend points, so with nextPointDist at its reset
    /// value 50 the test needs more than 45 points, meaning curveBend above 22.5; otherwise the
    /// jump ends here.
    /// </summary>
    private void arch_gravity()
    {

        if (!arcJump.reachedEndOfCurve && arcJump.nextPointDist < (arcJump.curveVertices + 5))
        {
            arcJumpSpeed = p.currentHorizontalSpeed;
            nextCurvePos = arcJump.getNextFlyPos(p.transform.position, p.playerInput.O_O, isArchFalling);

            forwardJump = -(p.transform.position - nextCurvePos);
            forwardJump.Normalize();
            p.rb_setVelocity(forwardJump * arcJumpSpeed);
        }

        else
        {
            jumping = false;
            p.falling = true;
            // The last steering direction, a unit vector, stays in tForward when the arc ends and
            // the jump becomes a fall.
            p.tForward = forwardJump;
            arcJump.resetArc();
        }

    }

    /// <summary>
    /// Sets velocity along the facing at currentHorizontalSpeed. On curved ground the vertical part
    /// is scaled too, so the player follows the slope; elsewhere the current vertical velocity is
    /// kept so falling continues. onCurvyGround is whatever the last ground pass left.
    /// </summary>
    public void moveForward(bool anim)
    {
        if (!jumping && !p.stageComplete)
        {
            if (anim && !jumping && p.isOnGround && !p.stageComplete)
            {
                p.motionState = p.isRunning;
            }

            p.tForward = p.transform.forward.normalized;
            p.tForward.x *= p.currentHorizontalSpeed;

            if (onCurvyGround)
            {
                p.tForward.y *= p.currentHorizontalSpeed;
            }
            else
            {
                p.tForward.y = p.rigidbody.velocity.y;
            }

            p.tForward.z *= p.currentHorizontalSpeed;

            Debug.DrawRay(p.transform.position, p.tForward.normalized * 10, Color.green);

            p.rb_setVelocity(p.tForward);
        }
    }

    /// <summary>
    /// Maps motionState to a clip: the jump plays once at half speed, run and idle loop with a
    /// crossfade, and the fall ping-pongs. Each state is checked separately.
    /// </summary>
    public void manageTigerAnimations(Animation playerAnim)
    {
        if (p.motionState == p.isJumping)
        {
            playerAnim.wrapMode = WrapMode.Once;
            playerAnim.Play(this.TIGER_JUMP);
            playerAnim.animation[TIGER_JUMP].speed = 0.5f;
        }

        if (p.motionState == p.isRunning)
        {
            playerAnim.wrapMode = WrapMode.Loop;
            playerAnim.CrossFade(this.TIGER_RUN);
        }

        if (p.motionState == p.isIdle)
        {
            playerAnim.wrapMode = WrapMode.Loop;
            playerAnim.CrossFade(this.TIGER_IDLE);
        }

        if (p.motionState == p.isFalling)
        {
            playerAnim.wrapMode = WrapMode.PingPong;
            playerAnim.CrossFade(this.TIGER_FALL);
        }
    }

    /// <summary>
    /// Turns the latest ray hits into contact flags and a ground normal. Later checks overwrite
    /// earlier ones, so priority rises from the diagonals to a side wall, then the up-only case,
    /// then the down ray, which wins whenever it hits.
    /// </summary>
    void groundOrientation_tiger()
    {
        getComponentsFromScene();

        // cGroundNormal is cleared to none later in every pass and refilled only by a matching
        // case. A pass that finds no orientation therefore makes the next pass stabilize to world
        // up.
        if (cGroundNormal == gn.none)
        {
            stabilizePlayer = true;
        }

        if (walkable(p.h_down))
        {
            p.groundPosition = p.h_down[0].point;
            groundPos_down = p.h_down[0].normal;
            gp_down = true;
        }
        else
        {
            gp_down = false;
        }

        // The forward and backward rays map to the right/left flags by facing. Facing l_dir, the
        // forward ray is the right side; facing r_dir, it is the left side. A miss clears only the
        // flag the ray maps to under the current facing, and any other facing leaves both flags as
        // they were.
        if (walkable(p.h_right_1))
        {
            groundPos_right = p.h_right_1[0].normal;
            if (p.direction == p.l_dir)
            {
                gp_right = true;
            }
            if (p.direction == p.r_dir)
            {
                gp_left = true;
            }
        }
        else
        {
            if (p.direction == p.l_dir)
            { 
                gp_right = false;
            }
            if (p.direction == p.r_dir)
            {
                gp_left = false;
            }
        }

        if (walkable(p.h_left_1))
        {
            groundPos_left = p.h_left_1[0].normal;
            if (p.direction == p.r_dir)
            {
                gp_right = true;
            }
            if (p.direction == p.l_dir)
            {
                gp_left = true;
            }
        }
        else
        {
            if (p.direction == p.r_dir)
            {
                gp_right = false;
            }
            if (p.direction == p.l_dir)
            {
                gp_left = false;
            }
        }

        if (walkable(p.h_down_left))
        {
            groundPos_down_left = p.h_down_left[0].normal;
            gp_down_left = true;
        }
        else
        {
            gp_down_left = false;
        }

        if (walkable(p.h_down_right))
        {
            groundPos_down_right = p.h_down_right[0].normal;
            gp_down_right = true;
        }
        else
        {
            gp_down_right = false;
        }

        cGroundNormal = gn.none;

        // Turning around drops the held orientation so a side surface can be picked again.
        if (p.direction != p.lDirection)
        {
            foundGroundOrientation = false;
        }

        // Diagonal slopes steer the normal only while moving, and down_right overrides down_left
        // when both hit.
        if (gp_down_left && p.movingForward)
        {
            p.groundNormal = groundPos_down_left;
            cGroundNormal = gn.down_left;
            foundGroundOrientation = true;
        }

        if (gp_down_right && p.movingForward)
        {
            p.groundNormal = groundPos_down_right;
            cGroundNormal = gn.down_right;
            foundGroundOrientation = true;
        }

        // A walkable, non-vertical side surface becomes the ground while moving; otherwise
        // touching it cancels any active jump. The left side is tried only when the right case did
        // not apply and no orientation is held.
        if (gp_right && p.canWalkOn(groundPos_right))
        {
            if (utils.notVertical(groundPos_right) && p.movingForward)
            {
                p.groundNormal = groundPos_right;
                cGroundNormal = gn.right;
            }
            else
            {
                cancelJump();
            }
        }
        else if (!foundGroundOrientation && gp_left && p.canWalkOn(groundPos_left))
        {
            if (utils.notVertical(groundPos_left) && p.movingForward)
            {
                p.groundNormal = groundPos_left;
                cGroundNormal = gn.left;
            }
            else
            {
                cancelJump();
            }
        }

        if (gp_up && !gp_down && !gp_down_left && gp_down_right && !gp_left && !gp_right)
        {
            p.groundNormal = groundPos_up;
            cGroundNormal = gn.up;
            foundGroundOrientation = true;
        }

        // The down ray overrides every earlier case and marks the orientation found.
        if (gp_down)
        {
            p.groundNormal = groundPos_down;
            foundGroundOrientation = true;
            cGroundNormal = gn.down;
        }

        if (gp_down && !foundGroundOrientation)
        {
            p.groundNormal = groundPos_down;
            cGroundNormal = gn.down;
            stabilizePlayer = true;
        }

        if (!gp_up && !gp_down && !gp_left && !gp_right)
        {
            p.groundNormal = Vector3.up;
        }

        // A stabilize request forces world up for this pass and is then cleared.
        if (stabilizePlayer)
        {
            p.groundNormal = Vector3.up;
            stabilizePlayer = false;
        }
        onCurvyGround = false;
        if (gp_up || gp_down)
        {
            smoothRotation = true;
        }

        // Lerp by 0.1 per pass eases the rotation normal: moving from (0,1,0) toward (1,0,0) gives
        // (0.1,0.9,0) after one pass, and the result is not renormalized.
        if (smoothRotation)
        {
            p.rotationGroundNormal = Vector3.Lerp(p.rotationGroundNormal, p.groundNormal, 0.1f);
        }
        else
        {
            p.rotationGroundNormal = p.groundNormal;
        }

        // Runs last so it sees this pass's flags. Its reset to world up comes after the rotation
        // normal was updated, so rotation reflects it from the next pass, which also stabilizes.
        setPlayerOnGround();

    }

    /// <summary>
    /// Marks the ground curved when any diagonal or side ray hit. The exception is standing on a
    /// down-ray surface without trying to move, which flattens the normal to world up and requests
    /// stabilization.
    /// </summary>
    public void setPlayerOnGround()
    {
        if (gp_down_left || gp_down_right  || gp_left || gp_right)
        {
            onCurvyGround = true;

            if (cGroundNormal == gn.down)
            {
                if (!tryMovingForward || !p.movingForward)
                {
                    p.groundNormal = Vector3.up;
                    stabilizePlayer = true;
                    onCurvyGround = false;
                }
            }
        }
    }

    /// <summary>
    /// Restores the contact state to standing on the last recorded down-ray normal. The stabilize
    /// request makes the next orientation pass use world up once.
    /// </summary>
    public void resetCollisions()
    {
        
        if (p)
        {
            stabilizePlayer = true;
            foundGroundOrientation = false;
            p.groundNormal = this.groundPos_down;
            this.cGroundNormal = gn.down;
            this.gp_down = true;
        }
    }

    /// <summary>
    /// Only the first hit decides, and an empty result is not walkable. RaycastAll does not sort
    /// its hits, so the first is not necessarily the nearest.
    /// </summary>
    bool walkable(RaycastHit[] rch)
    {
        if (rch.Length > 0 && rch[0].collider.gameObject.tag != "notWalkable"
            && rch[0].collider.gameObject.tag != "trigger"
            && rch[0].collider.gameObject.tag != "checkPoint"
            && rch[0].collider.gameObject.tag != "_checkPoint")
        {
            return true;
        }
        return false;
    }

}
