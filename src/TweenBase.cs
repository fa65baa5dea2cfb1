using System.Collections;
using UnityEngine;

/// <summary>
/// Scales its object between two values over a duration, on scaled time.
/// </summary>
public class TweenBase : MonoBehaviour
{
    public delegate void OnTweenFinished(TweenBase tween);

    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.one;
    public float duration = 0.3f;

    private bool _forwarded = false;

    /// <summary>
    /// True after Play, false after PlayReverse.
    /// </summary>
    public bool Forwarded
    {
        get { return _forwarded; }
    }

    public void Play(OnTweenFinished callback)
    {
        Run(from, to, true, callback);
    }

    public void PlayReverse(OnTweenFinished callback)
    {
        Run(to, from, false, callback);
    }

    /// <summary>
    /// Stops where it is; the callback is not called.
    /// </summary>
    public void Stop()
    {
        StopAllCoroutines();
    }

    private void Run(Vector3 start, Vector3 end, bool forward, OnTweenFinished callback)
    {
        StopAllCoroutines();
        _forwarded = forward;

        // An inactive object runs no coroutine, so it jumps to the end.
        if (!gameObject.activeInHierarchy)
        {
            transform.localScale = end;
            if (callback != null)
            {
                callback(this);
            }
            return;
        }

        StartCoroutine(RunTween(start, end, callback));
    }

    IEnumerator RunTween(Vector3 start, Vector3 end, OnTweenFinished callback)
    {
        float elapsed = 0f;
        transform.localScale = start;
        while (elapsed < duration)
        {
            yield return null;
            elapsed += Time.deltaTime;
            transform.localScale = Vector3.Lerp(start, end, elapsed / duration);
        }

        transform.localScale = end;
        if (callback != null)
        {
            callback(this);
        }
    }
}
