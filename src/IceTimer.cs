/*
 * Runs repeating timers from one static list, driven by a single IceTimer component that is found
 * or created on first use and kept across scene loads. Start wraps the callbacks in a TimerObj,
 * registers it and starts it. FixedUpdate hands every timer the real time since startup. Each
 * timer fires onUpdate each time Duration passes, and once its rounds are used up it fires
 * onComplete and, with autoDispose, removes itself from the list. Timing ignores Time.timeScale
 * but is sampled only on fixed steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IceTimer : MonoBehaviour
{
	//all Timers will be controll in this list
	private static readonly List<TimerObj> timers = new List<TimerObj>();
	//instance
	private static IceTimer _instance = null;
	public static IceTimer instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(IceTimer)) as IceTimer;
				if (!_instance)
				{
					GameObject go = new GameObject("IceTimer");
					_instance = go.AddComponent<IceTimer>();
					DontDestroyOnLoad(go);
				}
			}
			return _instance;
		}
	}

	//public static methods
	public static TimerObj Start(float duration, int loops,Action onUpdate=null,Action onComplete=null,bool autoDispose=true)
	{
		// Reading instance may create the component, and a disabled component is re-enabled so
		// FixedUpdate runs.
		if(!instance.enabled)_instance.enabled = true;//is Timers running
		TimerObj entity= new TimerObj(duration, loops, onUpdate, onComplete,autoDispose);
		timers.Add(entity);					
		_instance.name = "IceTimer (" + timers.Count + " timers)";
		entity.Start();
		return entity;
	}

	public static void Pause(TimerObj obj)
	{
		if(obj!=null)obj.Pause();	
	}
	public static void Resume(TimerObj obj)
	{
		if(obj!=null)obj.Resume();	
	}
	public static void Reset(TimerObj obj)
	{
		if(obj!=null)obj.Reset();	
	}
	public static void ForceComplete(TimerObj obj)
	{
		// Without onComplete, the timer is neither completed nor disposed. With it, the timer stops
		// first, so it completes once even when kept.
		if(obj!=null&&obj.onComplete!=null){
			obj.Reset();
			obj.onComplete();
			if(obj.autoDispose)Destroy(obj);	
		}
	}
	public static void Destroy(TimerObj obj)
	{
		if (obj!=null)obj.Dispose();
	}
	public static void Remove(TimerObj obj)
	{
		if(timers.Contains(obj)){
			timers.Remove(obj);
			_instance.name = "IceTimer (" + timers.Count + " timers)";
		}
	}

    public static void DestroyAll()
    {
        timers.Clear();
        instance.name = "IceTimer (0 timers)";
    }

    static float curTime=0;
    
    void FixedUpdate()
    {
        if(timers.Count==0) return;
        curTime = Time.realtimeSinceStartup;
        // Walking backwards lets a timer remove itself during its callback. The bounds check
        // covers callbacks that remove several timers.
        for (int i = timers.Count-1; i >= 0; --i)
        {
            if (i<timers.Count && i>=0) timers[i].Update(curTime);
        }
    }
    
    void OnApplicationQuit()
	{
		_instance = null;
		Destroy (gameObject);
	}
	
	void OnDestroy()
	{
		// Because the list is static, clearing it here keeps timers from outliving their driver.
		timers.Clear ();
	}
    
}

public class TimerObj
{
    public TimerObj(float duration, int loops,Action onUpdate=null,Action onComplete=null,bool autoDispose=true)
    {
        this.Duration = duration;
		this.Loops = loops;
		this.onUpdate=onUpdate;
		this.onComplete=onComplete;
		this.autoDispose=autoDispose;
    }
    
	//变量
	private float pauseDeltaTime;
	private float startTime;
    private bool started=false;
    public float Duration;
    public int Loops ;
    public int curRound ;
    public Action onUpdate;
    public Action onComplete;
    public bool autoDispose;
    public void Update(float curTime)
    {
		if(started){
			// With Loops 3 and Duration 1, onUpdate fires at about 1, 2 and 3 seconds, and the
			// next fixed step sees round 4 and completes. With Loops 0, the timer completes on its
			// first update without firing onUpdate.
			if(curRound <= this.Loops){// 未达到循环结束次数
				if(curTime-startTime >= this.Duration){
				    if(onUpdate!=null) onUpdate();
					// Restarting from the sampled time drops any lateness of the fixed step, so
					// the rounds can drift later.
					startTime=curTime;
				    curRound++;
				}
			}else{//达到循环结束次数
			    started=false;
                if(onComplete!=null) onComplete();
                if(autoDispose) IceTimer.Destroy(this);
			}
		}
    }
    public void Start()
    {
        startTime = Time.realtimeSinceStartup;
        started = true;
        curRound = 1;
    }
    public void Pause()
    {
        // Keeps the time spent in the current round. Pausing 0.4 s into a 1 s round resumes with
        // 0.6 s left; pausing again while paused keeps it.
        if (started) pauseDeltaTime = Time.realtimeSinceStartup - startTime;
        started = false;
    }
    public void Resume()
    {
        startTime = Time.realtimeSinceStartup - pauseDeltaTime;
        // Without a previous Pause, pauseDeltaTime is 0 or left over from an earlier pause.
        started = true;
    }
    public void Reset()
    {
        startTime = Time.realtimeSinceStartup;
        curRound = 1;
        // The timer is left stopped, and Start runs it again.
        started = false;
    }
    public void Dispose()
    {
        IceTimer.Remove(this);
        onUpdate=null;
        onComplete=null;
    }
}
