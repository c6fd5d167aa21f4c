/*
 * Pools and plays short visual effects keyed by an integer type. GetEffect reuses a pooled object
 * or loads a new one from Resources. Show places and activates the effect and, for coins, tweens
 * it. Recover deactivates the effect and returns it to the pool when that tween completes.
 */
using UnityEngine;
using NorvaDex.Utils;

public sealed class Effects
{
    public const int E_COIN = 101;

    private const string COIN_FORMAT = "+{0}";

    private Effects()
    {

    }

    public static GameObject GetEffect(int type)
    {
        GameObject obj = SafeObjPool<GameObject>.Get(type);
        if (obj == null)
        {
            switch (type)
            {
                case E_COIN:
                    {
                        obj = Object.Instantiate(Resources.Load("Effects/E_COIN")) as GameObject;

                        break;
                    }
            }
        }
        return obj;
    }

    public static void Show(int type, Vector3 position, params object[] args)
    {
        GameObject obj = GetEffect(type);
        obj.transform.position = position;
        obj.SetActiveRecursively(true);//激活effect 对象树中所有子游戏对象，包括当前游戏对象 

        switch (type)
        {
            case E_COIN:
                {
                    // The position parameter is a copy already applied to the object, so changing
                    // it here only sets the tween target: 3 units up and 1 forward in z over 0.5
                    // seconds.
                    position.y += 3;
                    position.z += 1;
                    Go.to(obj.transform, 0.5f, new GoTweenConfig().position(position).onComplete(delegate(AbstractGoTween c)
                    {
                        Recover(type, obj);
                    }));
                    break;
                }
        }
    }

    public static void Recover(int type, GameObject obj)
    {
        obj.SetActiveRecursively(false);
        SafeObjPool<GameObject>.Add(type, obj);
    }
}
