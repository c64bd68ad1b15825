/*
 * Plays a reveal each time the item is enabled: it grows from a tiny scale back to its authored
 * scale while spinning about the world up axis, fast during growth and slower afterwards. Spinning
 * stops once rotDuration seconds have passed and the item is within 10 degrees of its captured
 * rotation.
 */
using UnityEngine;

public class ItemInBox : MonoBehaviour
{
    bool rotate;
    bool scale;

    Quaternion iniRot;
    Vector3 iniScale;

    Vector3 minScale;
    float rotTime;
    float rotDuration = 7;

    void Awake()
    {
        iniRot = transform.rotation;
        iniScale = transform.localScale;
        minScale = new Vector3(0.01f, 0.01f, 0.01f);
        InitScale();
    }

    private void OnEnable()
    {
        rotTime = Time.time;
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
        rotate = true;
    }

    void RotatingItem()
    {
        if (rotate)
        {
            float speedRot;
            if (scale) speedRot = 200; else speedRot = 60;
            transform.Rotate(Vector3.up * Time.deltaTime * speedRot, Space.World);
            // The angle check makes the spin end near the starting orientation rather than at
            // whatever angle it reached.
            if (Time.time - rotTime > rotDuration && Quaternion.Angle(transform.rotation, iniRot) < 10) rotate = false;
        }
    }

    void InitScale()
    {
        transform.localScale = minScale;
        scale = true;
    }

    void ScalingItem()
    {
        if (scale)
        {
            float lastStep = 0.02f;
            if (transform.localScale.y + lastStep < iniScale.y)
            {
                transform.localScale = new Vector3(transform.localScale.x + lastStep, transform.localScale.y + lastStep, transform.localScale.z + lastStep);
            }
            else
            {
                // Snapping to the authored scale means the last 0.02 step never overshoots it.
                transform.localScale = iniScale;
                scale = false;
            }
        }
    }
}
