/*
 * Drives the guides around the preview domino: a rotate guide, and a move guide created in Start
 * at the rotate guide's position. The two are swapped so that only one is visible at a time.
 */
using UnityEngine;

public class GhostDomino : MonoBehaviour
{
    public GameObject _goGuideRotate;
    public GameObject _goTargetTouchedParticle;

    GameObject _goGuideMove;
    Animator _animator;

    void Start()
    {
        _animator = GetComponent<Animator>();
        _goGuideRotate.SetActive(false);
        _goGuideMove = Util.AddChild(_goGuideRotate.transform.position, Resources.Load("Prefab/ghost_guide_distance") as GameObject);
        _goGuideMove.SetActive(false);
    }

    public void OnGhostMoveBackNForth(Vector3 vPos)
    {
        _goGuideRotate.SetActive(false);
        _goGuideMove.SetActive(true);
        // The move guide goes to the given point and copies the ghost's rotation, so the two line
        // up.
        _goGuideMove.transform.position = vPos;
        _goGuideMove.transform.rotation = transform.rotation;
    }

    public void OnGhostRotate()
    {
        _goGuideMove.SetActive(false);
        if (!FTUEManager.HideRotateIndicator)
        {
            _goGuideRotate.SetActive(true);
        }
    }

    public void OnDominoTabReleased()
    {
        if (_animator != null)
        {
            _animator.SetTrigger("isDrop");
        }
    }

    public void OnPlayballStarted()
    {
        _goGuideMove.SetActive(false);
    }
}
