namespace Poly2Tri
{
    public static class P2T
    {
        /// <summary>
        /// DTSweep is the only algorithm P2T.Triangulate(TriangulationContext) dispatches to.
        /// </summary>
        private static TriangulationAlgorithm _defaultAlgorithm = TriangulationAlgorithm.DTSweep;

        /// <summary>
        /// Triangulate all polygons in the set.
        /// </summary>
        public static void Triangulate(PolygonSet ps)
        {
            // Each polygon is triangulated on its own, with a separate context.
            foreach (var p in ps.Polygons)
            {
                Triangulate(p);
            }
        }

        public static void Triangulate(Polygon p)
        {
            Triangulate(_defaultAlgorithm, p);
        }

        public static void Triangulate(ConstrainedPointSet cps)
        {
            Triangulate(_defaultAlgorithm, cps);
        }

        public static void Triangulate(PointSet ps)
        {
            Triangulate(_defaultAlgorithm, ps);
        }


        /// <summary>
        /// Create a new TriangulationContext of desired type.
        /// </summary>
        public static TriangulationContext CreateContext(TriangulationAlgorithm algorithm)
        {
            // The algorithm argument is ignored, so every call returns a DTSweepContext.
            return new DTSweepContext();
        }

        /// <summary>
        /// Create a new TriangulationContext of desired type
        /// then prepare it for the given triangulatable.
        /// </summary>
        public static void Triangulate(TriangulationAlgorithm algorithm, ITriangulatable t)
        {
            // A new context is built for every call, so no state carries over between
            // triangulations.
            TriangulationContext tcx = CreateContext(algorithm);
            tcx.PrepareTriangulation(t);

            P2T.Triangulate(tcx);
        }

        /// <summary>
        /// Triangulate the contents of the tcx
        /// </summary>
        public static void Triangulate(TriangulationContext tcx)
        {
            // Every algorithm value falls through to DTSweep. The cast throws InvalidCastException
            // if tcx is not a DTSweepContext.
            switch (tcx.Algorithm)
            {
                case TriangulationAlgorithm.DTSweep:
                default:
                    {
                        DTSweep.Triangulate((DTSweepContext)tcx);
                        break;
                    }
            }
        }

        public static void Warmup()
        {
            
        }

    }
}
