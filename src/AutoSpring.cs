/*
 * Moves this object's local position back and forth between MaxPosition and MinPosition on each
 * physics step, easing with SmoothDamp and switching target once it is close enough to the current
 * end.
 */
using UnityEngine;

public class AutoSpring : MonoBehaviour
{

    Transform trans;

    float MaxLength;
    float MinLength;

    public Vector3 MaxPosition;
    public Vector3 MinPosition;

    bool isExpend = true; // true 为弹出，false为收缩

    /// <summary>
    /// SmoothDamp keeps this velocity between calls, and both directions share it without a reset
    /// at a turn.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    public float smoothTime = 0.2f;
    public bool isLocal = true;

    // Use this for initialization
    void Start()
    {
        trans = transform;
        MaxLength = Vector3.SqrMagnitude(MaxPosition);
        MinLength = Vector3.SqrMagnitude(MinPosition);
    }

    void FixedUpdate()
    {
        if (isExpend)
        {
            trans.localPosition = Vector3.SmoothDamp(trans.localPosition, MaxPosition, ref velocity, smoothTime);
            
            // The turn comes at the end position, within 0.001 in squared units.
            if (Vector3.SqrMagnitude(trans.localPosition - MaxPosition) <= 0.001f)
            {
                isExpend = false;
            }
        }
        else
        {
            trans.localPosition = Vector3.SmoothDamp(trans.localPosition, MinPosition, ref velocity, smoothTime);
            // A squared limit of 0.001 means a distance of about 0.032 units.
            if (Vector3.SqrMagnitude(trans.localPosition - MinPosition) <= 0.001f)
            {
                isExpend = true;
            }
        }
    }
}
