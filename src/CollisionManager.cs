/*
 * Holds the registered colliders and answers sweep queries, testing a collider that moves from one
 * position to a wanted position against every other registered collider. Each query builds a box
 * covering the whole move. It filters candidates by active flag, by mutual layer masks and by
 * overlap with that box, then computes contact data for box pairs only. CollisionObject registers
 * itself here through its Active and CollisionManager setters, so the list holds active objects
 * that have this manager. A private zero-size box serves point queries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Keeps track of the registered colliders and answers collision queries against them.
/// Colliders are filtered by their layers before the contact information is calculated.
/// </summary>
public class CollisionManager : MonoBehaviour
{
    /// <summary>
    /// Set by whichever instance ran Awake last; null before any Awake.
    /// </summary>
    private static CollisionManager sInstance = null;
    public static CollisionManager Instance
    {
        get { return sInstance; }
    }

    private LinkedList<CollisionObject> _colliders = new LinkedList<CollisionObject>();

    /// <summary>
    /// Zero-size box used as the moving collider for point queries; it has no manager, so it is not
    /// in the collider list and never meets itself in the loop.
    /// </summary>
    private CollisionBox _collisionPoint = new CollisionBox(0, 0, 0, 0);

    private void Awake()
    {
        sInstance = this;
        // Must be active, since GetCollisions returns an empty list for an inactive collider.
        _collisionPoint.Active = true;
    }

    public void RegisterCollider(CollisionObject collider)
    {
        // Contains is a linear scan that keeps each collider in the list at most once, even if
        // registered twice.
        if (!_colliders.Contains(collider))
            _colliders.AddLast(collider);
    }
    
    public void UnRegisterCollider(CollisionObject collider)
    {
        _colliders.Remove(collider);
    }
    
    /// <summary>
    /// Point query with no movement: matches colliders whose box strictly contains the point,
    /// because both the broad test and the contact test exclude the far edges.
    /// </summary>
    public List<ContactInfo> GetCollisions(ref List<ContactInfo> list, Vector2 position)
    {
        return GetCollisions(ref list, _collisionPoint, position, position);
    }

    public List<ContactInfo> GetCollisions(ref List<ContactInfo> list, CollisionObject collider, Vector2 position, Vector2 wantedPosition)
    {
        // The caller's list is cleared and reused, and the same instance is returned.
        list.Clear();

        if (!collider.Active)
            return list;

        // Bounding boxes sit at the collider's own Position, so shifting by position minus
        // Position moves the box to the query start; the second box is moved to the wanted end.
        Rect bBox = collider.GetBoundingBox();
        bBox.x += position.x - collider.Position.x;
        bBox.y += position.y - collider.Position.y;

        Rect bBoxSegment = collider.GetBoundingBox();
        bBoxSegment.x += wantedPosition.x - collider.Position.x;
        bBoxSegment.y += wantedPosition.y - collider.Position.y;

        // bBox now spans the whole sweep, e.g. a 1x1 box moving from (0,0) to (3,0) covers x 0..4,
        // so the broad test accepts any box touching the swept area.
        MergeRects(ref bBox, bBoxSegment);

        Vector2 direction = wantedPosition - position;

        foreach (CollisionObject otherCollider in _colliders)
        {            
            // Can't collide with self
            if (otherCollider == collider || !otherCollider.Active)
                continue;

            // Both directions must agree: each object's Layer must share a bit with the other's
            // CollideWithLayer and none with the other's IgnoreLayer; the defaults (all bits
            // collide, none ignored) accept every pair.
            if ((collider.Layer & otherCollider.CollideWithLayer) == 0 ||
                (collider.Layer & otherCollider.IgnoreLayer) != 0)
                continue;

            if ((otherCollider.Layer & collider.CollideWithLayer) == 0 ||
                (otherCollider.Layer & collider.IgnoreLayer) != 0)
                continue;
            
            // Broad phase only; GetContactInfo decides the actual contact and may still reject the
            // pair.
            Rect otherBBox = otherCollider.GetBoundingBox();
            if (!RectIntersects(ref otherBBox, ref bBox))
                continue;
            
            ContactInfo contactInfo = new ContactInfo();
            if (GetContactInfo(collider, otherCollider, position, direction, ref contactInfo))
                list.Add(contactInfo);
        }
        return list;
    }

    /// <summary>
    /// Dispatch on the type pair; only box against box is handled, any other pair reports no
    /// contact.
    /// </summary>
    private bool GetContactInfo(CollisionObject first, CollisionObject second, Vector2 position, Vector2 direction, ref ContactInfo contactInfo)
    {
        if (first.Type == CollisionObject.CollisionObjectType.Box && second.Type == CollisionObject.CollisionObjectType.Box)
            return GetContactInfo(first as CollisionBox, second as CollisionBox, position, direction, ref contactInfo);
        
        return false;
    }

    /// <summary>
    /// Computes contact for first moving by direction from position against second, filling
    /// ThisObject, OtherObject, CollisionRatio, OutVector and Position; returns false when the
    /// boxes do not overlap after the move.
    /// </summary>
    private bool GetContactInfo(CollisionBox first, CollisionBox second, Vector2 position, Vector2 direction, ref ContactInfo contactInfo)
    {
        // Need to materialize first's AABB
        Rect firstBBox = first.GetBoundingBox();
        Rect secondBBox = second.GetBoundingBox();

        // Moves first's box to the query start, matching the broad phase.
        firstBBox.x += position.x - first.Position.x;
        firstBBox.y += position.y - first.Position.y;
        Vector2 firstCenter = firstBBox.center;

        // calculate bounding rect for rectangle being collidable 
        // i.e. grow other rectangle by size of first and shrink the size by half
        // of first
        Rect boundingRect = new Rect(secondBBox.xMin - firstBBox.width / 2, secondBBox.yMin - firstBBox.height / 2, firstBBox.width + secondBBox.width, firstBBox.height + secondBBox.height);

        // Uses the centre after the full move, so contact is judged at the wanted position.
        if (boundingRect.Contains(firstCenter + direction))
        {
            contactInfo.ThisObject = first;
            contactInfo.OtherObject = second;
            contactInfo.Position = firstCenter;

            // for each side in bounding rect
            // calculate intersection point with next direction vector
            // calculate out vector for each intersection point
            // select vector with smallest in length as the correct out vector            
            
            float u1;
            float u2;

            // Works in second's frame by subtracting its motion; when both move equally the
            // relative direction is zero and the static branch runs.
            Vector2 relativeDirection = direction - second.MovingVector;
            Vector2 linePosition = firstCenter;
            Vector2 lineTarget = firstCenter + relativeDirection;
            bool hasDirection = relativeDirection.sqrMagnitude > 0;

            // With motion the smallest hit ratio wins, so it starts at MaxValue; without motion it
            // stays 0.
            contactInfo.CollisionRatio = hasDirection ? float.MaxValue : 0;

            // Corners in order, so points[i] to points[(i+1)%4] walks the edges left, top, right,
            // bottom.
            Vector2[] points = new Vector2[]
            {
                new Vector2(boundingRect.xMin, boundingRect.yMin),
                new Vector2(boundingRect.xMin, boundingRect.yMax),
                new Vector2(boundingRect.xMax, boundingRect.yMax),
                new Vector2(boundingRect.xMax, boundingRect.yMin)
            };
            
            // Static fallback: shortest axis-aligned push from the centre to each side; the
            // smallest squared length is kept.
            Vector2[] outVectors = new Vector2[]
            {
                new Vector2(boundingRect.xMin - lineTarget.x, 0),
                new Vector2(0, boundingRect.yMax - lineTarget.y),
                new Vector2(boundingRect.xMax - lineTarget.x, 0),
                new Vector2(0, boundingRect.yMin - lineTarget.y)
            };

            float minLength = float.MaxValue;

            for (int i = 0; i < 4; i++)
            {
                if (hasDirection)
                {
                    int j = i;
                    int k = i + 1;
                    if (k >= 4)
                        k -= 4;

                    // u1 is the fraction along the centre's path and u2 the fraction along the
                    // edge; an edge parallel to the path gives no hit. Example with second at
                    // rest, centre (1,1) and direction (1.5,0): the left edge x=2 gives u1 0.667
                    // and u2 0.5, so OutVector is -(1.5,0)*0.333 = (-0.5,0), moving the centre
                    // back onto that edge.
                    if (LinesIntersects(ref linePosition, ref lineTarget, 
                        ref points[j], ref points[k], out u1, out u2) && u1 < contactInfo.CollisionRatio)
                    {
                        if (u2 >= 0 && u2 <= 1)
                        {
                            contactInfo.CollisionRatio = u1;
                            // The unused part of the move is reversed, with second's own motion
                            // added back.
                            contactInfo.OutVector = -relativeDirection * (1 - u1) + second.MovingVector;
                        }
                    }
                }
                else
                {
                    float newLength = outVectors[i].sqrMagnitude;
                    if (newLength < minLength)
                    {
                        contactInfo.OutVector = outVectors[i];
                        minLength = newLength;
                    }
                }
            }

            // Overlap of first after the full move with second; in the example above x 3..3.5, y
            // 0..2, centre (3.25,1).
            Rect firstMovingBBox = firstBBox;
            firstMovingBBox.x += direction.x;
            firstMovingBBox.y += direction.y;

            Rect overlapBBox = new Rect();
            overlapBBox.xMin = Mathf.Max(firstMovingBBox.xMin, secondBBox.xMin);
            overlapBBox.yMin = Mathf.Max(firstMovingBBox.yMin, secondBBox.yMin);
            overlapBBox.xMax = Mathf.Min(firstMovingBBox.xMax, secondBBox.xMax);
            overlapBBox.yMax = Mathf.Min(firstMovingBBox.yMax, secondBBox.yMax);

            // Half the out vector shifts the point toward the pushed position: (3.25,1)+(-0.25,0)
            // gives (3,1), the face of second.
            contactInfo.Position = overlapBBox.center + contactInfo.OutVector / 2;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Grows first in place to the smallest rect containing both.
    /// </summary>
    private void MergeRects(ref Rect first, Rect second)
    {
        first.xMin = Mathf.Min(first.xMin, second.xMin);
        first.xMax = Mathf.Max(first.xMax, second.xMax);
        first.yMin = Mathf.Min(first.yMin, second.yMin);
        first.yMax = Mathf.Max(first.yMax, second.yMax);
    }

    private bool RectIntersects(ref Rect one, ref Rect second)
    {
        // Strict comparisons: boxes that only touch along an edge do not intersect.
        return         (one.xMax > second.xMin && one.xMin < second.xMax && one.yMax > second.yMin && one.yMin < second.yMax);
    }

    private bool LineSegmentsIntersects(ref Vector2 p1, ref Vector2 p2, ref Vector2 p3, ref Vector2 p4, out float u1, out float u2)
    {
        if (LinesIntersects(ref p1, ref p2, ref p3, ref p4, out u1, out u2))
            return u1 >= 0 && u1 <= 1 && u2 >= 0 && u2 <= 1;

        return false;
    }

    /// <summary>
    /// Solves for the intersection parameters of the infinite lines p1-p2 and p3-p4; a near-zero
    /// denominator means parallel lines, returning false with u1 and u2 left at 0.
    /// </summary>
    private bool LinesIntersects(ref Vector2 p1, ref Vector2 p2, ref Vector2 p3, ref Vector2 p4, out float u1, out float u2)
    {
        u1 = 0;
        u2 = 0;

        float denominator = ((p4.y - p3.y) * (p2.x - p1.x) - (p4.x - p3.x) * (p2.y - p1.y));
        float denominator2 = ((p4.y - p3.y) * (p2.x - p1.x) - (p4.x - p3.x) * (p2.y - p1.y));

        if ((denominator > 0.00000000001f || denominator < -0.00000000001f) &&
            (denominator2 > 0.00000000001f || denominator2 < -0.00000000001f))
        {
            float numerator = ((p4.x - p3.x) * (p1.y - p3.y) - (p4.y - p3.y) * (p1.x - p3.x));
            float numerator2 = ((p2.x - p1.x) * (p1.y - p3.y) - (p2.y - p1.y) * (p1.x - p3.x));

            u1 = numerator / denominator;
            u2 = numerator2 / denominator2;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only BoxCollider2D is converted; any other type returns null. The Unity box center is a
    /// local offset, so center minus half size gives the lower-left corner relative to parent, e.g.
    /// center (0,1) and size (2,2) give relative (-1,0).
    /// </summary>
    public CollisionObject CreateColliderFromUnityCollider(Collider2D collider2D, Transform parent)
    {
        CollisionObject collider = null;

        if (collider2D is BoxCollider2D)
        {
            BoxCollider2D box = collider2D as BoxCollider2D;
            collider = new CollisionBox(parent.position.x, parent.position.y, box.center.x - box.size.x / 2, box.center.y - box.size.y / 2, box.size.x, box.size.y);
        }

        if (collider != null)
        {
            collider.Position = new Vector2(parent.position.x, parent.position.y);
            // Depth takes the parent's z, which GetCollisions does not read.
            collider.Depth = parent.position.z;
        }

        return collider;
    }

    /// <summary>
    /// Draws only registered colliders, and of those only boxes with DebugDraw set.
    /// </summary>
    public void OnDrawGizmos()
    {
        foreach (CollisionObject collisionObject in _colliders)
        {
            if (!collisionObject.DebugDraw)
                continue;

            if (collisionObject is CollisionBox)
            {
                CollisionBox box = collisionObject as CollisionBox;
                CollisionBoxBehaviour.DrawGizmos(box);
            }
        }
    }
}
