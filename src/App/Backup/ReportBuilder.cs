using System;
using System.Collections.Generic;
using System.Linq;
using QuanoVan.Distribution;
using QuanoVan.Properties;
using App.Panels;
using Support;

namespace App.Backup
{
    class ReportBuilder
    {
        public static string BuildTableHtml(List<Dictionary<string, object>> table)
        {
            if (table.Count == 0) return Strings.Empty();
            string template = Resources.fit_table_template;
            List<string> fits = table[0].Keys.ToList();
            string outFit = Strings.Empty();
            string header = Strings.TableHeaderStart() + string.Join(Strings.TableHeaderSeparator(), fits) + Strings.TableHeaderEnd();
            string rows = Strings.TableBodyStart();
            int count = table.Count;
            for (int i = 0; i < count; i++)
            {
                rows += Strings.TableRowStart();
                var map = table[i];
                foreach (string value in fits)
                {
                    object o = map[value];
                    string data = Strings.Empty();
                    if (o is double)
                    {
                        data = NumberFormatter.FormatNumber((double)o);
                    }
                    else
                    {
                        data = o.ToString();
                    }
                    rows += Strings.TableCellStart() + data + Strings.TableCellEnd();
                }
                rows += Strings.TableRowEnd();
            }
            rows += Strings.TableBodyEnd();
            outFit = Strings.TableStart() + header + rows + Strings.TableEnd();
            return AppSettings.ReplaceTokens(template.Replace(Strings.TablePlaceholder(), outFit), new Dictionary<string, string>());
        }

        public static string BuildDistributionHtml(BaseDistribution distribution)
        {
            string template = Resources.explore_dist_stat;
            Dictionary<string, string> dictVar = new Dictionary<string, string>();
            string parameterString = Strings.ParameterTableStart();
            foreach (var item in distribution.GetParametersAsList())
            {
                parameterString += Strings.KeyValueRowStart() + item.GetNameSymbol() +
                                   Strings.KeyValueCellSeparator() + item.FormattedValue() + Strings.KeyValueRowEnd();
            }
            parameterString += Strings.KeyValueTableEnd();
            dictVar[Strings.ParametersKey()] = parameterString;
            dictVar[Strings.DescriptiveStatisticsKey()] = BuildKeyValueTableHtml(distribution.DescriptiveStatisticsToMap(), Strings.NameHeader(), Strings.ValueHeader());

            template = AppSettings.ReplaceTokens(template, dictVar);
            return template;
        }

        public static string BuildFullReport(BaseDistribution distribution, FitStatistics fitStatistics, DescriptiveSummary summary)
        {
            string template = Resources.fit_result_template_html;
            Dictionary<string, string> dictVar = new Dictionary<string, string>();
            string parameterString = Strings.ParameterTableStart();
            foreach (var item in distribution.GetParametersAsList())
            {
                parameterString += Strings.KeyValueRowStart() + item.GetNameSymbol() +
                                   Strings.KeyValueCellSeparator() + item.FormattedValue() + Strings.KeyValueRowEnd();
            }
            parameterString += Strings.KeyValueTableEnd();
            dictVar[Strings.ParametersKey()] = parameterString;
            dictVar[Strings.FitStatisticsKey()] = BuildKeyValueTableHtml(fitStatistics.ToDictionary(), Strings.NameHeader(), Strings.ValueHeader());
            dictVar[Strings.DescriptiveStatisticsKey()] = BuildKeyValueTableHtml(distribution.DescriptiveStatisticsToMap(), Strings.NameHeader(), Strings.ValueHeader());
            dictVar[Strings.SummaryKey()] = BuildKeyValueTableHtml(summary.ToDictionary(), Strings.NameHeader(), Strings.ValueHeader());

            template = AppSettings.ReplaceTokens(template, dictVar);
            return template;
        }

        private static string BuildKeyValueTableHtml(Dictionary<string, double> values, string nameHeader = "Name", string valueHeader = "Value")
        {
            string fitOutString = Strings.KeyValueTableStart() + nameHeader + Strings.TableHeaderSeparator() + valueHeader + Strings.KeyValueHeaderEnd();
            foreach (string key in values.Keys)
            {
                fitOutString += Strings.KeyValueRowStart() + key + Strings.KeyValueCellSeparator() +
                 NumberFormatter.FormatNumber(values[key]) + Strings.KeyValueRowEnd();
            }
            fitOutString += Strings.KeyValueTableEnd();
            return fitOutString;
        }
    }
}
