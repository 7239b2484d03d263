/*
 * Builds a dialog's buttons from a prefab and routes their clicks to actions the caller assigns.
 * CreatePopupButtons decides how many buttons to show. CreateButton instantiates each one under an
 * anchor from ButtonPositions and points its UIButtonMessage at this object's click handler by
 * name. Each handler fires OnClosePopup before the action for its own button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopUp : MonoBehaviour
{
    public System.Action OnClosePopup;
    public System.Action OnOkPressed;
    public System.Action OnCancelPressed;
    public System.Action OnAlternatePressed;

    public GameObject AnchorRoot;
    public GameObject PopupButtonPrefab;

    private Vector3 _scaleIdentity = new Vector3(1, 1, 1);

    public UILabel TitleLbl;
    public UILabel BodyLbl;

    /// <summary>
    /// Indexed by the ButtonPosition values, so it needs at least three entries: center, left and
    /// right, in that order.
    /// </summary>
    public List<Transform> ButtonPositions = new List<Transform>();

    private enum ButtonPosition
    {
        Center = 0,
        Left = 1,
        Right = 2,
    }

    /// <summary>
    /// The alternate button counts only when a cancel label is given too. One button goes in the
    /// center; two go left (OK) and right (cancel); three add the alternate in the center between
    /// them.
    /// </summary>
    public void CreatePopupButtons(string okButton, string cancelButton, string alternateButton)
    {

        int buttonCount = 1;

        if (!string.IsNullOrEmpty(cancelButton))
        {
            ++buttonCount;
            if (!string.IsNullOrEmpty(alternateButton))
            {
                ++buttonCount;
            }
        }

        ButtonPosition bp = buttonCount == 1 ? ButtonPosition.Center : ButtonPosition.Left;

        CreateButton(okButton, "OnOkClicked", bp);

        if (buttonCount >= 2)
        {
            CreateButton(cancelButton, "OnCancelClicked", ButtonPosition.Right);

            if (buttonCount == 3)
            {
                CreateButton(alternateButton, "OnAlternateClicked", ButtonPosition.Center);
            }
        }
    }

    void OnOkClicked(GameObject btn)
    {
        // Close runs first, so listeners see the popup closed before the OK action runs.
        ClosePopup();

        if (OnOkPressed != null)
        {
            OnOkPressed();
        }
    }


    public void OnCancelClicked(GameObject btn)
    {
        ClosePopup();

        if (OnCancelPressed != null)
        {
            OnCancelPressed();
        }
    }

    void OnAlternateClicked(GameObject btn)
    {
        ClosePopup();

        if (OnAlternatePressed != null)
        {
            OnAlternatePressed();
        }
    }

    private void ClosePopup()
    {
        if (OnClosePopup != null)
        {
            OnClosePopup();
        }
    }


    void CreateButton(string text, string btnClickFunc, ButtonPosition pos)
    {
        GameObject go = Instantiate(PopupButtonPrefab) as GameObject;
        go.name = text;
        go.GetComponentInChildren<UILabel>().text = text;

        UIButtonMessage buttonMessage = go.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        // The handler is looked up by name when the button is clicked, so it must match a method
        // on this component that takes the button GameObject.
        buttonMessage.functionName = btnClickFunc;

        Transform t = go.transform;
        // Parenting to the anchor, then zeroing the local position and setting unit scale, puts
        // the button exactly on the anchor.
        t.parent = ButtonPositions[(int)pos];
        t.localPosition = Vector3.zero;
        t.localScale = _scaleIdentity;
    }
}
