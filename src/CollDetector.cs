/*
 * Static raycast helpers for a box described by a position and collider bounds. Rays start at the
 * centre of a side and at two points inset by padding from its corners. hitBottom and
 * isFullGrounded test for contact closer than 0.02 below. hitWall and hit return the nearest hit
 * among up to three parallel rays of length raySize. A miss is returned as an empty RaycastHit2D
 * whose collider is null. The default layerMask leaves out layer 2, Unity's Ignore Raycast layer.
 */
using UnityEngine;

public class CollDetector {
    /// <summary>
    /// Direction codes for hit; any value other than UP, DOWN or LEFT is handled as RIGHT.
    /// </summary>
    public const int UP = 0;
    public const int RIGHT = 1;
    public const int DOWN = 2;
    public const int LEFT = 3;

    /// <summary>
    /// Tries the middle of the bottom edge, then the left inset point, then the right one; the
    /// first ray that finds contact closer than 0.02 is kept.
    /// </summary>
    public static RaycastHit2D hitBottom(Vector2 position, Bounds bounds, int layerMask = ~(1 << 2), float padding = 0.2f) {
        //Detection plus precise sur la collision bas perso
        RaycastHit2D hit = Physics2D.Raycast(position + new Vector2(0, -bounds.extents.y), Vector2.down, 1, layerMask);
        if(hit == null || hit.collider == null || hit.distance >= 0.02) {
            hit = Physics2D.Raycast(position + new Vector2(-bounds.extents.x + padding, -bounds.extents.y), Vector2.down, 1, layerMask);
            if(hit == null || hit.collider == null || hit.distance >= 0.02) {
                hit = Physics2D.Raycast(position + new Vector2(bounds.extents.x - padding, -bounds.extents.y), Vector2.down, 1, layerMask);
            }
        }
        // If no ray found such contact, the result is replaced by an empty hit, so callers never
        // get a distant collider.
        if(hit == null || hit.collider == null || hit.distance >= 0.02) {
            hit = new RaycastHit2D();
        }
        return hit;
    }

    /// <summary>
    /// True only if both inset bottom points touch within 0.02. The right ray is cast only if the
    /// left one passed, and the final test applies to whichever ray ran last; e.g. left at 0.01
    /// with right missing gives false.
    /// </summary>
    public static bool isFullGrounded(Vector2 position, Bounds bounds, int layerMask = ~(1 << 2), float padding = 0.2f) {
        RaycastHit2D hit = Physics2D.Raycast(position + new Vector2(-bounds.extents.x + padding, -bounds.extents.y - 0.01f), Vector2.down, 1, layerMask);
        if(hit != null && hit.collider != null && hit.distance < 0.02) {
            hit = Physics2D.Raycast(position + new Vector2(bounds.extents.x - padding, -bounds.extents.y - 0.01f), Vector2.down, 1, layerMask);
        }
        return hit != null && hit.collider != null && hit.distance < 0.02;
    }

    public static RaycastHit2D hitWall(Vector2 position, Bounds bounds, float raySize, bool goToRight, int layerMask = ~(1 << 2), float padding = 0.3f) {
        RaycastHit2D hit = new RaycastHit2D();
        float x = 0;
        // With raySize 0 or less, no ray is cast and an empty hit is returned.
        if(raySize > 0) {
            Vector2 direction;
            if(goToRight) {
                // The origin sits 0.01 outside the side facing the travel direction.
                x = bounds.extents.x + 0.01f;
                direction = Vector2.right;
            } else {
                x = -bounds.extents.x - 0.01f;
                direction = Vector2.left;
            }
            RaycastHit2D firstHit = new RaycastHit2D();
            // raylength holds the nearest distance so far; a later ray replaces the result only if
            // strictly closer, so ties keep the earlier ray (middle, then bottom). E.g. middle
            // 0.5, bottom 0.3, top 0.3 gives the bottom hit.
            float raylength = raySize;

            //Recherche collision le plus proche (du milieu)
            hit = Physics2D.Raycast(position + new Vector2(x, 0), direction, raySize, layerMask);
            if(hit != null && hit.collider != null) {
                raylength = hit.distance;
                firstHit = hit;
            }

            //Recherche collision le plus proche (du bas)
            hit = Physics2D.Raycast(position + new Vector2(x, -bounds.extents.y + padding), direction, raySize, layerMask);
            if(hit != null && hit.collider != null && hit.distance < raylength) {
                raylength = hit.distance;
                firstHit = hit;
            }

            //Recherche collision le plus proche (du haut)
            hit = Physics2D.Raycast(position + new Vector2(x, bounds.extents.y - padding), direction, raySize, layerMask);
            // This is the last ray, so raylength no longer needs updating.
            if(hit != null && hit.collider != null && hit.distance < raylength) {
                firstHit = hit;
            }

            //Prend le résultat le plus proche
            hit = firstHit;
        }
        return hit;
    }

    /// <summary>
    /// Four-direction form of hitWall. leftOrigin and rightOrigin are the two inset points on the
    /// chosen side (lower and upper for horizontal rays). testMiddleOnly casts only the centre ray.
    /// </summary>
    public static RaycastHit2D hit(Vector2 position, Bounds bounds, float raySize, int direction, int layerMask = ~(1 << 2), bool testMiddleOnly = false, float padding = 0.3f) {
        RaycastHit2D hit = new RaycastHit2D();
        float x = 0;
        float y = 0;
        if(raySize > 0) {
            Vector2 trajectory, leftOrigin, rightOrigin;
            if(direction == UP) {
                y = bounds.extents.y + 0.01f;
                trajectory = Vector2.up;
                // For UP and DOWN, x stays 0, so the insets are measured from the centre line.
                leftOrigin = new Vector2(x - bounds.extents.x + padding, y);
                rightOrigin = new Vector2(x + bounds.extents.x - padding, y);
            } else if(direction == DOWN) {
                y = -bounds.extents.y - 0.01f;
                trajectory = Vector2.down;
                leftOrigin = new Vector2(x - bounds.extents.x + padding, y);
                rightOrigin = new Vector2(x + bounds.extents.x - padding, y);
            } else if(direction == LEFT) {
                x = -bounds.extents.x - 0.01f;
                trajectory = Vector2.left;
                leftOrigin = new Vector2(x, y - bounds.extents.y + padding);
                rightOrigin = new Vector2(x, y + bounds.extents.y - padding);
            } else {
                x = bounds.extents.x + 0.01f;
                trajectory = Vector2.right;
                leftOrigin = new Vector2(x, y - bounds.extents.y + padding);
                rightOrigin = new Vector2(x, y + bounds.extents.y - padding);
            }
            // One of x or y is still 0, so this is the centre of the chosen side, 0.01 beyond the
            // bounds.
            Vector2 middleOrigin = new Vector2(x, y);
            RaycastHit2D firstHit = new RaycastHit2D();
            float raylength = raySize;

            //Recherche collision le plus proche (du milieu)
            hit = Physics2D.Raycast(position + middleOrigin, trajectory, raySize, layerMask);
            if(hit != null && hit.collider != null) {
                raylength = hit.distance;
                firstHit = hit;
            }

            if(!testMiddleOnly) {
                //Recherche collision le plus proche (du bas)
                hit = Physics2D.Raycast(position + leftOrigin, trajectory, raySize, layerMask);
                if(hit != null && hit.collider != null && hit.distance < raylength) {
                    raylength = hit.distance;
                    firstHit = hit;
                }

                //Recherche collision le plus proche (du haut)
                hit = Physics2D.Raycast(position + rightOrigin, trajectory, raySize, layerMask);
                if(hit != null && hit.collider != null && hit.distance < raylength) {
                    firstHit = hit;
                }
            }

            //Prend le résultat le plus proche
            hit = firstHit;
        }
        return hit;
    }
}
