/*
 * Drives a rival traffic car that is spawned ahead of the player, eases off until the player draws
 * level, then runs at the game speed while steering around obstacles and other cars. Run places
 * the car 55 units ahead of the player in a chosen lane if ValidatePos finds room, resets its
 * per-run state and sets running. UpdateAction then loops once per frame through lane choice
 * (IAInput), height, ramp and movement steps until running is cleared, and finishes with Dead.
 * Running is cleared by Stop, which is reached from collisions in EnemyHit, from the skid in
 * UpdateSpeed once life is gone, from Disable, and from CheckLeftOut when the camera passes the
 * car. The coins the car carries are restored in Run and flown to the player by UseAbsorb after
 * GiveCoin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;

public class ControllerEnemyRandom : Controller
{
    public bool isEnemyRandomXL;
    /// <summary>
    /// When true, IAInput asks for a lane change on about 5 of every 1000 decision frames, and only
    /// while the car is still in its reaching phase.
    /// </summary>
    public bool randomMoves;

    /// <summary>
    /// Depth in z of the look-ahead window for the car's own lane, measured from the front of its
    /// box. It also sets how near a ramp must be to count in FrontObstacleCondition, and half the
    /// depth used by CheckFrontRamp.
    /// </summary>
    private float visibleDist = 5.0f;
    /// <summary>
    /// Picks which side a middle-lane car tries first when it must dodge: false tries left first,
    /// true tries right first. Each dodge attempt flips it, so successive dodges alternate.
    /// </summary>
    private bool midCheckLeft;
    /// <summary>
    /// True from Run until the car falls back to zReach. During this phase UpdateSpeed controls the
    /// approach, the magnet may switch on and FixHeight keeps the car on the ground.
    /// </summary>
    private bool reachingPlayer = true;
    /// <summary>
    /// Gap in z, in both directions, that CheckCharacterCondition needs between this car and a
    /// character already in the target lane.
    /// </summary>
    private float distCheckCharacter = 1f;
    /// <summary>
    /// How far behind the back of this car a character in the same lane may be before the car
    /// counts as blocking it; FixPlayerBlocked widens this by 3, to 8.
    /// </summary>
    private float distCheckBackCharacter = 5.0f;

    /// <summary>
    /// Second step of a two-lane move (for example right to left across the middle). It is queued
    /// by the outer-lane branches of IAInput and issued on a later decision, once the first lane
    /// change has finished.
    /// </summary>
    private DirectionInput directInputNext;
    private DirectionInput directInputPrev;

    private float visibleDistDual;
    /// <summary>
    /// Start offset, from the front of the box, of the own-lane look-ahead window in
    /// CheckFrontObstacle; neighbour lanes always start at the front itself.
    /// </summary>
    private float minDist;
    private bool running;
    /// <summary>
    /// When false, the next Dead call skips EnablePhysics and sets it back to true, so the skip
    /// lasts for one stop only.
    /// </summary>
    private bool deadPhysics = true;

    /// <summary>
    /// Race time at which the reaching phase ended; UpdateSpeed compares it with enemyStayDuration.
    /// </summary>
    private float reachedPlayerTime;
    /// <summary>
    /// Set while a character sits just behind this car in its lane during the reaching phase. It
    /// makes UpdateSpeed accelerate instead of slow down, and it raises the distance needed before
    /// a two-lane dodge is tried.
    /// </summary>
    private bool reachingPlayerBlocked;
    /// <summary>
    /// Target z for the reaching phase. UpdateSpeed shifts it each frame by how far the player
    /// moved, so it stays 0 or 1 unit ahead of the player, as drawn in Run.
    /// </summary>
    private float zReach;
    private float zPlayer;
    /// <summary>
    /// Speed step per frame, four times GameController.speedAdd; it is set in Enable, so Enable
    /// must run before the car moves.
    /// </summary>
    private float speedAdd;
    private bool forceChangeLayer;
    /// <summary>
    /// Speed at the moment the skid starts; -1 means it has not been recorded yet this run.
    /// </summary>
    private float speedEnd;
    private float angleSkid;
    /// <summary>
    /// Time the skid wait began, -1 when not started; skidWait is the random delay of 0.1 to 0.5 s
    /// before the skid itself starts.
    /// </summary>
    private float skidTime;
    private float skidWait;
    private bool stopByPlayer;

    /// <summary>
    /// Crossroad given through SetCrossRoad; Run clears it, and IsNearCrossRoad reads it.
    /// </summary>
    private Building crossRoad;
    /// <summary>
    /// Refreshed at the start of every IAInput call and read by the obstacle tests that follow it
    /// in the same call.
    /// </summary>
    private bool overContainer;

    public GameObject[] giveCoin;
    private bool coinInitialized;
    /// <summary>
    /// Local position and scale of each coin at first Enable, used by Run to put back coins that
    /// UseAbsorb moved, shrank and deactivated.
    /// </summary>
    private Vector3[] coinPosIni, coinScaleIni;

    void Update()
    {
        // Ground data is refreshed only while the game is live and this car is running.
        if (GameAttribute.gameAttribute.life > 0 && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete() && IsRunning())
        {
            UpdateGroundInfo();
        }
        // Runs even while paused or stopped, so a car the camera has passed is still retired.
        CheckLeftOut();
        if (PhysicsEnabled()) { UpdateDeadShadow(); }
    }

    protected override void GetItem(Item it)
    {
        // A stopped car ignores items, including hits from other rival cars sent through EnemyHit.
        if (IsRunning())
        {
            it.ItemGet(this);
        }
    }

    public override IEnumerator UpdateAction()
    {
        // Sets y so the bottom of the box sits at height 0: box bottom = y + center.y - size.y /
        // 2. Example: size.y 2 and center.y 1 give y 0.
        transform.position = new Vector3(transform.position.x, GetBoxSize().y / 2 - GetBoxCenter().y, transform.position.z);
        // Unity runs no fixed steps while timeScale is 0, so waiting for one holds the coroutine
        // until time resumes.
        if (Time.timeScale == 0)
        {
            yield return new WaitForFixedUpdate();
        }
        else
        {
            yield return null;
        }

        while (running)
        {
            // While paused or loading, the loop keeps yielding without moving, so running can
            // still be cleared and end the loop.
            if (!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete())
            {
                UpdateHeadLights();
                // ReachingPlayer runs before IAInput so the blocked flag it sets is already
                // current when the lane decision is made.
                ReachingPlayer();
                IAInput();
                CheckLane();
                UpdateRamp();
                UpdateObstacleFall();
                MoveForward();
                FixHeight();
            }

            if (Time.timeScale == 0)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return null;
            }
        }

        // Reached only after Stop has cleared running; the car then goes limp until CheckLeftOut
        // turns its physics off.
        Dead();
    }

    private void Dead()
    {
        UpdateAnimationSpeed(0);
        
        // deadPhysics is false after a hit from a sprinting or boosted controller (see EnemyHit).
        // In that case physics stays off and the flag is re-armed for the next run.
        if (deadPhysics)
        {
            EnablePhysics();
        }
        else
        {
            deadPhysics = true;
        }
        
        GetComponent<AudioSource>().enabled = false;
    }

    public bool Run()
    {
        // Only a pooled car that is neither running nor still under physics may be reused.
        if (isAvailable())
        {
            Vector3 playerPos = GameController.Instance.GetPlayerController().transform.position;

            // ChooseLane already sets the lane state, even when ValidatePos then rejects the spot
            // and Run returns false.
            float xPos = ChooseLane();
            transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);

            // Spawns at the same ground height as UpdateAction, 55 units ahead of the player.
            Vector3 nextPos = new Vector3(xPos, GetBoxSize().y / 2 - GetBoxCenter().y, playerPos.z + 55);
            if (ValidatePos(nextPos))
            {
                transform.position = nextPos;

                if (particles != null)
                {
                    particles.DisableAll();
                }
                obstacleHit = null;
                enemyHit = "";
                stopByPlayer = false;
                GetComponent<AudioSource>().enabled = true;
                deadPhysics = true;

                angleSkid = 0;
                speedEnd = -1;
                skidTime = -1;
                forceMag = forceMagDefault;
                UpdateAnimationSpeed(1f);
                zPlayer = playerPos.z;
                // Random.Range with ints excludes the upper bound, so the target is 0 or 1 unit
                // ahead of the player.
                zReach = zPlayer + Random.Range(0, 2);
                ResetShadow();
                RampReset();

                crossRoad = null;
                reachingPlayer = true;
                reachingPlayerBlocked = false;
                TurnHeadLightsOn();
                running = true;
                // Cancels coin flights from a previous run; they were started by name in GiveCoin,
                // which is what lets this call reach them.
                StopCoroutine("UseAbsorb");
                // Needs the snapshot from the first Enable; coinPosIni is still null before it.
                for (int i = 0; i < giveCoin.Length; i++)
                {
                    giveCoin[i].transform.localPosition = coinPosIni[i];
                    giveCoin[i].transform.localScale = coinScaleIni[i];
                    giveCoin[i].SetActive(true);
                }
                StartCoroutine(WaitStart());
                return true;
            }
        }
        return false;
    }

    public void Stop(Vector3 otherMax = default(Vector3))
    {
        // A car landing on top of the other character gets the air force magnitude instead of the
        // default set in Run.
        if (AboveHit(otherMax))
        {
            forceMag = forceMagAir;
        }
        // The hit is credited to the player by comparing the name stored in enemyHit with the
        // player's name.
        if (enemyHit == GameController.Instance.GetPlayerController().name)
        {
            stopByPlayer = true;
        }
        else
        {
            stopByPlayer = false;
        }
        TurnHeadLightsOff();
        if (magnet != null)
        {
            magnet.SetActive(false);
        }
        // The UpdateAction loop sees this on its next pass and calls Dead.
        running = false;
    }

    public void Enable()
    {
        // The snapshot is taken only once, so later Enable calls keep the original coin layout
        // even after coins have moved.
        if (!coinInitialized)
        {
            coinInitialized = true;
            coinPosIni = new Vector3[giveCoin.Length];
            coinScaleIni = new Vector3[giveCoin.Length];
            for (int i = 0; i < giveCoin.Length; i++)
            {
                coinPosIni[i] = giveCoin[i].transform.localPosition;
                coinScaleIni[i] = giveCoin[i].transform.localScale;
            }
        }

        // With the default visibleDist of 5, neighbour lanes are scanned 7.5 units ahead.
        visibleDistDual = visibleDist * 1.5f;
        speedAdd = GameController.Instance.speedAdd*4;

        gameObject.SetActive(true);
    }

    public void Disable()
    {
        // Deactivating the GameObject also ends coroutines on it, so in this path the UpdateAction
        // loop does not reach Dead.
        Stop();
        DisablePhysics();
        gameObject.SetActive(false);
    }

    private float ChooseLane()
    {
        // In the tutorial the lane is fixed: right lane up to and including the "enemy" step, left
        // lane after it.
        if (GameController.Instance.IsDoingTutorial())
        {
            if (GameController.Instance.tutorialStep <= GameController.Instance.GetTutorialStepInd("enemy"))
            {
                SetPositionStand(Position.Right);
                return GameController.Instance.GetRightLaneX();
            }
            else
            {
                SetPositionStand(Position.Left);
                return GameController.Instance.GetLeftLaneX();
            }
        }
        else
        {
            // Random.Range(0, 3) yields 0, 1 or 2, each mapped to one lane with equal chance.
            int value = Random.Range(0, 3);
            if (value == 0)
            {
                SetPositionStand(Position.Right);
                return GameController.Instance.GetRightLaneX();
            }
            if (value == 1)
            {
                SetPositionStand(Position.Left);
                return GameController.Instance.GetLeftLaneX();
            }
            if (value == 2)
            {
                SetPositionStand(Position.Middle);
                return GameController.Instance.GetMiddleLaneX();
            }
        }
        return 0;
    }

    // IA: I can move when there isn't any obstacle
    private void IAInput()
    {
        // Once life is gone no lane changes are made; UpdateSpeed handles the skid instead.
        if(GameAttribute.gameAttribute.life <= 0)
        {
            return;
        }
        
        // Must be set before the checks below, because the front and side obstacle tests read it.
        overContainer = OverContainer();

        bool randomInput;
        if(randomMoves)
        {
            randomInput = Random.Range(0, 1000) < 5;
        }
        else
        {
            randomInput = Random.Range(0, 1000) < 0; //disabled random input
        }

        // Cleared on every call, so a lane change is requested for a single decision only unless a
        // branch below sets it again.
        directInput = DirectionInput.Null;

        // change lane when are running with other controller in same lane
        if (IsChangingLane())
        {
            if (GameController.Instance.GetPlayerController().GetPositionStand() == GetPositionStand() && directInputPrev != DirectionInput.Null)
            {
                directInput = directInputPrev;
                directInputPrev = DirectionInput.Null;
            }
        }
        else
        {
            directInputPrev = DirectionInput.Null;
            bool right = false;
            bool left = false;
            bool blockedByEnemy = false;

            // auto change lane when is running on transition between lanes
            if (directInputNext != DirectionInput.Null)
            {
                Vector3 rightPos = new Vector3(GameController.Instance.GetRightLaneX(), transform.position.y, transform.position.z);
                Vector3 leftPos = new Vector3(GameController.Instance.GetLeftLaneX(), transform.position.y, transform.position.z);

                right = CheckSideObstacle(rightPos);
                left = CheckSideObstacle(leftPos);
                if ((directInputNext == DirectionInput.Right && !right && !CheckCharacter(rightPos, Position.Right, distCheckCharacter))  || 
                    (directInputNext == DirectionInput.Left && !left && !CheckCharacter(leftPos, Position.Left, distCheckCharacter)) )
                {
                    directInputPrev = directInput;
                    directInput = directInputNext;
                }
                directInputNext = DirectionInput.Null;
            }
            else // verify obstacles
            {
                // Uses the lane center instead of the car's actual x, so the look-ahead is not
                // shifted while the car is between lanes.
                Vector3 tmpPos = transform.position;
                tmpPos.x = GetCurrentLaneX();
                Transform obstacleForwardTrans = CheckFrontObstacle(tmpPos, true);
                // A dodge is tried when something is ahead in the own lane, when FixPlayerBlocked
                // reports that the car is holding up a character behind it, or on a random trigger
                // during the reaching phase.
                if (obstacleForwardTrans != null || FixPlayerBlocked() || (randomInput && reachingPlayer))
                {
                    // change lane when has obstacle in between for or random input get true
                    if (positionStand == Position.Middle)
                    {
                        if (!midCheckLeft)
                        {
                            tmpPos.x = GameController.Instance.GetLeftLaneX();
                            left = CheckSideObstacle(tmpPos);
                            blockedByEnemy = CheckCharacter(tmpPos, Position.Left, distCheckCharacter);
                            if (!blockedByEnemy && !left && (CheckFrontObstacle(tmpPos, false) == null || forceChangeLayer))
                            {
                                // Moving aside frees whoever was behind, so the blocked state is
                                // cleared.
                                if(FixPlayerBlocked()) { reachingPlayerBlocked = false; }
                                directInputPrev = directInput;
                                directInput = DirectionInput.Left;
                            }
                            else
                            {
                                tmpPos.x = GameController.Instance.GetRightLaneX();
                                right = CheckSideObstacle(tmpPos);
                                blockedByEnemy = CheckCharacter(tmpPos, Position.Right, distCheckCharacter);
                                if (!blockedByEnemy && !right)
                                {
                                    if (CheckFrontObstacle(tmpPos, false) == null || forceChangeLayer)
                                    {
                                        if (FixPlayerBlocked()) { reachingPlayerBlocked = false; }
                                        directInputPrev = directInput;
                                        directInput = DirectionInput.Right;
                                    }
                                }
                            }
                            midCheckLeft = true;
                        }
                        else
                        {
                            tmpPos.x = GameController.Instance.GetRightLaneX();
                            right = CheckSideObstacle(tmpPos);
                            blockedByEnemy = CheckCharacter(tmpPos, Position.Right, distCheckCharacter);
                            if (!blockedByEnemy && !right && (CheckFrontObstacle(tmpPos, false) == null || forceChangeLayer))
                            {
                                if (FixPlayerBlocked()) { reachingPlayerBlocked = false; }
                                directInputPrev = directInput;
                                directInput = DirectionInput.Right;
                            }
                            else
                            {
                                tmpPos.x = GameController.Instance.GetLeftLaneX();
                                left = CheckSideObstacle(tmpPos);
                                blockedByEnemy = CheckCharacter(tmpPos, Position.Left, distCheckCharacter);
                                if (!blockedByEnemy && !left)
                                {
                                    if (CheckFrontObstacle(tmpPos, false) == null || forceChangeLayer)
                                    {
                                        if (FixPlayerBlocked()) { reachingPlayerBlocked = false; }
                                        directInputPrev = directInput;
                                        directInput = DirectionInput.Left;
                                    }
                                }
                            }
                            midCheckLeft = false;
                        }
                    }
                    else if (positionStand == Position.Right)
                    {
                        // Outer lanes can only move to the middle. If the middle has an obstacle
                        // ahead, a move right through to the far lane is tried when that obstacle
                        // starts far enough ahead to fit the first step.
                        tmpPos.x = GameController.Instance.GetMiddleLaneX();
                        left = CheckSideObstacle(tmpPos);
                        if (!left)
                        {
                            blockedByEnemy = CheckCharacter(tmpPos, Position.Middle, distCheckCharacter);
                            if (!blockedByEnemy)
                            {
                                Transform obstacleMidForwardTrans = CheckFrontObstacle(tmpPos, false);

                                if (obstacleMidForwardTrans == null || forceChangeLayer)
                                {
                                    if (FixPlayerBlocked()) { reachingPlayerBlocked = false; }
                                    directInputPrev = directInput;
                                    directInput = DirectionInput.Left;
                                }
                                else
                                {
                                    // Distance from the front of this car to the near end of the
                                    // middle-lane obstacle. With visibleDist 5 the threshold is 5
                                    // / 1.5 ≈ 3.33, or 7.5 / 1.5 = 5 while blocked.
                                    if ((reachingPlayerBlocked && obstacleMidForwardTrans.GetComponent<Item>().GetBoxMin().z - GetBoxMax().z > visibleDistDual / 1.5f) ||
                                        (!reachingPlayerBlocked && obstacleMidForwardTrans.GetComponent<Item>().GetBoxMin().z - GetBoxMax().z > visibleDist / 1.5f))
                                    {
                                        tmpPos.x = GameController.Instance.GetLeftLaneX();
                                        blockedByEnemy = CheckCharacter(tmpPos, Position.Left, distCheckCharacter);
                                        if (!blockedByEnemy && CheckFrontObstacle(tmpPos, false) == null || forceChangeLayer)
                                        {
                                            if (FixPlayerBlocked()) { reachingPlayerBlocked = false; }
                                            directInputPrev = directInput;
                                            directInput = DirectionInput.Left;
                                            // Queues the second step; the block at the top of the
                                            // else branch issues it once the first lane change has
                                            // finished.
                                            directInputNext = DirectionInput.Left;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (positionStand == Position.Left)
                    {
                        // Mirror of the right-lane branch: step to the middle, or on to the right
                        // lane when the middle obstacle is far enough ahead.
                        tmpPos.x = GameController.Instance.GetMiddleLaneX();
                        right = CheckSideObstacle(tmpPos);
                        if (!right)
                        {
                            blockedByEnemy = CheckCharacter(tmpPos, Position.Middle, distCheckCharacter);
                            if (!blockedByEnemy)
                            {
                                Transform obstacleMidForwardTrans = CheckFrontObstacle(tmpPos, false);

                                if (obstacleMidForwardTrans == null || forceChangeLayer)
                                {
                                    if (FixPlayerBlocked()) { reachingPlayerBlocked = false; }
                                    directInputPrev = directInput;
                                    directInput = DirectionInput.Right;
                                }
                                else
                                {
                                    if ((reachingPlayerBlocked && obstacleMidForwardTrans.GetComponent<Item>().GetBoxMin().z - GetBoxMax().z > visibleDistDual / 1.5f) ||
                                        (!reachingPlayerBlocked && obstacleMidForwardTrans.GetComponent<Item>().GetBoxMin().z - GetBoxMax().z > visibleDist / 1.5f))
                                    {
                                        tmpPos.x = GameController.Instance.GetRightLaneX();
                                        blockedByEnemy = CheckCharacter(tmpPos, Position.Right, distCheckCharacter);
                                        if (!blockedByEnemy && CheckFrontObstacle(tmpPos, false) == null || forceChangeLayer)
                                        {
                                            if (FixPlayerBlocked()) { reachingPlayerBlocked = false; }
                                            directInputPrev = directInput;
                                            directInput = DirectionInput.Right;
                                            directInputNext = DirectionInput.Right;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Cleared after every dodge attempt, so a forced change applies to one attempt
                    // only.
                    forceChangeLayer = false;
                }
            }
        }
    }

    private Transform CheckFrontObstacle(Vector3 origin, bool isCurrentLane)
    {
        // Own-lane window: visibleDist deep, starting minDist past the front of this car.
        // Neighbour lanes: visibleDistDual deep, starting at the front. Example with the front at
        // z 100: neighbour window 100 to 107.5.
        float distance = visibleDist;
        float myMinDist = minDist;
        if (!isCurrentLane)
        {
            distance = visibleDistDual;
            myMinDist = 0;
        }
        
        Vector3 max = GetBoxMax() + new Vector3(0, 0, distance);
        Vector3 min = GetBoxMax() + new Vector3(0, 0, myMinDist);
        
        // Check GamePatterns
        List<GameObject> objectControllerList = PatternSystem.instance.GetActiveObstacles();
        for (int i = 0; i < objectControllerList.Count; i++)
        {
            Item otherItem = objectControllerList[i].GetComponent<Item>();
            if (otherItem != null)
            {
                // The container clause does not depend on otherItem. When the car is over a
                // container and no falling obstacle covers the point 5 units ahead, the first item
                // in the list is returned as the obstacle.
                if (FrontObstacleCondition(origin, min, max, otherItem, isCurrentLane) || (overContainer && CheckFrontEmptyContainer(origin, 5f)))
                {
                    return otherItem.transform;
                }
            }
        }

        //Check EnemyRandom
        if(isCurrentLane)
        {
            objectControllerList = EnemyManager.Instance.GetAllRandomEnemies();
            for (int i = 0; i < objectControllerList.Count; i++)
            {
                Item otherItem = objectControllerList[i].GetComponent<Item>();
                if (otherItem != null)
                {
                    if (FrontObstacleCondition(origin, min, max, otherItem, isCurrentLane) || (overContainer && CheckFrontEmptyContainer(origin, 5f)))
                    {
                        return otherItem.transform;
                    }
                }
            }
        }

        //Check Special
        Item specialItem = EnemyManager.Instance.SpecialEnemy.GetComponent<Item>();
        if (specialItem != null)
        {
            if (FrontObstacleCondition(origin, min, max, specialItem, isCurrentLane) || (overContainer && CheckFrontEmptyContainer(origin, 5f)))
            {
                return specialItem.transform;
            }
        }

        return null;
    }

    private bool FrontObstacleCondition(Vector3 origin, Vector3 myMin, Vector3 myMax, Item it, bool isCurrentLane)
    {
        Vector3 max = it.GetBoxMax();
        Vector3 min = it.GetBoxMin();
        // Overlap is tested at the lane center and at both edges, 0.1 inside half the lane width.
        // With lanes 1.8 wide (GetSizeLaneX) the edges are 0.8 from the center.
        float distSizeLane = GameController.Instance.GetSizeLaneX() / 2 - 0.1f;
        bool hasRamp = it.IsRamp();
        // Example: with visibleDist 5, a ramp starting 4 units past this car's front is near and
        // one starting 6 units past it is not.
        bool nearRampFront = hasRamp && min.z - GetBoxMax().z < visibleDist; //can't avoid ramps when they are too far

        ControllerEnemyRandom enemyController = it.GetComponent<ControllerEnemyRandom>();

        // An item blocks if its x span covers the lane center or either edge point, so items that
        // only partly cover the lane still count.
        if ((max.x > origin.x && min.x < origin.x)||
            (max.x > origin.x - distSizeLane && min.x < origin.x - distSizeLane) ||
            (max.x > origin.x + distSizeLane && min.x < origin.x + distSizeLane))
        {
            // The four z cases: the item straddles the window start, straddles the window end,
            // lies inside the window, or covers all of it. In the own lane the first and last
            // cases are skipped, so an item already alongside the car's front is ignored there.
            if ((max.z > myMin.z && min.z < myMin.z && !isCurrentLane)||
                (max.z > myMax.z && min.z < myMax.z) ||
                (max.z < myMax.z && min.z > myMin.z) ||
                (max.z > myMax.z && min.z < myMin.z && !isCurrentLane ))
            {
                // A plain Obstacle counts unless it is a running rival car, so stopped rival cars
                // block. The moving, rolling, barricade, vertical and tunnel-wall types always
                // block.
                if ((it.typeItem == Item.TypeItem.Obstacle && (enemyController == null || !enemyController.IsRunning())) ||
                    (it.typeItem == Item.TypeItem.Moving_Obstacle || it.typeItem == Item.TypeItem.Cross_Moving_Obstacle ||
                        it.typeItem == Item.TypeItem.Obstacle_Roll || it.typeItem == Item.TypeItem.Obstacle_Barricade ||
                            it.typeItem == Item.TypeItem.Vertical_Obstacle || it.typeItem == Item.TypeItem.TunnelWall))
                {
                    // Ramps never block in the own lane, so the car drives onto them; in a
                    // neighbour lane they block only when near.
                    if ((!hasRamp || (nearRampFront && !isCurrentLane)))
                    {
                        // In the own lane, items with a falling part are ignored while this car is
                        // on a ramp.
                        if(!isCurrentLane || !(it.HasObstacleFall() && IsRamp()))
                        {
                            // While the car is over a container, items with a falling part are not
                            // treated as obstacles.
                            if((!overContainer || !it.HasObstacleFall()))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    private Transform CheckFrontRamp(Vector3 origin)
    {
        // Scans twice the normal look-ahead (10 units with the default), at the lane point given
        // by origin.x only, and returns the first ramp found; UpdateSpeed uses it to let the car
        // speed up.
        float distance = visibleDist * 2;
        Vector3 max = GetBoxMax() + new Vector3(0, 0, distance);
        Vector3 min = GetBoxMax();

        // Check Game Ramp
        List<GameObject> objectControllerList = PatternSystem.instance.GetActiveObstacles();
        for (int i = 0; i < objectControllerList.Count; i++)
        {
            Item otherItem = objectControllerList[i].GetComponent<Item>();
            if (otherItem != null)
            {
                bool otherIsRamp = otherItem.IsRamp();

                Vector3 tmpMax = otherItem.GetBoxMax();
                Vector3 tmpMin = otherItem.GetBoxMin();
                if (tmpMax.x > origin.x && tmpMin.x < origin.x)
                {
                    if ((tmpMax.z > min.z && tmpMin.z < min.z) ||
                        (tmpMax.z > max.z && tmpMin.z < max.z) ||
                        (tmpMax.z < max.z && tmpMin.z > min.z) ||
                        (tmpMax.z > max.z && tmpMin.z < min.z))
                    {
                        if (otherIsRamp)
                        {
                            return otherItem.transform;
                        }
                    }
                }
            }
        }

        return null;
    }

    private bool CheckFrontEmptyContainer(Vector3 origin, float distAtFront)
    {
        // Returns false as soon as an item with a falling part covers origin.x and straddles the z
        // point distAtFront past this car's front. It returns true otherwise, including when the
        // list is empty.
        Vector3 max = GetBoxMax() + new Vector3(0, 0, distAtFront);

        List<GameObject> objectControllerList = PatternSystem.instance.GetActiveObstacles();
        for (int i = 0; i < objectControllerList.Count; i++)
        {
            Item otherItem = objectControllerList[i].GetComponent<Item>();
            if (otherItem != null)
            {
                bool otherHasFall = otherItem.HasObstacleFall();

                Vector3 tmpMax = otherItem.GetBoxMax();
                Vector3 tmpMin = otherItem.GetBoxMin();
                if (otherHasFall && tmpMax.x > origin.x && tmpMin.x < origin.x)
                {
                    if (tmpMax.z > max.z && tmpMin.z < max.z)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    private bool CheckSideObstacle(Vector3 origin)
    {
        // Side checks use this car's own z extent moved to the target lane's x, so they find
        // anything alongside the car there.
        Vector3 max = GetBoxMax();
        Vector3 min = GetBoxMin();

        // Check Game Patterns
        List<GameObject> objectControllerList = PatternSystem.instance.GetActiveObstacles();
        for (int i = 0; i < objectControllerList.Count; i++)
        {
            Item otherItem = objectControllerList[i].GetComponent<Item>();
            if (otherItem != null)
            {
                // As in CheckFrontObstacle, the container clause ignores otherItem and makes any
                // listed item count as a side obstacle. Here the probe point is the car's front
                // (distance 0).
                if (SideObstacleCondition(origin, min, max, otherItem) || (overContainer && CheckFrontEmptyContainer(origin, 0f)))
                {
                    return true;
                }
            }
        }

        // Check EnemyRandom
        objectControllerList = EnemyManager.Instance.GetAllRandomEnemies();
        for (int i = 0; i < objectControllerList.Count; i++)
        {
            Item otherItem = objectControllerList[i].GetComponent<Item>();
            if (otherItem != null)
            {
                if (SideObstacleCondition(origin, min, max, otherItem) || (overContainer && CheckFrontEmptyContainer(origin, 0f)))
                {
                    return true;
                }
            }
        }

        //Check Special
        Item specialItem = EnemyManager.Instance.SpecialEnemy.GetComponent<Item>();
        if (specialItem != null)
        {
            if (SideObstacleCondition(origin, min, max, specialItem) || (overContainer && CheckFrontEmptyContainer(origin, 0f)))
            {
                return true;
            }
        }

        return false;
    }

    private bool SideObstacleCondition(Vector3 origin, Vector3 myMin, Vector3 myMax, Item it)
    {
        Vector3 max = it.GetBoxMax();
        Vector3 min = it.GetBoxMin();
        
        ControllerEnemyRandom enemyController = it.GetComponent<ControllerEnemyRandom>();

        // Only the center point of the target lane is tested, unlike the three points used for
        // front checks.
        if (max.x > origin.x && min.x < origin.x)
        {
            if ((max.z > myMin.z && min.z < myMin.z) ||
                (max.z > myMax.z && min.z < myMax.z) ||
                (max.z < myMax.z && min.z > myMin.z) ||
                (max.z > myMax.z && min.z < myMin.z)) 
            {
                if ((it.typeItem == Item.TypeItem.Obstacle && (enemyController == null || !enemyController.IsRunning())) ||
                    (it.typeItem == Item.TypeItem.Moving_Obstacle || it.typeItem == Item.TypeItem.Cross_Moving_Obstacle ||
                        it.typeItem == Item.TypeItem.Obstacle_Roll || it.typeItem == Item.TypeItem.Obstacle_Barricade ||
                            it.typeItem == Item.TypeItem.Vertical_Obstacle || it.typeItem == Item.TypeItem.TunnelWall)) 
                {
                    // Items with a falling part do not block sideways while the car is over a
                    // container.
                    if (!overContainer || !it.HasObstacleFall())
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    private bool CheckCharacter(Vector3 origin, Position originStand, float dist)
    {
        // Matches characters by lane state (GetPositionStand) rather than x, so a character still
        // changing lanes counts in the lane it reports.
        Vector3 max = GetBoxMax();
        Vector3 min = GetBoxMin();

        Controller controller = GameController.Instance.GetPlayerController();
        Vector3 tmpMax = controller.GetBoxMax();
        Vector3 tmpMin = controller.GetBoxMin();

        if (CheckCharacterCondition(controller, originStand, dist, max, min, tmpMax, tmpMin))
        {
            return true;
        }

        for (int i = 0; i < GameController.Instance.GetEnemyRandomController().Count; i++)
        {
            ControllerEnemyRandom e = GameController.Instance.GetEnemyRandomController()[i];
            tmpMax = e.GetBoxMax();
            tmpMin = e.GetBoxMin();

            // This car is skipped by comparing positions; stopped rival cars are left to the
            // obstacle checks.
            if (e.transform.position != transform.position && e.IsRunning() && CheckCharacterCondition(e, originStand, dist, max, min, tmpMax, tmpMin))
            {
                return true;
            }
        }

        // The XL rival car is checked separately with the same rules.
        ControllerEnemyRandom eXL = GameController.Instance.GetEnemyRandomControllerXL();
        tmpMax = eXL.GetBoxMax();
        tmpMin = eXL.GetBoxMin();

        if (eXL.transform.position != transform.position && eXL.IsRunning() && CheckCharacterCondition(eXL, originStand, dist, max, min, tmpMax, tmpMin))
        {
            return true;
        }

        return false;
    }

    private bool CheckCharacterCondition(Controller character, Position originStand, float dist, Vector3 myMax, Vector3 myMin, Vector3 max, Vector3 min)
    {
        bool ret;
        if (character.GetPositionStand() == originStand)
        {
            // True for a character in the same lane that overlaps this car in z, or whose box
            // starts less than dist ahead of this car's front or ends less than dist behind its
            // back. Example with dist 1: this car's front at 10 and the other's back at 10.6 gives
            // -0.6, within 1, so true.
            if((myMax.z - min.z < 0 && Mathf.Abs(myMax.z - min.z) < dist) || 
                    (myMin.z - max.z > 0 && myMin.z - max.z < dist) ||
                    (max.z > myMin.z && min.z < myMin.z) ||
                    (max.z > myMax.z && min.z < myMax.z) ||
                    (max.z < myMax.z && min.z > myMin.z) ||
                    (max.z > myMax.z && min.z < myMin.z ))
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
        }
        else
        {
            ret = false;
        }
        return ret;
    }

    private bool CheckBackCharacter(Vector3 origin, Position originStand, float dist)
    {
        // World z of the back of this car's box. The characters' transform positions are compared
        // with it, not their boxes.
        float myZPos = transform.position.z + GetBoxCenter().z - GetBoxSize().z / 2;

        if (GameController.Instance.GetPlayerController().GetPositionStand() == originStand)
        {
            // True when the player's position lies behind the back of this car by less than dist.
            // Example: back at 50 and player at 47 gives 3, within the 5 used by ReachingPlayer.
            if (myZPos - GameController.Instance.GetPlayerController().transform.position.z < dist &&
                        myZPos - GameController.Instance.GetPlayerController().transform.position.z > 0)
            {
                return true;
            }
        }

        for (int i = 0; i < GameController.Instance.GetEnemyRandomController().Count; i++)
        {
            ControllerEnemyRandom e = GameController.Instance.GetEnemyRandomController()[i];
            if (e.transform.position != transform.position && e.IsRunning() && e.GetPositionStand() == originStand)
            {
                // Same test for each running rival car in that lane other than this one.
                if (myZPos - e.transform.position.z < dist &&
                            myZPos - e.transform.position.z > 0)
                {
                    return true;
                }
            }
        }

        ControllerEnemyRandom eXL = GameController.Instance.GetEnemyRandomControllerXL();
        if (eXL.transform.position != transform.position && eXL.IsRunning() && eXL.GetPositionStand() == originStand)
        {
            if (myZPos - eXL.transform.position.z < dist &&
                        myZPos - eXL.transform.position.z > 0)
            {
                return true;
            }
        }

        return false;
    }

    private void CheckLeftOut()
    {
        float distForGetOut = 5.0f;
        // Retires the car once the camera is more than 5 units past it in z.
        if (GameController.Instance.cameraFol.transform.position.z - distForGetOut > transform.position.z)
        {
            // Limited to cars still active, so parked pool cars are not stopped again every frame.
            if (PhysicsEnabled() || IsRunning())
            {
                Stop();
                DisablePhysics();
            }
        }
    }

    /// <summary>
    /// Rejects a spawn point whose lane center falls inside the x span of a blocking item and
    /// within a widened z span around it. The margin added after the item is extraNearCrossDistZ
    /// and the margin before it is extraNearCrossDistZMin.
    /// </summary>
    private bool ValidatePos(Vector3 pos)
    {
        List<GameObject> objectControllerList = PatternSystem.instance.GetActiveObstacles();
        for (int i = 0; i < objectControllerList.Count; i++)
        {
            Item it = objectControllerList[i].GetComponent<Item>();
            Vector3 max = it.GetBoxMax();
            Vector3 min = it.GetBoxMin();
            ControllerEnemyRandom enemyController = it.GetComponent<ControllerEnemyRandom>();

            float extraNearCrossDistZ = 0, extraNearCrossDistZMin = 0;

            if(it.HasObstacleFall())
            {
                // Items with a falling part are kept 20 car lengths clear on both sides.
                extraNearCrossDistZ = GetBoxSize().z*20;
                extraNearCrossDistZMin = GetBoxSize().z*20;
            }
            else if (it.typeItem == Item.TypeItem.Cross_Moving_Obstacle)
            {
                extraNearCrossDistZ = GameController.Instance.nearCrossDistAfter + 10;
                extraNearCrossDistZMin = GameController.Instance.nearCrossDistBefore + 10;
            }
            else
            {
                // Example: car length 4 and a plain obstacle spanning z 100 to 110 rejects spawn
                // points from 60 to 130.
                extraNearCrossDistZ = GetBoxSize().z * 5;
                extraNearCrossDistZMin = GetBoxSize().z * 10;
            }

            if (max.x > pos.x && min.x < pos.x && max.z + extraNearCrossDistZ > pos.z && min.z - extraNearCrossDistZMin < pos.z)
            {
                if ((it.typeItem == Item.TypeItem.Obstacle && (enemyController == null || !enemyController.IsRunning())) || 
                    (it.typeItem == Item.TypeItem.Moving_Obstacle || it.typeItem == Item.TypeItem.Cross_Moving_Obstacle 
                    || it.typeItem == Item.TypeItem.Obstacle_Roll || it.typeItem == Item.TypeItem.Obstacle_Barricade 
                    || it.typeItem == Item.TypeItem.Vertical_Obstacle || it.typeItem == Item.TypeItem.TunnelWall))
                {
                    return false;
                }
            }
        }
        
       
        List<GameObject> randomEnemies = EnemyManager.Instance.GetAllRandomEnemies();
        for (int i = 0; i < randomEnemies.Count; i++)
        {
            // Rival cars are told apart from this one by GameObject name, so each pooled car needs
            // a distinct name.
            if(randomEnemies[i].name != gameObject.name)
            {
                Item it = randomEnemies[i].GetComponent<Item>();
                Vector3 max = it.GetBoxMax();
                Vector3 min = it.GetBoxMin();
                // One car length of margin before and after every other rival car.
                float extraCoverDist = GetBoxSize().z; //cover player

                if (max.x > pos.x && min.x < pos.x && max.z + extraCoverDist > pos.z && min.z - extraCoverDist < pos.z)
                {
                    return false;
                }
            }
        }
        
        
        GameObject specialOj = EnemyManager.Instance.SpecialEnemyObject;
        // Same one-car-length margin around the special enemy, unless it is this object.
        if(specialOj.name != gameObject.name)
        {
            Item special = specialOj.GetComponent<Item>();
            Vector3 max = special.GetBoxMax();
            Vector3 min = special.GetBoxMin();
            float extraCoverDist = GetBoxSize().z;

            if (max.x > pos.x && min.x < pos.x && max.z + extraCoverDist > pos.z && min.z - extraCoverDist < pos.z)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsReachingPlayer()
    {
        return reachingPlayer;
    }

    private void ReachingPlayer()
    {
        if(reachingPlayer)
        {
            // The magnet turns on once the car is less than 30 units ahead of the player, and only
            // during the reaching phase; Stop turns it off.
            if (magnet != null && !magnet.activeSelf)
            {
                if (transform.position.z - GameController.Instance.GetPlayerController().transform.position.z < 30)
                {
                    magnet.SetActive(true);
                }
            }
            // Only sets the flag; FixPlayerBlocked, a lane change or the end of the reaching phase
            // clears it.
            if (CheckBackCharacter(transform.position, positionStand, distCheckBackCharacter))
            {
                reachingPlayerBlocked = true;
            } 
        }
    }

    private bool FixPlayerBlocked()
    {
        // Uses a wider radius (8) than ReachingPlayer. When nothing is within it, the blocked flag
        // is cleared as a side effect.
        if(CheckBackCharacter(transform.position, positionStand, distCheckBackCharacter + 3))
        {
            // A dodge is forced only if the car is blocked, is moving faster than the base speed
            // minus one GameController step, and is not on a ramp.
            return reachingPlayerBlocked && speedMove > GameAttribute.gameAttribute.GetSpeedWithoutEffects() - GameController.Instance.speedAdd && !IsRamp();
        }
        else
        {
            reachingPlayerBlocked = false;
            return false;
        }
    }

    protected override void UpdateSpeed()
    {
        // After life runs out, the car waits a random 0.1 to 0.5 s, then skids and sheds 1/50 of
        // its starting speed per call. Example: from 40 it loses 0.8 per call and drops to 5 or
        // below after 44 calls.
        if (GameAttribute.gameAttribute.life <= 0)
        {
            if (skidTime == -1)
            {
                skidTime = Time.time;
                skidWait = Random.Range(0.1f, 0.5f);
            }
            else if (Time.time - skidTime >= skidWait)
            {
                Skid();
                if (speedMove > 5)
                {
                    if (speedEnd == -1)
                    {
                        speedEnd = speedMove;
                    }
                    if (speedMove - speedEnd / 50 > 0)
                    {
                        speedMove -= speedEnd / 50;
                    }
                }
                else
                {
                    // Below speed 5 the car stops with the skid torque and no hit direction; Dead
                    // then hands it to physics.
                    hitDir = Vector3.zero;
                    SetTorqueMag(GetTorqueMagSkid());
                    Stop();
                }
            }
        }
        else if (reachingPlayer)
        {
            // Shifts the target by the player's movement since the last call, keeping the same
            // offset ahead of the player.
            zReach += GameController.Instance.GetPlayerController().transform.position.z - zPlayer;
            zPlayer = GameController.Instance.GetPlayerController().transform.position.z;
            if (transform.position.z > zReach)
            {
                Transform frontRamp = CheckFrontRamp(transform.position);
                // Speeds up, capped at the base speed, while blocking someone, near or on a ramp,
                // or near a crossroad, so the car does not stall there.
                if (reachingPlayerBlocked || frontRamp != null || IsRamp() || IsNearCrossRoad(GameController.Instance.nearCrossDistBefore, GameController.Instance.nearCrossDistAfter))
                {
                    float speedToAdd = speedAdd * 2;
                    if (speedMove + speedToAdd < GameAttribute.gameAttribute.GetSpeedWithoutEffects())
                    {
                        speedMove += speedToAdd;
                    }
                    else
                    {
                        speedMove = GameAttribute.gameAttribute.GetSpeedWithoutEffects();
                    }
                }
                else
                {
                    // Otherwise it slows by speedAdd each call, floored at half the base speed, or
                    // a third in the tutorial. Example: base 30 gives a floor of 15, or 10 in the
                    // tutorial.
                    float speedDamp = 0;
                    if(GameController.Instance.IsDoingTutorial())
                    {
                        speedDamp = GameAttribute.gameAttribute.GetSpeedWithoutEffects() / 3;
                    }
                    else
                    {
                        speedDamp = GameAttribute.gameAttribute.GetSpeedWithoutEffects() / 2;
                    }

                    if (speedMove - speedAdd > speedDamp)
                    {
                        speedMove -= speedAdd;
                    }
                    else
                    {
                        speedMove = speedDamp;
                    }
                }
            }
            else
            {
                // The car has fallen back to the player, so the reaching phase ends and the time
                // is recorded for the stay logic below.
                reachingPlayer = false;
                reachingPlayerBlocked = false;
                reachedPlayerTime = GameController.Instance.raceTime;
            }
        }
        else
        {
            // Target is the lower of the current game speed and the base speed without effects.
            float charSpeed;
            if (GameAttribute.gameAttribute.speed < GameAttribute.gameAttribute.GetSpeedWithoutEffects())
            {
                charSpeed = GameAttribute.gameAttribute.speed;
            }
            else
            {
                charSpeed = GameAttribute.gameAttribute.GetSpeedWithoutEffects();
            }

            // Early in the race, once the car has stayed near the player for longer than
            // enemyStayDuration, it loses 0.1 speedAdd per call with no floor.
            if (GameController.Instance.raceTime < GameController.Instance.enemyStayTime && !GameController.Instance.IsDoingTutorial() && 
                !reachingPlayer && GameController.Instance.raceTime - reachedPlayerTime > GameController.Instance.enemyStayDuration)
            {
                speedMove -= speedAdd * 0.1f;
            }
            else if (speedMove + speedAdd < charSpeed)
            {
                speedMove += speedAdd * 2;
            }
            else
            {
                speedMove = charSpeed;
            }
        }
    }

    private void Skid()
    {
        // The angle is drawn once per run (Run resets it to 0). Integer Random.Range gives 30 to
        // 59 degrees: negative from the right lane, positive from the left, either sign at random
        // from the middle.
        if (angleSkid == 0)
        {
            if (GetPositionStand() == Position.Right)
            {
                angleSkid = -Random.Range(30, 60);
            }
            else if (GetPositionStand() == Position.Left)
            {
                angleSkid = Random.Range(30, 60);
            }
            else if (GetPositionStand() == Position.Middle)
            {
                if (Random.Range(0, 2) == 0)
                {
                    angleSkid = -Random.Range(30, 60);
                }
                else
                {
                    angleSkid = Random.Range(30, 60);
                }
            }
        }
        // Turns the yaw toward the skid angle a little each frame, at a rate of 10 times the frame
        // time.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(
            transform.localRotation.eulerAngles.x,
            angleSkid,
            transform.localRotation.eulerAngles.z), 10 * Time.deltaTime);
    }

    private void FixHeight()
    {
        float heightForRun = GetBoxSize().y / 2 - GetBoxCenter().y;
        // Only during the reaching phase: the car is lifted back to its running height if it has
        // sunk below it, never pushed down.
        if (reachingPlayer)
        {
            if (transform.position.y < heightForRun)
            {
                transform.position = new Vector3(transform.position.x, heightForRun, transform.position.z);
            }
        }
    }

    protected override void EnemyHit(Transform other)
    {
        // Traffic cars are Controllers too, so they are told apart first.
        if (other.GetComponent<Controller>() != null && other.GetComponent<ControllerEnemyRandom>() == null)
        {
            // A hit from a sprinting or boosted controller leaves the car without dead physics for
            // this stop.
            if (other.GetComponent<Controller>().IsSprintActive() || other.GetComponent<Controller>().IsImpulseActive()) { deadPhysics = false; }
            // The other controller's box top is passed on so Stop can tell whether this car landed
            // on it.
            Stop(other.GetComponent<Controller>().GetBoxMax());
        }
        else if(other.GetComponent<ControllerEnemyRandom>() != null)
        {
            // A collision with another rival car is handed to the item logic, as long as this car
            // is running.
            GetItem(other.GetComponent<Item>());
        }
    }

    private bool AboveHit(Vector3 otherMax)
    {
        // True when this car is airborne or raised more than 0.3 above the ground and its bottom
        // is above the other's top minus 0.3. Example: other top 1.5 and this bottom 1.3 gives 1.3
        // > 1.2. Stop without an argument compares against height 0.
        return (!IsGrounded() || GetGroundHeight() > 0.3) && GetBoxMin().y > otherMax.y - 0.3;
    }

    public bool IsRunning()
    {
        return running;
    }

    public bool isAvailable()
    {
        return !IsRunning() && !PhysicsEnabled();
    }

    public bool StopByPlayer()
    {
        return stopByPlayer;
    }

    public void SetCrossRoad(Building c)
    {
        crossRoad = c;
    }

    private bool IsNearCrossRoad(float beforeDistZ, float afterDistZ)
    {
        // True when this car's z span overlaps the crossroad's cross zone, widened by beforeDistZ
        // in front of it and afterDistZ behind it.
        return crossRoad != null && (GetBoxMax().z >= crossRoad.GetCrossMin().z - beforeDistZ && GetBoxMin().z <= crossRoad.GetCrossMax().z + afterDistZ);
    }

    private bool OverContainer()
    {
        List<GameObject> objectControllerList = PatternSystem.instance.GetActiveObstacles();
        for (int i = 0; i < objectControllerList.Count; i++)
        {
            Item otherItem = objectControllerList[i].GetComponent<Item>();
            Vector3 max = otherItem.GetBoxMax();
            Vector3 min = otherItem.GetBoxMin();
            Vector3 myMax = GetBoxMax();
            Vector3 myMin = GetBoxMin();
            bool otherHasFall = otherItem.HasObstacleFall();

            Vector3 myPos = transform.position;
            myPos.x = GetCurrentLaneX();

            // True when a plain Obstacle with a falling part covers the current lane center and
            // overlaps this car's z span.
            if (max.x > myPos.x && min.x < myPos.x)
            {
                if ((max.z > myMin.z && min.z < myMin.z) ||
                    (max.z > myMax.z && min.z < myMax.z) ||
                    (max.z < myMax.z && min.z > myMin.z) ||
                    (max.z > myMax.z && min.z < myMin.z) )
                {
                    if (otherItem.typeItem == Item.TypeItem.Obstacle && otherHasFall)
                    {
                        return true;
                    }
                }
            }
        }   

        return false;
    }

    public void GiveCoin()
    {
        // One coroutine per coin, started by name so Run can cancel them all with
        // StopCoroutine("UseAbsorb").
        for(int i=0; i<giveCoin.Length; i++)
        {
            StartCoroutine("UseAbsorb", i);
        }
    }

    public IEnumerator UseAbsorb(int coinNum)
    {
        float iniT = Time.time;

        // Staggers the coins 0.08 s apart by index: coin 0 leaves at once and coin 3 after 0.24 s.
        while (Time.time - iniT < 0.08f * coinNum)
        {
            if (Time.timeScale == 0)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return null;
            }
        }


        GameObject coin = giveCoin[coinNum];
        // One tenth of the starting scale per axis, removed each frame once the coin is within 1.5
        // units of the player.
        float scX = coin.transform.localScale.x / 10;
        float scY = coin.transform.localScale.y / 10;
        float scZ = coin.transform.localScale.z / 10;
        Controller player = GameController.Instance.GetPlayerController();
        player.particles.EnableCoinEnemy(coin.transform.position + new Vector3(0, 0, 2));

        bool isLoop = true;
        float speed = 0;
        float maxSpeed = GameAttribute.gameAttribute.speed * 2;
        while (isLoop)
        {
            // Pulls the coin toward a point 0.5 above the player. The lerp factor grows by
            // speed/30 each frame up to twice the game speed, so the coin accelerates as it goes.
            coin.transform.position = Vector3.Lerp(coin.transform.position, player.transform.position + new Vector3(0, 0.5f, 0), speed * Time.smoothDeltaTime);
            if (speed < maxSpeed)
            {
                speed += (GameAttribute.gameAttribute.speed) / 30;
            }
            if (Vector3.Distance(player.transform.position, coin.transform.position) < 1.5f)
            {
                coin.transform.localScale -= new Vector3(scX, scY, scZ);
            }
            // The flight ends only when the coin is inside the player's bounds; Run later restores
            // the coin's position, scale and active state.
            if (player.InsideBounds(coin.transform.position))
            {
                isLoop = false;
                CoinSoundManager.Instance.PlayGetCoin();
            }
            if (Time.timeScale == 0)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return null;
            }
        }
        coin.SetActive(false);
    }

    /// <summary>
    /// Empty hook called every live frame from UpdateAction; a subclass can override it to animate
    /// lights.
    /// </summary>
    protected virtual void UpdateHeadLights()
    {

    }
}
