/*
 * Keeps a static handle to the last awakened instance, whose Visible property shows or hides the
 * first child panel; Awake must run first.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    public static LoadingManager Instance;

    public bool Visible
    {
        get
        {
            return _cachedPanelGameObject.activeInHierarchy;
        }
        set
        {
            _cachedPanelGameObject.SetActive(value);
        }
    }

    private GameObject _cachedPanelGameObject;

    void Awake()
    {
        Instance = this;
        
        _cachedPanelGameObject = transform.GetChild(0).gameObject;
    }
}
