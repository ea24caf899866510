/*
 * Computes a convex hull of 2D points by gift wrapping from the leftmost point, using
 * Orientation's cross-product sign to pick each next vertex. It also gives the area of an ordered
 * polygon with the shoelace sum and its centroid with the area-weighted vertex formula. Both of
 * these expect points in boundary order.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PolygonUtils
{
    public static void ConvexHull(IList<Vector2> points, IList<Vector2> convexHull)
    {
        int n = points.Count;
        convexHull.Clear();

        // With fewer than three points the output list is left cleared.
        if (n < 3)
        { 
            return;
        }

        int mostLeft = GetMostLeft(points);

        int p = mostLeft, q;
        int itineracions = 0;
        bool collinealAmbDarre;

        do
        {
            collinealAmbDarre = false;
            itineracions++;
            
            // A hull cannot have more than n vertices, so exceeding n iterations logs a warning
            // and leaves the partial hull in place.
            if (itineracions > n)
            {
                Debug.LogWarning("Infinite loop at ConvexHull");
                return;
            }

            convexHull.Add(points[p]); 

            q = (p + 1) % n; // Next point in clockwise orientation

            for (int i = 0; i < n; i++)
            {
                // Any point that makes p, i, q turn counterclockwise replaces q, so after the scan
                // no point lies on that side of edge p to q.
                if (Orientation(points[p], points[i], points[q]) == 2)
                {
                    q = i;
                }
            }

            //Si els punts p q mostLeft son col·lineals, mira si q está entre p i mostLeft
            if(Orientation(points[p], points[q], points[mostLeft]) == 2 && Mathf.Approximately(points[q].x, points[mostLeft].x))
            {
                // When q turns counterclockwise toward mostLeft and shares its x, q is added and
                // the loop stops without walking further.
                collinealAmbDarre = true;
                convexHull.Add(points[q]);
            }

            p = q;

        } while (points[p] != points[mostLeft] && !collinealAmbDarre);
    }

    private static int GetMostLeft(IList<Vector2> points)
    {
        int n = points.Count;
        int mostLeft = 0;
        float minX = float.PositiveInfinity;

        for (int i = 0; i < n; i++)
        {
            Vector2 point = points[i];

            // A strict comparison keeps the lowest index among points with equal minimum x.
            if (point.x < minX)
            {
                minX = point.x;
                mostLeft = i;
            }
        }

        return mostLeft;
    }

    // 0 --> Col·lineal, 1 --> Sentit de les agulles del rellotge, 2 --> Sentit antihorari
    private static int Orientation(Vector2 p, Vector2 q, Vector2 r)
    {
        // For example, p(0,0), q(1,0), r(1,1) give 0·0 − 1·1 = −1, a counterclockwise turn, so the
        // result is 2.
        float orientation = (q.y - p.y) * (r.x - q.x) - (q.x - p.x) * (r.y - q.y);

        // Values that Mathf.Approximately treats as zero count as collinear.
        if (Mathf.Approximately(orientation , 0))
        {
            return 0;
        }

        return orientation > 0 ? 1 : 2;
    }

    public static float AreaOfSortedPolygon(IList<Vector2> points)
    {
        float sum = 0;
        int count = points.Count;

        for (int i = 0; i < count; i++)
        {
            Vector2 k = points[i];
            Vector2 l = i == (count - 1) ? points[0] : points[i + 1];
            // For example, the unit square in order gives a sum of 2, which is halved to an area
            // of 1.
            sum += k.x * l.y - k.y * l.x;
        }

        sum *= 0.5f;
        // The absolute value makes the area independent of winding direction.
        sum = Mathf.Abs(sum);

        return sum;
	}

    public static Vector2 CalculateCentroid(IList<Vector2> points)
    {
        Vector2 centroid = Vector2.zero;
        int count = points.Count;
        float xTimes6AreaCount = 0.0f;
        float yTimes6AreaCount = 0.0f;
        float areaTimes2 = 0.0f;

        for (int i = 0; i < count; i++)
        {
            Vector2 a = points[i];
            Vector2 b = i == (count - 1) ? points[0] : points[i + 1];
            // This is twice the signed area of the triangle formed by the origin and edge a to b.
            float signedAreaTimes2 = a.x * b.y - b.x * a.y;

            xTimes6AreaCount += (a.x + b.x) * signedAreaTimes2;
            yTimes6AreaCount += (a.y + b.y) * signedAreaTimes2;
            areaTimes2 += signedAreaTimes2;
        }

        // From here the variable holds the signed area A, so the divisions by 6A cancel the sign
        // for either winding.
        areaTimes2 /= 2.0f;
        centroid.x = xTimes6AreaCount / (6.0f * areaTimes2);
        centroid.y = yTimes6AreaCount / (6.0f * areaTimes2);

        return centroid;
    }
}
