/*
 * Animates an item that spins around the world Z axis while it grows from unit scale up to its
 * authored height, holds there for endTime seconds, then shrinks back and deactivates itself. The
 * timer starts on enable, and growth waits startTime seconds after that. Disabling restores the
 * captured rotation and unit scale, so the next enable replays the sequence.
 */
using UnityEngine;

public class ItemBackInBox : MonoBehaviour
{
    Quaternion iniRot;
    Vector3 iniScale;

    Vector3 minScale;
    bool scaleUp;
    float changeScaleTime;
    public float startTime;
    public float endTime = 4;
    public float speedRot = 0.3f;
    public float scaleSpeed = 0.8f;
    float time;

    void Awake()
    {
        iniRot = transform.rotation;
        iniScale = transform.localScale;
        // Because the shrink target is unit scale, the item grows only when its authored Y scale
        // is above 1.
        minScale = new Vector3(1f, 1f, 1f);
        InitRotate();
        InitScale();
    }

    private void OnEnable()
    {
        time = Time.time;
    }

    private void OnDisable()
    {
        InitRotate();
        InitScale();
    }

    void Update()
    {
        RotatingItem();
        ScalingItem();
    }

    void InitRotate()
    {
        transform.rotation = iniRot;
    }

    void RotatingItem()
    {
        // The factor 60 makes speedRot a per-frame amount at 60 fps; for example, 0.3 gives 18
        // degrees per second.
        transform.Rotate(speedRot * Vector3.forward* Time.deltaTime* 60, Space.World);
    }

    void InitScale()
    {
        scaleUp = true;
        transform.localScale = minScale;
    }

    void ScalingItem()
    {
        if (Time.time - time < startTime) return;
        if (scaleUp)
        {
            if (transform.localScale.y < iniScale.y)
            {
                // Z scale is left untouched, and X and Y grow by scaleSpeed per frame, so the
                // final step can pass iniScale.y.
                transform.localScale = new Vector3(transform.localScale.x + scaleSpeed, transform.localScale.y + scaleSpeed, transform.localScale.z);
            }
            else
            {
                scaleUp = false;
                changeScaleTime = Time.time;
            }
        }
        else
        {
            if(Time.time - changeScaleTime > endTime)
            {
                if(transform.localScale.y > minScale.y)
                {
                    transform.localScale = new Vector3(transform.localScale.x - scaleSpeed, transform.localScale.y - scaleSpeed, transform.localScale.z);
                }
                else
                {
                    // Deactivating the object runs OnDisable, which resets rotation and scale for
                    // the next use.
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
