/*
 * Checks one placed domino on every physics step. When the domino drops too low or tips over
 * before the target is hit, it shows the warning background and the undo button through the scene
 * manager. IsFallDown judges tilt from the Euler angles and from the contact count that the
 * collision handlers keep up to date; DominoCollision forwards those collisions here. A change
 * from standing to fallen starts a red flashing tween. Collisions also pass the camera's follow
 * target along the chain.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Domino : MonoBehaviour
{
    /// <summary>
    /// Angles are in degrees. Within the STAND limits on both axes the domino counts as upright,
    /// and past a FALLDOWN limit on either axis it counts as fallen. Between the two, the contact
    /// count decides.
    /// </summary>
    const float STAND_ANGLE_THRESHOLD_Z = 5f;
    const float FALLDOWN_ANGLE_THRESHOLD_Z = 20f;
    const float STAND_ANGLE_THRESHOLD_X = 10f;
    const float FALLDOWN_ANGLE_THRESHOLD_X = 30f;

    // Sound
    public AudioSource soundDrop;
    public AudioSource soundTopple;
    
    public GameObject goFace;

    private PlaySceneManager _playSceneManager;
    private Rigidbody _rigid;
    private Renderer _renderer;
    private bool _isFollowTarget = false;
    private int _collisionCnt = 0;
    private bool _isFallDown = false;

    private float _previousPositionY = 0;
    private float _currentPositionY = 100;
    
    private float _falldownTime = 0.0f;

    public bool IsFollowTarget
    {
        get
        {
            return _isFollowTarget;
        }
        set
        {
            _isFollowTarget = value;
        }
    }

    public int CollisionCnt
    {
        get
        {
            return _collisionCnt;
        }
        set
        {
            _collisionCnt = value;
        }
    }

    public float FalldownTime
    {
        get
        {
            return _falldownTime;
        }

        set
        {
            _falldownTime = value;
        }
    }

    public float CurrentPositionY
    {
        get
        {
            return _currentPositionY;
        }

        set
        {
            _currentPositionY = value;
        }
    }

    void Start()
    {
        _playSceneManager = GameObject.Find("PlaySceneManager").GetComponent<PlaySceneManager>();
        _rigid = gameObject.GetComponent<Rigidbody>();
        _renderer = GetComponent<Renderer>();
        _previousPositionY = gameObject.transform.position.y;
    }

    void FixedUpdate()
    {
        _currentPositionY = gameObject.transform.position.y;

        // Below half the path base height the domino has left the path. It is hidden and rolled to
        // 90 degrees on Z, and IsFallDown reports that angle as fallen.
        if (_currentPositionY < _playSceneManager.PathBaseHeight / 2)
        {
            _renderer.enabled = false;
            gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y, 90f);
        }
        else if (_currentPositionY < (_playSceneManager.PathBaseHeight * 0.9f + _playSceneManager._dominoHeight * 2 / 2)
        || IsFallDown())
        {
            // A failure only counts while the run is still being set up, not after the target was
            // hit or the level finished.
            if (!PlaySceneManager.IsTargetTouched && !PlaySceneManager.IsFinished)
            {
                _playSceneManager.SetWarningBackground(true);
                _playSceneManager.PlayUndoButtion();

                if (FTUEManager.IsActive)
                {
                    _playSceneManager.InstallFailed(ResultCategory.InstallFail);
                }
            }
        }

        // PlayUndoButtion is called on every step while the warning background is active,
        // whichever domino turned it on.
        if (_playSceneManager._warningBg.activeInHierarchy)
        {
            _playSceneManager.PlayUndoButtion();
        }

        // Constraints are released only once the height stays the same between two physics steps.
        // Each step that still meets this starts another delayed release, until the first one
        // clears them a second later.
        if (_rigid.constraints != RigidbodyConstraints.None && _currentPositionY == _previousPositionY)
        {
            StartCoroutine(RemoveRigidBodyConstraints());
        }

        _previousPositionY = _currentPositionY;

        // _isFallDown holds the previous step's result, so RunFallDown runs once per topple rather
        // than on every step while the domino lies down.
        bool isFallDown = IsFallDown();
        if (!_isFallDown && isFallDown)
        {
            _falldownTime = _playSceneManager.StartedTime - Time.time;
            RunFallDown();
        }

        _isFallDown = isFallDown;
    }

    IEnumerator RemoveRigidBodyConstraints()
    {
        yield return new WaitForSeconds(1.0f);
        _rigid.constraints = RigidbodyConstraints.None;
    }

    /// <summary>
    /// Euler angles run from 0 to 360, so a small tilt to the negative side reads near 360.
    /// Example: Z = 12 and X = 0 is neither upright (Z is above 5) nor fallen by angle (Z is below
    /// 20), so the result depends on whether more than one domino is touching it.
    /// </summary>
    public bool IsFallDown()
    {
        // 0 ~ 90, 270 ~ 360
        float rotationX = gameObject.transform.eulerAngles.x;
        float rotationZ = gameObject.transform.eulerAngles.z;

        // stand stable
        if (rotationZ <= STAND_ANGLE_THRESHOLD_Z || rotationZ >= 360-STAND_ANGLE_THRESHOLD_Z)
        {
            if(rotationX <= STAND_ANGLE_THRESHOLD_X || rotationX >= 360-STAND_ANGLE_THRESHOLD_X)
            {
	            return false;
            }
        }

        if (rotationZ > FALLDOWN_ANGLE_THRESHOLD_Z && rotationZ < 360f-FALLDOWN_ANGLE_THRESHOLD_Z
            || rotationX > FALLDOWN_ANGLE_THRESHOLD_X && rotationX < 360f-FALLDOWN_ANGLE_THRESHOLD_X)
        {
            return true;
        }

        if (_collisionCnt > 1)
        {
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Flashes _MainColor toward red and back: four 0.3 s yoyo loops, then two of 0.2 s, then two
    /// of 0.1 s, about 1.8 s in all. Each loop count is even, so the tween ends on the starting
    /// colour.
    /// </summary>
    void RunFallDown()
    {
        if(_renderer == null)
        {
	        return;
        }
        
        if (PlaySceneManager.IsPlayballStarted)
        {
            return;
        }

        _renderer.material.DOColor(Color.red, "_MainColor", 0.3f)
            .SetEase(Ease.Linear)
            .SetLoops(4, LoopType.Yoyo)
            .OnComplete(() =>
            {
                _renderer.material.DOColor(Color.red, "_MainColor", 0.2f)
                    .SetEase(Ease.Linear)
                    .SetLoops(2, LoopType.Yoyo)
                    .OnComplete(() =>
                    {
                        _renderer.material.DOColor(Color.red, "_MainColor", 0.1f)
                            .SetEase(Ease.Linear)
                            .SetLoops(2, LoopType.Yoyo);
                    });
            });
    }

    /// <summary>
    /// Only during the ball run does this spawn the red warp particle under the parent, and the
    /// particle is removed after two seconds.
    /// </summary>
    public void RunWardRed()
    {
        if (PlaySceneManager.IsPlayballStarted)
        {
            GameObject goParticle = Util.AddChild(transform.parent.gameObject, Resources.Load<GameObject>("Prefab/Particles/WarpRed"));
            Destroy(goParticle, 2.0f);
        }
    }
    
    

    #region Sound Domino
    public void OnDominoAnimBounce()
    {
        if (soundDrop != null)
        {
            soundDrop.Play();
            soundDrop.pitch = 0.9f + Random.Range(0.05f, 0.15f);
        }
    }

    public void onDominoCollisionEnter(Collision col)
    {
        if (col.collider.tag.Equals("Dominos"))
        {
            if (soundTopple != null)
            {
                soundTopple.Play();
                soundTopple.pitch = 0.9f + Random.Range(0.05f, 0.15f);
            }

            // IsFallDown treats more than one current contact as fallen, and onDominoCollisionExit
            // lowers this count again.
            _collisionCnt++;

            // The follow flag spreads along the chain: a domino hit by the followed domino becomes
            // the camera's target.
            if (col.gameObject.GetComponentInChildren<Domino>()._isFollowTarget)
            {
                _isFollowTarget = true;
                PlayBallCameraFollow.FollowTarget = this.transform;
            }

            // 도미노 넨모 달성
            Singleton<SocialManager>.Instance.AchieveToppleDomino();

            if (PlaySceneManager.IsPlayballStarted)
            {
                GameObject goParticle = Util.AddChild(transform.parent.gameObject, Resources.Load<GameObject>("Prefab/Particles/WarpYellow"));
                Destroy(goParticle, 2.0f);
            }
        }
    }

    public void onDominoCollisionExit(Collision col)
    {
        if (col.collider.tag.Equals("Dominos"))
        {
            _collisionCnt--;
        }
    }
    #endregion
}
