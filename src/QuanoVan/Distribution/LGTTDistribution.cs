/*
 * Abstract distribution base holding two shape and two scale parameters, each read from the shared
 * Parameters collection and falling back to 3 when its entry is absent.
 */
using ChartData;

namespace QuanoVan.Distribution
{
    abstract class LGTTDistribution : ContinuousDistributionBase
    {
        /// <summary>
        /// The setter only writes the Value of an existing entry. The same pattern holds for
        /// Shape2, Scale1 and Scale2.
        /// </summary>
        public double Shape1
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Shape1))
                {
                    return 3;
                }
                return Parameters[ParameterNames.Shape1].Value;
            }
            set
            {
                Parameters[ParameterNames.Shape1].Value = value;
            }
        }
        public double Shape2
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Shape2))
                {
                    return 3;
                }
                return Parameters[ParameterNames.Shape2].Value;
            }
            set
            {
                Parameters[ParameterNames.Shape2].Value = value;
            }
        }
        public double Scale1
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Scale1))
                {
                    return 3;
                }
                return Parameters[ParameterNames.Scale1].Value;
            }
            set
            {
                Parameters[ParameterNames.Scale1].Value = value;
            }
        }
        public double Scale2
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Scale2))
                {
                    return 3;
                }
                return Parameters[ParameterNames.Scale2].Value;
            }
            set
            {
                Parameters[ParameterNames.Scale2].Value = value;
            }
        }

    }
}
