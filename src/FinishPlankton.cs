/*
 * Runs a finish sequence for a plankton character. A hit plays its Surprised animation. When that
 * animation's event arrives through AnimationEventReceiver, the character takes flight with fire,
 * coin effects and a coin reward. Update then lifts it with growing upward speed until it clears
 * the camera top, marks the level successful, ends the game and keeps slowing game time. Reset
 * must run before each use, since it restores the position, the flags and the reward size.
 */
using UnityEngine;

public class FinishPlankton : VisualLevelObject
{
    public Animator CharacterAnimator;

    public Transform PlanktonTransform;

    public PlanktonEscapeAnimationEventReceiver AnimationEventReceiver;

    public GameObject Fire;

    public Transform CoinsFxParent;

    public GameObject CoinsFxSmallPrefab;

    public GameObject CoinsFxBigPrefab;

    /// <summary>
    /// Flight velocity: only y changes, gaining 20 per second of game time up to a cap of 20, so
    /// from rest it reaches full speed after one second.
    /// </summary>
    private Vector3 _speed;

    private Vector3 _originalPlanktonLocalPosition;

    private bool _flying;

    private bool _disappeared;

    private bool _smallReward;

    private FXBase _coinsFxSmall;

    private FXBase _coinsFxBig;

    protected override void Awake()
    {
        _originalPlanktonLocalPosition = PlanktonTransform.localPosition;
        _coinsFxSmall = FXBase.InstantiatePrefab(CoinsFxSmallPrefab, CoinsFxParent);
        _coinsFxBig = FXBase.InstantiatePrefab(CoinsFxBigPrefab, CoinsFxParent);
        base.Awake();
        AnimationEventReceiver.SurprisedAnimationFinished += OnSurprisedAnimationFinished;
    }

    private void Update()
    {
        if (_flying)
        {
            _speed.y += 20f * GameTime.DeltaTime;
            _speed.y = Mathf.Min(_speed.y, 20f);
            PlanktonTransform.position += _speed * GameTime.DeltaTime;
            if (PlanktonTransform.position.y > GameCamera.sInstance.GetCameraTop() + 3f)
            {
                _flying = false;
                _disappeared = true;
                PlaySessionData.Instance.WasLevelSuccessful = true;
                GameManager.sInstance.EndGame();
            }
        }
        if (_disappeared)
        {
            // Multiplies TimeRatio by 1e-5 per real second however the frames split, e.g. two 0.5
            // s frames each multiply by about 0.00316; this keeps running every frame until Reset
            // clears _disappeared.
            GameTime.TimeRatio *= Mathf.Pow(1E-05f, Time.deltaTime);
        }
    }

    public override void Hit()
    {
        base.Hit();
        GameManager.sInstance.Bob.OnHitFinishLine();
        CharacterAnimator.SetTrigger("Surprised");
    }

    public override void Reset()
    {
        base.Reset();
        CharacterAnimator.SetTrigger("Reset");
        _speed = Vector3.zero;
        PlanktonTransform.localPosition = _originalPlanktonLocalPosition;
        _flying = false;
        _disappeared = false;
        Fire.SetActive(false);
        // Replaying an already completed level gives the small reward: last completed 5 with
        // current 3 pays 20 coins, while current 6 pays 200.
        _smallReward = PlayerProfile.Instance.LastCompletedLevel >= PlaySessionData.Instance.CurrentLevel;
        _coinsFxBig.Stop();
        _coinsFxSmall.Stop();
    }

    private void OnSurprisedAnimationFinished()
    {
        _flying = true;
        Fire.SetActive(true);
        if (_smallReward)
        {
            _coinsFxSmall.Play();
            SellariaAudioManager.PlayEvent("AudioObjectEvent_ChestReward_Small");
        }
        else
        {
            _coinsFxBig.Play();
            SellariaAudioManager.PlayEvent("AudioObjectEvent_ChestReward_Big");
        }
        PlayerProfile.Instance.AddVirtualCurrency(_smallReward ? 20 : 200, false);
        SellariaAudioManager.PlayEvent("AudioObJectEvent_PlanktonEndLevel_Safe");
    }
}
