/*
 * Turns a float function into plot points by sampling it across the x-axis range at a fixed step,
 * which is 0.1 unless SetStep changes it. Samples whose result is infinite or NaN, or whose call
 * throws, are dropped, so the plot shows gaps instead of failing.
 */
using System.Drawing;
using System.Collections.Generic;
using App.Backup;
using App.Panels;
using System;

namespace ChartData
{
    class FunctionSeries : LineSeriesRenderer
    {
        Func<float, float> func;
        public Func<float, float> GetFunction()
        {
            return func;
        }
        public void SetFunction(Func<float, float> value)
        {
            func = value;
        }
        float stepSize;
        public float GetStep()
        {
            return stepSize;
        }
        public void SetStep(float value)
        {
            stepSize = value;
        }
        public FunctionSeries() : base() 
        {
            this.stepSize = 0.1f;
        }
        public FunctionSeries(Func<float, float> func): this()
        {
            SetFunction(func); 
        }

        override protected List<PointF> GetPoints(NumericRange xAxis)
        {
            float xMin = xAxis.GetMin();
            float xMax = xAxis.GetMax();
            // At least 3 intervals are used. A range of 0..1 with step 0.1 gives 10 intervals, so
            // 11 samples; a step of zero or below gives 3 across the range.
            int intervalCount = this.GetStep() > 0 ? (int)Math.Max(3, Math.Ceiling((xMax - xMin) / this.GetStep())) : 3;
            // With a positive step the last sample can pass xMax: the range 0..0.25 at step 0.1
            // gives ceil(2.5) = 3 intervals and samples at 0, 0.1, 0.2 and 0.3.
            float xStep = this.GetStep() > 0 ? GetStep() : (xMax - xMin) / intervalCount;
            List<PointF> points = new List<PointF>();
            for (int i = 0; i <= intervalCount; i++)
            {
                float x = i * xStep + xMin;
                float val = 0;
                try
                {
                    // If no function is set, invoking it throws and every sample is skipped, which
                    // leaves an empty list.
                    val = GetFunction()(x);
                    if (float.IsInfinity(val) || float.IsNaN(val))
                    {
                        continue;
                    }
                }
                catch
                {
                    continue;
                }
                points.Add(new PointF(x, val));
            }
            return points;
        }        
    }
}
