using UnityEngine;

public class ShellGameTemplate : MonoBehaviour
{
	public GameObject IconGroup;
	public UISprite Icon;
	public UILabel CoinValue;
	public UISprite OpenSprite;
	public UISprite CloseSprite;
	public UITweener AlphaIconAnim;
	public UITweener ScaleIconAnim;
	public UITweener AlphaShellAnim;

	private ShellGame _group;
	private int _index;
	private bool _alreadyPicked;
	private bool _hasCoinValue;
	private float _iconOffsetWithText = 15.0f;

	public bool Picked
	{
		get { return _alreadyPicked; }
		set { _alreadyPicked = value; }
	}

	public bool HasCoinValue
	{
		get { return _hasCoinValue; }
		set {
			_hasCoinValue = value;
			// Moves the icon's parent up by the offset read in Awake when a coin value label must
			// fit under it, and back to zero otherwise.
			Icon.transform.parent.localPosition = new Vector3(0.0f, _hasCoinValue ? _iconOffsetWithText : 0.0f, 0.0f);
		}
	}

	// This is only use for the offset
	void Awake()
	{
		// Captures the scene-authored height so HasCoinValue can restore it later; the 15 default
		// only applies if Awake has not run.
		_iconOffsetWithText = Icon.transform.parent.localPosition.y; 
	}

    public void InitFromGroup(ShellGame group, int index)
    {
        _group = group;
        _index = index;
        _alreadyPicked = false;

        CoinValue.enabled = false;
        AlphaShellAnim.PlayForward();

        // Init is done 'open-wise', so scale needs to be initialized manually
        SetScaleSmall(true);
    }

    /// <summary>
    /// Clicks are forwarded to the group by index only while the closed sprite shows, so open
    /// shells cannot be picked again.
    /// </summary>
    public void ClickOnShell()
    {
        // Only let shells to be click after they're closed
        if (CloseSprite.enabled)
        {
            _group.ClickOnShell(_index);
        }
    }

    // This only disable the CoinValue text, since the internal anim systeme doesn't toggle any component state
    public void AlphaAnimOver()
    {
        CoinValue.enabled = HasCoinValue;
    }

    // To be use either open the shell from the start, or when the user click the shell
    public void Open(bool open)
    {
        // Open sprite + icon
        if (open)
        {
            IconGroup.SetActive(true);
			OpenSprite.enabled = true;
			CloseSprite.enabled = false;

            CoinValue.enabled = false;
            Icon.enabled = true;
            // Reset before PlayForward so the icon fades in from the start even if the tween
            // already played for this shell.
            AlphaIconAnim.Reset();
            AlphaIconAnim.PlayForward();
        }
        // Close sprite
        else
        {
			OpenSprite.enabled = false;
			CloseSprite.enabled = true;

            CoinValue.enabled = false;
            Icon.enabled = false;
            IconGroup.SetActive(false);
        }
    }

    // To be use when the user press the shell
    public void SetScaleSmall(bool small)
    {
        if (small)
        {
            // The tween is enabled in both branches because a finished tween may have disabled
            // itself.
            ScaleIconAnim.enabled = true;
            ScaleIconAnim.PlayForward();
        }
        else
        {
            ScaleIconAnim.enabled = true;
            ScaleIconAnim.PlayReverse();
        }
    }

    // To be use when the the major game has been complete
    public void AlphaAnimHide()
    {
        AlphaShellAnim.PlayReverse();
    }
}
