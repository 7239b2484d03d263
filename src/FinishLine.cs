/*
 * Finish object: a hit also reports reaching the finish to Bob.
 */
using UnityEngine;

public class FinishLine : VisualLevelObject
{
    public GameObject EndingFxPrefab;

    public override void Hit()
    {
        base.Hit();
        GameManager.sInstance.Bob.OnHitFinishLine();
    }
}
