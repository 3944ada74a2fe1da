using App.Backup;
using App.Panels;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ChartData
{

    /// <summary>
    /// Represents the list of points.
    /// </summary>
    class PointSeries : LineSeriesRenderer
    {
        /// <summary>
        /// The list is handed out by reference through Points and GetPoints, so callers can change
        /// the series directly.
        /// </summary>
        protected List<PointF> points;

        /// <summary>
        /// Get the points list.
        /// </summary>
        public List<PointF> Points
        {
            get { return points; }
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        public PointSeries()
        {
            points = new List<PointF>();
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="SomePoints">Some points to insert to the list.</param>
        public PointSeries(List<PointF> SomePoints)
        {
            // The caller's list is stored as-is, not copied, so changes made by either side are
            // seen by both.
            points = SomePoints;
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="Xpoints">X coordinates of the points.</param>
        /// <param name="Ypoints">Y coordinates of the points.</param>
        public PointSeries(IEnumerable<Single> Xpoints, IEnumerable<Single> Ypoints)
        {
            points = new List<PointF>();
            // The count is taken from X only. A Y sequence shorter than X throws an index
            // exception, and extra Y values are ignored.
            Int32 count = Xpoints.Count();
            Single[] X = Xpoints.ToArray();
            Single[] Y = Ypoints.ToArray();
            for (Int32 n = 0; n < count; n++)
            {
                points.Add(new PointF(X[n], Y[n]));
            }
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="Xpoints">X coordinates of the points.</param>
        /// <param name="Ypoints">Y coordinates of the points.</param>
        public PointSeries(IEnumerable<Double> Xpoints, IEnumerable<Double> Ypoints)
        {
            points = new List<PointF>();
            // The count is taken from X only. A shorter Y sequence throws, and values are narrowed
            // from Double to Single.
            Int32 count = Xpoints.Count();
            Double[] X = Xpoints.ToArray();
            Double[] Y = Ypoints.ToArray();
            for (Int32 n = 0; n < count; n++)
            {
                points.Add(new PointF((Single)X[n], (Single)Y[n]));
            }
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="Ypoints">Y coordinates of the points.</param>
        public PointSeries(IEnumerable<Single> Ypoints)
        {
            points = new List<PointF>();
            Int32 count = Ypoints.Count();
            Single[] Y = Ypoints.ToArray();
            for (Int32 n = 0; n < count; n++)
            {
                // X is the zero-based position of each value in the sequence.
                points.Add(new PointF(n, Y[n]));
            }
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="SomeData">Histogram data to parse into a curve.</param>
        public PointSeries(Dictionary<Double, Int32> SomeData)
        {
            points = new List<PointF>();
            AddPoints(SomeData);
        }

        /// <summary>
        /// Add exact point curve.
        /// </summary>
        /// <param name="X">X coordinate of the point.</param>
        /// <param name="Y">Y coordinate of the point.</param>
        public void AddPoint(Single X, Single Y)
        {
            points.Add(new PointF(X, Y));
        }

        /// <summary>
        /// Add exact point curve.
        /// </summary>
        /// <param name="SomePoint">Point to add to the list.</param>
        public void AddPoint(PointF SomePoint)
        {
            points.Add(SomePoint);
        }

        /// <summary>
        /// Add points list.
        /// </summary>
        /// <param name="SomePoints">Point list to add.</param>
        public void AddPoints(List<PointF> SomePoints)
        {
            points.AddRange(SomePoints);
        }

        /// <summary>
        /// Add points list.
        /// </summary>
        /// <param name="SomePoints">Point list to add.</param>
        public void AddPoints(Dictionary<Double, Int32> SomePoints)
        {
            // Keys are sorted so that the points run in ascending X order whatever the
            // dictionary's enumeration order.
            List<Double> X = SomePoints.Keys.ToList();
            X.Sort();
            foreach (Double x in X)
            {
                Int32 y = SomePoints[x];
                AddPoint((Single)x, y);
            }
        }

        /// <summary>
        /// Add points list.
        /// </summary>
        /// <param name="SomePoints">Point list to add.</param>
        public void AddPoints(Dictionary<Double, Double> SomePoints)
        {
            // Sorted in ascending X. Values are narrowed from Double to Single.
            List<Double> X = SomePoints.Keys.ToList();
            X.Sort();
            foreach (var x in X)
            {
                Single y = (Single)SomePoints[x];
                AddPoint((Single)x, y);
            }
        }

        /// <summary>
        /// Add points list.
        /// </summary>
        /// <param name="SomePoints">Point list to add.</param>
        public void AddPoints(PointF[] SomePoints)
        {
            points.AddRange(SomePoints);
        }

        /// <summary>
        /// Returns the list of X values of the curve.
        /// </summary>
        public List<Single> GetXValues()
        {
            List<Single> X = new List<Single>();
            foreach (var p in points)
            {
                X.Add(p.X);
            }
            return X;
        }

        /// <summary>
        /// Returns the list of Y values of the curve.
        /// </summary>
        public List<Single> GetYValues()
        {
            List<Single> Y = new List<Single>();
            foreach (var p in points)
            {
                Y.Add(p.Y);
            }
            return Y;
        }

        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        protected override List<PointF> GetPoints(NumericRange xAxis)
        {
            return points;
        }

        /// <summary>
        /// Replaces the list rather than clearing it, so a list obtained earlier through Points
        /// keeps its old contents.
        /// </summary>
        public void ResetPoints()
        {
            points = new List<PointF>();
        }
    }
}
