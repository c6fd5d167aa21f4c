/*
 * Spins the object every frame by rotateAngle scaled per axis by rotateSpeed. When mouseEnabled is
 * set, a mouse flick starting over the object's collider adds speed, which then decays back to the
 * starting speed. On release, the drag vector divided by the hold time and multiplied by
 * mouseMomentum is spread across the three speed axes. setColliderType leaves only the chosen kind
 * among the six collider kinds it handles, and it is called lazily whenever coli is missing.
 */
using UnityEngine;

[AddComponentMenu("NorvaDex/Assist/AutoRotate")]
[ExecuteInEditMode]
public class AutoRotate : MonoBehaviour
{
    /// <summary>
    /// Collider the mouse ray is tested against; setColliderType fills it, and _AutoRotate calls
    /// that method whenever this is null.
    /// </summary>
    [HideInInspector]
    public Collider coli;
    [HideInInspector]
    public global::CommonEnum.ColliderType colliderType;
    /// <summary>
    /// Factor applied each frame to any speed above the starting speed; _AutoRotate cuts values
    /// over 1 down to 1, and a value of exactly 1 stops the decay.
    /// </summary>
    [HideInInspector]
    public float damping = 0.98f;
    [HideInInspector]
    public float mouseMomentum = 3.0f;//初始化时的鼠标动量
    [HideInInspector]
    public bool mouseEnabled = false;

    public bool reverse = false;
    public Vector3 rotateAngle = Vector3.forward;
    public Vector3 rotateSpeed = Vector3.one;//绕x轴、y轴、z轴旋转的速度

    /// <summary>
    /// Copy of rotateSpeed taken in Awake that speeds decay back to; if any component is negative,
    /// the whole copy is reset to (1, 1, 1).
    /// </summary>
    private Vector3 originRotateSpeed;
    private bool mouseDown = false;
    private Vector3 mousePosition;
    private Vector3 mouseDownPosition;
    private float mouseDownTime;//鼠标按下的时间
    public Camera _camera;
    private Transform m_trans;

    void Awake()
    {
        this.enabled = true;
        m_trans = this.transform;
        originRotateSpeed = rotateSpeed;
        // Falls back to the main camera when none is assigned in the inspector.
        _camera = _camera == null ? Camera.main : _camera;
        if (originRotateSpeed.x < 0 || originRotateSpeed.y < 0 || originRotateSpeed.z < 0)
        {
            originRotateSpeed = Vector3.one;
        }
    }

    void Update()
    {
        _AutoRotate();
    }

    void _AutoRotate()
    {
        if (mouseEnabled)
        {
            mousePosition = Input.mousePosition;
            if (coli == null)
            {
                setColliderType(colliderType);
            }
            // Release is checked before press, so a release ends the drag even when the pointer
            // has left the collider.
            if (mouseDown && Input.GetMouseButtonUp(0))
            {
                mouseDown = false;
                // Drag in screen pixels, taken as press position minus current position, times
                // mouseMomentum, divided by seconds held: a 100-pixel drag left over 0.5 s with
                // momentum 3 gives speed.x = 600.
                Vector3 speed = (mouseDownPosition - mousePosition) * mouseMomentum / (Time.realtimeSinceStartup - mouseDownTime);
                // Each axis gains the average of the other two components, so speed (600, 0, 0)
                // adds 300 to the y and z speeds and nothing to x; speed.z is 0 because screen
                // positions have zero z.
                rotateSpeed.x = originRotateSpeed.x + (speed.y + speed.z) * 0.5f;
                rotateSpeed.y = originRotateSpeed.y + (speed.x + speed.z) * 0.5f;
                rotateSpeed.z = originRotateSpeed.z + (speed.x + speed.y) * 0.5f;
            }
            else if (Input.GetMouseButtonDown(0))
            {
                // Only the collider's axis-aligned bounds box is tested, not its exact shape.
                if (coli.bounds.IntersectRay(_camera.ScreenPointToRay(mousePosition)))
                {
                    mouseDown = true;
                    mouseDownPosition = mousePosition;
                    mouseDownTime = Time.realtimeSinceStartup;
                }
            }
        }
        // Axes with zero in rotateAngle are skipped entirely, so their speeds are neither decayed
        // nor applied.
        Vector3 v = rotateAngle * Time.deltaTime;
        damping = damping > 1.0f ? 1.0f : damping;
        if (v.x != 0)
        {
            // A speed whose size is at or below the origin snaps back to the origin; a larger one
            // is scaled by damping once per frame, not per second. With origin 1, damping 0.98 and
            // speed 300, one frame gives 294, and a speed of -300 gives -294.
            if (rotateSpeed.x <= 0)
            {
                rotateSpeed.x = -rotateSpeed.x <= originRotateSpeed.x ? originRotateSpeed.x : rotateSpeed.x * damping;
            }
            else
            {
                rotateSpeed.x = rotateSpeed.x <= originRotateSpeed.x ? originRotateSpeed.x : rotateSpeed.x * damping;
            }
            // reverse flips the applied direction without changing the stored speed.
            v.x *= reverse? -rotateSpeed.x : rotateSpeed.x;
        }
        if (v.y != 0)
        {
            if (rotateSpeed.y <= 0)
            {
                rotateSpeed.y = -rotateSpeed.y <= originRotateSpeed.y ? originRotateSpeed.y : rotateSpeed.y * damping;
            }
            else
            {
                rotateSpeed.y = rotateSpeed.y <= originRotateSpeed.y ? originRotateSpeed.y : rotateSpeed.y * damping;
            }
            v.y *= reverse? -rotateSpeed.y : rotateSpeed.y;
        }
        if (v.z != 0)
        {
            if (rotateSpeed.z <= 0)
            {
                rotateSpeed.z = -rotateSpeed.z <= originRotateSpeed.z ? originRotateSpeed.z : rotateSpeed.z * damping;
            }
            else
            {
                rotateSpeed.z = rotateSpeed.z <= originRotateSpeed.z ? originRotateSpeed.z : rotateSpeed.z * damping;
            }
            v.z *= reverse? -rotateSpeed.z : rotateSpeed.z;
        }
        // Rotate defaults to local space, so the angles turn about the object's own axes.
        m_trans.Rotate(v);
    }

    /// <summary>
    /// Returns early when the type is unchanged and a collider is already held. Otherwise it
    /// destroys every collider of the five other kinds, then reuses an existing collider of the
    /// chosen kind or adds one. Destroy takes effect at the end of the frame, so the removed
    /// colliders still exist for the rest of this frame.
    /// </summary>
    public void setColliderType(CommonEnum.ColliderType value)
    {
        if (colliderType == value && coli != null)
        {
            return;
        }
        colliderType = value;
        switch (colliderType)
        {
            case CommonEnum.ColliderType.Box:
                removeColliders<SphereCollider>();
                removeColliders<CapsuleCollider>();
                removeColliders<MeshCollider>();
                removeColliders<WheelCollider>();
                removeColliders<TerrainCollider>();
                coli = gameObject.GetComponent<BoxCollider>();
                if (coli == null)
                {
                    coli = gameObject.AddComponent<BoxCollider>();

                }
                break;
            case CommonEnum.ColliderType.Sphere:
                removeColliders<BoxCollider>();
                removeColliders<CapsuleCollider>();
                removeColliders<MeshCollider>();
                removeColliders<WheelCollider>();
                removeColliders<TerrainCollider>();
                coli = gameObject.GetComponent<SphereCollider>();
                if (coli == null)
                {
                    coli = gameObject.AddComponent<SphereCollider>();

                }
                break;
            case CommonEnum.ColliderType.Capsule:
                removeColliders<BoxCollider>();
                removeColliders<SphereCollider>();
                removeColliders<MeshCollider>();
                removeColliders<WheelCollider>();
                removeColliders<TerrainCollider>();
                coli = gameObject.GetComponent<CapsuleCollider>();
                if (coli == null)
                {
                    coli = gameObject.AddComponent<CapsuleCollider>();

                }
                break;
            case CommonEnum.ColliderType.Mesh:
                removeColliders<BoxCollider>();
                removeColliders<SphereCollider>();
                removeColliders<CapsuleCollider>();
                removeColliders<WheelCollider>();
                removeColliders<TerrainCollider>();
                coli = gameObject.GetComponent<MeshCollider>();
                if (coli == null)
                {
                    coli = gameObject.AddComponent<MeshCollider>();

                }
                break;
            case CommonEnum.ColliderType.Wheel:
                removeColliders<BoxCollider>();
                removeColliders<SphereCollider>();
                removeColliders<CapsuleCollider>();
                removeColliders<MeshCollider>();
                removeColliders<TerrainCollider>();
                coli = gameObject.GetComponent<WheelCollider>();
                if (coli == null)
                {
                    coli = gameObject.AddComponent<WheelCollider>();

                }
                break;
            case CommonEnum.ColliderType.Terrain:
                removeColliders<BoxCollider>();
                removeColliders<SphereCollider>();
                removeColliders<CapsuleCollider>();
                removeColliders<MeshCollider>();
                removeColliders<WheelCollider>();
                coli = gameObject.GetComponent<TerrainCollider>();
                if (coli == null)
                {
                    coli = gameObject.AddComponent<TerrainCollider>();

                }
                break;
        }

    }
    /// <summary>
    /// Destroys every component of type T on this object; setColliderType calls it for each kind it
    /// removes.
    /// </summary>
    void removeColliders<T>() where T : Component
    {
        var list = gameObject.GetComponents<T>();
        foreach (var item in list)
        {
            if (item != null)
            {
                GameObject.Destroy(item);
            }
        }
    }
}
