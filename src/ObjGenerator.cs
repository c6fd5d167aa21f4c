/*
 * Spawns batches of random prefabs at random points inside this object's BoxCollider bounds, at
 * random intervals. Start picks the first interval. On each physics step the code checks real
 * elapsed time against that interval; once it has passed, it picks the next interval and a batch
 * size. It then instantiates that many copies, each from a randomly chosen prefab, optionally
 * parenting them under ObjParent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NorvaDex/Assist/ObjGenerator")]
[RequireComponent(typeof(BoxCollider))]
public class ObjGenerator : MonoBehaviour
{
    public Vector2 RandomNumRange;//随机生成数目范围
    public Vector2 IntervalTimeRange;//生成时间间隔
    public Transform ObjParent;//生成物对象父类对象
    public List<GameObject> Prefebs = new List<GameObject>();//生成物预制对象

    float _lastTime;//记录最后一次生成时间
    float _deltaTime;//记录当前时间间隔


    void Start()
    {
        _lastTime = Time.realtimeSinceStartup;
        _deltaTime = UnityEngine.Random.Range(IntervalTimeRange.x, IntervalTimeRange.y);
    }

    void FixedUpdate()
    {
        // Timing uses real time since startup rather than scaled game time.
        if (Time.realtimeSinceStartup - _lastTime > _deltaTime)
        {
            _lastTime = Time.realtimeSinceStartup;
            _deltaTime = UnityEngine.Random.Range(IntervalTimeRange.x, IntervalTimeRange.y);
            // A float draw truncated to int: with range (1, 4) the count is 1, 2 or 3, and 4 only
            // if the draw is exactly 4.
            int num = (int)UnityEngine.Random.Range(RandomNumRange.x, RandomNumRange.y);

            Bounds bounds = transform.GetComponent<BoxCollider>().bounds;
            GameObject g_obj;
            Vector3 pos = Vector3.zero;
            while (num-- > 0)
            {
                // The int overload of Random.Range excludes its maximum, so the index stays in
                // 0..Count-1.
                g_obj = UnityEngine.GameObject.Instantiate(Prefebs[UnityEngine.Random.Range(0, Prefebs.Count)]);
                pos.x = UnityEngine.Random.Range(bounds.min.x, bounds.max.x);
                pos.y = UnityEngine.Random.Range(bounds.min.y, bounds.max.y);
                pos.z = UnityEngine.Random.Range(bounds.min.z, bounds.max.z);
                g_obj.transform.position = pos;
                if (ObjParent != null)
                {
                    // Assigning parent keeps the world position, so the copy stays inside the
                    // bounds.
                    g_obj.transform.parent = ObjParent;
                }
            }
        }
    }
}
