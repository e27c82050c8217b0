// Stand-in for Poly2Tri's DTSweep: a constrained Delaunay triangulation written for this project.
// The convex hull is fanned, the other points are inserted one at a time, edges are flipped until
// every triangle is Delaunay, each constrained edge is forced in by flipping the edges that cross
// it, the rest is flipped again, and for outlines only the triangles inside are kept.
using System;
using System.Collections.Generic;

namespace Poly2Tri
{
    public static class DTSweep
    {
        public static void Triangulate(DTSweepContext tcx)
        {
            List<TriangulationPoint> p = tcx.Points;
            List<int[]> tris = new List<int[]>();
            HashSet<(int, int)> fixedEdges = new HashSet<(int, int)>();
            List<int> hull = Hull(p);
            if (hull.Count >= 3)
            {
                for (int i = 1; i + 1 < hull.Count; i++) tris.Add(new[] { hull[0], hull[i], hull[i + 1] });
                HashSet<int> onHull = new HashSet<int>(hull);
                for (int i = 0; i < p.Count; i++) if (!onHull.Contains(i)) Insert(p, tris, i);
                Legalize(p, tris, fixedEdges);
                foreach ((int a, int b) in tcx.Constraints)
                {
                    Force(p, tris, a, b);
                    fixedEdges.Add(Key(a, b));
                }
                Legalize(p, tris, fixedEdges);
            }
            IList<DelaunayTriangle> result = tcx.Triangulatable.Triangles;
            result.Clear();
            foreach (int[] t in tris)
            {
                if (tcx.Contours.Count == 0 || Inside(p, tcx.Contours, (p[t[0]].X + p[t[1]].X + p[t[2]].X) / 3, (p[t[0]].Y + p[t[1]].Y + p[t[2]].Y) / 3))
                {
                    result.Add(new DelaunayTriangle(p[t[0]], p[t[1]], p[t[2]]));
                }
            }
        }

        /// <summary>
        /// Convex hull, counter-clockwise, without points on its edges (monotone chain).
        /// </summary>
        private static List<int> Hull(List<TriangulationPoint> p)
        {
            List<int> order = new List<int>();
            for (int i = 0; i < p.Count; i++) order.Add(i);
            order.Sort((a, b) => p[a].X != p[b].X ? p[a].X.CompareTo(p[b].X) : p[a].Y.CompareTo(p[b].Y));
            List<int> hull = new List<int>();
            for (int pass = 0; pass < 2; pass++)
            {
                int start = hull.Count;
                foreach (int i in order)
                {
                    while (hull.Count >= start + 2 && Orient(p[hull[hull.Count - 2]], p[hull[hull.Count - 1]], p[i]) <= 0) hull.RemoveAt(hull.Count - 1);
                    hull.Add(i);
                }
                hull.RemoveAt(hull.Count - 1);
                order.Reverse();
            }
            return hull;
        }

        /// <summary>
        /// Splits the triangle holding point i in three, or the two triangles beside the edge it
        /// lies on in two each.
        /// </summary>
        private static void Insert(List<TriangulationPoint> p, List<int[]> tris, int i)
        {
            // The holding triangle is the one whose nearest edge is farthest from the point on its
            // inner side; side is that edge.
            int best = 0, side = 0;
            double bestDistance = double.NegativeInfinity, length = 0;
            for (int t = 0; t < tris.Count; t++)
            {
                double min = double.PositiveInfinity, minLength = 0;
                int minSide = 0;
                for (int k = 0; k < 3; k++)
                {
                    TriangulationPoint a = p[tris[t][k]], b = p[tris[t][(k + 1) % 3]];
                    double edgeLength = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                    double distance = Orient(a, b, p[i]) / edgeLength;
                    if (distance < min)
                    {
                        min = distance;
                        minSide = k;
                        minLength = edgeLength;
                    }
                }
                if (min > bestDistance)
                {
                    best = t;
                    side = minSide;
                    bestDistance = min;
                    length = minLength;
                }
            }
            int[] tri = tris[best];
            int u = tri[side], v = tri[(side + 1) % 3], w = tri[(side + 2) % 3];
            if (bestDistance > 1e-9 * length)
            {
                tris[best] = new[] { u, v, i };
                tris.Add(new[] { v, w, i });
                tris.Add(new[] { w, u, i });
                return;
            }
            tris[best] = new[] { u, i, w };
            tris.Add(new[] { i, v, w });
            int n = Find(tris, v, u, out int x);
            if (n >= 0)
            {
                tris[n] = new[] { v, i, x };
                tris.Add(new[] { i, u, x });
            }
        }

        /// <summary>
        /// Flips every free edge whose opposite corner lies inside the circumcircle, until none
        /// does.
        /// </summary>
        private static void Legalize(List<TriangulationPoint> p, List<int[]> tris, HashSet<(int, int)> fixedEdges)
        {
            for (bool flipped = true; flipped; )
            {
                flipped = false;
                for (int t = 0; t < tris.Count; t++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        int u = tris[t][k], v = tris[t][(k + 1) % 3], w = tris[t][(k + 2) % 3];
                        if (fixedEdges.Contains(Key(u, v))) continue;
                        int n = Find(tris, v, u, out int x);
                        if (n >= 0 && InCircle(p[u], p[v], p[w], p[x]))
                        {
                            Flip(tris, t, n, u, v, w, x);
                            flipped = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes a-b an edge: each edge crossing it is flipped once its two triangles form a
        /// convex quad, and queued again while its new diagonal still crosses a-b.
        /// </summary>
        private static void Force(List<TriangulationPoint> p, List<int[]> tris, int a, int b)
        {
            if (Find(tris, a, b, out _) >= 0 || Find(tris, b, a, out _) >= 0) return;
            Queue<(int, int)> crossing = new Queue<(int, int)>();
            foreach (int[] t in tris)
            {
                for (int k = 0; k < 3; k++)
                {
                    if (t[k] < t[(k + 1) % 3] && Crosses(p, a, b, t[k], t[(k + 1) % 3])) crossing.Enqueue((t[k], t[(k + 1) % 3]));
                }
            }
            while (crossing.Count > 0)
            {
                (int u, int v) = crossing.Dequeue();
                int t = Find(tris, u, v, out int w), n = Find(tris, v, u, out int x);
                if (!Crosses(p, u, v, w, x))
                {
                    crossing.Enqueue((u, v));
                    continue;
                }
                Flip(tris, t, n, u, v, w, x);
                if (Crosses(p, a, b, w, x)) crossing.Enqueue((w, x));
            }
        }

        /// <summary>
        /// Triangles (u, v, w) and (v, u, x) become (u, x, w) and (x, v, w).
        /// </summary>
        private static void Flip(List<int[]> tris, int t, int n, int u, int v, int w, int x)
        {
            tris[t] = new[] { u, x, w };
            tris[n] = new[] { x, v, w };
        }

        /// <summary>
        /// The triangle with the directed edge u-v, and its third corner w; -1 if none.
        /// </summary>
        private static int Find(List<int[]> tris, int u, int v, out int w)
        {
            for (int t = 0; t < tris.Count; t++)
            {
                for (int k = 0; k < 3; k++)
                {
                    if (tris[t][k] == u && tris[t][(k + 1) % 3] == v)
                    {
                        w = tris[t][(k + 2) % 3];
                        return t;
                    }
                }
            }
            w = -1;
            return -1;
        }

        private static (int, int) Key(int a, int b)
        {
            return a < b ? (a, b) : (b, a);
        }

        /// <summary>
        /// Positive when a, b, c turn counter-clockwise.
        /// </summary>
        private static double Orient(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        /// <summary>
        /// Whether the segments a-b and c-d cross at a point inside both.
        /// </summary>
        private static bool Crosses(List<TriangulationPoint> p, int a, int b, int c, int d)
        {
            return Orient(p[a], p[b], p[c]) * Orient(p[a], p[b], p[d]) < 0 && Orient(p[c], p[d], p[a]) * Orient(p[c], p[d], p[b]) < 0;
        }

        /// <summary>
        /// Whether d lies clearly inside the circumcircle of the counter-clockwise triangle a, b, c
        /// (points on the circle are not, so flips always end).
        /// </summary>
        private static bool InCircle(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c, TriangulationPoint d)
        {
            double adx = a.X - d.X, ady = a.Y - d.Y, bdx = b.X - d.X, bdy = b.Y - d.Y, cdx = c.X - d.X, cdy = c.Y - d.Y;
            double ad = adx * adx + ady * ady, bd = bdx * bdx + bdy * bdy, cd = cdx * cdx + cdy * cdy;
            double det = ad * (bdx * cdy - cdx * bdy) + bd * (cdx * ady - adx * cdy) + cd * (adx * bdy - bdx * ady);
            double size = ad * (Math.Abs(bdx * cdy) + Math.Abs(cdx * bdy)) + bd * (Math.Abs(cdx * ady) + Math.Abs(adx * cdy)) + cd * (Math.Abs(adx * bdy) + Math.Abs(bdx * ady));
            return det > 1e-10 * size;
        }

        /// <summary>
        /// Even-odd test of (x, y) against all outlines.
        /// </summary>
        private static bool Inside(List<TriangulationPoint> p, List<int[]> contours, double x, double y)
        {
            bool inside = false;
            foreach (int[] c in contours)
            {
                for (int i = 0, j = c.Length - 1; i < c.Length; j = i++)
                {
                    TriangulationPoint a = p[c[i]], b = p[c[j]];
                    if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
                }
            }
            return inside;
        }
    }
}
