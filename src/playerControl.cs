/*
 * Runs a Unity player object that moves along the waypoint path of a stageData and switches
 * between three forms, passing movement, collision probing and animation to CTRL_biped,
 * CTRL_spider or CTRL_tiger according to the integer mode. FixedUpdate is the main loop. Outside
 * level loading and the intro and outro cameras, it applies form parameters, rotates along the
 * path, runs the current form's collisions and then its horizontal and vertical control, and then
 * animations, waypoint advance, transformation input and facing. It finishes by capping the
 * rigidbody velocity. registerCollisions turns the h_* ray hit arrays into the shared Collide_*
 * and ground flags that jumping and landing depend on. Triggers handle checkpoints, death zones,
 * XP pickups and the level end, and the end sequence returns to the main menu through AManager.
 */
using UnityEngine;

public class playerControl : MonoBehaviour
{
    /// <summary>
    /// Waypoint index used by spawnAtWaypoint and retryLevel; the player is placed on the segment
    /// from this waypoint to the next.
    /// </summary>
    public int cWayPoint = 1;

    /// <summary>
    /// Countdowns decremented once per FixedUpdate in manageCutscenes. While introSkipDelay is 1 or
    /// more and no menu is open, the loading screen is opaque. outroSkipDelay must reach 0 before a
    /// key press leaves the stage-complete state.
    /// </summary>
    public int introSkipDelay = 10;
    public int outroSkipDelay = 10;
    /// <summary>
    /// Value that outroSkipDelay is reset to when a levelEnd trigger is entered, so with 200 the
    /// outro cannot be left for 200 fixed steps.
    /// </summary>
    public int baseOutroSkipDelay = 200;

    /// <summary>
    /// Jump button state at the end of the previous FixedUpdate; manageStageComplete needs it
    /// false, so a press still held from gameplay does not leave the outro.
    /// </summary>
    public bool  wasJumpButtonPressed;
    [HideInInspector]
    public  bool  overrideMenu;
    public  bool  startAtWaypoint;
    /// <summary>
    /// Last seen value of startAtWaypoint; a mismatch in FixedUpdate means the flag was toggled and
    /// causes one respawn at cWayPoint.
    /// </summary>
    private bool  wasStartingAtWaypoint;
    [HideInInspector]
    public  bool  paused;
    [HideInInspector]
    public bool  startAtCheckPoint;
    public  bool  restartAtWaypoint;

    private float DEF_defaultRotation = 0.7f;

    [HideInInspector]
    public float H_maxSpeed = 500;
    [HideInInspector]
    public float V_maxSpeed = 500;

    [HideInInspector]
    public float turnSpeed = 1.0f;

    [HideInInspector]
    public AudioSource 	playerSound;
    [HideInInspector]
    public hudControl 	HUD;
    [HideInInspector]
    public gamePad	 	playerInput;
    [HideInInspector]
    public CTRL_biped 	pBiped;
    [HideInInspector]
    public CTRL_tiger 	pTiger;
    [HideInInspector]
    public CTRL_spider  pSpider;

    public Animation 	        playerAnim;
    public Transform 	        playerModel;
    public CapsuleCollider 		playerCollisions;

    [HideInInspector]
    public Transform	        playerStart;
    [HideInInspector]
    public Transform            playerEnd;

    private Vector3 startPos = new Vector3();
    [HideInInspector]
    public Vector3 lastPos = new Vector3();
    [HideInInspector]
    public float tramSpeed = 10;

    [HideInInspector]
    public stageData 			cStage;
    [HideInInspector]
    public cameraControl 		cam;

    public AudioClip            snd_biped;
    public AudioClip            snd_beetle;
    public AudioClip            snd_tiger;
    public AudioClip            snd_stageComplete;
    public AudioClip            snd_collect;
    public AudioClip            snd_jump_biped;
    public AudioClip            snd_jump_spider;
    public AudioClip            snd_jump_tiger;

    [HideInInspector]
    public float rOffset = 90f;

    [HideInInspector]
    public bool horizontalAcceleration;
    [HideInInspector]
    public Vector3 tForward;
    [HideInInspector]
    public float currentHorizontalSpeed;
    /// <summary>
    /// Inspector choice of the starting form; getFromInitialMode maps it onto the integer ids
    /// M_BIPED, M_SPIDER and M_TIGER, which the rest of the class compares against.
    /// </summary>
    public enum Mode {BIPED,SPIDER,TIGER};
    public Mode initialMode;
    [HideInInspector]
    public bool isTransforming;

    [HideInInspector]
    public enum motionStateEnum {none,Jumping,Running,Falling,Climbing,Idle,OnTramWay};

    [HideInInspector]
    public int pMode;
    [HideInInspector]
    public int XP_spider = 1;
    [HideInInspector]
    public int XP_tiger = 1;

    [HideInInspector]
    public int xp_spider = 1;
    [HideInInspector]
    public int xp_tiger = 1;
    [HideInInspector]
    public int xp_sword = 1;

    [HideInInspector]
    public int max_xp_tiger = 8;
    [HideInInspector]
    public int max_xp_spider = 8;
    [HideInInspector]
    public int max_xp_sword = 8;

    /// <summary>
    /// Amount added to a counter per XP pickup.
    /// </summary>
    private int xpValue = 1;
    public bool available_spider;
    public bool available_tiger;
    [HideInInspector]
    public bool available_sword;
    public bool available_biped =  true;

    [HideInInspector]
    public int mode = 1;
    [HideInInspector]
    public int nextMode = 2;
    [HideInInspector]
    public int M_BIPED = 1;
    [HideInInspector]
    public int M_SPIDER = 2;
    [HideInInspector]
    public int M_TIGER = 3;
    [HideInInspector]
    public int M_BIRD = 4;

    /// <summary>
    /// Names indexed by form id for building transformation clip names; index 0 and the M_BIRD slot
    /// 4 both read BIPED.
    /// </summary>
    [HideInInspector] public string[]sMode = {"BIPED","BIPED","SPIDER","TIGER","BIPED"};

    [HideInInspector]
    public bool scriptedFall;
    [HideInInspector]
    public GameObject tramwayObject;
    [HideInInspector]
    public bool scriptedTramway;
    [HideInInspector]
    public int tramDirection;
    [HideInInspector]
    public bool isTramMoving;
    [HideInInspector]
    public int endTramWP;
    [HideInInspector]
    public float tramPlayerOffset;

    public bool stageComplete;
    /// <summary>
    /// Counts fixed steps spent in the stage-complete state; backToMainMenu resets it to 0.
    /// </summary>
    public int cStageCompleteDelay;

    /// <summary>
    /// Waypoint pair saved with the last checkpoint and restored by spawnAtCheckPoint; initPlayer
    /// resets them to 0 and 1, together with checkPoint at playerStart.
    /// </summary>
    private int checkpointWP1;
    private int checkpointWP2 = 1;
    [HideInInspector]
    public bool canChangeLevel;
    private Vector3 checkPoint = new Vector3();
    [HideInInspector]
    public bool reachedCheckpoint;

    /// <summary>
    /// Recomputed each fixed step from canJumpDelay, so it stays true for a grace period after the
    /// last ground contact.
    /// </summary>
    public bool canJump = true;
    [HideInInspector]
    public float baseJumpSpeed = 200;
    [HideInInspector]
    public float baseFallSpeed = 800;
    [HideInInspector]
    public float jumpHeight = 7.0f;
    [HideInInspector]
    public int mJumpDelay = 2;
    public int maxJumps = 2;
    [HideInInspector]
    public float maxJumpHeight = 2f;
    [HideInInspector]
    public float fallSpeed = 800;
    public bool isOnGround;
    public bool wasOnGround;
    public bool jumping  = false;
    public bool falling = false;
    public bool justLanded;
    private float tigerJumpForcet = 400;

    /// <summary>
    /// Set to 40 by downCollision on ground contact and decremented once per FixedUpdate. canJump
    /// turns false only when it drops below 0, which is 41 steps after the contact that last set
    /// it.
    /// </summary>
    public int canJumpDelay;

    [HideInInspector]
    public float yForce;

    /// <summary>
    /// Height at the end of the last unpaused fixed step; LateUpdate compares the current height
    /// against it to detect falling.
    /// </summary>
    [HideInInspector]
    public float lastYpos;

    public int jumpBtnDelay;
    [HideInInspector]
    public bool unpressed;

    [HideInInspector]
    public bool isInSuperJump;

    [HideInInspector]
    public bool canSuperJump;
    [HideInInspector]
    public int superJumpDelay;
    [HideInInspector]
    public float maxSuperJumpDelay;

    [HideInInspector]
    public int jumpDelay;
    /// <summary>
    /// Jump counter, reset to 0 whenever downCollision registers ground.
    /// </summary>
    public int cJump;

    [HideInInspector]
    public float cJumpHeight;
    [HideInInspector]
    public float cMaxJumpHeight;
    [HideInInspector]
    public float jumpSpeed;
    [HideInInspector]
    public float fallOffset;

    [HideInInspector]
    public Vector3 groundNormal = new Vector3();
    [HideInInspector]
    public Vector3 groundPosition = new Vector3();
    [HideInInspector]
    public Vector3 rotationGroundNormal = new Vector3();

    public float downTurn = 3f;

    [HideInInspector]
    public Vector3 r_down_offset  = new Vector3(3.0f,0,0);
    [HideInInspector]
    public Vector3 r_down_turn = new Vector3(3.0f,0,0);

    [HideInInspector]
    public Ray r_up = new Ray();
    [HideInInspector]
    public Ray r_down = new Ray();
    [HideInInspector]
    public Ray r_down_left  = new Ray();
    [HideInInspector]
    public Ray r_down_right = new Ray();
    [HideInInspector]
    public Ray r_left_1 = new Ray();
    [HideInInspector]
    public Ray r_left_2 = new Ray();
    [HideInInspector]
    public Ray r_left_3 = new Ray();
    [HideInInspector]
    public Ray r_right_1 = new Ray();
    [HideInInspector]
    public Ray r_right_2 = new Ray();
    [HideInInspector]
    public Ray r_right_3 = new Ray();

    [HideInInspector]
    public float dist_h = 30; //horizontal slope distance
    [HideInInspector]
    public float dist_v = 20; //vertical slope distance

    [HideInInspector]
    public Vector3 offset = new Vector3(0,2,0);

    /// <summary>
    /// Side contact flags relative to the direction of travel: registerCollisions swaps the left
    /// and right rays when direction is l_dir, and noCollisionAhead reads the result.
    /// </summary>
    public bool Collide_left;
    public bool Collide_right;

    public bool Collide_up;
    public bool Collide_down;

    [HideInInspector]
    public RaycastHit[] h_up;
    [HideInInspector]
    public RaycastHit[] h_down;
    [HideInInspector]
    public RaycastHit[] h_down_left;
    [HideInInspector]
    public RaycastHit[] h_down_right;
    [HideInInspector]
    public RaycastHit[] h_left_1;
    [HideInInspector]
    public RaycastHit[] h_left_2;
    [HideInInspector]
    public RaycastHit[] h_left_3;
    [HideInInspector]
    public RaycastHit[] h_right_1;
    [HideInInspector]
    public RaycastHit[] h_right_2;
    [HideInInspector]
    public RaycastHit[] h_right_3;

    /// <summary>
    /// Serves as the loop index inside singleRayCollision, so after a call it holds the length of
    /// the array last checked.
    /// </summary>
    [HideInInspector]
    public int colliderInfo;

    [HideInInspector]
    public Vector3 backward;

    private float acceleration;

    private float tigerHorizontalJumpSpeed;

    public bool movingForward;

    [HideInInspector]
    private Vector3 forward;

    /// <summary>
    /// Indices of the stage waypoints the player is between; updateWaypoints shifts both by one as
    /// the player nears the waypoint ahead in the current direction.
    /// </summary>
    [HideInInspector]public int playerWP1;
    [HideInInspector]public int playerWP2 = 1;

    /// <summary>
    /// Holds l_dir (1) or r_dir (2); initPlayer starts the player facing r_dir.
    /// </summary>
    public int direction = 1;
    [HideInInspector]public float distWP1;
    [HideInInspector]public float distWP2;
    [HideInInspector]private float distWPS;

    /// <summary>
    /// Horizontal distance from the waypoint ahead at which updateWaypoints advances the pair; it
    /// is recomputed on every call.
    /// </summary>
    [HideInInspector]private float switchWPdist = 2.0f;

    [HideInInspector]
    public Vector3 posWP1 = new Vector3();
    [HideInInspector]
    public Vector3 posWP2 = new Vector3();

    /// <summary>
    /// Point the player faces; updateDirection eases it toward posWP1 or posWP2 and derives the yaw
    /// of q_path from it.
    /// </summary>
    [HideInInspector]
    public Vector3 dirObject = new Vector3();

    /// <summary>
    /// Fraction of the current waypoint segment already covered, measured from posWP1 and computed
    /// by getWPDist.
    /// </summary>
    [HideInInspector]
    public float distance;

    [HideInInspector]
    public int l_dir = 1;
    [HideInInspector]
    public int r_dir = 2;
    /// <summary>
    /// Value of direction at the previous updateDirection call; when the two differ, the turn blend
    /// restarts.
    /// </summary>
    [HideInInspector]
    public int lDirection;

    /// <summary>
    /// Blend factor from 0 to 1 that eases waypoint positions and facing after a direction change;
    /// it rises by 0.1 per updateDirection call.
    /// </summary>
    [HideInInspector]
    public float turnRatio;

    /// <summary>
    /// Stays true until the end of the first fixed step after init, retry or death. While it is
    /// set, a pending transformation swaps the form at once instead of playing the transition.
    /// </summary>
    [HideInInspector]
    public bool firstFrame = true;

    [HideInInspector]
    public Quaternion q_path = new Quaternion();
    [HideInInspector]
    public Quaternion q_ground = new Quaternion();

    [HideInInspector]
    public motionStateEnum motion = motionStateEnum.Jumping;
    [HideInInspector]
    public motionStateEnum lastMotion = motionStateEnum.Jumping;

    [HideInInspector]
    public int orientationDelay;

    /// <summary>
    /// Integer motion state; its values are the is* fields below, which every comparison in this
    /// class uses.
    /// </summary>
    [HideInInspector]
    public int motionState;
    [HideInInspector]
    public int isJumping = 1;
    [HideInInspector]
    public int isRunning = 2;
    [HideInInspector]
    public int isFalling = 3;
    [HideInInspector]
    public int isClimbing = 4;
    [HideInInspector]
    public int isIdle = 5;
    [HideInInspector]
    public int isOnTramway = 6;

    private string IDLE   = string.Empty;
    private string RUN    = string.Empty;
    private string JUMP   = string.Empty;
    private string DJUMP  = string.Empty;
    private string FALL   = string.Empty;

    /// <summary>
    /// Countdown in fixed steps during a transformation; the form swaps once it reaches 5 or less.
    /// </summary>
    private float cAnimDelay;
    /// <summary>
    /// Cleared by manageTransformations when a transformation starts, so manageAnimations arms
    /// cAnimDelay only once per transformation.
    /// </summary>
    private bool isAnimSet = false;
    private bool updatedAnimNames = false;

    private string TR_SPIDER_BIPED = "TR_SPIDER_BIPED";
    private string TR_SPIDER_TIGER = "TR_SPIDER_BIPED";

    private string TR_BIPED_SPIDER = "TR_BIPED_SPIDER";
    private string TR_BIPED_TIGER  = "TR_BIPED_TIGER";
    private string TR_BIPED_BIRD   = "TR_BIPED_SPIDER";

    private string TR_TIGER_SPIDER = "TR_BIPED_SPIDER";
    private string TR_TIGER_TIGER  = "TR_BIPED_TIGER";
    private string TR_TIGER_BIRD   = "TR_BIPED_SPIDER";

    [HideInInspector] public bool O_TR_BIPED;
    [HideInInspector] public bool O_TR_SPIDER;
    [HideInInspector] public bool O_TR_TIGER;

    /// <summary>
    /// Sets the flag that manageTransformations reads as a biped request.
    /// </summary>
    public void ouya_tr_biped(bool b)
    {
        O_TR_BIPED = b;
    }

    public void ouya_tr_spider(bool b)
    {
        O_TR_SPIDER = b;
    }

    public void ouya_tr_tiger(bool b)
    {
        O_TR_TIGER = b;
    }

    public void Awake()
    {
   
    }

    /// <summary>
    /// Scene references must be resolved before initPlayer, which reads playerStart, pSpider,
    /// pTiger, cStage and cam.
    /// </summary>
    public void Start()
    {
        getComponentsFromScene();
        initPlayer();
    }

    /// <summary>
    /// Restarts from waypoint 0 and playerStart. After initPlayer, it forces the initial form,
    /// clears any jump, reseeds the waypoint pair as 0 and 1 and resets the camera.
    /// </summary>
    public void retryLevel()
    {
        initPlayer();
        cWayPoint = 0;
        isOnGround = true;
        cancelJump();
        mode = getFromInitialMode();
        nextMode = mode;
        firstFrame = true;
        setPlayerMode();
        playerWP1 = cWayPoint;
        playerWP2 = cWayPoint + 1;
        transform.position = playerStart.position;
        cam.resetCamera();
    }

    /// <summary>
    /// Clears jump state in both the biped and tiger controllers, whatever the current form.
    /// </summary>
    public void cancelJump()
    {
        pBiped.cancelJump();
        pTiger.cancelJump();
    }

    /// <summary>
    /// Resets movement, checkpoint and form state for a fresh start; Start, retryLevel and
    /// backToMainMenu call it.
    /// </summary>
    public void initPlayer()
    {
        forward = Vector3.zero;
        q_path = new Quaternion();
        q_ground = new Quaternion();
        motionState = isFalling;
        justLanded = false;
        wasOnGround = false;
        direction = r_dir;
        distance = 0.1f;
        pSpider.smoothRotation = true;
        // The checkpoint is reset to the start before any spawn, so spawnAtCheckPoint below lands
        // on playerStart with waypoints 0 and 1.
        checkPoint = playerStart.position;
        checkpointWP1 = 0;
        checkpointWP2 = 1;
        // Waypoint positions are computed first, so dirObject starts at the waypoint behind the
        // player.
        getWPDist();
        dirObject = posWP1;
        updateWaypoints();
        nextMode = getFromInitialMode();
        mode = getFromInitialMode();
        firstFrame = true;
        setPlayerMode();
        // Either branch sets the waypoint pair; in both cases the next statement then places the
        // player at playerStart.
        if(startAtWaypoint)
        {
            spawnAtWaypoint();
        } else {
            spawnAtCheckPoint();
        }
        transform.position = playerStart.position;
        // Clears the tiger controller's gp_* flags so none of them carry over from before the
        // reset.
        pTiger.gp_up = false;
        pTiger.gp_down = false;
        pTiger.gp_down_left = false;
        pTiger.gp_down_right = false;
        pTiger.gp_left = false;
        pTiger.gp_right = false;
        resetMotionStates();
    }

    public bool getPlayerPausedStatus()
    {
        return paused;
    }

	/// <summary>
	/// Fills each unset reference by finding a named scene object and leaves references that are
	/// already set alone. Unity's null check also treats destroyed objects as unset, so a lost
	/// reference is looked up again on the next call, which happens on every Update and
	/// FixedUpdate.
	/// </summary>
	public void getComponentsFromScene ()
    {
        if(!playerAnim)
        {
            playerAnim      = GameObject.Find("player_noHands").GetComponent<Animation>();
        }
        if(!playerSound)
        {
            playerSound     = GameObject.Find("playerCtrl").GetComponent<AudioSource>();
        }
        if(!HUD)
        {
            HUD             = GameObject.Find("playerCtrl").GetComponent<hudControl>();
        }


        if(!playerInput)
            playerInput     = GameObject.Find("OuyaGameObject").GetComponent<gamePad>();

        if(!cStage)
            cStage          = GameObject.Find("1_ROAD").GetComponent<stageData>();
        if(!cam)
            cam             = GameObject.Find("camCtrl").GetComponent<cameraControl>();
        if(!playerStart)
            playerStart      = GameObject.Find("0_PLAYER_START").GetComponent<Transform>();
        if(!playerEnd)
            playerEnd        = GameObject.Find("0_PLAYER_END").GetComponent<Transform>();
        if(!playerModel)
            playerModel      = GameObject.Find("playerTransform").transform;

        if(!pBiped)
            pBiped          = GameObject.Find("params_biped").GetComponent<CTRL_biped>();

        if(!pSpider)
            pSpider         = GameObject.Find("params_spider").GetComponent<CTRL_spider>();

        if(!pTiger)
            pTiger          = GameObject.Find("params_tiger").GetComponent<CTRL_tiger>();
	}

    /// <summary>
    /// Pause input is polled once per rendered frame, while movement runs in FixedUpdate.
    /// </summary>
    public void  Update()
    {
        getComponentsFromScene();
        managePause();
    }

    public void FixedUpdate()
    {
        // During the intro and outro cameras, the model is held in a looping biped idle.
        setPlayerModel();
        paused = AManager.instance.gamePaused;
        getComponentsFromScene();
        // Transformation requests are copied from playerInput each step, which overwrites anything
        // set through the ouya_tr_* setters.
        O_TR_BIPED = playerInput.O_U;
        O_TR_SPIDER = playerInput.O_Y;
        O_TR_TIGER = playerInput.O_A;
        // Runs every step once the stage is complete, including while the outro camera plays and
        // the movement block below is skipped.
        if(stageComplete)
        {
            manageStageComplete();
        }

        // Movement, collisions and animation run only outside level loading and the intro and
        // outro cameras.
        if( !AManager.instance.isLevelLoading() && !AManager.instance.isIntroCamPlaying && !AManager.instance.isOutroCamPlaying)
        {
            // Toggling startAtWaypoint in the inspector respawns the player at cWayPoint once.
            if(startAtWaypoint != wasStartingAtWaypoint)
            {
                spawnAtWaypoint();
            }
            wasStartingAtWaypoint = startAtWaypoint;
            setPlayerMode();
            manageXP();
            // Counts down the jump grace period set by downCollision.
            canJumpDelay--;
            if( canJumpDelay < 0)
            {
                canJump = false;
            }else
            {
                canJump = true;
            }

            if(!paused)
            {
                playerAnim.enabled = true;
                setPlayerMode();
                maxJumpHeight = jumpHeight;

                // Spider climbing is cleared whenever another form is active, so it cannot carry
                // over after a transformation.
                if(mode != M_SPIDER)
                {
                    pSpider.spiderClimbing = false;
                }
                rotatePlayer();
                // Collision detection runs before horizontal and vertical control, so both act on
                // this step's contact flags.
                detectCollisions();

                if(scriptedTramway)
                {
                    tramwayControl();

                }else{
                    if(!scriptedFall && !scriptedTramway)
                    {
                        horizontalControl();
                    }
                    verticalControl();
                }
                // Animation runs before manageTransformations, so a transformation requested in
                // this step starts animating on the next one.
                manageAnimations();
                updateWaypoints();
                manageTransformations();
                updateDirection();
                // Velocity is capped last, so the limits apply to whatever the form controllers
                // set this step.
                clampMagnitude();

                // Stored for the next step and for the fall check in LateUpdate.
                wasOnGround = isOnGround;
                lastYpos = transform.position.y;
            }else{
                // While paused, the body is pinned to the position saved at the end of the
                // previous step, and lastPos is rewritten with that same position below, so it
                // stays put across paused steps.
                transform.position = utils.newVector3(lastPos.x,lastPos.y,lastPos.z);
                playerAnim.enabled = false;
            }
            firstFrame = false;

        }

        // These end-of-step values are recorded whether or not the main block ran.
        wasJumpButtonPressed = playerInput.O_O;
        lastPos = transform.position;
        lastMotion = motion;
        manageCutscenes();
    }

    private void setPlayerModel()
    {
        if(AManager.instance.isIntroCamPlaying || AManager.instance.isOutroCamPlaying)
        {
            playerAnim.wrapMode = WrapMode.Loop;
            playerAnim.CrossFade("BIPED_IDLE");
        }
    }
    /// <summary>
    /// Counts down the intro and outro delays, toggles the loading screen overlay and, during intro
    /// or outro camera shots, passes the player's transform with playerStart or playerEnd to
    /// utils.copyTransform.
    /// </summary>
    private void manageCutscenes()
    {
        introSkipDelay--;
        outroSkipDelay--;

        // With introSkipDelay at 10, the overlay is opaque for the first 9 calls and transparent
        // from the 10th; an open menu also makes it transparent.
        if(introSkipDelay < 1 || AManager.instance.activeMenu != AManager.CM.none)
        {
            AManager.instance.loadingScreen.color = new Color(1,1,1,0);
        }else{
            AManager.instance.loadingScreen.color = new Color(1,1,1,1);
        }

        if(AManager.instance.isIntroCamPlaying)
        {
            utils.copyTransform(this.transform, playerStart);
        }
        if(AManager.instance.isOutroCamPlaying)
        {
            utils.copyTransform(this.transform, playerEnd);
        }
    }
    /// <summary>
    /// Helpers over the attached Rigidbody, which is looked up again on every call.
    /// </summary>
    public void rb_setVelocity(Vector3 v )
    {
        GetComponent<Rigidbody>().velocity = v;
    }

    public void rb_addForce(Vector3 v)
    {
        GetComponent<Rigidbody>().AddForce(v);
    }

    /// <summary>
    /// Compares the full velocity length against each cap. For H_maxSpeed it keeps the clamped x
    /// and z but the original y; for V_maxSpeed it keeps the current x and z and takes the clamped
    /// y. With caps of 500, velocity (600,0,800) of length 1000 is clamped to (300,0,400), whose
    /// length of 500 then passes the second check unchanged.
    /// </summary>
    public void clampMagnitude()
    {
        if(GetComponent<Rigidbody>().velocity.magnitude > H_maxSpeed)
        {
            Vector3 hs = Vector3.ClampMagnitude(GetComponent<Rigidbody>().velocity,H_maxSpeed);
            rb_setVelocity(utils.newVector3(hs.x,GetComponent<Rigidbody>().velocity.y, hs.z));
        }

        if(GetComponent<Rigidbody>().velocity.magnitude > V_maxSpeed)
        {
            Vector3 vs = Vector3.ClampMagnitude(GetComponent<Rigidbody>().velocity,V_maxSpeed);
            rb_setVelocity(utils.newVector3(GetComponent<Rigidbody>().velocity.x,vs.y, GetComponent<Rigidbody>().velocity.z));
        }
    }

    /// <summary>
    /// Sets the rigidbody velocity to point straight at groundPos, at speed 10 when already within
    /// tresholdDist of it and 10000 otherwise. Example: with the player at (0,5,0), groundPos
    /// (0,0,0) and threshold 6, the velocity becomes (0,-10,0).
    /// </summary>
    public void snapToGround (Vector3 groundPos, float tresholdDist, bool tMoveForward)
    {
        float s = 10000;
        if(Vector3.Distance(groundPos,transform.position) < tresholdDist)
        {
            s = 10;
            print("moving"+ GetComponent<Rigidbody>().velocity);
        }

        Vector3 d = -(transform.position - groundPos);
        d.Normalize();
       rb_setVelocity(d * s);
        Debug.DrawLine(transform.position, transform.position + GetComponent<Rigidbody>().velocity);
        print("snapping");
    }

    /// <summary>
    /// Maps initialMode to the integer form id, falling back to M_BIPED.
    /// </summary>
    public int getFromInitialMode()
    {
        if(initialMode == Mode.BIPED)
        {
            return M_BIPED;
        }
        else if ( initialMode == Mode.SPIDER )
        {
            return M_SPIDER;

        }else if(initialMode == Mode.TIGER)
        {
            return M_TIGER;
        }

        return M_BIPED;
    }

    /// <summary>
    /// Toggles pause on each Update in which keypad Enter or any listed pad input reads true, but
    /// only when no menu is active. LT, LB and RT are also the transformation inputs that
    /// manageTransformations clears after reading.
    /// </summary>
    public void  managePause()
    {
        if(Input.GetKey(KeyCode.KeypadEnter) || playerInput.LT || playerInput.LB || playerInput.RT || playerInput.RB || playerInput.b_start ||playerInput.O_b_start)
        {
            if(AManager.instance.activeMenu == AManager.CM.none)
            {
                AManager.instance.togglePause();
            }
        }
    }

    public void pausePlayer()
    {
        playerAnim.enabled = false;
    }
    public void unPausePlayer()
    {
        playerAnim.enabled = true;
    }

    /// <summary>
    /// Each XP point widens its HUD bar by 0.1 in local x, so 8 points give a scale of 0.8.
    /// Reaching the max_xp_* value unlocks the matching form; this method only ever sets the
    /// available_* flags to true.
    /// </summary>
    public void manageXP()
    {
        HUD.getComponentsFromScene();
        HUD.xpBar_spider.transform.localScale = utils.newVector3(xp_spider * .1f,HUD.xpBar_spider.transform.localScale.y,HUD.xpBar_spider.transform.localScale.z);
        HUD.xpBar_tiger.transform.localScale = utils.newVector3(xp_tiger * .1f,HUD.xpBar_tiger.transform.localScale.y,HUD.xpBar_tiger.transform.localScale.z);

        if( xp_tiger >= max_xp_tiger)
        {
            available_tiger = true;
        }
        if(xp_spider >= max_xp_spider)
        {
            available_spider = true;
        }
        if(xp_sword >= max_xp_sword)
        {
            available_sword = true;
        }
    }

    /// <summary>
    /// Reverts to the initial form and respawns at the last recorded checkpoint; spawnAtCheckPoint
    /// also re-arms every used checkpoint trigger.
    /// </summary>
    public void die()
    {
        mode = getFromInitialMode();
        nextMode = mode;
        firstFrame = true;
        setPlayerMode();
        spawnAtCheckPoint();
    }

    /// <summary>
    /// Called each step while stageComplete is set. It requests the biped form, holds motionState
    /// at idle and counts steps. Leaving for the menu needs outroSkipDelay used up, the jump button
    /// not held on the previous step and a key reported by AManager.
    /// </summary>
    public void manageStageComplete()
    {
        stageComplete = true;
        if(mode != M_BIPED)
        {
            nextMode = M_BIPED;
        }
        motionState = isIdle;
        cStageCompleteDelay++;

        if(outroSkipDelay <= 0 && !wasJumpButtonPressed && AManager.instance.keyPressed())
        {
            backToMainMenu();
        }

    }

    /// <summary>
    /// Acts only when no menu is open. The pad flags are cleared before initPlayer so held inputs
    /// are not read as transformation or jump requests on the next step. The skip delays are set to
    /// 1 so the next manageCutscenes call brings them to 0 and hides the loading overlay.
    /// </summary>
    public void backToMainMenu()
    {
        if(AManager.instance.activeMenu == AManager.CM.none)
        {
            playerInput.O_O = false;
            playerInput.O_U = false;
            playerInput.O_Y = false;
            playerInput.O_A = false;
            stageComplete = false;
            initPlayer();
            cStageCompleteDelay = 0;
            introSkipDelay = 1;
            outroSkipDelay = 1;
            AManager.instance.isOutroCamPlaying = false;
            AManager.instance.isIntroCamPlaying = false;
            AManager.instance.setMenuFunctionDelay();
            AManager.instance.switchToMenu(AManager.instance.gameMenus[0], AManager.instance.gameMenus[0].subMenus[0]);
        }
    }

    /// <summary>
    /// Turns pad or O_TR_* input into a nextMode request, but only for forms whose available_* flag
    /// is set and that differ from the current request. LT, LB and RT are consumed even when the
    /// request is refused. If several inputs arrive in one step, the later checks win, so tiger
    /// overrides spider and spider overrides biped.
    /// </summary>
    public void manageTransformations()
    {
        if(!isTransforming && !scriptedFall && !paused)
        {
            if(playerInput.LT ||O_TR_BIPED)
            {
                if(available_biped && nextMode != M_BIPED)
                {
                    nextMode = M_BIPED;
                        playSound(snd_biped);
                    }
                playerInput.LT = false;
            }
            if(playerInput.LB || O_TR_SPIDER)
            {
                if(available_spider && nextMode != M_SPIDER)
                {
                    nextMode = M_SPIDER;
                        playSound(snd_beetle);
                    }
                playerInput.LB = false;
            }
            if(playerInput.RT || O_TR_TIGER)
            {
                if(available_tiger && nextMode != M_TIGER)
                {
                    nextMode = M_TIGER;
                    playSound(snd_tiger);
                }
                playerInput.RT = false;
            }
            // A transformation starts whenever mode and nextMode differ, and the collision state
            // of the spider and tiger controllers is reset for the new form.
            if(mode != nextMode)
            {
                isTransforming = true;
                isAnimSet = false;
                pTiger.resetCollisions();
                pSpider.resetCollisions();
            }
        }
    }

    /// <summary>
    /// Plays only when no menu is open and sound is enabled in AManager; PlayOneShot lets clips
    /// overlap.
    /// </summary>
    public void playSound(AudioClip snd)
    {
        if(AManager.instance.activeMenu == AManager.CM.none && AManager.instance.soundEnabled)
        {
            playerSound.PlayOneShot(snd);
        }
    }

    /// <summary>
    /// While transforming, crossfades the clip named by getNextTransformAnimation and swaps the
    /// form partway through. The first call after a transformation starts arms cAnimDelay at 12;
    /// each later call subtracts 1, and the swap happens at 5, seven steps after arming. If
    /// firstFrame is set, the swap happens at once. Otherwise the current form's controller picks
    /// the animation.
    /// </summary>
    public void manageAnimations()
    {
        displayMotionStatesInUnity();
        if(isTransforming){

            if(firstFrame)
            {
                cAnimDelay = 12;
                isAnimSet = true;
                changePlayerModel();
            }else {

                cAnimDelay --;
            playerAnim.CrossFade(getNextTransformAnimation());
            playerAnim.wrapMode = WrapMode.ClampForever;

            if(!isAnimSet)
            {
                cAnimDelay = 12;
                isAnimSet = true;
            }

            if(cAnimDelay <= 5 && isAnimSet)
            {
                changePlayerModel();
            }
            }
        }else{
            if(mode == M_BIPED) pBiped.manageBipedAnimations (playerAnim);
            if(mode == M_SPIDER) pSpider.manageSpiderAnimations (playerAnim);
            if(mode == M_TIGER) pTiger.manageTigerAnimations (playerAnim);

            // Idle is forced when grounded and not jumping, either while the tiger controller is
            // not trying to move forward or while movingForward and falling are both false.
            if(!jumping && isOnGround && !pTiger.tryMovingForward)
            {
                motionState = isIdle;
            }

            if(isOnGround && !movingForward && !jumping &&!falling)
            {
                motionState = isIdle;
            }
        }

    }
    /// <summary>
    /// Commits the pending form, ends the transformation and applies the new form's parameters;
    /// motionState restarts as running.
    /// </summary>
    private void changePlayerModel()
    {
        mode = nextMode;
        isTransforming = false;
        setPlayerMode();
        motionState = isRunning;
    }

    /// <summary>
    /// Copies motionState into the enum field shown in the inspector; a value matching none of the
    /// is* fields leaves motion unchanged.
    /// </summary>
    private void displayMotionStatesInUnity()
    {
        if(motionState == 0)
        {
            motion = motionStateEnum.none;
        }
        if(motionState == isJumping)
        {
            motion = motionStateEnum.Jumping;
        }
        if(motionState == isRunning)
        {
            motion = motionStateEnum.Running;
        }
        if(motionState == isFalling)
        {
            motion = motionStateEnum.Falling;
        }
        if(motionState == isClimbing)
        {
            motion = motionStateEnum.Climbing;
        }
        if(motionState == isIdle)
        {
            motion = motionStateEnum.Idle;
        }
        if(motionState == isOnTramway)
        {
            motion = motionStateEnum.OnTramWay;
        }
    }
    private void resetMotionStates()
    {
        motionState = isIdle;
    }

    /// <summary>
    /// Builds the clip name from the names of the current and pending forms; for example, mode 1
    /// and nextMode 3 give TR_BIPED_TIGER.
    /// </summary>
    private string getNextTransformAnimation()
    {
        return "TR_"+sMode[mode]+"_"+sMode[nextMode];
    }

    private void playTransformAnimation(string anim)
    {
        playerAnim.CrossFade(TR_BIPED_SPIDER);
        playerAnim.wrapMode = WrapMode.Once;

        if(!isAnimSet)
        {
            cAnimDelay = playerAnim.clip.length;
            isAnimSet = true;
        }
    }

    /// <summary>
    /// Runs after each rendered frame and compares the height with lastYpos from the last fixed
    /// step. A drop of more than 0.5 marks falling, for example lastYpos 10 and height 9.4. A
    /// smaller drop changes nothing. No drop while airborne marks jumping, except for the tiger.
    /// </summary>
    private void LateUpdate()
    {
        if(!paused)
        {
            if(transform.position.y < lastYpos)
            {
                if(Mathf.Abs(transform.position.y - lastYpos) > 0.5f)
                {
                    motionState = isFalling;
                    falling = true;
                }
            }else{
                if(!isOnGround && mode != M_TIGER)
                {
                    motionState = isJumping;
                }
            }
        }
    }

    /// <summary>
    /// Each of these dispatchers calls the matching method on the controller for the current form;
    /// ids outside 1 to 3 run nothing.
    /// </summary>
    private void verticalControl()
    {
        if(mode == M_BIPED) pBiped.verticalControl();
        if(mode == M_SPIDER) pSpider.verticalControl();
        if(mode == M_TIGER) pTiger.verticalControl();
    }

    private void horizontalControl()
    {
        if(mode == M_BIPED) pBiped.horizontalControl();
        if(mode == M_SPIDER) pSpider.horizontalControl();
        if(mode == M_TIGER) pTiger.horizontalControl();
    }

    private bool canChangeControlOrientation()
    {
        return false;
    }

    public bool isHorizontal()
    {
        return false;
    }

    private void detectCollisions()
    {
        if(mode == M_BIPED) pBiped.biped_collisions();
        if(mode == M_SPIDER) pSpider.spider_collisions();
        if(mode == M_TIGER) pTiger.tiger_collisions();
    }

    /// <summary>
    /// Turns the h_* hit arrays into contact flags; the side arrays are swapped when direction is
    /// l_dir, so Collide_left and Collide_right follow the direction of travel.
    /// </summary>
    public void registerCollisions()
    {
        upCollision(singleRayCollision(h_up));
        downCollision(singleRayCollision(h_down));
        if(direction == r_dir)
        {
            leftCollision(singleRayCollision(h_left_1));
            rightCollision(singleRayCollision(h_right_1));
        }else{
            leftCollision(singleRayCollision(h_right_1));
            rightCollision(singleRayCollision(h_left_1));
        }

    }
    /// <summary>
    /// True when any of the three hit arrays contains a blocking hit according to
    /// singleRayCollision.
    /// </summary>
    private bool wallCollision(RaycastHit[]c1, RaycastHit[]c2, RaycastHit[]c3)
    {
        bool b = false;
        if(singleRayCollision(c1))
        {
            b = true;
        }
        if(singleRayCollision(c2))
        {
            b = true;
        }
        if(singleRayCollision(c3))
        {
            b = true;
        }
        return b;
    }

    /// <summary>
    /// A hit blocks when its collider is tagged levelCollision or notWalkable; every hit is
    /// checked, and an empty array gives false.
    /// </summary>
    private bool singleRayCollision(RaycastHit[]c)
    {
        bool b = false;
        if(c.Length > 0)
        {
            for(colliderInfo = 0; colliderInfo<c.Length; colliderInfo ++)
            {
                if(c[colliderInfo].collider.tag == "levelCollision")
                {
                    b = true;
                }
                if(c[colliderInfo].collider.tag == "notWalkable")
                {
                    b = true;
                }
            }
        }
        return b;
    }

    /// <summary>
    /// Unlike singleRayCollision, looks only at the first hit and accepts only the levelCollision
    /// tag, so a notWalkable first hit gives false.
    /// </summary>
    public bool walkable(RaycastHit[] rch)
    {
        if(rch.Length > 0)
        {
            if(rch[0].collider.gameObject.tag == "levelCollision")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For the tiger, a surface is rejected when the x part of its normal lies outside -0.3 to 0.3;
    /// for example, (0.5,0.87,0) is rejected and (0.2,0.98,0) accepted. Other forms accept every
    /// normal.
    /// </summary>
    public bool canWalkOn(Vector3 n)
    {
        bool b = true;
        float tramwayWalk = .3f;
        if(mode == M_TIGER)
        {
            if(n.x < -tramwayWalk || n.x > tramwayWalk)
            {
                b = false;
            }
        }
        if(mode == M_SPIDER)
        {

        }
        return b;
    }

    /// <summary>
    /// A ground hit is ignored while jumping, so the upward phase does not count as landing.
    /// Landing sets the grounded flags, restarts the 40-step jump grace period and resets the jump
    /// counter; no hit clears the grounded flags.
    /// </summary>
    private void downCollision(bool c)
    {
        if(c)
        {
            if(!jumping)
            {
                Collide_down = true;
                justLanded = true;
                isOnGround = true;
                canJumpDelay = 40;
                cJump = 0;

                if(falling)
                {
                    cJump = 0;
                    falling = false;
                }
            }
        }else{
            Collide_down = false;
            isOnGround = false;
        }
    }
    /// <summary>
    /// A ceiling hit ends the jump and removes any upward yForce, leaving a downward force as it
    /// is.
    /// </summary>
    private void upCollision(bool c)
    {
        if(c)
        {
            Collide_up = true;
            jumping = false;

            if(yForce>0)
            {
                yForce = 0;
            }
            cancelJump ();
        }else
        {
            Collide_up = false;
        }
    }

    /// <summary>
    /// A side hit cancels the jump for every form but the tiger, which keeps its jump against
    /// walls.
    /// </summary>
    private void leftCollision(bool c)
    {
        if(c)
        {
            if(mode != M_TIGER)
            {
                cancelJump ();
            }
            Collide_left = true;
        }else
        {
            Collide_left = false;
        }
    }
    private void rightCollision(bool c)
    {
        if(c)
        {
            if(mode != M_TIGER)
            {
                cancelJump ();
            }
            Collide_right = true;
        }else
        {
            Collide_right = false;
        }
    }

    /// <summary>
    /// dir must be l_dir or r_dir; any other value gives false.
    /// </summary>
    public bool noCollisionAhead(int dir)
    {
        if(dir == l_dir && !Collide_left)
        {
            return true;
        }
        if(dir == r_dir && !Collide_right)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts from the path yaw in q_path. For spider and tiger it then tilts by the rotation that
    /// takes world up onto the ground normal, using the inverted normal while the spider controller
    /// reports a jump and the player is airborne. The model copies the result and turns a further
    /// 90 degrees about its own y axis.
    /// </summary>
    private void rotatePlayer()
    {
        transform.rotation = q_path;

        if(mode == M_SPIDER || mode == M_TIGER)
        {
            if(pSpider.spiderJumping && !isOnGround)
            {
                q_ground = Quaternion.FromToRotation(Vector3.up, -rotationGroundNormal);
            }else{
                q_ground = Quaternion.FromToRotation(Vector3.up, rotationGroundNormal);
            }
            transform.rotation = q_ground * transform.rotation;
        }
        playerModel.rotation = transform.rotation;
        playerModel.Rotate(0,90,0);
    }

    /// <summary>
    /// A direction change restarts turnRatio at 0; it then grows by 0.1 per call and is capped at
    /// 1, so the facing blends over about ten fixed steps. The yaw comes from Atan2 of the x and z
    /// offsets: a target 10 units along +x from the player gives 90 degrees, and one along +z gives
    /// 0.
    /// </summary>
    private void updateDirection()
    {
        if(lDirection != direction)
        {
            turnRatio = 0;
            if(jumping && mode == M_TIGER)
            {
                print("CHANGING");
            }
        }
        if(turnRatio < 1)
        {
            turnRatio += 0.1f;
        }
        if(turnRatio > 1)
        {
            turnRatio = 1;
        }
        if(direction == l_dir)
        {
            dirObject = utils.vLerp(dirObject,posWP1, turnRatio);

            r_down_turn = utils.newVector3(downTurn,0,0);
        }
        if(direction == r_dir)
        {
            dirObject = utils.vLerp(dirObject,posWP2, turnRatio);
            r_down_turn = utils.newVector3(-downTurn,0,0);
        }

        float pX = dirObject.x - transform.position.x;
        float pZ = dirObject.z - transform.position.z;
        float rY = Mathf.Atan2(pX,pZ) * Mathf.Rad2Deg;

        q_path = Quaternion.Euler(q_path.eulerAngles.x, rY , q_path.eulerAngles.z);

        lDirection = direction;
    }

    /// <summary>
    /// Advances the waypoint pair one slot when the player gets within switchWPdist of the waypoint
    /// ahead: 2 by default, 6 for a grounded tiger, 24 for a jumping tiger and 6 on a tramway.
    /// Example: moving r_dir with playerWP1 3, playerWP2 4 and distWP2 1.5, the pair becomes 4 and
    /// 5. Forward moves need playerWP2 at most cStage.slices.Length, and backward ones need
    /// playerWP1 above -1.
    /// </summary>
    private void updateWaypoints()
    {
        getWPDist();
        switchWPdist = 2;
        if(mode == M_TIGER)
        {
            if(jumping)
            {
                switchWPdist = 24;
            }else{
                switchWPdist = 6;
            }

        }

        if(scriptedTramway)
        {
            switchWPdist = 6;
        }

        if(direction == l_dir)
        {
            if(distWP1 < switchWPdist)
            {
                if(playerWP1 > -1)
                {
                    playerWP2 = playerWP1;
                    playerWP1--;
                    getWPDist();
                }
            }
        }
        if(direction == r_dir)
        {
            if(distWP2 < switchWPdist)
            {
                if(playerWP2 <= cStage.slices.Length)
                {
                    playerWP1 = playerWP2;
                    playerWP2++;
                    getWPDist();
                }
            }
        }
    }

    /// <summary>
    /// Eases posWP1 and posWP2 toward the stage midpoints of the current pair by turnRatio and
    /// flattens them and the player to y 0, so every distance is horizontal. distance is the
    /// covered fraction of the segment; for example, distWP1 of 3 over a 12-unit segment gives
    /// 0.25.
    /// </summary>
    public void getWPDist()
    {

        posWP1 = utils.vLerp(posWP1,cStage.midWP(playerWP1),turnRatio);
        posWP2 = utils.vLerp(posWP2,cStage.midWP(playerWP2),turnRatio);

        utils.drawCube(posWP2,10,Color.blue,1);

        posWP1.y = 0;
        posWP2.y = 0;

        Vector3 pp = transform.position;
        pp.y = 0;

        distWP1 = Vector3.Distance(pp,posWP1);
        distWP2 = Vector3.Distance(pp,posWP2);
        distWPS = Vector3.Distance(posWP1,posWP2);
        distance = (distWP1/distWPS);
    }

    /// <summary>
    /// Restores the position and waypoint pair saved by recordCheckPoint, moves the camera to its
    /// saved checkpoint state and retags used checkpoints so they can be reached again.
    /// </summary>
    private void spawnAtCheckPoint( )
    {
        transform.position = checkPoint;
        playerWP1 = checkpointWP1;
        playerWP2 = checkpointWP2;
        cam.replaceCameraAtCheckPoint();
        resetAllCheckPoints();
    }

    /// <summary>
    /// Saves the position and waypoint pair together so a respawn resumes on the right path
    /// segment; the camera saves its own state at the same moment.
    /// </summary>
    private void recordCheckPoint()
    {
        checkpointWP1 = playerWP1;
        checkpointWP2 = playerWP2;
        checkPoint = transform.position;
        reachedCheckpoint = true;
        cam.recordCheckPoint();
    }
    /// <summary>
    /// Puts the player on the segment that starts at cWayPoint, between its stage midpoint and the
    /// next one, blended by turnRatio.
    /// </summary>
    private void spawnAtWaypoint()
    {
        playerWP1 = cWayPoint;
        playerWP2 = playerWP1 + 1;
        getWPDist();
        transform.position = utils.vLerp(cStage.midWP(playerWP1), cStage.midWP(playerWP2), turnRatio);
    }

    /// <summary>
    /// OnTriggerEnter retags a reached checkpoint as _checkPoint so it fires once; this turns every
    /// such object back into a live checkpoint.
    /// </summary>
    private void resetAllCheckPoints()
    {
        GameObject[] gos  = GameObject.FindGameObjectsWithTag("_checkPoint");
        for(int i = 0; i< gos.Length; i++)
        {
            gos[i].tag = "checkPoint";
        }
    }

    /// <summary>
    /// Reaching a checkpoint retags it, so it records only once until the next respawn. levelEnd
    /// starts the outro camera and the stage-complete sequence with a fresh outroSkipDelay. XP
    /// pickups are destroyed on contact and counted at once through manageXP.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "fallZone")
        {
            die();
        }
        if(other.gameObject.tag == "checkPoint")
        {
            print("snaps");
            recordCheckPoint();
            other.gameObject.tag = "_checkPoint";
        }

        if(other.gameObject.tag == "levelEnd")
        {
            stageComplete = true;
            outroSkipDelay = baseOutroSkipDelay;
            AManager.instance.isOutroCamPlaying = true;
        }
        if(other.gameObject.tag == "endClimb")
        {
            pBiped.ladder_climbing = false;
        }
        if(other.gameObject.tag == "xp_tiger")
        {
            playSound(snd_collect);
            Destroy(other.gameObject);
            xp_tiger += xpValue;
            manageXP();
        }
        if(other.gameObject.tag == "xp_spider")
        {
            playSound(snd_collect);
            Destroy(other.gameObject);
            xp_spider += xpValue;
            manageXP();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "endClimb")
        {
            pBiped.ladder_climbing = false;
        }
    }

    /// <summary>
    /// Collisions with canClimb objects start ladder climbing, and endClimb ones stop it. Any
    /// collision cancels the jump, except for the tiger, whose jump is cancelled only while jumping
    /// and when its controller's startedJump is false.
    /// </summary>
    private void OnCollisionEnter(Collision cl)
    {
        if(cl.gameObject.tag == "canClimb")
        {
            pBiped.ladder_climbing = true;
        }
        if(cl.gameObject.tag == "endClimb")
        {
            pBiped.ladder_climbing = false;
        }
        if(mode == M_TIGER)
        {
            if(jumping && !pTiger.startedJump)
            {
                cancelJump();
            }
        }else{
            cancelJump();
        }

    }

    private void OnCollisionExit(Collision cl)
    {
        if(cl.gameObject.tag == "canClimb")
        {
            pBiped.ladder_climbing = false;
        }
        if(cl.gameObject.tag == "endClimb")
        {
            pBiped.ladder_climbing = false;
        }
    }

    /// <summary>
    /// Applies the current form's parameters through its controller's setParams; it is called more
    /// than once per step and after every form change.
    /// </summary>
    private void setPlayerMode()
    {
        if(mode == M_BIPED) pBiped.setParams();
        if(mode == M_SPIDER) pSpider.setParams();
        if(mode == M_TIGER)  pTiger.setParams();
    }

    private void tramwayControl ()
    {

    }

}
