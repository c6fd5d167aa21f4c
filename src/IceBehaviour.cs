/*
 * Adds helpers to MonoBehaviour. One schedules a delegate through Unity's name-based Invoke, and
 * the others fetch components, or every active behaviour in the scene, by an interface type
 * instead of a class.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class IceBehaviour :MonoBehaviour
{
	public delegate void Task();
    public void Invoke(IceBehaviour.Task task, float time)
    {
        // Only the method name is passed, so Unity looks that method up on this behaviour, not on
        // the delegate's target.
        this.Invoke(task.Method.Name, time);
    }
	public I GetInterfaceComponent<I>() where I : class
	{
		return GetComponent(typeof(I)) as I;
	}
	public static List<I> FindObjectsOfInterface<I>() where I : class
	{
		MonoBehaviour[] monoBehaviours = FindObjectsOfType(typeof(MonoBehaviour)) as MonoBehaviour[];
		List<I> list =  new List<I>();
		foreach (MonoBehaviour behaviour in monoBehaviours)
		{
			I component = behaviour as I;
			if (component != null)
				list.Add(component);
		}
		return list;
	}
}
