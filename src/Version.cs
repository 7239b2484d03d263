using UnityEngine;
using System;

public class Version : MonoBehaviour {
    private UILabel versionLbl;
    // Use this for initialization
    void Start () {

        versionLbl = GetComponent<UILabel>();
        if (versionLbl != null) {
            // Resources.Load returns null when no resource named Version exists, so a missing file
            // leaves the label text unchanged.
            TextAsset txtAsset = Resources.Load("Version") as TextAsset;
            if (txtAsset != null) {
                versionLbl.text = "Version: " + txtAsset.text;
            }
        }
	}
}
