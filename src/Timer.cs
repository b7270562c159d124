/*
 * Base clock for the timers: while enabled, each Update adds the frame's deltaTime to CurrentTime.
 * Subclasses supply InitializeTimer to start it.
 */
using UnityEngine;

public abstract class Timer: MonoBehaviour
{
    public float CurrentTime { get; private set; }

    protected bool IsEnable;

    protected virtual void Start()
    {
        
    }

    protected virtual void Update ()
    {
        ProcessTimer();
	}

    protected virtual void StartTimer()
    {
        CurrentTime = 0;
        IsEnable = true;
    }

    protected virtual void ProcessTimer()
    {
        if (!IsEnable)
        {
            return;
        }
            
        CurrentTime += Time.deltaTime;
    }

    public virtual void PauseTime()
    {
        IsEnable = false;
    }

    public virtual void UnPauseTime()
    {
        IsEnable = true;
    }

    /// <summary>
    /// Same effect as PauseTime: CurrentTime is kept, and UnPauseTime or StartTimer resumes
    /// counting.
    /// </summary>
    public virtual void StopTimer()
    {
        IsEnable = false;
    }

    /// <summary>
    /// Zeroes the count without changing IsEnable, so a running timer keeps counting from 0.
    /// </summary>
    public virtual void ResetTimer()
    {
        CurrentTime = 0;
    }

    public abstract void InitializeTimer();
}
