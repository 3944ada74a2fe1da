/*
 * Finds roots by Newton-Raphson iteration, for a scalar function given with its derivative and for
 * a vector function given with its Jacobian. Both loops stop once a step changes the estimate by
 * no more than Tolerance, or after MaxIterations + 1 evaluations. They return the last estimate
 * without reporting whether it converged. Any non-finite Newton step is replaced by a random
 * amount drawn from a Random shared by all instances.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
namespace App.Panels
{
    internal class NewtonSolver
    {
        private int maxIterations = 30;
        private bool roundToInteger = false;
        public double Tolerance = 1E-07;
        private static System.Random random = new System.Random();
        public int MaxIterations { get => maxIterations; set => maxIterations = value; }
        public bool RoundToInteger { get => roundToInteger; set => roundToInteger = value; }
        /// <summary>
        /// The constructor default of 50 replaces the field initializer of 30.
        /// </summary>
        public NewtonSolver(int maxIterations = 50) => MaxIterations = maxIterations;
        public double FindRoot(Func<double, Tuple<double, double>> function, double initialGuess)
        {
            double current = initialGuess;
            double previous = current;
            int iteration = 0;
            // change starts at 100 × Tolerance so the first iteration always runs. Because the
            // test is iteration <= MaxIterations, up to MaxIterations + 1 steps are taken.
            for (double change = Tolerance * 100.0; iteration <= MaxIterations && change > Tolerance; iteration++)
            {
                Tuple<double, double> evaluation = function(current);
                double value = evaluation.Item1;
                double derivative = evaluation.Item2;
                // For f(x) = x² − 2 at x = 1, value −1 and derivative 2 give step −0.5 and next
                // 1.5. A zero derivative makes step infinite or NaN, and the estimate is then
                // nudged upward by between 0.0001 and about 0.1001.
                double step = value / derivative;
                double next = 0.0;
                if (double.IsNaN(step) || double.IsInfinity(step))
                    next = current + (0.0001 + random.NextDouble() * 0.1);
                else
                    next = current - step;
                change = Math.Abs(next - previous);
                current = next;
                previous = next;
                // previous keeps the unrounded estimate, so with rounding the change test compares
                // successive unrounded estimates while the next evaluation uses the rounded one.
                if (RoundToInteger)
                    current = (int)Math.Round(current);
            }
            return current;
        }

        public Vector<double> FindRoot(Func<Vector<double>, Tuple<Vector<double>, Matrix<double>>> function, Vector<double> initialGuess)
        {
            Vector<double> current = initialGuess;
            int iteration = 0;
            for (double change = Tolerance * 100d; iteration <= MaxIterations && change > Tolerance; iteration++)
            {
                Tuple<Vector<double>, Matrix<double>> evaluation = function.Invoke(current);
                Vector<double> values = evaluation.Item1;
                // The step is the inverse Jacobian times the function values. Each non-finite
                // component is replaced by a random positive value, which moves that coordinate
                // down.
                Vector<double> step = evaluation.Item2.Inverse().Multiply(values);
                step.MapInplace((double entry) =>
                {
                    if (double.IsNaN(entry) || double.IsInfinity(entry))
                        return (0.0001 + random.NextDouble() * 0.1);
                    return entry;
                });
                Vector<double> next = current - step;
                // Convergence uses the largest absolute step component, and RoundToInteger is not
                // applied in this overload.
                change = (next - current).AbsoluteMaximum();
                current = next;
            }
            return current;
        }
    }
}
