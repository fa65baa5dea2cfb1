/*
 * Goal object whose first collision, while the static IsTargetTouched flag is still clear, ends
 * the setup phase. It plays the cheer sound, clears the warning, hides the play panel, invokes
 * onPlayballStarted and plays the complete animations. One second later it sets IsPlayballStarted,
 * which Domino reads to stop flashing and show yellow particles, and then calls PlayBall.
 */
using UnityEngine;
using System.Collections;

public class Target : MonoBehaviour
{
    public GameObject goEffect;
    public Animator animTarget;
    public Animator animArrow;

    private PlaySceneManager _playSceneManager;
    public UnityEngine.Events.UnityEvent onPlayballStarted = new UnityEngine.Events.UnityEvent();

    // Use this for initialization
    void Start()
    {
        _playSceneManager = GameObject.Find("PlaySceneManager").GetComponent<PlaySceneManager>();
        
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (!PlaySceneManager.IsTargetTouched)
        {
            SoundManager.Congratulation();
            PlaySceneManager.IsTargetTouched = true;
            SceneSingleton<PlaySceneManager>.Instance.IsSettingDomino = false;

            _playSceneManager.SetWarningBackground(false);
            _playSceneManager._playPanel.SetActive(false);
            onPlayballStarted.Invoke();

            animTarget.SetTrigger("isComplete");
            animArrow.SetTrigger("isComplete");
            StartCoroutine(RunAnimationEnd());
        }

        // Runs on every collision, not only the first, and hides the effect half a second later.
        if (goEffect != null)
        {
            StartCoroutine(RunEffect(false));
        }   
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset.
    /// This method does not clear IsTargetTouched.
    /// </summary>
    public void Reset()
    {
        animTarget.Play("Idle", 0);
        animArrow.Play("Idle", 0);

        if(goEffect != null)
        {
            StartCoroutine(RunEffect(true));
        }
        
    }

    IEnumerator RunEffect(bool bActive)
    {
        yield return new WaitForSeconds(0.5f);
        goEffect.SetActive(bActive);
    }

    IEnumerator RunAnimationEnd()
    {
        yield return new WaitForSeconds(0.3f);

        Util.AddChild(gameObject, Resources.Load<GameObject>("Prefab/Particles/HexagonBlastGreen"));

        yield return new WaitForSeconds(0.7f);

        PlaySceneManager.IsPlayballStarted = true;
        SceneSingleton<PlaySceneManager>.Instance.PlayBall();
    }
}
