/*
 * Loads distribution definitions from a JSON resource and answers questions about them by name.
 * The constructor stores each raw definition in a dictionary and its name in a sorted list. Every
 * query walks that list and calls GetDistribution, which builds a new BaseDistribution from the
 * stored definition each time. The matching and excluded queries filter by a DescriptiveSummary of
 * the data. GetInstance lazily creates one shared catalog from the embedded resource.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using App.Backup;
using QuanoVan.Distribution;


namespace App.Panels
{
    class DistributionCatalog
    {
        /// <summary>
        /// Shared catalog, created on the first GetInstance call and returned by every later call.
        /// </summary>
        private static DistributionCatalog instance;
        /// <summary>
        /// Raw definition per name, as parsed from JSON. The keys read later are "name", "class",
        /// "parameters" and the optional supported-value bounds.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> distributions = new Dictionary<string, Dictionary<string, object>>();
        private List<string> distributionNameSortedList = new List<string>();

        /// <summary>
        /// Expects a JSON array of objects, each with a "name" key. A repeated name replaces the
        /// earlier definition but is added to the list again, so that name appears twice in every
        /// result.
        /// </summary>
        public DistributionCatalog(string resources)
        {
            var dictionariesWithArrays = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(resources);
            foreach (var dict in dictionariesWithArrays)
            {
                string name = dict["name"].ToString();
                distributions[name] = dict;
                distributionNameSortedList.Add(name);
            }
            distributionNameSortedList.Sort();
        }

        public List<string> GetNames()
        {
            // Returns the catalog's own list, not a copy, so a caller that changes it changes what
            // later queries walk.
            return distributionNameSortedList;
        }

        /// <summary>
        /// A name is kept unless the data holds non-integers and the distribution is discrete, or
        /// the data's minimum or maximum lies outside the distribution's supported values.
        /// GetNamesExcluded returns exactly the other names, so the two lists split the catalog
        /// between them.
        /// </summary>
        public List<string> GetNamesMatching(DescriptiveSummary summary)
        {
            var dists = new List<string>();
            foreach (var item in distributionNameSortedList)
            {
                var dist = GetDistribution(item);
                if (!summary.IsAllIntegers() && dist.IsDiscrete()) { continue; }
                if (summary.Minimum() < dist.MinimumValue || summary.Maximum() > dist.MaximumValue) { continue; }
                dists.Add(item);
            }
            return dists;
        }

        public List<string> GetNamesExcluded(DescriptiveSummary summary)
        {
            var dists = new List<string>();
            foreach (var item in distributionNameSortedList)
            {
                var dist = GetDistribution(item);
                if (!summary.IsAllIntegers() && dist.IsDiscrete())
                {
                    dists.Add(item);
                }
                else
                {
                    if (summary.Minimum() < dist.MinimumValue || summary.Maximum() > dist.MaximumValue)
                    {
                        dists.Add(item);
                    }
                }

            }
            return dists;
        }

        /// <summary>
        /// Builds a fresh instance on every call, so callers can change its parameters without
        /// affecting the catalog. The supported bounds are overwritten only when the definition has
        /// them; otherwise the instance keeps what its own constructor set, such as the 0.0 minimum
        /// the Weibull constructor sets.
        /// </summary>
        public BaseDistribution GetDistribution(string name)
        {
            var dist = distributions[name];
            var distribution = BaseDistribution.InstantiateFromString(dist["class"].ToString());
            distribution.Name = name;
            var parameters = JsonListReader.ReadListFromDictionary<Dictionary<string, object>>(dist, "parameters");
            distribution.SetParameters(parameters);
            if (dist.ContainsKey("minimum_supported_value"))
            {
                distribution.MinimumValue = System.Convert.ToDouble(dist["minimum_supported_value"]);
            }
            
            if (dist.ContainsKey("maximum_supported_value"))
            {
                distribution.MaximumValue =  System.Convert.ToDouble(dist["maximum_supported_value"]);
            }
            return distribution;
        }

        public Dictionary<string, List<string>> GetNamesByCategory()
        {
            var cont = new List<string>();
            var conv = new List<string>();
            var disc = new List<string>();
            foreach (var item in distributionNameSortedList)
            {
                var dist = GetDistribution(item);
                // Continuous distributions are split into convoluted and plain ones, and every
                // other distribution is counted as discrete.
                if (dist.IsContinuous())
                {
                    if (dist.IsConvoluted())
                    {
                        conv.Add(item);
                    }
                    else
                    {
                        cont.Add(item);
                    }
                }
                else
                {
                    disc.Add(item);
                }
            }
            return new Dictionary<string, List<string>>
            {
                ["continuous"] = cont,
                ["convoluted"] = conv,
                ["discrete"] = disc
            };
        }

        public static DistributionCatalog GetInstance()
        {
            if (instance == null)
            {
                instance = new DistributionCatalog(QuanoVan.Properties.Resources.distrubtions_file);
            }
            return instance;
        }
    }
}
