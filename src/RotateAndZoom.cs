/*
 * Turns the object by a yaw/pitch pair and moves the main camera along z to zoom. The object spins
 * by itself until any key or mouse button is pressed; after that, left-mouse drags change yaw and
 * pitch. Update writes the rotation. LateUpdate reads the scroll wheel and sets the main camera's
 * z to minus the clamped distance. useDamper eases both the rotation and the camera z instead of
 * snapping them.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NorvaDex/Assist/RotateAndZoom")]
public class RotateAndZoom : MonoBehaviour
{
    private float xSpeed = 25.0f;
    private float ySpeed = 12.0f;
    private float rSpeed = 30.0f;
    private float yMinLimit = -360f;
    private float yMaxLimit = 360f;
    private float minDis = 2;
    private float maxDis = 10;
    private float wheelSpeed = 10;
    private bool roable = true;
    public bool useDamper = false;
    private float damper = 4;
    private float initDis;
    private float x, y;
    private float distance;
    private Quaternion rotation; 
	void Start ()
    {
        // initDis keeps its default 0, so the first LateUpdate clamp lifts distance to minDis, 2.
        distance = initDis;
        rotation = Quaternion.Euler(y, x,0);
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;

    }
	void Update ()
    {
        if (roable && Input.anyKey)
        {
            roable = false;
        }
        if (roable)
        {
            x -= Time.deltaTime * rSpeed;
            rotation = Quaternion.Euler(y, x,0);
        }
        else {
            RaycastHit hit;
            // When the pointer is over a non-kinematic rigidbody within 100 units, the early
            // return skips both the drag and applying the rotation this frame.
            Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100);

            if (hit.rigidbody && !hit.rigidbody.isKinematic)
                return;
            if (Input.GetMouseButton(0))
            {
                float X = Input.GetAxis("Mouse X") * xSpeed;
                float Y = Input.GetAxis("Mouse Y") * ySpeed;
                // A scaled horizontal move of 1 or less is ignored, and the vertical move of the
                // same frame is dropped with it.
                if (Mathf.Abs(X) > 1)
                {
                    x -= X;
                    y += Y;
                    y = ClampAngle(y, yMinLimit, yMaxLimit);
                    rotation = Quaternion.Euler(y, x,0);
                }
            }
        }
            // With the damper, rotation covers damper * deltaTime of the remaining turn each
            // frame, about 6% at 60 fps.
            if (useDamper)
                transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * damper);
            else
                transform.rotation = rotation;
	}
  void LateUpdate()
    {
        // Each scroll unit changes distance by wheelSpeed, then the distance is kept between 2 and
        // 10.
        distance -= Input.GetAxis("Mouse ScrollWheel") * wheelSpeed;
        distance = Mathf.Clamp(distance, minDis, maxDis);
        Vector3 v = Camera.main.transform.position;
        if (useDamper)
            v.z = Mathf.Lerp(Camera.main.transform.position.z, -distance, Time.deltaTime * damper);
        else
            v.z = -distance;

        Camera.main.transform.position = v;
    }
    
    /// <summary>
    /// Wraps by one turn, then clamps: 370 becomes 10, and -725 becomes -365, which clamps to min.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
    Camera FindCamera()
    {
        if (GetComponent<Camera>())
            return GetComponent<Camera>();
        else
            return Camera.main;
    }
}
