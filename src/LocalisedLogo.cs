/*
 * At Awake, loads the logo texture for the current language and display quality into this object's
 * UITexture.
 */
using UnityEngine;

public class LocalisedLogo : MonoBehaviour
{
    private const string _kLogoPath = @"Textures/UI/Menus/";

    private const string _kLogoName = "DJSPB_logo_";

    void Awake()
    {
        UITexture logo = GetComponent<UITexture>();
		// Example path: HD quality in French loads Textures/UI/Menus/HD/DJSPB_logo_FR; both
		// Spanish variants share ES, and every other language uses EN.
		string resolution =  QualityManager.Instance.IsHD ? "HD" + "/": "SD" + "/";
        switch (SellariaLocalization.Instance.CurrentLanguage)
        {
            default:
                {
                    logo.mainTexture = Resources.Load(_kLogoPath + resolution + _kLogoName + "EN", typeof(Texture)) as Texture;
                    break;
                }
            case "Spanish":
            case "LatSpanish":
                {
                    logo.mainTexture = Resources.Load(_kLogoPath + resolution + _kLogoName + "ES", typeof(Texture)) as Texture;
                    break;
                }      
            case "French":
                {
                    logo.mainTexture = Resources.Load(_kLogoPath + resolution + _kLogoName + "FR", typeof(Texture)) as Texture;
                    break;
                }
        }
       
    }
}
