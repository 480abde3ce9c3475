/*
 * Waits a given number of seconds and then calls an Action, once or repeatedly until Stop is
 * called. The returned IEnumerators must run as a MonoBehaviour coroutine for WaitForSeconds to
 * have effect.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Timer {
    public bool Repeat { get { return repeat; } }

    bool repeat;
    bool stop;

    float duration;

    Action callback;

    public Timer(float duration, bool repeat, Action callback) {
        stop = false;
        this.repeat = repeat;
        this.duration = duration;
        this.callback = callback;
    }

    public IEnumerator Start() {
        do {
            if (!stop) {

                yield return new WaitForSeconds(duration);
                // Checks stop again after the wait, so calling Stop during the delay cancels the
                // pending callback.
                if (callback != null && !stop) {
                    callback();
                }
            }
        } while (repeat && !stop);
    }


    public void Stop() {
        stop = true;
    }


    public static IEnumerator Start(float duration, Action callback) {
        return Start(duration, false, callback);
    }


    public static IEnumerator Start(float duration, bool repeat, Action callback) {
        Timer timer = new Timer(duration, repeat, callback);
        return timer.Start();
    }
}
