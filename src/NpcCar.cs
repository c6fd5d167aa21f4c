/*
 * An NPC traffic car that ignores SetActive once its transform is gone. On Dispose it hands its
 * transform to Game for reuse.
 */
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;

public class NpcCar : Car
{
    public NpcCar(int type, Transform trans)
        : base(type, trans)
    {
    }

    public override void SetActive(bool value)
    {
        if (transform != null)
        { 
            base.SetActive(value);
        }
    }

    public override void Dispose()
    {
        Game.Instance.recycleNpcCar(transform);
        base.Dispose();
    }
}
