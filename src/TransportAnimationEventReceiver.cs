/*
 * Forwards an animation event to TransportDissappeared; the empty default delegate means it can
 * fire with no handlers attached.
 */
using UnityEngine;

using System;

    public class TransportAnimationEventReceiver : MonoBehaviour
    {

        public Action TransportDissappeared = delegate {};

        void OnTransportDissappeared()
        {
            TransportDissappeared();
        }
    }
