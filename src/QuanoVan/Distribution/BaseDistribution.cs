/*
 * Defines an abstract base for univariate probability distributions. Subclasses supply PDF, CDF,
 * InverseCDF, continuity and a fitting entry point, and the base builds survival and hazard
 * functions, sampling, log-likelihood, information criteria and goodness-of-fit statistics from
 * them. Parameters live in a string-keyed dictionary, and the numeric routines walk them in sorted
 * key order through GetParametersAsList, so gradient, bound and starting vectors line up index by
 * index. Maximum-likelihood fitting writes each candidate point straight into the live
 * DistParameter objects, so the distribution's state changes while the optimizer runs. The static
 * settings are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.Optimization;
using QuanoVan.Data;
using Support;
using App.Backup;
using App.Panels;

namespace QuanoVan.Distribution {
    public abstract class BaseDistribution {

        /// <summary>
        /// Iteration cap passed to the BFGS-B minimizer in FitByMaxLikelihood; being static,
        /// changing it affects fits of every distribution.
        /// </summary>
        public static int MaximumIteration = 100;

        /// <summary>
        /// Single generator shared by all instances; Sample draws its uniform value from here.
        /// </summary>
        public static Random Random = new Random();

        /// <summary>
        /// Finite difference method to calculate negative log likelihood
        /// </summary>
        public static double GradientStep = 1e-8;

        /// <summary>
        /// Min probablity used in log likelihood to prevent infinity
        /// </summary>
        public static double MIN_PROBABILITY = 1e-9;

        /// <summary>
        /// Get default name
        /// </summary>
        public string Name { get; set; } = Strings.BLANK;

        // min value that used in fitting and discarding data
        protected double minValue = double.MinValue;
        // max value that used in fitting and discarding data
        protected double maxValue = double.MaxValue;

        /// <summary>
        /// Parameters of the distribution
        /// </summary>
        public Dictionary<string, DistParameter> Parameters { get; set; } = new Dictionary<string, DistParameter>();

        /// <summary>
        /// Copy and InstantiateFromString build instances with Activator.CreateInstance(Type),
        /// which needs a public parameterless constructor on each concrete subclass.
        /// </summary>
        protected BaseDistribution() {
        }

        public abstract bool IsContinuous();

        public abstract double PDF(double x);

        public abstract double CDF(double x);

        public abstract double InverseCDF(double p);

        public abstract FitResult Fit(double[] data, string method);

        /// <summary>
        /// Defaults to double.MinValue, which PlotXLimit reads as "no lower bound".
        /// </summary>
        public double MinimumValue {
            get {
                return minValue;
            }
            set {
                minValue = value;
            }
        }

        /// <summary>
        /// Defaults to double.MaxValue, which PlotXLimit reads as "no upper bound".
        /// </summary>
        public double MaximumValue {
            get {
                return maxValue;
            }
            set {
                maxValue = value;
            }
        }

        /// <summary>
        /// Subclasses may derive the bound from parameters; IsVariableValid and PlotXLimit go
        /// through this rather than MinimumValue.
        /// </summary>
        public virtual double GetMinimumBound() {
            return MinimumValue;
        }

        public virtual double GetMaximumBound() {
            return MaximumValue;
        }

        /// <summary>
        /// Sorting the keys with the default string comparer fixes the index of each parameter in
        /// optimizer vectors, e.g. keys "scale" and "location" give location index 0 and scale
        /// index 1. The list holds the dictionary's own DistParameter objects, so setting Value
        /// through it changes this distribution.
        /// </summary>
        public List<DistParameter> GetParametersAsList() {
            List<DistParameter> res = new List<DistParameter>();
            List<string> keys = Parameters.Keys.ToList();
            keys.Sort();
            foreach (string key in keys) {
                res.Add(Parameters[key]);
            }
            return res;
        }

        /// <summary>
        /// NaN marks a statistic as unavailable; GetAverageValue and PlotXLimit test for it and
        /// fall back.
        /// </summary>
        public virtual double GetMode() {
            return double.NaN;
        }

        public virtual double GetMean() {
            return double.NaN;
        }

        public virtual double GetMedian() {
            return double.NaN;
        }

        public virtual double GetSkewness() {
            return double.NaN;
        }

        public virtual double GetKurtosis() {
            return double.NaN;
        }

        public virtual double GetVariance() {
            return double.NaN;
        }

        public bool HasLocationParameter() {
            return Parameters.ContainsKey(Strings.LOCATION_PARAMETER);
        }

        /// <summary>
        /// Each entry becomes a DistParameter stored under its Key; a repeated key keeps the last
        /// one, and keys absent from the input are left as they were.
        /// </summary>
        public void SetParameters(List<Dictionary<string, object> > parameterData) {
            foreach (Dictionary<String, object> pd in parameterData) {
                DistParameter dp = new DistParameter(pd);
                Parameters[dp.Key] = dp;
            }
        }

        /// <summary>
        /// Checks if distribution is discrete or not
        /// </summary>
        /// <returns>true if it's discrete</returns>
        public bool IsDiscrete() {
            return !IsContinuous();
        }

        public virtual bool IsConvoluted() {
            return false;
        }

        /// <summary>
        /// Copies distribution parameters
        /// </summary>
        /// <returns>Copy of distribution parameters</returns>
        public Dictionary<String, DistParameter> CopyParameters() {
            // Builds a new dictionary of per-parameter Copy() results; Copy() and the
            // finite-difference gradient perturb values through this.
            Dictionary<string, DistParameter> res = new Dictionary<string, DistParameter>();
            foreach (string key in Parameters.Keys) {
                res[key] = Parameters[key].Copy();
            }
            return res;
        }

        /// <summary>
        /// Creates parameters string in key value format with separator
        /// </summary>
        /// <param name="sep">Separator string</param>
        /// <returns>Parameters string</returns>
        public string ParamatersToString(string sep = ", ") {
            StringBuilder sb = new StringBuilder();
            // Uses the dictionary's iteration order, unlike GetParametersAsList, which sorts.
            foreach (string key in Parameters.Keys) {
                sb.Append(Parameters[key].SymbolValuePair() + sep);
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Element-wise, returning an array the same length as the input; the CDF, InverseCDF, SF,
        /// HF and CHF overloads below follow the same pattern.
        /// </summary>
        public double[] PDF(double[] xs) {
            double[] res = new double[xs.Length];
            for ( int i = 0; i < xs.Length; i++) {
                res[i] = PDF(xs[i]);
            }
            return res;
        }

        public double[] CDF(double[] xs) {
            double[] res = new double[xs.Length];
            for (int i = 0; i < xs.Length; i++) {
                res[i] = CDF(xs[i]);
            }
            return res;
        }

        public double[] InverseCDF(double[] xs) {
            double[] res = new double[xs.Length];
            for (int i = 0; i < xs.Length; i++) {
                res[i] = InverseCDF(xs[i]);
            }
            return res;
        }

        /// <summary>
        /// Copy distribution
        /// </summary>
        /// <returns>copy of distribution</returns>
        public BaseDistribution Copy() {
            // The new instance's constructor defaults (such as a subclass setting MinimumValue)
            // are overwritten by the copied name, parameters and bounds.
            BaseDistribution copy = Activator.CreateInstance(this.GetType()) as BaseDistribution;
            copy.Name = Name;
            copy.Parameters = CopyParameters();
            copy.MinimumValue = MinimumValue;
            copy.MaximumValue = MaximumValue;
            return copy;
        }

        /// <summary>
        /// Calculates survival function which is percentage of data beyond x
        /// </summary>
        /// <param name="x">Value to calculate survival function for</param>
        /// <returns></returns>
        public virtual double SF(double x) {
            // For a discrete distribution CDF(x) includes the mass at x, so this is P(X > x).
            return 1 - CDF(x);
        }

        public double[] SF(double[] xs) {
            double[] res = new double[xs.Length];
            for( int i = 0; i < xs.Length; i++) {
               res[i] = SF(xs[i]);
            }
            return res;
        }

        /// <summary>
        /// Calculates hazard function (pdf(x) / sf(x))
        /// </summary>
        /// <param name="x">Value to calculate hazard function for</param>
        /// <returns></returns>
        public virtual double HF(double x) {
            // Where SF is 0, double division yields infinity or NaN rather than throwing.
            return PDF(x) / SF(x);
        }

        public double[] HF(double[] xs) {
            double[] res = new double[xs.Length];
            for (int i = 0; i < xs.Length; i++) {
                res[i] = HF(xs[i]);
            }
            return res;
        }

        public virtual double CHF(double x) {
            // SF of 1 gives 0, and SF of 0 gives positive infinity.
            return - 1.0 * Math.Log(SF(x));
        }

        public double[] CHF(double[] xs) {
            double[] res = new double[xs.Length];
            for (int i = 0; i < xs.Length; i++) {
                res[i] = CHF(xs[i]);
            }
            return res;
        }

        public virtual double[] Sample(int size) {
            double[] res = new double[size];
            for (int i = 0; i < size; i++) {
                res[i] = Sample();
            }
            return res;
        }

        public virtual double Sample() {
            // Inverse-transform sampling: a uniform value u in [0, 1) is mapped through
            // InverseCDF, so u = 0.5 yields the point where the CDF reaches one half.
            return InverseCDF(Random.NextDouble());
        }

        public virtual double LogLikelihood(double x) {
            double pdf = PDF(x);
            // A density of zero or below is replaced by 1e-9, so its log is about -20.7 instead of
            // negative infinity, keeping sums and gradients finite.
            if (pdf <= 0) pdf = MIN_PROBABILITY;
            return Math.Log(pdf);
        }

        public virtual double[] LogLikelihood(double[] data) {
            int count = data.Length;
            double[] res = new double[count];
            for (int i = 0; i < count; i++) {
                res[i] = LogLikelihood(data[i]);
            }
            return res;
        }

        public virtual double[] NegativeLogLikelihood(double[] data) {
            int count = data.Length;
            double[] res = new double[count];
            for (int i = 0; i < count; i++) {
                res[i] = - LogLikelihood(data[i]);
            }
            return res;
        }

        /// <summary>
        /// Empty data sums to 0. AIC, BIC and both fitting paths use this total.
        /// </summary>
        public virtual double SumLogLikelihood(double[] data) {
            int count = data.Count();
            double sum = 0;
            for (int i = 0; i < count; i++) {
                sum += LogLikelihood(data[i]);
            }
            return sum;
        }

        /// <summary>
        /// Central-difference gradient in sorted parameter order. Example with step 1e-8: NLL(θ+h)
        /// = 10.00000002 and NLL(θ−h) = 9.99999998 give (4e-8)/(2e-8) = 2.
        /// </summary>
        public virtual double[] GradientNegativeLogLikelihood(double[] data) {
            double lnLikelihood = SumLogLikelihood(data);
            // estimate gradient using finite difference formula
            List<DistParameter> parameters = GetParametersAsList();
            int numParameters = parameters.Count;
            double[] res = new double[numParameters];
            for (int i = 0; i < numParameters; i++ ) {
                // A new copy is taken for each parameter; the perturbation is applied to the
                // copy's entry found by the i-th sorted key.
                BaseDistribution newDistribution = Copy();
                DistParameter newParameter = newDistribution.Parameters[parameters[i].Key];
                newParameter.Value += GradientStep;
                double newLoglikelihood1 = - newDistribution.SumLogLikelihood(data);
                // Subtracting twice the step moves from θ+h to θ−h on the same copy.
                newParameter.Value -= 2 * GradientStep;
                double newLoglikelihood2 = - newDistribution.SumLogLikelihood(data);
                res[i] = (newLoglikelihood1 - newLoglikelihood2) / (2 * GradientStep);
            }
            return res;
        }

        /// <summary>
        /// Lower bounds come from GetLowerBound and upper bounds from Maximum, both in the sorted
        /// order used by the starting point and gradient.
        /// </summary>
        protected double[] GetParametersLowerBound() {
            List<DistParameter> parameters = GetParametersAsList();
            int numParameters = parameters.Count;
            double[] res = new double[numParameters];
            for (int i = 0; i < numParameters; i++ ) {
                double v = parameters[i].GetLowerBound();
                res[i] = v;
            }
            return res;
        }

        protected double[] GetParametersUpperBound() {
            List<DistParameter> parameters = GetParametersAsList();
            int numParameters = parameters.Count;
            double[] res = new double[numParameters];
            for (int i = 0; i < numParameters; i++) {
                double v = parameters[i].Maximum;
                res[i] = v;
            }
            return res;
        }

        /// <summary>
        /// The default starting point is whatever values the distribution currently holds, so a fit
        /// begins from the present parameters unless a subclass derives one from the data.
        /// </summary>
        protected virtual double[] GetInitialParameters(double[] data) {
            List<DistParameter> parameters = GetParametersAsList();
            int numParameters = parameters.Count;
            double[] res = new double[numParameters];
            for (int i = 0; i < numParameters; i++) {
                res[i] = parameters[i].Value;
            }
            return res;
        }

        protected virtual double[] GetFitParametersLowerBound(double[] data) {
            return GetParametersLowerBound();
        }

        protected virtual double[] GetFitParametersUpperBound(double[] data) {
            return GetParametersUpperBound();
        }

        /// <summary>
        /// Hook run on every objective evaluation after the optimizer's values are written, with
        /// statistics of the data being fitted, so a subclass can adjust or derive parameters
        /// before the likelihood is computed.
        /// </summary>
        protected virtual void CorrectFitParameters(DescriptiveStatistics stat) {
        }

        /// <summary>
        /// Use max likelihood to fit the distribution
        /// </summary>
        /// <param name="data">Data array</param>
        /// <returns></returns>
        public virtual FitResult FitByMaxLikelihood(double[] data) {
            // These are the live parameter objects, so each evaluation of the objective changes
            // this distribution.
            List<DistParameter> distParameters = GetParametersAsList();
            int numParameters = distParameters.Count;
            DescriptiveStatistics stat = new DescriptiveStatistics(data);
            // Returns the negative log-likelihood and its finite-difference gradient. Each call
            // makes 2 + 2p passes over the data, e.g. 6 passes for two parameters.
            Func<Vector<double>, Tuple<double, Vector<double> >> objectiveFunction = delegate(Vector<double> parameters) {
                for (int i = 0; i < numParameters; i++)
                    distParameters[i].Value = parameters[i];
                // Runs before both the value and the gradient, and the gradient copies this
                // instance after the correction, so both see the corrected parameters.
                CorrectFitParameters(stat);
                double y = -SumLogLikelihood(data);
                var dx = DenseVector.OfArray(GradientNegativeLogLikelihood(data));
                return new Tuple<double, Vector<double> >(y, dx);
            };
            // The starting point and both bound vectors must have one entry per parameter in
            // sorted key order.
            var startingPoint = DenseVector.OfArray(GetInitialParameters(data));
            var lowerBound = DenseVector.OfArray(GetFitParametersLowerBound(data));
            var upperBound = DenseVector.OfArray(GetFitParametersUpperBound(data));
            // Passed to the minimizer in the order gradient, parameter, function-progress
            // tolerance, then the iteration cap.
            double gradientTolerance = 1e-6;
            double parameterTolerance = 1e-5;
            double functionProgressTolerance = 1e-6;
            /// Using L-BFGS-B method
            var result = new BfgsBMinimizer(gradientTolerance, parameterTolerance, functionProgressTolerance, MaximumIteration)
              .FindMinimum(ObjectiveFunction.Gradient(objectiveFunction), lowerBound, upperBound, startingPoint);
            // Any exit other than InvalidValues keeps the last point; hitting the iteration cap
            // throws MaximumIterationsException instead, which the caller counts as a failed fit.
            if (result.ReasonForExit != ExitCondition.InvalidValues) {
                // The live parameters hold the last evaluated point, which need not be the
                // minimum, so the minimizing point is written back explicitly.
                var fit = result.MinimizingPoint;
                for (int i = 0; i < numParameters; i++)
                    distParameters[i].Value = fit[i];
            } else {
                // On this path the parameters keep whatever values the last objective evaluation
                // wrote.
                return new FitResult(false, Strings.ERROR_MESSAGE_NUMERICAl_METHOD_FAILED, null);
            }
            return new FitResult(true, Strings.RESULT_OK, null);
        }

        /// <summary>
        /// Akaike Information Criterion
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public double AIC(double[] data) {
            // Uses the current parameters, so it is meaningful after fitting. Every dictionary
            // entry counts: with 2 parameters and a log-likelihood of −100, AIC = 4 + 200 = 204.
            double maxLikelihood = SumLogLikelihood(data);
            return 2 * Parameters.Count - 2.0 * maxLikelihood;
        }

        /// <summary>
        /// Bayesian Information Criterion
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public double BIC(double[] data) {
            double maxLikelihood = SumLogLikelihood(data);
            int N = data.Length;
            // Example: N = 100, 2 parameters and a log-likelihood of −100 give 200 + 2·ln 100 ≈
            // 209.21.
            return -2.0 * maxLikelihood + Parameters.Count * Math.Log(N);
        }

        /// <summary>
        /// Expects data sorted ascending and compares the CDF with the empirical steps on both
        /// sides of each point; empty input returns 0.
        /// </summary>
        public double KolmogorovSmirnovStatistic(double[] sortedData) {
            int size = sortedData.Length;
            double KS = 0, CK = 0;
            for (int i = 0; i < size; i++) {
                double ecdf = (i + 1.0) / size;
                double cdf = CDF(sortedData[i]);
                double temp1 = Math.Abs(ecdf - cdf); // (i + 1)/ size
                double temp2 = Math.Abs(cdf - (double)i / size); // i / size
                KS = Math.Max(KS, temp1);
                CK = Math.Max(CK, temp2);
            }
            // Max value
            return Math.Max(KS, CK);
        }

        /// <summary>
        /// Pairs the i-th smallest point with the i-th largest; epsilon keeps both logs finite when
        /// the CDF is exactly 0 or 1. Expects data sorted ascending.
        /// </summary>
        public double AndersonDarlingStatistic(double[] sortedData) {
            int size = sortedData.Length;
            double temp = 0;
            double epsilon = MIN_PROBABILITY;
            for (int i = 0; i < size; i++) {
                int temp1 = i + 1;
                double cdf = CDF(sortedData[i]);
                double mirroredCdf = CDF(sortedData[size - 1 - i]);
                temp += (2 * temp1 - 1) * (Math.Log(cdf + epsilon) + Math.Log(1 - mirroredCdf + epsilon)) / size;
            }

            return -1.0 * size - temp;
        }

        /// <summary>
        /// A bin size of 0 or 1 selects 1 + floor(log2 N) bins, e.g. N = 100 gives 1 + 6 = 7.
        /// </summary>
        public double ChiSquareStatistic(double[] sortedData, int binSize = 0, BinningMethod method = BinningMethod.EqualProbability) {
            int N = sortedData.Length;
            if (binSize <= 1) {
                binSize = 1 + (int)Math.Floor(Math.Log(N, 2));
            }
            double res = 0;
            BinnedHistogram histogram = new BinnedHistogram(sortedData, binSize, method);
            histogram.Compact();
            // Compact may have merged bins, so the loop runs over the bins that remain.
            for (int i = 0; i < histogram.BinCount; i++) {
                HistogramBin bin = histogram.Bins[i];
                double dataFreq = bin.Count;
                // The expected count is N times the CDF mass between the bin edges.
                double expectedFreq = N * (CDF(bin.Upper) - CDF(bin.Lower));
                res += Math.Pow(dataFreq - expectedFreq, 2) / expectedFreq;
            }
            return res;
        }

        /// <summary>
        /// Falls back from mode to median to mean and returns NaN or infinity if none is finite.
        /// PlotXLimit uses it as the plot centre.
        /// </summary>
        public double GetAverageValue() {
            double mode = GetMode();
            if (double.IsNaN(mode) || double.IsInfinity(mode)) {
                mode = GetMedian();
            }
            if (double.IsNaN(mode) || double.IsInfinity(mode)) {
                mode = GetMean();
            }
            return mode;
        }

        /// <summary>
        /// A side still at its default uses the centre ± step × deviation, with the deviation
        /// capped at 100 and replaced by 1 below 0.1. Example: Poisson with rate 4 has lower bound
        /// 0 and an open upper end; mode 4 and variance 4 give a deviation of 2, so the range is
        /// [0, 4 + 5·2] = [0, 14].
        /// </summary>
        public double[] PlotXLimit(int step = 5) {
            double a = GetMinimumBound();
            double b = GetMaximumBound();
            // both exist
            if (a != double.MinValue && b != double.MaxValue) {
                return new double[] { a, b };
            }
            double mean = GetAverageValue();
            double variance = GetVariance();
            if (double.IsNaN(variance) || double.IsInfinity(variance)) {
                variance = 1;
            }
            double dev = Math.Min(100, Math.Sqrt(variance));
            if (dev < 0.1) {
                dev = 1;
            }
            if (a == double.MinValue) {
                a = mean - dev * step;
            }
            if (b == double.MaxValue) {
                b = mean + dev * step;
            }
            return new double[] { a, b };
        }

        /// <summary>
        /// Checks if all distribution parameters are valid using Parameter
        /// </summary>
        /// <returns>Value Validity</returns>
        public virtual bool AreParametersValid() {
            foreach (DistParameter parameter in Parameters.Values) {
                if (!parameter.IsValid()) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if value is out of bounds
        /// </summary>
        /// <param name="x">Value to check</param>
        /// <returns>Value Validity</returns>
        public virtual bool IsVariableValid(double x) {
            // Checks the range first, then, for discrete distributions, that x is a whole number.
            if (x < GetMinimumBound()) {
                return false;
            }
            if (x > GetMaximumBound()) {
                return false;
            }
            // if its discrete and value is not integer
            if (IsDiscrete() && !NumberFormatter.IsWholeNumber(x)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns i/n for i = 1..n, e.g. n = 4 gives 0.25, 0.5, 0.75, 1; n = 0 gives an empty
        /// list.
        /// </summary>
        public static List<double> ECDF(int dataSize) {
            List<double> result = new List<double>();
            for (int i = 1; i <= dataSize; i++) {
                result.Add((double)i / dataSize);
            }
            return result;
        }

        /// <summary>
        /// Returns 1 − i/n, e.g. n = 4 gives 0.75, 0.5, 0.25, 0.
        /// </summary>
        public static List<double> InverseECDF(int dataSize) {
            List<double> result = new List<double>();
            for (int i = 1; i <= dataSize; i++) {
                result.Add(1.0 - (double)i / dataSize);
            }
            return result;
        }

        /// <summary>
        /// Find maximum value of a function
        /// </summary>
        /// <param name="func">Function</param>
        /// <param name="startX">x start of search</param>
        /// <param name="endX">x end of search</param>
        /// <param name="stepX">x increment step</param>
        /// <returns></returns>
        public static double MaxValue(Func<double, double> func, double startX, double endX, double stepX) {
            // Grid search from startX to endX in steps of stepX that skips NaN and infinite
            // values; if no finite value is found it returns 1.
            double maxValue = double.MinValue;
            for (double x = startX; x <= endX; x += stepX) {
                double value = func(x);
                if (!double.IsNaN(value) && !double.IsInfinity(value)) {
                    maxValue = Math.Max(func(x), maxValue);
                }
            }
            if (maxValue == double.MinValue) {
                maxValue = 1;
            }
            return maxValue;
        }

        /// <summary>
        /// Statistics that a subclass does not override appear as NaN.
        /// </summary>
        public Dictionary<string, double> DescriptiveStatisticsToMap() {
            Dictionary<string, double> res = new Dictionary<string, double>();
            res[Strings.MEAN] = GetMean();
            res[Strings.MEDIAN] = GetMedian();
            res[Strings.MODE] = GetMode();
            res[Strings.VARIANCE] = GetVariance();
            res[Strings.SKEWNESS] = GetSkewness();
            res[Strings.KURTOSIS] = GetKurtosis();
            return res;
        }

        /// <summary>
        /// Uses dictionary order; Trim drops the trailing newline left by the default separator.
        /// </summary>
        public string ParametersToString(string sep = " \n") {
            string res = Strings.BLANK;
            foreach (DistParameter param in Parameters.Values) {
                res += param.SymbolValuePair() + sep;
            }
            return res.Trim();
        }

        /// <summary>
        /// The type name is the namespace plus the given name with underscores removed plus a fixed
        /// suffix. The lookup ignores case and returns null rather than throwing when the type is
        /// missing or does not derive from BaseDistribution.
        /// </summary>
        public static BaseDistribution InstantiateFromString(string classBaseName) {
            string typeName = typeof(BaseDistribution).Namespace + Strings.DOT +
                classBaseName.Replace(Strings.UNDERSCORE, Strings.BLANK) + Strings.DISTRIBUTION_APPEND;
            Type type = System.Reflection.Assembly.GetExecutingAssembly().GetType(typeName, false, true);
            if (type != null) {
                if (typeof(BaseDistribution).IsAssignableFrom(type)) {
                    // Create Distribution
                    BaseDistribution dist = Activator.CreateInstance(type) as BaseDistribution;
                    if (dist != null) {
                        return dist;
                    } else {
                        return null;
                    }
                } else {
                    return null;
                }
            } else {
                return null;
            }
        }
	}
}
