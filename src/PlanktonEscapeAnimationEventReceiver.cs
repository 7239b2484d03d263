/*
 * Relays an animation event, by method name, to SurprisedAnimationFinished subscribers.
 */
using System;
using UnityEngine;

public class PlanktonEscapeAnimationEventReceiver : MonoBehaviour
{
    public Action SurprisedAnimationFinished = delegate{};

    private void OnSurprisedAnimationFinished()
    {
        SurprisedAnimationFinished();
    }
}
