/*
 * Drives a chasing enemy vehicle that starts behind the player, runs faster until it closes to a
 * set distance, and then matches game speed. While it is running, the player's direction inputs
 * are queued with the player's z at that moment. The enemy replays each input when it reaches that
 * same z, so it copies the player's lane changes. The UpdateAction coroutine moves it each frame
 * while life is above zero, then starts Dead. Stop and EndStop handle a slowdown to a halt, and
 * Enable and Disable show or hide the enemy and reset its state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControllerEnemyFollow : Controller
{
    /// <summary>
    /// Gates the per-frame movement in both Update and UpdateAction; Run sets it and EndStop clears
    /// it.
    /// </summary>
    bool running;
    bool stoping = false;
    /// <summary>
    /// True from Run until the catch-up slowdown in UpdateSpeed has finished.
    /// </summary>
    bool reachingPlayer;

    /// <summary>
    /// Amount taken off speedMove on each frame while stopping; Enable sets it.
    /// </summary>
    float speedAdd;
    float speedInc = 2.0f;

    
    /// <summary>
    /// Target yaw in degrees for the death skid; 0 means no angle has been chosen yet.
    /// </summary>
    float angleSkid;
    float slowDownTime;


    bool slowingDown;
    bool firstRun;
    
    PoliceSiren siren;

    /// <summary>
    /// Parallel with inputPos: inputPos[i] is the player's z when input[i] was pushed. Every method
    /// here adds or removes from both lists together, so their lengths stay equal.
    /// </summary>
    List<DirectionInput> input = new List<DirectionInput>();
    List<float> inputPos = new List<float>();
    
    public void ReStart()
    {
        stoping = false;
        reachingPlayer = false;
        running = false;

        StartCoroutine(WaitStart());
    }

    protected override void GetItem(Item it)
    {
        it.ItemGet(this);
    }

    void Update()
    {
        if (GameAttribute.gameAttribute.life > 0 && !GameAttribute.gameAttribute.pause &&
           GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete() && IsRunning())
        {
            UpdateGroundInfo();
        }
    }
    
    public override IEnumerator UpdateAction()
    {
        while (GameAttribute.gameAttribute.life > 0)
        {
            if (!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete())
            {
                if (running)
                {
                    UpdateHeadLights();
                    // IAInput runs before CheckLane and MoveForward, so a replayed direction is
                    // already in directInput for the rest of this frame's steps.
                    IAInput();
                    CheckLane();
                    UpdateRamp();
                    UpdateObstacleFall();
                    MoveForward();
                }
            }

            if (Time.timeScale == 0)
                yield return new WaitForFixedUpdate();
            else
                yield return 0;
        }

        // Reached only after life drops to zero.
        StartCoroutine("Dead");
    }

    IEnumerator Dead()
    {
        EndStop();

        // Rotates a little more each frame until Skid reports the yaw is within one degree of
        // angleSkid; only then is physics enabled.
        while (Skid())
        {
            if (Time.timeScale == 0)
                yield return new WaitForFixedUpdate();
            else
                yield return 0;
        }

        hitDir = -Vector3.forward;

        SetTorqueMag(GetTorqueMagSkid());
        EnablePhysics();
    }

    public void Enable()
    {
        enabled = true;
        firstRun = true;

        // Example: with a speedAdd of 0.5, a stop takes 1.0 off speedMove each frame.
        speedAdd = GameController.Instance.speedAdd * 2.0f;
        gameObject.SetActive(true);
        ReStart();
    }

    public void Disable()
    {
        EndStop();
        DisablePhysics();
        gameObject.SetActive(false);

		firstRun = true;
		StopAllCoroutines ();

        enabled = false;
    }

    
    /// <summary>
    /// Does nothing if already running. On any run after the first, it waits about three frames of
    /// time and then places the enemy in the player's lane at the player's z plus the camera follow
    /// distance. The first run keeps the current position.
    /// </summary>
    public IEnumerator Run()
    {
        if (!running)
        {
            running = true;

            if (!firstRun)
            {
                if (Time.timeScale == 0)
                    yield return new WaitForFixedUpdate();
                yield return new WaitForSeconds(Time.deltaTime * 3);
                if (Time.timeScale == 0)
                    yield return new WaitForFixedUpdate();
            }

            Controller playerController = GameController.Instance.GetPlayerController();

            positionStand = playerController.GetPositionStand();

            float h = playerController.GetGroundHeight();
            // nullFloat means no ground height was found; in that case only the box offset is
            // used. Example: box height 2 and center y 0.2 give 0.8.
            if (h != nullFloat)
            {
                h += GetBoxSize().y / 2.0f - GetBoxCenter().y;
            }
            else
            {
                h = GetBoxSize().y / 2.0f - GetBoxCenter().y;
            }

            DisablePhysics();
            RampReset();

            if(!firstRun)
                transform.position = new Vector3(playerController.GetCurrentLaneX(), h, GameController.Instance.GetPlayerController().transform.position.z + CameraFollow.instace.GetDistance());
            transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
           
            UpdateAnimationSpeed(1.0f);

            slowingDown = false;
            slowDownTime = 0;
            
            // Starting speedInc above game speed lets the enemy close in on the player.
            speedMove = GameAttribute.gameAttribute.speed + speedInc;
            this.obstacleHit = null;
            enemyHit = string.Empty;

            angleSkid = 0;
            firstRun = false;

            reachingPlayer = true;
        }
    }

    /// <summary>
    /// Only sets a flag; UpdateSpeed does the slowing, and EndStop runs once the stop is done.
    /// </summary>
    public void Stop()
    {
        if (running)
        {
            stoping = true;
        }
    }

    void EndStop()
    {
        UpdateAnimationSpeed(0.0f);

        GameAttribute.gameAttribute.RestoreSideHit();

        // Clearing the queue keeps inputs recorded during one run from replaying in the next.
        ResetInputs();

        stoping = false;
        running = false;
    }

    
    protected override void UpdateSpeed()
    {
        if (reachingPlayer)
        {
            // Once slowingDown is set, the slowdown goes on even if the enemy falls back past the
            // threshold.
            if (transform.position.z >= GameController.Instance.GetPlayerController().transform.position.z - GameController.Instance.GetEnemyFollowDistance() || slowingDown)
            {
                slowingDown = true;

                slowDownTime += Time.deltaTime;

                // Example: with speed 20 and speedInc 2, f = 22 - 15t. f stays above 21 until t is
                // about 0.067 s; after that speedMove becomes 20 and the catch-up phase ends.
                float f = GameAttribute.gameAttribute.speed + speedInc - 15.0f * slowDownTime ;

                if (f > GameAttribute.gameAttribute.speed + speedInc / 2.0f)
                {
                    speedMove = f;
                }
                else
                {
                    speedMove = GameAttribute.gameAttribute.speed;
                    reachingPlayer = false;
                    slowingDown = false;
                }
            }
            else
            {
                speedMove = GameAttribute.gameAttribute.speed + speedInc;
            }
        }
        else if(stoping)
        {
             speedMove -= speedAdd;

             // The stop also ends once the enemy is more than one unit behind the camera in z.
             if (speedMove <= 0 || GameController.Instance.cameraFol.transform.position.z - 1.0f > transform.position.z)
             {
                 EndStop();
             }
        }

        else
        {
            speedMove = GameAttribute.gameAttribute.speed;
        }
    }

    
    bool Skid()
    {
        if (angleSkid == 0.0f)
        {
             if (GetPositionStand() == Position.Right)
             {
                // Random.Range with ints excludes the upper bound, so the angle is 5 to 9 degrees.
                // It is negative in the right lane, positive in the left lane, and of random sign
                // in the middle.
                angleSkid = -Random.Range(5, 10);
             }
			else if (GetPositionStand () == Position.Left) 
             {
                angleSkid = Random.Range(5, 10);
             }
			else if (GetPositionStand () == Position.Middle) 
            {
                if (Random.Range(0, 2) == 0)
                {
                   angleSkid = -Random.Range(5, 10);
                }
                else
                {
                    angleSkid = Random.Range(5, 10);
                }
            }
        }

        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, angleSkid, transform.localRotation.eulerAngles.z), 40 * Time.deltaTime);

        // Returns true while the yaw is still more than one degree from the target.
        return Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, angleSkid)) > 1.0f;
    }

    protected override void EnemyHit(Transform other)
    {
    }

    public void PushInput(DirectionInput dir)
    {
        // Null directions are ignored, and so are inputs pushed while the enemy is not running.
        if (dir != DirectionInput.Null)
        {
            if (running)
            {
                input.Add(dir);
                inputPos.Add(GameController.Instance.GetPlayerController().transform.position.z);
            }
        }
    }

    /// <summary>
    /// Removes the most recently pushed input, undoing the last PushInput.
    /// </summary>
    public void PopInput()
    {
        if (input.Count > 0)
        {
            input.RemoveAt(input.Count - 1);
            inputPos.RemoveAt(inputPos.Count - 1);
        }
    }

    /// <summary>
    /// Replays at most one queued input per frame, oldest first, once the enemy's z reaches the
    /// recorded player z. Otherwise directInput is Null.
    /// </summary>
    void IAInput()
    {
        if (inputPos.Count > 0)
        {
            if (transform.position.z >= inputPos[0])
            {
                directInput = input[0];

                input.RemoveAt(0);
                inputPos.RemoveAt(0);
            }

            else
            {
                directInput = DirectionInput.Null;
            }
        }
        else
        {
            directInput = DirectionInput.Null;
        }
    }

    void ResetInputs()
    {
        input.Clear();
        inputPos.Clear();
    }

    public bool IsRunning()
    {
        return running;
    }

    protected override void UpdateHeadLights()
    {
        // Checks day or night at most once per second, not on every frame.
        if (Time.time - updateLightT > 1.0f)
        {
            updateLightT = Time.time;

            if (SettingMaterial.instance.IsNight())
            {
                TurnHeadLightsOn();
            }
            else
            {
                TurnHeadLightsOff();
            }
        }
    }
}
