/*
 * Declares a menu that adds nothing to its Menu base.
 */
using UnityEngine;

public class AboutMenu : Menu {
}
