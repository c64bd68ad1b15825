/*
 * Animates a shared set of materials and scene render settings to create a curved-world look and a
 * repeating day/night weather cycle. Start records the starting offset, brightness, fog red and
 * cloud alpha. InitCurve then pushes these values to every material and starts the ChangeCurve
 * coroutine. About every 0.1 seconds of game time, that loop moves the horizontal curve offset
 * toward a randomly chosen target while a game is running. If dayNight is set, it also calls
 * UpdateNight, which fades brightness, skybox blend, fog and cloud colour into night and back to
 * day. UpdateNight also switches rain or snow, lightning and rain sound on and off, and holds them
 * back while the player is in a tunnel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SettingMaterial : MonoBehaviour
{
    public enum Weather
    {
        Rain, 
        Snow, 
    }

    /// <summary>
    /// A percentage chance, rolled once per tick, of picking a new curve direction. The roll
    /// happens only once offset.x is within 5 units of the current target.
    /// </summary>
    public float changeOffsetXOdds = 5f;
    /// <summary>
    /// Scales dir into the target for offset.x. Because dir runs from -1 to 2, the target runs from
    /// -maxOffsetX to twice maxOffsetX.
    /// </summary>
    public float maxOffsetX = 100f;
    public bool diffuseShader = false;
    /// <summary>
    /// Only the x component is animated. The other components keep whatever value was set on the
    /// component.
    /// </summary>
    public Vector4 offset;
    public bool curveShader = true;
    public bool dayNight = true;
    private Weather nightMode = Weather.Rain;

    /// <summary>
    /// brightness is the live value that fades. brightnessIni holds the full-day level, and night
    /// is reached once brightness falls to brightnessMin or below.
    /// </summary>
    public float brightness = 2.78f;
    public float brightnessMin = 1.5f;
    /// <summary>
    /// Durations are in seconds. dayDuration is how long full day lasts before dusk starts, and
    /// nightDuration is how long full night lasts before dawn starts.
    /// </summary>
    public float nightDuration = 30f;
    public float dayDuration = 60f;
    public Material[] materials;
    public static SettingMaterial instance;

    private float brightnessIni;
    private Vector4 offsetIni;
    private float dir = 0f;
    /// <summary>
    /// Step applied to offset.x per tick. At one tick per 0.1 s this is about 5 units per second.
    /// </summary>
    private float inc = 0.5f;
    private float updateTime;
    /// <summary>
    /// nightTime and dayTime hold the time at which the dusk or dawn fade begins. A value of -1
    /// switches that phase off, and the code only ever leaves one of them positive.
    /// </summary>
    private float nightTime;
    private float dayTime;
    private float skyboxBlend = 0f;
    private float skyboxBlendInc = 0.01f;
    /// <summary>
    /// Per-tick steps for the fades. With the defaults, brightness drops from 2.78 to 1.5 in 128
    /// steps of 0.01, about 13 seconds. Over those steps the skybox blend rises and fog and cloud
    /// colours darken by one step each.
    /// </summary>
    private float brightnessInc = 0.01f;
    private float fogInc = 0.01f;
    private float fogIniR;
    private ParticleSystem clouds;
    private float cloudsAlpha;
    private float cloudInc = 0.007f;
    public float distance = 100f;

    /// <summary>
    /// During dawn, weather and rain sound are switched off once brightness rises above
    /// brightnessIni minus this value, which is 2.28 with the defaults.
    /// </summary>
    private float partFactor = 0.5f;
    /// <summary>
    /// True while weather is being held back because the player was in a tunnel at night.
    /// </summary>
    private bool doingTunnel;

    /// <summary>
    /// lightningTime counts seconds that lightning has been active and drives when thunder plays in
    /// ThunderSound.
    /// </summary>
    private float lightningTime;
    private float lastTime;
    private float lastLightningTime;

    void Awake()
    {
        // Set in Awake so other scripts can reach the instance in their own Start.
        instance = this;
    }

    void Start()
    {
        offsetIni = offset;
        brightnessIni = brightness;

        fogIniR = RenderSettings.fogColor.r;

        // Requires GameController.Instance and its cloud particles to already exist when Start
        // runs.
        clouds = GameController.Instance.cloudParticles.GetComponent<ParticleSystem>();
        cloudsAlpha = clouds.startColor.a;

        // With curveShader off, nothing is initialised and the coroutine never starts, so the
        // day/night cycle does not run either.
        if (curveShader)
        {
            InitCurve();
            StartCoroutine(ChangeCurve());
        }
    }

    private void InitCurve()
    {
        InitNight();

        UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetVector("_QOffset", offset);
            materials[i].SetFloat("_Brightness", brightness);
            materials[i].SetFloat("_Dist", distance);
            // Copies each material's main texture tiling and offset into shader vectors.
            materials[i].SetVector("_TexTiling", materials[i].GetTextureScale("_MainTex"));
            materials[i].SetVector("_TexOffset", materials[i].GetTextureOffset("_MainTex"));
        }

        RenderSettings.skybox.SetFloat("_Blend", skyboxBlend);
    }

    /// <summary>
    /// Restores only the curve offset. It re-sends the current brightness and skybox blend without
    /// resetting them.
    /// </summary>
    public void ResetCurve()
    {
        offset = offsetIni;

        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetVector("_QOffset", offset);
            materials[i].SetFloat("_Brightness", brightness);
        }

        RenderSettings.skybox.SetFloat("_Blend", skyboxBlend);
    }

    IEnumerator ChangeCurve()
    {
        while (true)
        {
            if (GameAttribute.gameAttribute != null
                && !GameAttribute.gameAttribute.pause 
                && GameAttribute.gameAttribute.isPlaying 
                && GameAttribute.gameAttribute.life > 0)
            {
                // Picks a new direction only when offset.x is near the current target and the
                // random roll succeeds. That is a 5% chance per tick with the defaults.
                if (Math.Abs(offset.x - maxOffsetX * dir) < 5f && UnityEngine.Random.Range(0f, 100f) < changeOffsetXOdds)
                    dir = UnityEngine.Random.Range(-1f, 2f);

                float targetOffsetX = maxOffsetX * dir;

                // Moves one step and stops within inc of the target, so offset.x never oscillates
                // around it. For example, with offset.x at 49.8 and a target of 50, neither test
                // passes, so it stays at 49.8.
                if (offset.x + inc < targetOffsetX)
                    offset.x += inc;
                else if (offset.x - inc > targetOffsetX)
                    offset.x -= inc;
				
				// offset.x changes every tick, but materials are updated at most once every 0.2 s.
				if(Time.time - updateTime > 0.2f){
					updateTime = Time.time;
					for (int i = 0; i < materials.Length; i++)
					{
						materials[i].SetVector("_QOffset", offset);
					}
				}
            }
        	
            // Runs whether or not a game is in progress. UpdateNight applies its own pause check.
            if (dayNight)
            {
                UpdateNight();
            }

            if(Time.timeScale == 0) yield return new WaitForFixedUpdate();
			yield return new WaitForSeconds(0.1f);
			if(Time.timeScale == 0) yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Puts everything back to full day: no skybox blend, day brightness, original fog and cloud
    /// colours, and no weather. It then schedules dusk to start dayDuration seconds from now.
    /// </summary>
    void InitNight()
    {
        skyboxBlend = 0f;
        brightness = brightnessIni;

        // fogDrift is how far the fog red channel has drifted from its start. Adding it to all three
        // channels restores red exactly and shifts green and blue by the same amount, because the
        // fades move all three together.
        float fogDrift = fogIniR - RenderSettings.fogColor.r;

        RenderSettings.fogColor = new Color(RenderSettings.fogColor.r + fogDrift,
                                             RenderSettings.fogColor.g + fogDrift,
                                             RenderSettings.fogColor.b + fogDrift);

        clouds.startColor = new Color(1f, 1f, 1f, cloudsAlpha);

        nightTime = Time.time + dayDuration;
        dayTime = -1;

        nightMode = Weather.Rain;

        GameController.Instance.rainParticles.SetActive(false);
        GameController.Instance.snowParticles.SetActive(false);
        GameController.Instance.lightningParticles.SetActive(false);
    }

    void UpdateNight()
    {
        // Called before the pause check, so thunder timing keeps advancing while paused.
        ThunderSound();

        if(GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.pause) return;

        // Dusk: each tick lowers brightness one step until it reaches brightnessMin.
        if (nightTime > 0 && Time.time > nightTime)
        {
            if (brightness > brightnessMin)
            {
                brightness -= brightnessInc;

                // Outside the start and play panels, materials stay at day brightness even though
                // the internal value keeps fading.
                if (!GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelPlay())
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetFloat("_Brightness", brightnessIni);
                    }
                }
                else
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetFloat("_Brightness", brightness);
                    }
                }

                skyboxBlend += skyboxBlendInc;
                RenderSettings.skybox.SetFloat("_Blend", skyboxBlend);

                // Fog and clouds darken by one step per tick, and the dawn branch adds the same
                // steps back.
                RenderSettings.fogColor = new Color(RenderSettings.fogColor.r - fogInc,
                                                     RenderSettings.fogColor.g - fogInc,
                                                     RenderSettings.fogColor.b - fogInc);

                clouds.startColor = new Color(clouds.startColor.r - cloudInc,
                                                clouds.startColor.g - cloudInc,
                                                clouds.startColor.b - cloudInc,
                                                cloudsAlpha);
            }
            else
            {
                // Night reached: this schedules dawn after nightDuration and switches the dusk
                // branch off.
                dayTime = Time.time + nightDuration;
                nightTime = -1;

                // The int Range excludes 3, so 0 (Rain) comes one time in three and 1 (Snow) two
                // times in three.
                nightMode = UnityEngine.Random.Range(0, 3) == 0 ? Weather.Rain : Weather.Snow;

                // If the player is in a tunnel when night falls, weather is deferred. The tunnel
                // block below turns it on when the player leaves.
                if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsTunnel())
                {
                    doingTunnel = true;
                }
                else if (!doingTunnel)
                {
                    EnableWeather();

                    GameController.Instance.lightningParticles.SetActive(true);
                    SoundManager.Instance.Play("Rain");
                }

            }
        }
        else if (dayTime > 0 && Time.time > dayTime)
        {
            // Dawn: each tick raises brightness one step back toward the day level.
            if (brightness < brightnessIni)
            {
                brightness += brightnessInc;

                if (!GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelPlay())
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetFloat("_Brightness", brightnessIni);
                    }
                }
                else
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetFloat("_Brightness", brightness);
                    }
                }

                skyboxBlend -= skyboxBlendInc;
                RenderSettings.skybox.SetFloat("_Blend", skyboxBlend);

                if (brightness > brightnessIni - partFactor)
                {
                    GameController.Instance.rainParticles.SetActive(false);
                    GameController.Instance.snowParticles.SetActive(false);
                    GameController.Instance.lightningParticles.SetActive(false);

                    SoundManager.Instance.Stop("Rain");
                }
                RenderSettings.fogColor = new Color(RenderSettings.fogColor.r + fogInc,
                                                     RenderSettings.fogColor.g + fogInc,
                                                     RenderSettings.fogColor.b + fogInc);

                clouds.startColor = new Color(clouds.startColor.r + cloudInc,
                                                clouds.startColor.g + cloudInc,
                                                clouds.startColor.b + cloudInc,
                                                cloudsAlpha);


            }
            else
            {
                // Full day reached: this schedules the next dusk dayDuration seconds from now.
                dayTime = -1;
                nightTime = Time.time + dayDuration;
            }
        }

        // Turns weather off when the player enters a tunnel at night and back on when they leave.
        // When day returns, it clears the flag without enabling anything.
        if (GameController.Instance != null && GameController.Instance.GetPlayerController() != null)
        {
            if (IsNight() && GameController.Instance.GetPlayerController().IsTunnel() && !doingTunnel)
            {
                GameController.Instance.rainParticles.SetActive(false);
                GameController.Instance.snowParticles.SetActive(false);
                GameController.Instance.lightningParticles.SetActive(false);
                SoundManager.Instance.Stop("Rain");

                doingTunnel = true;
            }
            else if (doingTunnel)
            {
                if (!IsNight())
                    doingTunnel = false;
                else if (!GameController.Instance.GetPlayerController().IsTunnel())
                {
                    EnableWeather();
                    GameController.Instance.lightningParticles.SetActive(true);
                    SoundManager.Instance.Play("Rain");

                    doingTunnel = false;
                }
            }
        }

        // Outside the play panel at night, rain sound plays only on the start panel while the
        // buy-box info is not shown.
        if (IsNight() && !GUIController.instance.IsPanelPlay())
        {
            if (GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelBuyBoxInfo())
                SoundManager.Instance.Play("Rain");
            else
                SoundManager.Instance.Stop("Rain");
        }


        // Outside the play panel, this last write decides the material brightness for the tick and
        // overrides the writes above.
        if (GUIController.instance != null && !GUIController.instance.IsPanelPlay())
        {
            if (GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelReward() && !GUIController.instance.IsPanelBuyBoxInfo())
            {
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetFloat("_Brightness", brightness);
                }
            }
            else
            {
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetFloat("_Brightness", brightnessIni);
                }
            }
        }
    }

    /// <summary>
    /// True from the tick brightness reaches brightnessMin until the first dawn step raises it
    /// above that level.
    /// </summary>
    public bool IsNight()
    {
        return brightness <= brightnessMin;
    }

    public Weather GetNightMode()
    {
        return nightMode;
    }

    /// <summary>
    /// Must be run with StartCoroutine. It hides rain and snow, waits 0.2 s checking once per
    /// frame, then re-enables whichever one the current night uses.
    /// </summary>
    public IEnumerator SmoothStartWeather()
    {
        SettingMaterial.instance.DisableWeather();

        var t = Time.time;
        while (Time.time - t < 0.2f)
            yield return 0;

        SettingMaterial.instance.EnableWeather();
    }

    /// <summary>
    /// Does nothing during the day. It turns weather on only at night and never turns it off.
    /// </summary>
    public void EnableWeather()
    {
        if (SettingMaterial.instance.IsNight())
        {
            if (nightMode == Weather.Rain)
            {
                GameController.Instance.rainParticles.SetActive(true);
                GameController.Instance.snowParticles.SetActive(false);
            }
            else
            {
                GameController.Instance.rainParticles.SetActive(false);
                GameController.Instance.snowParticles.SetActive(true);
            }
        }
    }

    public void DisableWeather()
    {
        GameController.Instance.rainParticles.SetActive(false);
        GameController.Instance.snowParticles.SetActive(false);
    }

    /// <summary>
    /// SnowMoving and SnowNormal set the snow emitter's local z to 15 or 10 and keep its x and y.
    /// </summary>
    public void SnowMoving()
    {
        GameController.Instance.snowParticles.transform.localPosition = new Vector3(GameController.Instance.snowParticles.transform.localPosition.x,
                                                                            GameController.Instance.snowParticles.transform.localPosition.y,
                                                                            15f);
    }

    public void SnowNormal()
    {
        GameController.Instance.snowParticles.transform.localPosition = new Vector3(GameController.Instance.snowParticles.transform.localPosition.x,
                                                                            GameController.Instance.snowParticles.transform.localPosition.y,
                                                                            10f);
    }

    /// <summary>
    /// Plays thunder at set points while lightning is active. lightningTime grows by the time since
    /// the last call and resets to 0 when lightning is off or it reaches 30.
    /// </summary>
    public void ThunderSound()
    {
        if (PatternSystem.instance != null && PatternSystem.instance.GetLoadingComplete())
        {
            if (GameController.Instance.lightningParticles.activeSelf && lightningTime < 30)
            {
                lightningTime += Time.time - lastTime;
            }
            else
            {
                lightningTime = 0;
            }

            // Thunder fires when the whole seconds of lightningTime are 1, 11, 20 or 22. For
            // example, 11.3 truncates to 11 and fires.
            if ((int)lightningTime == 1 || (int)lightningTime == 11 || (int)lightningTime == 20 || (int)lightningTime == 22)
            {
                // With ticks about 0.1 s apart, this 1 s gap keeps each listed second to a single
                // thunder.
                if (Time.time - lastLightningTime > 1f)
                {
                    lastLightningTime = Time.time;
                    if ((GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelBuyBoxInfo()) || GUIController.instance.IsPanelPlay())
                        SoundManager.Instance.Play("Thunder");
                }
            }
            lastTime = Time.time;
        }
    }
}
