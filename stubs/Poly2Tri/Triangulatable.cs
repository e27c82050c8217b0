// Stand-in for the Poly2Tri library around Poly2Tri/P2T.cs: the shapes to triangulate (points in)
// and their triangles (out), and the context that P2T hands to DTSweep.
using System.Collections.Generic;

namespace Poly2Tri
{
    public enum TriangulationAlgorithm
    {
        DTSweep
    }

    public class TriangulationPoint
    {
        public double X;
        public double Y;

        public TriangulationPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public class PolygonPoint : TriangulationPoint
    {
        public PolygonPoint(double x, double y) : base(x, y)
        {
        }
    }

    public class DelaunayTriangle
    {
        /// <summary>
        /// The three corners, counter-clockwise.
        /// </summary>
        public readonly TriangulationPoint[] Points;

        public DelaunayTriangle(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            Points = new[] { a, b, c };
        }
    }

    public interface ITriangulatable
    {
        /// <summary>
        /// Hands the points and constrained edges to the context.
        /// </summary>
        void Prepare(TriangulationContext tcx);

        /// <summary>
        /// The result of the last triangulation.
        /// </summary>
        IList<DelaunayTriangle> Triangles { get; }
    }

    /// <summary>
    /// A simple polygon (outline in either direction), with optional holes. Its triangles cover
    /// the inside only, and every outline edge is an edge of a triangle.
    /// </summary>
    public class Polygon : ITriangulatable
    {
        private readonly List<TriangulationPoint> points;
        private readonly List<Polygon> holes = new List<Polygon>();

        public IList<DelaunayTriangle> Triangles { get; } = new List<DelaunayTriangle>();

        public Polygon(IList<PolygonPoint> points)
        {
            this.points = new List<TriangulationPoint>(points);
        }

        public void AddHole(Polygon hole)
        {
            holes.Add(hole);
        }

        public void Prepare(TriangulationContext tcx)
        {
            tcx.AddContour(points);
            foreach (Polygon hole in holes) tcx.AddContour(hole.points);
        }
    }

    public class PolygonSet
    {
        public IEnumerable<Polygon> Polygons { get; }

        public PolygonSet(params Polygon[] polygons)
        {
            Polygons = polygons;
        }
    }

    /// <summary>
    /// Distinct points; their triangles cover the convex hull.
    /// </summary>
    public class PointSet : ITriangulatable
    {
        protected readonly List<TriangulationPoint> points;

        public IList<DelaunayTriangle> Triangles { get; } = new List<DelaunayTriangle>();

        public PointSet(IList<TriangulationPoint> points)
        {
            this.points = new List<TriangulationPoint>(points);
        }

        public virtual void Prepare(TriangulationContext tcx)
        {
            tcx.Points.AddRange(points);
        }
    }

    /// <summary>
    /// A point set whose triangles keep the given edges: index holds pairs of point indices. The
    /// edges must not cross each other or pass through other points.
    /// </summary>
    public class ConstrainedPointSet : PointSet
    {
        private readonly int[] index;

        public ConstrainedPointSet(IList<TriangulationPoint> points, int[] index) : base(points)
        {
            this.index = index;
        }

        public override void Prepare(TriangulationContext tcx)
        {
            base.Prepare(tcx);
            for (int i = 0; i + 1 < index.Length; i += 2) tcx.Constraints.Add((index[i], index[i + 1]));
        }
    }

    public abstract class TriangulationContext
    {
        public abstract TriangulationAlgorithm Algorithm { get; }

        public ITriangulatable Triangulatable { get; private set; }
        public readonly List<TriangulationPoint> Points = new List<TriangulationPoint>();
        /// <summary>
        /// Edges that must appear in the result, as indices into Points.
        /// </summary>
        public readonly List<(int, int)> Constraints = new List<(int, int)>();
        /// <summary>
        /// Closed outlines, as indices into Points. When there are any, only the triangles inside
        /// an odd number of them are kept.
        /// </summary>
        public readonly List<int[]> Contours = new List<int[]>();

        public virtual void PrepareTriangulation(ITriangulatable t)
        {
            Triangulatable = t;
            Points.Clear();
            Constraints.Clear();
            Contours.Clear();
            t.Prepare(this);
        }

        public void AddContour(IList<TriangulationPoint> contour)
        {
            int start = Points.Count;
            int[] indices = new int[contour.Count];
            for (int i = 0; i < contour.Count; i++)
            {
                indices[i] = start + i;
                Constraints.Add((start + i, start + (i + 1) % contour.Count));
            }
            Points.AddRange(contour);
            Contours.Add(indices);
        }
    }

    public class DTSweepContext : TriangulationContext
    {
        public override TriangulationAlgorithm Algorithm
        {
            get { return TriangulationAlgorithm.DTSweep; }
        }
    }
}
