/*
 * Relays an animation event to ItemDissappeared; the empty default delegate lets the call run with
 * no subscribers.
 */
using System;
using UnityEngine;

public class ItemAnimationEventReceiver : MonoBehaviour
{
    private void OnItemDissappeared()
    {
        this.ItemDissappeared();
    }

    public Action ItemDissappeared = delegate
    {
    };
}
