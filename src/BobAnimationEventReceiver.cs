/*
 * Relays two private shooting-animation callbacks to public actions; both start as empty lambdas,
 * so invoking needs no null check.
 */
using System;
using UnityEngine;

public class BobAnimationEventReceiver : MonoBehaviour
{
    public System.Action ShootingAnimationStarted = () => { };
    public System.Action ShootingAnimationEnded = () => { };

    private void OnShootingAnimationStarted()
    {
        ShootingAnimationStarted();
    }

    private void OnShootingAnimationEnded()
    {
        ShootingAnimationEnded();
    }
}
