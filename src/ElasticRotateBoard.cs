/*
 * Tilts the object while the left mouse button is held, setting its rotation straight from the
 * drag velocity, and on release tweens it back to a rest rotation through Go. Update tracks the
 * press. setRotate clamps each axis that senseDir enables into the min/max range and pins the
 * other axes to the rest value. The rest rotation changes only when setRotate is called with
 * isInEditor true, and the tween writes through the curRotate property.
 */
using UnityEngine;

[AddComponentMenu("NorvaDex/Assist/ElasticRotateBoard")]
public class ElasticRotateBoard : MonoBehaviour
{
    public GoEaseType easeType;
    public Vector3 senseDir = Vector3.one;
    public float mouseMomentum = 1.0f;
    public Vector3 minRotateAngle;//x、z、y轴最小弹起角度
    public Vector3 maxRotateAngle;//x、z、y轴最大弹起角度
    public float easeDuration = 1;//弹起的时间
    public bool isLocal = false;
    public bool inverse = false;

    void Awake()
    {
        this.enabled = true;
    }

    private Vector3 _originRotate;
    private Vector3 _curRotate;

    private Vector3 mousePosition;
    private bool mouseDown = false;
    private Vector3 mouseDownPosition;
    private float mouseDownTime;



    void Update()
    {
        mousePosition = Input.mousePosition;
        if (mouseDown)
        {
            // Average velocity since the press, in pixels per second, is used directly as Euler
            // degrees: a 30-pixel drag right in 0.1 s with momentum 1 gives x = -300, which is
            // then clamped. Holding longer with the same offset gives a smaller angle.
            Vector3 speed = (mouseDownPosition - mousePosition) * mouseMomentum / (Time.realtimeSinceStartup - mouseDownTime);
            setRotate(speed);
            if (Input.GetMouseButtonUp(0))
            {
                mouseDown = false;
                // Killing earlier tweens first stops an unfinished return from writing curRotate
                // alongside the new one.
                Go.killAllTweensWithTarget(this);
                // The tween eases curRotate by name from where the board is to the rest rotation,
                // which its setter leaves unchanged.
                Go.to(this, easeDuration, new GoTweenConfig().vector3Prop("curRotate", _originRotate).setEaseType(easeType));
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            mouseDown = true;
            mouseDownPosition = mousePosition;
            mouseDownTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// 设置旋转角度
    /// </summary>
    /// <param name="ro">欧拉角</param>
    /// <param name="isInEditor">是否是在编辑器面板中设置</param>
    public void setRotate(Vector3 ro, bool isInEditor = false)
    {
        // This path clamps all three axes regardless of senseDir and stores the result as the rest
        // rotation the board springs back to.
        if (isInEditor)
        {
            ro.x = ro.x > maxRotateAngle.x ? maxRotateAngle.x : ro.x < minRotateAngle.x ? minRotateAngle.x : ro.x;
            ro.y = ro.y > maxRotateAngle.y ? maxRotateAngle.y : ro.y < minRotateAngle.y ? minRotateAngle.y : ro.y;
            ro.z = ro.z > maxRotateAngle.z ? maxRotateAngle.z : ro.z < minRotateAngle.z ? minRotateAngle.z : ro.z;
            _originRotate = ro;
        }
        else
        {
            // An axis whose senseDir is not positive ignores the drag and holds its rest value.
            if (senseDir.x > 0)
            {
                ro.x = ro.x > maxRotateAngle.x ? maxRotateAngle.x : ro.x < minRotateAngle.x ? minRotateAngle.x : ro.x;
            }
            else
            {
                ro.x = _originRotate.x;
            }
            if (senseDir.y > 0)
            {
                ro.y = ro.y > maxRotateAngle.y ? maxRotateAngle.y : ro.y < minRotateAngle.y ? minRotateAngle.y : ro.y;
            }
            else
            {
                ro.y = _originRotate.y;
            }
            if (senseDir.z > 0)
            {
                ro.z = ro.z > maxRotateAngle.z ? maxRotateAngle.z : ro.z < minRotateAngle.z ? minRotateAngle.z : ro.z;
            }
            else
            {
                ro.z = _originRotate.z;
            }
        }
        _curRotate = ro;
        // isLocal chooses between parent-relative and world rotation; _curRotate holds the same
        // Euler angles either way.
        if (isLocal)
        {
            transform.localRotation = Quaternion.Euler(ro);
        }
        else
        {
            transform.rotation = Quaternion.Euler(ro);
        }
    }
    /// <summary>
    /// The getter gives the rotation last set, not the rest rotation.
    /// </summary>
    public Vector3 curRotate
    {
        get
        {
            return _curRotate;
        }
        set
        {
            setRotate(value);
        }
    }
}
