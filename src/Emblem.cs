/*
 * A spinning pickup that a domino collects by entering its trigger before the ball run starts.
 * Collecting hides the effect and the collider, plays an animation, a sound and a particle, and
 * raises the scene's collected count. If the collecting domino is later destroyed, Update restores
 * the emblem and lowers the count again.
 */
using UnityEngine;

public class Emblem : MonoBehaviour
{
    public GameObject goEffect;

    private PlaySceneManager _playSceneManager;
    private CapsuleCollider _collider;
    private GameObject _goDomino;
    private Animator _animator;

    // Use this for initialization
    void Start ()
    {
        _playSceneManager = GameObject.Find("PlaySceneManager").GetComponent<PlaySceneManager>();
        _collider = GetComponent<CapsuleCollider>();
        _animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Turns one degree per rendered frame, so the spin speed depends on the frame rate.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 1.0f, transform.eulerAngles.z);

        // In Unity a destroyed GameObject compares equal to null, and that is what triggers the
        // restore here.
        if (!goEffect.activeInHierarchy && _goDomino == null)
        {
            UnCollect();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!PlaySceneManager.IsPlayballStarted && other.tag.Equals("Dominos"))
        {
            Collect(other.gameObject);
        }

        _playSceneManager.SetEmblemCount();
    }

    void Collect(GameObject goDomino)
    {
        _goDomino = goDomino;

        _collider.enabled = false;
        _animator.SetTrigger("Collect");
        goEffect.SetActive(false);

        SoundManager.EmblemPickUp();
		_playSceneManager.CollectedEmblemCnt++;

        var particleObj = Instantiate(Resources.Load("Prefab/Particles/PickupExplodeYellow")) as GameObject;
        particleObj.transform.position = transform.position;
        Destroy(particleObj, 2.0f);
    }

    void UnCollect()
    {
        goEffect.SetActive(true);
        _collider.enabled = true;
        _animator.SetTrigger("UnCollect");
		_playSceneManager.CollectedEmblemCnt--;
		_playSceneManager.SetEmblemCount();
    }
}
