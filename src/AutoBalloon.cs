/*
 * Pulses the object's scale between MaxScale and MinScale with SmoothDamp on each physics step,
 * starting by growing. The direction flips once the squared length of the scale comes within
 * accuracy of the target's squared length, so accuracy is measured in squared units.
 */
using UnityEngine;

public class AutoBalloon : MonoBehaviour {
    Transform trans;

    float MaxScaleLength;
    float MinScaleLength;

    public Vector3 MaxScale;
    public Vector3 MinScale;

    bool isExpend = true; // true 为弹出，false为收缩

    /// <summary>
    /// Shared by both directions, so the current velocity carries over at each flip.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    public float smoothTime = 0.2f;
    public float accuracy = 0.1f;

    // Use this for initialization
    void Start()
    {
        trans = transform;
        MaxScaleLength = Vector3.SqrMagnitude(MaxScale);
        MinScaleLength = Vector3.SqrMagnitude(MinScale);
    }

    void FixedUpdate()
    {
        if (isExpend)
        {
            trans.localScale = Vector3.SmoothDamp(trans.localScale, MaxScale, ref velocity, smoothTime);

            if (Vector3.SqrMagnitude(trans.localScale) - MaxScaleLength >= -accuracy)
            {
                isExpend = false;
            }
        }
        else
        {
            trans.localScale = Vector3.SmoothDamp(trans.localScale, MinScale, ref velocity, smoothTime);
            if (Vector3.SqrMagnitude(trans.localScale) - MinScaleLength <= accuracy)
            {
                isExpend = true;
            }
        }
    }
}
