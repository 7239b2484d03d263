/*
 * Resets every tutorial's saved progress as soon as this object wakes.
 */
using UnityEngine;

public class TutorialClearAll : MonoBehaviour {
    void Awake()
    {
        PlayerProfile.ResetAllTutorial();

    }
}
