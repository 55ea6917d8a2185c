/*
 * Measures real seconds since construction or the last Reset, unaffected by Time.timeScale.
 */
using UnityEngine;

public class StopWatch  {

    private float lastTime;

    public StopWatch() {

        this.Reset();

    }

    public void Reset() {

        this.lastTime = Time.realtimeSinceStartup;

    }

    public float GetTime() {

        return (Time.realtimeSinceStartup - this.lastTime);

    }

}
