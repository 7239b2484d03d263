/*
 * Axis-aligned box collider that keeps its rectangle both relative to the collider position and as
 * a cached absolute rectangle. Either Set overload writes position, local and absolute rect
 * together, and later moves through Position call OnPositionChanged, which rebuilds the absolute
 * rect from the local one, so GetBoundingBox just returns the cache.
 */
using System;
using UnityEngine;

[Serializable]
public class CollisionBox : CollisionObject
{
    private Rect _localRect;

    private Rect _absoluteRect;
    
    public CollisionBox()
    {
    }

    public CollisionBox(float left, float top, float width, float height)
    {
        Set(left, top, width, height);
    }

    public CollisionBox(float originX, float originY, float relativeLeft, float relativeTop, float width, float height)
    {
        Set(originX, originY, relativeLeft, relativeTop, width, height);
    }

    public override CollisionObjectType Type
    {
        get { return CollisionObjectType.Box; }
    }
    
    private void UpdateAbsoluteRect()
    {
        _absoluteRect = _localRect;
        _absoluteRect.x += _position.x;
        _absoluteRect.y += _position.y;
    }

    public void Set(float left, float top, float width, float height)
    {
        _absoluteRect = new Rect(left, top, width, height);
        _localRect = new Rect(0, 0, _absoluteRect.width, _absoluteRect.height);
        _position.Set(left, top);
    }

    public void Set(float originX, float originY, float relativeLeft, float relativeTop, float width, float height)
    {
        _position.Set(originX, originY);
        _localRect = new Rect(relativeLeft, relativeTop, width, height);
        // Example: origin (10,5), relative (-1,-2), size 2x4 gives absolute (9,3,2,4); moving
        // Position to (12,5) then yields (11,3,2,4).
        _absoluteRect = new Rect(originX + relativeLeft, originY + relativeTop, width, height);
    }
    
    public override Rect GetBoundingBox()
    {
        return _absoluteRect;
    }

    protected override void OnPositionChanged()
    {
        UpdateAbsoluteRect();
    }
}
