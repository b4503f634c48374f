/*
 * Runs callbacks later from coroutines on a lazily created singleton. In waits a given number of
 * seconds, and InNextFrame waits until the end of the current frame. Each call starts its own
 * independent coroutine.
 */
using UnityEngine;
using System.Collections;

public class qTimer : MonoBehaviour {
  public class TimerClass {
    public Callback callback;
    public float duration;
    }

  public delegate void Callback();

  private static qTimer instance;

  private void Awake() {
    instance = this;
  }

  private static void OnCreateGO() {
    if(instance == null) {
      GameObject g = new GameObject("qTimers");
      // AddComponent triggers Awake, which sets instance before the caller starts its coroutine on
      // it.
      g.AddComponent<qTimer>();
    }
  }

  public static void In(float duration, Callback c) {
    OnCreateGO();
    TimerClass t = new TimerClass();
    t.callback = c;
    t.duration = duration;
    instance.StartCoroutine(instance.Timer(t));
  }

  public static void InNextFrame(Callback c) {
    OnCreateGO();
    TimerClass t = new TimerClass();
    t.callback = c;
    instance.StartCoroutine(instance.TimerNextFrame(t));
  }

  private IEnumerator Timer(TimerClass t) {
    // WaitForSeconds counts scaled time, so a time scale of zero holds the callback back.
    yield return new WaitForSeconds(t.duration);
    t.callback();
  }

  private IEnumerator TimerNextFrame(TimerClass t) {
    // WaitForEndOfFrame resumes after the current frame renders, so the callback runs at the end
    // of the frame in which it was scheduled.
    yield return new WaitForEndOfFrame();
    t.callback();
  }
}
