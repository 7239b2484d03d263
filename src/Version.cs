/*
 * On Start, shows the "Version" text resource on this object's UILabel, prefixed with "Version: ".
 */
using UnityEngine;
using System;

public class Version : MonoBehaviour {
    private UILabel _versionLabel;
    // Use this for initialization
    void Start () {

        _versionLabel = GetComponent<UILabel>();
        // If the label is missing, or the resource is absent or not a TextAsset, the text stays
        // unchanged.
        if (_versionLabel != null) {
            TextAsset txtAsset = Resources.Load("Version") as TextAsset;
            if (txtAsset != null) {
                _versionLabel.text = "Version: " + txtAsset.text;
            }
        }
	}
}
