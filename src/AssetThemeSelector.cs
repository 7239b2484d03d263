/*
 * Swaps the Animator controller, or failing that the SpriteRenderer sprite, on its GameObject for
 * the variant belonging to a player theme, in play mode and in the editor. Awake records the
 * original asset name, then ThemeAsset applies the selected theme on Awake and on each OnEnable.
 * Paths are built from that name and loaded through Resources. The results are cached in static
 * dictionaries shared by all instances.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AssetThemeSelector : MonoBehaviour
{
    [SerializeField]
    private Sprite _lastSprite;

    private GameObject _cachedGameObject;

    private SpriteRenderer _spriteRenderer;
    private string _originalName;

    private Animator _animator;
    private PlayerProfile.GameTheme _lastTheme;
    private bool _init;
    void Awake()
    {
        _cachedGameObject = gameObject;
        UpdateTarget();
        ThemeAsset();
    }

    void OnEnable()
    {
        ThemeAsset();
    }

    private void UpdateTarget()
    {
        _animator = _cachedGameObject.GetComponent<Animator>();
        if(_animator == null)
        {
            _spriteRenderer = _cachedGameObject.GetComponent<SpriteRenderer>();
            if(_spriteRenderer != null)
                _originalName = _spriteRenderer.sprite.name;
        }
        else
        {
            _originalName = _animator.runtimeAnimatorController.name;
            _spriteRenderer = null;
        }
    }

    [ContextMenu("Theme sprite")]
    public void ThemeAsset()
    {
        if(PlayerProfile.Instance != null)
        {
            ThemeAsset(PlayerProfile.Instance.SelectedTheme);
        }
    }

    public void ThemeAsset(PlayerProfile.GameTheme theme)
    {
        // Only the first call or a change of theme does any work. The theme is stored before any
        // lookup, so an asset that cannot be found is not retried for the same theme.
        if(!_init || theme != _lastTheme)
        {
            _init = true;
            _lastTheme = theme;
            if(_animator != null)
            {
                // The text before the first underscore names the folder. A name without an
                // underscore stays unthemed.
                int index = _originalName.IndexOf("_");
                if(index == -1)
                    return;

                string assetFolderName = _originalName.Substring(0, index);
                // Example: controller "Bob_run" with a theme whose value is 2 gives
                // "Animations/Bob/Theme3/Bob_run".
                string animPath = @"Animations/" + assetFolderName + @"/Theme" + ((int)theme + 1).ToString() + @"/" + _originalName;
                RuntimeAnimatorController animController = null;
                // A failed load is cached as null, so the path is not looked up again and the
                // current controller stays in place.
                if(!_sAnimDict.ContainsKey(animPath))
                    _sAnimDict.Add(animPath, Resources.Load<RuntimeAnimatorController>(animPath));

                animController = _sAnimDict[animPath];

                if(animController != null)
                {
                    _animator.runtimeAnimatorController = animController;
                }
            }
            else if(_spriteRenderer != null)
            {
                Sprite newSprite = GetThemeSprite(_originalName, theme);
                if(newSprite != null)
                {
                    _lastSprite = newSprite;
                    _spriteRenderer.sprite = newSprite;
                }
                _lastTheme = theme;
            }
        }
    }

    static Dictionary<string, RuntimeAnimatorController> _sAnimDict = new Dictionary<string, RuntimeAnimatorController>();
    static Dictionary<string, Sprite> _sSpriteDict = new Dictionary<string, Sprite>();
    /// <summary>
    /// Builds the path the same way as the animation path, but under Textures, and caches every
    /// load. If nothing loads for a theme other than Theme1, it retries once with Theme1. A Theme1
    /// miss returns null, and the renderer keeps its sprite.
    /// </summary>
    public Sprite GetThemeSprite(string spriteName, PlayerProfile.GameTheme theme)
    {
        int index = spriteName.IndexOf("_");
        if(index == -1)
            return null;

        string assetFolderName = spriteName.Substring(0, index);
        string path = @"Textures/" + assetFolderName + @"/Theme" + ((int)theme + 1).ToString() + @"/" + spriteName;

        if(!_sSpriteDict.ContainsKey(path))
            _sSpriteDict.Add(path, Resources.Load<Sprite>(path));

        Sprite newSprite = _sSpriteDict[path];

        if(newSprite == null && theme != PlayerProfile.GameTheme.Theme1)
        {
            newSprite = GetThemeSprite(spriteName, PlayerProfile.GameTheme.Theme1);
        }

        return newSprite;
    }
}
