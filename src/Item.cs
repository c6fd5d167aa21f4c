/*
 * Wraps pooled GameObjects as road items, either pickups or obstacles. Init must run first: it
 * fills SafeObjPool with a fixed number of inactive objects per type, keyed by Global.P_ITEM plus
 * the type index. CreateInstance takes one of these objects and wraps it. Hiding an item puts its
 * object back in the same pool. Each frame, Update pulls the item toward a magnet target, spins
 * pickups, and makes obstacles ahead of the player's car show a lane warning.
 */
using System;
using UnityEngine;
using NorvaDex.Utils;

public class Item : DeObject
{
    /// <summary>
    /// Indexed by item type, so type must be below Global.ITEM_NAME.Length; only the stored y is
    /// read when placing items.
    /// </summary>
    public static Vector3[] InitPositions = new Vector3[Global.ITEM_NAME.Length];

    public const int ITEM_STATE_IDLE = 0;
    public const int ITEM_STATE_MOVING = 1;
    private const float rotate_speed = 3f;
    private const float moving_speed = 45f;
    public int Type;
    private float item_rotate_angle;
    private bool _isMoving;
    private Transform _moveTarget;
    private BoxCollider collider;

    private bool isShowAttention;

    private Item(int type, Vector3 pos, Transform trans) : base(trans)
    {
        Type = type;
        _isMoving = false;
        _moveTarget = null;

        // The first item created for a type records its object's own position. Every later item of
        // that type keeps that y and takes only x and z from pos.
        if (InitPositions[type] == Global.ITEM_UNINIT_POS)
        {
            InitPositions[type] = trans.position;
        }
        transform.position = new Vector3(pos.x, InitPositions[type].y, pos.z);
        transform.parent = null;
        SetActive(true);
        // This may be null, and then HitTest reports no overlap.
        collider = transform.GetComponent<BoxCollider>();
    }

    public bool HitTest(Bounds bounds)
    {
        if (collider != null)
        {
            return collider.bounds.Intersects(bounds);
        }
        return false;
    }

    public override void SetActive(bool value)
    {
        base.SetActive(value);
        if (!value)
            SafeObjPool<GameObject>.Add(Global.P_ITEM + Type, transform.gameObject);
    }

    public void MoveTo(Transform target)
    {
        if (transform == null)
        {
            return;
        }
        _moveTarget = target;
        _isMoving = true;
    }

    public void Update()
    {
        if (transform == null)
        {
            return;
        }
        if (Global.isShowMagnet)
        {
            if (_moveTarget != null)
            {
                Vector3 target = _moveTarget.position;
                target.z += 5f;
                // The step is capped at 45 units per second, so at 50 frames per second the item
                // moves at most 0.9 units per frame.
                transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * moving_speed);
            }
        }

        // The angle grows by 3 degrees per frame, not per second: 357 goes to 360, then 363, which
        // resets to 0.
        item_rotate_angle += rotate_speed;
        if (item_rotate_angle > 360f)
        {
            item_rotate_angle = 0f;
        }

        if (this.Type == Global.ITEM_OBSTACLE) {
            if (!isShowAttention) {
                float z = transform.position.z - Game.Instance.mycarTrans.position.z;
                // Only obstacles between 0 and 400 units ahead of the player warn, and
                // isShowAttention limits this to once per item.
                if (z > 0 && z <= 400) {
                    isShowAttention = true;
                    GameUI.Instance.ShowAttentionSprite(transform.position.x, true);
                    // The warning is hidden after a delay of 2; the null check covers an item
                    // disposed during that delay.
                    DelayInvoke.delayDo(() => {
                        if (this.transform != null) {
                            GameUI.Instance.ShowAttentionSprite(transform.position.x, false);
                        }
                    }, 2);
                }
            }
        }
        else {
            transform.eulerAngles = new Vector3(0f, item_rotate_angle, 0f);
        }
    }

    public void RemoveItemCollider() {
        if (this.transform != null) {
            BoxCollider c = transform.GetComponent("BoxCollider") as BoxCollider;
            if (c) {
                MonoBehaviour.Destroy(c);
            }
        }
    }

    public override void Dispose()
    {
        // The transform check means a repeated Dispose puts the object back in the pool only once.
        if (transform)
        {
            SetActive(false);
            transform = null;
        }
    }

    public bool isMoving
    {
        get { return _isMoving; }
    }

    public static void Init()
    {
        string[] itemName = Global.ITEM_NAME;
        for (int i = 0; i < itemName.Length; i++)
        {
            int itemType = Global.P_ITEM + i;
            int cacheSize = Global.P_SIZE_ITEM[i];
            SafeObjPool<GameObject>.Init(itemType, cacheSize, false);
            for (int j = 0; j < cacheSize; j++)
            {
                GameObject gameObject = GameScene.LoadGameObject(itemName[i]);
                gameObject.SetActive(false);
                SafeObjPool<GameObject>.Add(itemType, gameObject);
            }
        }
    }

    public static Item CreateInstance(int type, Vector3 pos)
    {
        // This returns null when the type's pool is empty, so callers must check the result.
        GameObject gameObject = SafeObjPool<GameObject>.Get(Global.P_ITEM + type);
        if (gameObject == null) {
            return null;
        }
        return new Item(type, pos, gameObject.transform);
    }
}
