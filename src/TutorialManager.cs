/*
 * Holds one globally reachable instance with two string-keyed registries, one for UI items and one
 * for tutorials. Tutorials register themselves on start and are run by key through StartTutorial,
 * and their steps fetch items by key. A single helper arrow is reparented under whichever item is
 * pointed at and is hidden again on clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
    // singleton pattern
    static TutorialManager _instance = null;
    public static TutorialManager Instance
    {
        get { return _instance; }
    }

    private Dictionary<string, TutorialItem> _database = new Dictionary<string, TutorialItem>();
    private Dictionary<string, TutorialSingleBase> _tutorialList = new Dictionary<string, TutorialSingleBase>();

    public void RegisterItem(string Key, TutorialItem item)
    {
        if (string.IsNullOrEmpty(Key))
            return;

        // Registering a key again replaces its item; null or empty keys are ignored.
        if (_database.ContainsKey(Key))
        {
            _database[Key] = item;
        }
        else
        {
            _database.Add(Key, item);
        }
    }

    public void RegisterTutorial(string Key, TutorialSingleBase tutorial)
    {
        // The first tutorial registered under a key is kept; later ones with that key are ignored.
        if (_tutorialList.ContainsKey(Key))
        {
            
        }
        else
        {
            _tutorialList.Add(Key, tutorial);
        }
    }

    void Awake()
    {
        _instance = this;
        // The arrow starts hidden and unparented.
        ClearHelperArrow();
    }

    public void StartTutorial(string Key, TutorialSingleBase.OnTutorialFinish callback)
    {
        if (_tutorialList.ContainsKey(Key))
        {
            _tutorialList[Key].gameObject.SetActive(true);
            // Each start replaces any earlier finish callback; null means none.
            _tutorialList[Key].TutorialFinishCB = callback;
        }
        else
        {
            SELLARIADebug.LogError("can't find tuto " + Key);
        }
    }

    public TutorialItem GetItem(string Key)
    {
        // Null or empty keys and unknown keys both give null.
        if(string.IsNullOrEmpty(Key))
        {
        } 
        else if (_database.ContainsKey(Key))
        {
            return _database[Key];
        }

        return null;
    }

    public Transform HelperArrow;

    public void SetHelperArrow(Transform parent, float Offset)
    {
        if(HelperArrow != null && parent != null)
        {
            HelperArrow.gameObject.SetActive(true);
            HelperArrow.parent = parent;
            // Offset is the arrow's height in the parent's space; rotation and scale are reset to
            // identity.
            HelperArrow.localPosition = new Vector3(0, Offset, 0);
            HelperArrow.localRotation = Quaternion.identity;
            HelperArrow.localScale = Vector3.one;
        }
    }

    public void ClearHelperArrow()
    {
        if (HelperArrow != null)
        {
            HelperArrow.parent = null;
            HelperArrow.gameObject.SetActive(false);
        }
    }
}
