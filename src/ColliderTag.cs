/*
 * Pairs a collision object with its visual level object, both fixed at construction.
 */
using UnityEngine;

class ColliderTag
{
    public CollisionObject Owner;
    public VisualLevelObject LevelObject;

    public ColliderTag(CollisionObject owner, VisualLevelObject levelObject)
    {
        Owner = owner;
        LevelObject = levelObject;
    }
}
