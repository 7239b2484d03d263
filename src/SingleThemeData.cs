/*
 * Holds a single public Music string that Unity serializes and shows in the inspector.
 */
using UnityEngine;

public class SingleThemeData : MonoBehaviour {

    public string Music;

}
