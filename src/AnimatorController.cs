/*
 * Drives a character model's Animator and up to three optional wheel Animators through named
 * parameters. Init, run from Awake, takes the Animator from the model of whichever of three
 * controller components is attached. Each state method first clears the bool recorded by the
 * previous state method, sets its own bool, then records it, so at most one of these state bools
 * stays true at a time. Wheel Animators are stopped through their dead bool in idle, dead and fall
 * and restarted in run. Pause and Resume enable or disable them together with the character.
 */
using UnityEngine;

public class AnimatorController : MonoBehaviour {

    private const string animatorIdle = "idle"; 
	private const string animatorRun = "run"; 
	private const string animatorDead = "dead";
	private const string animatorSwapLeft = "swapLeft"; 
	private const string animatorSwapRight = "swapRight"; 
	private const string animatorHit = "hit";
	private const string animatorJump = "jump";
	private const string animatorRoll = "roll";
	private const string animatorFall = "fall";
	private const string animatorSpeed = "speed";
    private const string animatorRandomJump = "randomJump";
    private const string animatorWheelHit = "hitEnemy";

	/// <summary>
	/// Set in Init from the controller's model; every method below uses it without a null check, so
	/// Init must have found a controller first.
	/// </summary>
	Animator characterAnimator;         
    
    //-ENEMY CAR VARS
    public Animator wheelAnimatorFront;
    /// <summary>
    /// The wheel Animators are optional: each use checks for null, so a character without wheels
    /// can leave them unassigned.
    /// </summary>
    public Animator wheelAnimatorRear;
    public Animator wheelAnimatorExtra;

	/// <summary>
	/// Name of the bool set by the most recent state method; empty means no bool is waiting to be
	/// cleared.
	/// </summary>
	string lastStateVar = string.Empty;

	void Awake()
	{
		Init();
	}

	public void Init()
	{
		// Checks the three controller types in this order and takes the first one found; if none
		// is attached, characterAnimator stays null.
		if (transform.GetComponent<Controller>() != null) 
		{
			characterAnimator = transform.GetComponent<Controller>().GetModel().GetComponent<Animator>();
		} else 			
		if (transform.GetComponent<ControllerEnemyFollow>() != null) 
		{
			characterAnimator = transform.GetComponent<ControllerEnemyFollow>().GetModel().GetComponent<Animator>();
		} else 			
		if (transform.GetComponent<ControllerEnemyRandom>() != null) 
		{
			characterAnimator = transform.GetComponent<ControllerEnemyRandom>().GetModel().GetComponent<Animator>();
		}
	}

	public void Pause()
	{
        characterAnimator.enabled = false;

        if (wheelAnimatorFront != null)
            wheelAnimatorFront.enabled = false;
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.enabled = false;
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.enabled = false;
	}

	public void Resume()
	{
        characterAnimator.enabled = true;

        if (wheelAnimatorFront != null)
            wheelAnimatorFront.enabled = true;
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.enabled = true;
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.enabled = true;
	}

	public void UpdateSpeed()
	{
		// Speed is updated only while the run or hit bool is set, so other states keep the speed
		// value they last had.
		if (characterAnimator.GetBool(animatorRun) || characterAnimator.GetBool(animatorHit)) 
		{
            characterAnimator.SetFloat(animatorSpeed, GameAttribute.gameAttribute.speed);
		}
	}

	public void PlayerIdle()
	{
		ResetLastStateVar();

		// The idle state sets the wheel animators' dead bool, which stops the wheels while
		// standing.
		characterAnimator.SetBool(animatorIdle, true);
        if(wheelAnimatorFront != null)
            wheelAnimatorFront.SetBool(animatorDead, true);
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.SetBool(animatorDead, true);
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.SetBool(animatorDead, true);
		
		SetLastStateVar(animatorIdle);
	}

	public void CharacterRun()
	{
		ResetLastStateVar();

        // Speed is written before the run bool is raised, as in CharacterHit, so the run state
        // starts with the current game speed.
        characterAnimator.SetFloat(animatorSpeed, GameAttribute.gameAttribute.speed);
		characterAnimator.SetBool(animatorRun, true);
        if (wheelAnimatorFront != null)
            wheelAnimatorFront.SetBool(animatorDead, false);
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.SetBool(animatorDead, false);
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.SetBool(animatorDead, false);

		SetLastStateVar(animatorRun);
	}

	public void CharacterDead()
	{
        // Wheels are stopped directly here, whatever the previous state was, since
        // ResetLastStateVar only touches the character Animator.
        if (wheelAnimatorFront != null)
            wheelAnimatorFront.SetBool(animatorDead, true);
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.SetBool(animatorDead, true);
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.SetBool(animatorDead, true);

		ResetLastStateVar();

		characterAnimator.SetBool(animatorDead, true);

		SetLastStateVar(animatorDead);
    }

    public void CharacterSwapLeft()
    {
        ResetLastStateVar();

        characterAnimator.SetBool(animatorSwapLeft, true);

        SetLastStateVar(animatorSwapLeft);
    }

    public void CharacterSwapRight()
    {
        ResetLastStateVar();

        characterAnimator.SetBool(animatorSwapRight, true);

        SetLastStateVar(animatorSwapRight);
    }

	public void CharacterHit()
	{
		ResetLastStateVar();

        characterAnimator.SetFloat(animatorSpeed, GameAttribute.gameAttribute.speed);
		characterAnimator.SetBool(animatorHit, true);

		SetLastStateVar(animatorHit);
	}

    public void CharacterJump(bool isNitroActive)
	{
		ResetLastStateVar();

        // With int bounds the upper bound is excluded, so randomJump is 0 to 9; with nitro active
        // it is forced to 0, which always selects the same jump variant.
        int randomJump = UnityEngine.Random.Range(0, 10);

        if (isNitroActive)
        {
            randomJump = 0;
        }

        characterAnimator.SetInteger(animatorRandomJump, randomJump);
		characterAnimator.SetBool(animatorJump, true);
		
		SetLastStateVar(animatorJump);
	}

	public void CharacterRoll()
	{
		ResetLastStateVar();

		characterAnimator.SetBool(animatorRoll, true);

		SetLastStateVar(animatorRoll);
	}

	public void CharacterFall()
	{
        // Falling stops the wheels the same way death does.
        if (wheelAnimatorFront != null)
            wheelAnimatorFront.SetBool(animatorDead, true);
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.SetBool(animatorDead, true);
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.SetBool(animatorDead, true);

        ResetLastStateVar();

		characterAnimator.SetBool(animatorFall, true);

		SetLastStateVar(animatorFall);
	}

	private void SetLastStateVar(string animatorVar)
	{
		lastStateVar = animatorVar;
	}

	private void ResetLastStateVar()
	{
		// Only a recorded bool is cleared. For example, after CharacterJump lastStateVar is jump,
		// so the next state method sets jump to false before raising its own bool.
		if (lastStateVar != string.Empty) 
		{
			characterAnimator.SetBool(lastStateVar, false);

			lastStateVar = string.Empty;
		}
	}

	public void StopAnimation(){
		// Only the character Animator is stopped; the wheel Animators are left as they are.
		characterAnimator.Stop();
	}
}
