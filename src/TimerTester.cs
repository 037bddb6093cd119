/*
 * Stopwatch helper: construction or Start records the current tick count, and Stop logs the
 * milliseconds elapsed since then under a given name.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class TimerTester
{
    long timer;

    public TimerTester()
    {
        Start();
    }
    
    //------------------------------------------------------------------------------------
    public void Start()
    {
        timer = DateTime.Now.Ticks;
    }

    //------------------------------------------------------------------------------------
    public void Stop(string name)
    {
        long span = DateTime.Now.Ticks - timer;
        // Ticks are 100 ns each, so 25,000,000 ticks gives 2500 ms; the log truncates to whole
        // milliseconds.
        float ms = ((float)span) / TimeSpan.TicksPerMillisecond;
        
        UnityEngine.Debug.Log("Load time of " + name + " : " + ((int)ms) + " milliseconds");
    }
}
