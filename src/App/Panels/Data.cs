/*
 * Keeps an in-memory, spreadsheet-style data model: a Workspace holds Tables, and each Table holds
 * an ordered list of Columns whose cells are stored as strings. Columns can have different
 * lengths: reads past a column's end return a default value, and writes past it pad the column
 * first. Numbers are parsed from the cell text only when needed, for frequency counts, transforms
 * and the per-column statistics that Table gathers into summary rows. Each Column and Table turns
 * into a dictionary and can be rebuilt from one using the same keys, and Workspace writes these to
 * one JSON file per table and reads them back. Workspace is reached through a shared instance that
 * GetInstance creates on first use and Reset replaces.
 */
using QuanoVan.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;

using MathNet.Numerics.Statistics;
using Newtonsoft.Json;
using App.Backup;
using Support;

namespace App.Panels {

    /// <summary>
    /// One named column of cell text, tied to the table that owns it. Cells are read and written by
    /// row position, and the column can be shorter or longer than its sibling columns.
    /// </summary>
    public class Column {

        public string Name() { return name; }
        public void Name(string value) { name = value; }

        public string Title() { return title; }
        public void Title(string value) { title = value; }

        public string Unit() { return unit; }
        public void Unit(string value) { unit = value; }

        public List<string> Values() { return values; }
        public void Values(List<string> value) { values = value; }

        /// <summary>
        /// The owning table. IndexInTable uses it to find this column's position, and Transform
        /// uses it to add a sibling column.
        /// </summary>
        private Table table;
        /// <summary>
        /// Name and title start from the same Strings value that GetValue returns for missing cells
        /// and that padding and clearing write.
        /// </summary>
        private string name = Strings.crv();
        private string title = Strings.crv();
        private string unit = Strings.djz();
        private List<string> values = new List<string>();

        public const string TextKind = "STRING";
        public const string StringKind = "STRING";
        public const string NumberKind = "NUMBER";
        public const string IntegerKind = "INTEGER";


        /// <summary>
        /// A null or empty title falls back to the name, so Column(t, "x") gets title "x". The
        /// constructor does not add the column to the owner's list; AddColumn does that.
        /// </summary>
        public Column(Table owner, string name, string title = "") {
            table = owner;
            Name(name);
            if (string.IsNullOrEmpty(title)) {
                title = name;
            }
            Title(title);
        }

        /// <summary>
        /// Loading
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="data"></param>
        public Column(Table owner, Dictionary<string, object> data) {
            // Reads the same four keys that ToDictionary writes. A missing key makes the
            // dictionary indexer throw KeyNotFoundException, so a partly written entry can't be
            // loaded.
            table = owner;
            // Name, title, values and unit are read back on load.
            Name(data[Strings.djl()].ToString());
            Title(data[Strings.dka()].ToString());
            Values(JsonListReader.ReadListFromDictionary<string>(data, Strings.die()));
            Unit(data[Strings.dkb()].ToString());
        }

        public Table GetOwner() {
            return table;
        }

        /// <summary>
        /// Returns -1 when the column was built directly and never added to its owner's list, since
        /// List.IndexOf finds no match.
        /// </summary>
        public int IndexInTable() {
            return table.IndexOfColumn(this);
        }

        /// <summary>
        /// A row at or past the end returns the default value rather than throwing, which lets
        /// callers read ragged tables row by row.
        /// </summary>
        public string GetValue(int index) {
            string value = Strings.crv();
            if (index < Values().Count) {
                value = Values()[index];
            }
            return value;
        }

        /// <summary>
        /// Pads the column with default values up to the index and then assigns. Example: with 2
        /// cells, SetValue(4, "7") adds cells 2, 3 and 4, then sets cell 4, leaving 5 cells.
        /// </summary>
        public void SetValue(int index, string value) {
            if (index >= Values().Count) {
                for (int i = Values().Count; i <= index; i++) {
                    Values().Add(Strings.crv());
                }
            }
            Values()[index] = value;
        }

        public int Count() {
            return Values().Count;
        }

        /// <summary>
        /// Each target is first marked null and all marked cells are removed in one pass, so every
        /// index refers to the position before any removal. Removing one by one would shift later
        /// indices. Duplicate or out-of-range indices are ignored, and any cell that already held
        /// null is dropped too.
        /// </summary>
        public void RemoveValues(int[] indices) {
            foreach (int i in indices) {
                if (i >= 0 && i < Values().Count) {
                    Values()[i] = null;
                }
            }
            Values().RemoveAll(x => x == null);
        }

        /// <summary>
        /// An out-of-range index is ignored. The cell is reset in place, so the column keeps its
        /// length.
        /// </summary>
        public void ClearValue(int index) {
            if (index >= 0 && index < Values().Count) {
                Values()[index] = Strings.crv();
            }
        }

        /// <summary>
        /// Same as ClearValue for several rows. No cell is removed, so later rows keep their
        /// positions.
        /// </summary>
        public void ClearValues(int[] indices) {
            foreach (int i in indices) {
                if (i >= 0 && i < Values().Count) {
                    Values()[i] = Strings.crv();
                }
            }
        }

        /// <summary>
        /// Inserts only when index is inside the list. At or past the end the column is left unchanged,
        /// so InsertRow leaves short columns as they are.
        /// </summary>
        public void InsertValue(int index) {
            if (index < Values().Count) {
                Values().Insert(index, Strings.crv());
            }
        }

        /// <summary>
        /// Cells that double.TryParse rejects are skipped, so the result can be shorter than the
        /// column and its positions no longer match row numbers. Parsing uses the current culture.
        /// </summary>
        public List<double> ParseNumbers() {
            List<double> numbers = new List<double>();
            foreach (string text in Values()) {
                double number;
                if (double.TryParse(text, out number)) {
                    numbers.Add(number);
                }
            }
            return numbers;
        }

        /// <summary>
        /// Keys are the parsed values, so differently written cells with equal values share one
        /// entry. Example: "1" and "1.0" both parse to 1.0, giving a count of 2.
        /// </summary>
        public Dictionary<double, int> CountFrequencies() {
            Dictionary<double, int> counts = new Dictionary<double, int>();
            foreach (string text in Values()) {
                double number;
                if (double.TryParse(text, out number)) {
                    if (counts.ContainsKey(number)) {
                        counts[number] += 1;
                    } else {
                        counts[number] = 1;
                    }
                }
            }
            return counts;
        }

        /// <summary>
        /// Stops at the first parsable cell. It is true exactly when ParseNumbers would return a
        /// non-empty list.
        /// </summary>
        public bool HasNumbers() {
            foreach (string text in Values()) {
                double number;
                if (double.TryParse(text, out number)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when no cell parses. Otherwise it gives MathNet's DescriptiveStatistics
        /// over the parsed values, with increasedAccuracy set to false.
        /// </summary>
        public DescriptiveStatistics Statistics() {
            List<double> newdoubles = ParseNumbers();
            if (newdoubles.Count == 0) {
                return null;
            }
            return new DescriptiveStatistics(newdoubles, false);
        }
        /// <summary>
        /// The new column is added to the owner before any check, so an empty source, an unknown
        /// transform name or a column with no numbers still leaves an empty new column in the
        /// table. Otherwise the output has one cell per source row, keeping row alignment: empty
        /// cells are copied as they are, parsable cells get the transformed value as text, and
        /// anything else becomes NaN text.
        /// </summary>
        public Column Transform(string transformName, string newName) {
            Column newdata = GetOwner().AddColumn(newName, newName);
            if (Values().Count == 0) {
                return newdata;
            }
            // A null result for the name is handled below by returning the still-empty new column.
            QuanoVan.Analysis.BaseTransform transform = QuanoVan.Analysis.BaseTransform.InstantiateFromString(transformName);
            DescriptiveStatistics stats = Statistics();
            if (transform == null || stats == null) {
                return newdata;
            }
            // Statistics from all parsable cells are given to the transform before any value is
            // transformed.
            transform.Statistics = stats;
            foreach (string item in Values()) {
                if (string.IsNullOrEmpty(item)) {
                    newdata.Values().Add(item);
                    continue;
                }

                // Any exception thrown by the transform for one cell turns that cell into NaN text
                // instead of stopping the loop.
                try {
                    double v;
                    if (double.TryParse(item, out v))
                    {
                        newdata.Values().Add(transform.Transform(v).ToString());
                    }
                    else
                    {
                        newdata.Values().Add(double.NaN.ToString());
                    }
                } catch {
                    newdata.Values().Add(double.NaN.ToString());
                }
            }
            return newdata;
        }
        /// <summary>
        /// The dictionary holds the column's own values list rather than a copy, so changing cells
        /// before it is serialized changes the output.
        /// </summary>
        public Dictionary<string, object> ToDictionary() {
            return new Dictionary<string, object>() {
                { Strings.djl(),              Name() },
                { Strings.dka(),               Title() },
                { Strings.die(),           Values() },
                { Strings.dkb(),               Unit() },
            };
        }

    }

    /// <summary>
    /// Shared constant strings and numbers: report labels, distribution parameter keys, statistic
    /// display labels, and serialization and file names.
    /// </summary>
    public class ReportKeys {
        public const string VarLabel = "Var";
        public const string DataLabel = "Data";

        public const int DefaultColumnCount = 6;       //Initial number of columns
        public const int MaxPreviewRows = 40;

        public const string MeanKey = "mean";
        public const string ModeKey = "mode";
        public const string StdDevKey = "stddev";
        public const string VarianceKey = "variance";

        public const string ScaleKey = "scale";
        public const string Scale1Key = "scale1";
        public const string Scale2Key = "scale2";
        public const string LocationKey = "location";

        public const string ShapeKey = "shape";
        public const string Shape1Key = "shape1";
        public const string Shape2Key = "shape2";
        public const string Shape3Key = "shape3";

        public const string TransmuteKey = "transmute";
        public const string MinKey = "min";
        public const string MaxKey = "max";
        public const string LowerKey = "lower";
        public const string UpperKey = "upper";
        public const string RateKey = "rate";
        public const string DofKey = "dof";
        public const string Dof1Key = "dof1";
        public const string Dof2Key = "dof2";
        public const string ProbKey = "prob";
        public const string SuccessKey = "success";
        public const string TrialKey = "trial";
        public const string SampleKey = "sample";
        public const string PopulationKey = "population";
        public const string TagKey = "tag";



        public const string ParameterSuccessMessage = "Parameter succes";
        public const string ParameterEstimateFailedMessage = "Parameter estimate failed";



        public const string SampleSizeLabel = "Sample Size";
        public const string MinimumLabel = "Minimum";
        public const string MaximumLabel = "Maximum";
        public const string MeanLabel = "Mean";
        public const string VarianceLabel = "Variance";
        public const string SampleVarianceLabel = "Sample Variance";
        public const string CoefficientOfVariationLabel = "Coefficient of Variation";
        public const string StdDeviationLabel = "Std. Deviation";
        public const string SkewnessLabel = "Skewness";
        public const string KurtosisLabel = "Kurtosis";
        public const string ExcessKurtosisLabel = "Excess Kurtosis";
        public const string MedianLabel = "Median";
        public const string ModeLabel = "Mode";
        public const string FirstQuartileLabel = "1st Quartile";
        public const string ThirdQuartileLabel = "3rd Quartile";
        public const string InterQuartileRangeLabel = "Inter Quartile Range";


        public const string NameKey = "name";
        public const string HeaderKey = "header";
        public const string DataKey = "data";
        public const string CountKey = "count";
        public const string ColumnsKey = "columns";
        public const string TypeKey = "type";
        public const string DataPayloadKey = "data";

        public const string JsonExtension = ".json";
        public const string SettingsFileName = "settings.json";
        public const string TableCountKey = "table_count";
        public const string CurrentTableIndexKey = "current_table_index";
    }

    /// <summary>
    /// An ordered list of columns. Row operations are applied to each column in turn, and the
    /// table's row count is the length of its longest column.
    /// </summary>
    public class Table {
        private string name = Strings.crv();
        public string Name() { return name; }
        public void Name(string value) { name = value; }

        private List<Column> columns = new List<Column>();
        public List<Column> Columns() { return columns; }
        public void Columns(List<Column> value) { columns = value; }

        public int ColumnCount() { return Columns().Count; } //Column Count

        /// <summary>
        /// Starts with no columns. FillDefaultColumns or AddColumn adds them.
        /// </summary>
        public Table(string name) {
            Name(name);
        }

        /// <summary>
        /// Loading
        /// </summary>
        /// <param name="data"></param>
        public Table(Dictionary<string, object> data) {
            LoadFromDictionary(data);
        }

        /// <summary>
        /// An index that is negative or at or past the column count appends, and any other index
        /// inserts before the column now at that position. Example: with 3 columns, index 1 inserts
        /// before the old second column, and index 5 appends. Names are not checked for uniqueness.
        /// </summary>
        public Column AddColumn(string name, string title, int index = -1) {
            Column column = new Column(this, name, title);
            if (index < 0 || index >= Columns().Count) {
                Columns().Add(column);
            } else {
                Columns().Insert(index, column);
            }
            return column;
        }

        public int IndexOfColumn(Column column) {
            return Columns().IndexOf(column);
        }

        public List<string> ColumnNames() {
            List<string> names = new List<string>();
            foreach (Column column in Columns()) {
                names.Add(column.Name());
            }
            return names;
        }

        /// <summary>
        /// Matches names ignoring case and returns the first match, or null when none matches.
        /// </summary>
        public Column FindColumn(string name) {
            foreach (Column column in Columns()) {
                if (column.Name().Equals(name, StringComparison.OrdinalIgnoreCase)) {
                    return column;
                }
            }
            return null;
        }

        /// <summary>
        /// A column index past the end returns null, while a row past the end returns the column's
        /// default value.
        /// </summary>
        public string GetValue(int column, int row) {
            if (column >= ColumnCount()) {
                return null;
            }
            return Columns()[column].GetValue(row);
        }

        /// <summary>
        /// The name must exist. FindColumn returns null otherwise, and the call then throws.
        /// </summary>
        public string GetValue(string name, int row) {
            return FindColumn(name).GetValue(row);
        }

        /// <summary>
        /// The column index is not range-checked. A row past the end pads the column through
        /// Column.SetValue.
        /// </summary>
        public void SetValue(int column, int row, string value) {
            Columns()[column].SetValue(row, value);
        }

        public void SetValue(string name, int row, string value) {
            FindColumn(name).SetValue(row, value);
        }

        /// <summary>
        /// Create default columns
        /// </summary>
        /// <param name="count"></param>
        public void FillDefaultColumns(int count = ReportKeys.DefaultColumnCount) {
            // Only fills a table that has no columns. Names are the Strings prefix plus 1 to
            // count, with title equal to name; the default count of 6 gives the prefix plus "1"
            // through "6".
            if (Columns().Count > 0) {
                return;
            }
            for (int i = 0; i < count; i++) {
                string columnName = Strings.dkc() + (i + 1).ToString();
                AddColumn(columnName, columnName);
            }
        }

        /// <summary>
        /// Find the max length of the columns
        /// </summary>
        /// <returns></returns>
        public int MaxRowCount() {
            // Returns 0 when the table has no columns.
            int maxrow = 0;
            foreach (Column column in Columns()) {
                maxrow = Math.Max(maxrow, column.Count());
            }
            return maxrow;
        }

        /// <summary>
        /// Returns the prefixed name with the smallest number not already taken, ignoring case.
        /// Example: with the prefix plus "1" and "3" taken, the prefix plus "2" is returned.
        /// Because n existing names can block at most n of the n+2 candidates, a free name is
        /// always found before the fallback.
        /// </summary>
        public string NextColumnName() {
            List<string> names = ColumnNames();
            int total = names.Count + 2;
            for (int i = 1; i <= total; i++) {
                string columnName = Strings.dkc() + i.ToString();
                if (!names.Contains(columnName, StringComparer.OrdinalIgnoreCase)) {
                    return columnName;
                }
            }
            return Strings.crv();
        }

        /// <summary>
        /// A null action is skipped through ?. rather than throwing.
        /// </summary>
        public void ForEachColumn(Action<Column> action) {
            foreach (Column column in Columns()) {
                action?.Invoke(column);
            }
        }

        /// <summary>
        /// Remove a row from all cols
        /// </summary>
        /// <param name="row"></param>
        public void RemoveRow(int row) {
            // Columns shorter than row are skipped, so ragged tables lose only the cells that exist.
            ForEachColumn(delegate (Column x) {
                if (row < 0 || row >= x.Values().Count) {
                    return;
                }
                x.Values().RemoveAt(row);
            });
        }

        /// <summary>
        /// Delete Multiple
        /// </summary>
        /// <param name="rows"></param>
        public void RemoveRows(int[] rows) {
            // Each column drops the listed positions as they were before removal, so all columns
            // lose the same rows. Columns shorter than an index simply skip it.
            ForEachColumn(delegate (Column x) {
                x.RemoveValues(rows);
            });
        }

        /// <summary>
        /// Clear the row, set datum to empty string
        /// </summary>
        /// <param name="row"></param>
        public void ClearRow(int row) {
            // Cells are reset in place in every column long enough to have the row, so no column
            // changes length.
            ForEachColumn(delegate (Column x) {
                x.ClearValue(row);
            });
        }

        /// <summary>
        /// Clear multiple rows
        /// </summary>
        /// <param name="rows"></param>
        public void ClearRows(int[] rows) {
            ForEachColumn(delegate (Column x) {
                x.ClearValues(rows);
            });
        }

        /// <summary>
        /// Insert empty datum into all cols
        /// </summary>
        public void InsertRow(int row) {
            // Inserts a default cell at the row in each column long enough to contain it.
            ForEachColumn(delegate (Column x) {
                x.InsertValue(row);
            });
        }

        /// <summary>
        /// Builds one list per statistic, keyed the same way as StatisticNames, with one formatted
        /// entry for each included column. A column is included when it has at least one parsable
        /// number and, if a non-empty names list is given, its name is in that list
        /// (case-sensitive, unlike FindColumn). Excluded columns add nothing, so entry k of every
        /// list belongs to the k-th column that NumericColumns returns for the same names.
        /// </summary>
        public Dictionary<string, List<string>> ComputeStatistics(List<string> names = null) {
            Dictionary<string, List<string>> statistic = new Dictionary<string, List<string>>();
            List<string> mean = new List<string>();
            List<string> stdev = new List<string>();
            List<string> var = new List<string>();
            List<string> svar = new List<string>();
            List<string> count = new List<string>();
            List<string> min = new List<string>();
            List<string> max = new List<string>();
            List<string> quart1 = new List<string>();
            List<string> median = new List<string>();
            List<string> quart3 = new List<string>();
            List<string> iqr = new List<string>();
            List<string> sk = new List<string>();
            List<string> kurt = new List<string>();
            List<string> exkurt = new List<string>();
            List<string> vc = new List<string>();
            List<string> mode = new List<string>();
            foreach (Column column in Columns()) {
                List<double> doubles = column.ParseNumbers(); //Get the doubles
                if (doubles.Count() == 0) {
                    continue;
                }
                if (names != null && names.Count > 0) {
                    if (!names.Contains(column.Name())) {
                        continue;
                    }
                }
                // Values are sorted ascending before DescriptiveSummary is built from them. Every
                // number is formatted with the value 5 passed to NumberFormatter.
                doubles.Sort();
                DescriptiveSummary stat = new DescriptiveSummary(doubles.ToArray(), 3);
                count.Add(stat.Count().ToString());
                min.Add(NumberFormatter.FormatNumber(stat.Minimum(), 5));
                max.Add(NumberFormatter.FormatNumber(stat.Maximum(), 5));
                mean.Add(NumberFormatter.FormatNumber(stat.Mean(), 5));
                median.Add(NumberFormatter.FormatNumber(stat.Median(), 5));
                // Only the first entry that Modes() returns is reported.
                mode.Add(NumberFormatter.FormatNumber(stat.Modes()[0], 5));
                quart1.Add(NumberFormatter.FormatNumber(stat.FirstQuartile(), 5));
                quart3.Add(NumberFormatter.FormatNumber(stat.ThirdQuartile(), 5));
                iqr.Add(NumberFormatter.FormatNumber(stat.InterquartileRange(), 5));
                var.Add(NumberFormatter.FormatNumber(stat.Variance(), 5));
                svar.Add(NumberFormatter.FormatNumber(stat.SampleVariance(), 5));
                stdev.Add(NumberFormatter.FormatNumber(stat.StandardDeviation(), 5));
                vc.Add(NumberFormatter.FormatNumber(stat.CoefficientOfVariation(), 5));
                sk.Add(NumberFormatter.FormatNumber(stat.Skewness(), 5));
                kurt.Add(NumberFormatter.FormatNumber(stat.Kurtosis(), 5));
                exkurt.Add(NumberFormatter.FormatNumber(stat.ExcessKurtosis(), 5));
            }
            statistic[Strings.dgd()] = count;
            statistic[Strings.dkd()] = min;
            statistic[Strings.dke()] = max;
            statistic[Strings.div()] = mean;
            statistic[Strings.diw()] = median;
            statistic[Strings.dix()] = mode;
            statistic[Strings.dkf()] = quart1;
            statistic[Strings.dkg()] = quart3;
            statistic[Strings.dkh()] = iqr;
            statistic[Strings.diy()] = var;
            statistic[Strings.dki()] = stdev;
            statistic[Strings.dkj()] = svar;
            statistic[Strings.dkk()] = vc;
            statistic[Strings.diz()] = sk;
            statistic[Strings.dkl()] = kurt;
            statistic[Strings.dja()] = exkurt;
            return statistic;
        }

        /// <summary>
        /// Produces one row for each statistic, in StatisticNames order. Each row holds the
        /// statistic's key under the label key, plus one entry per numeric column keyed by column
        /// name. Values are matched to columns by position, which works because NumericColumns and
        /// ComputeStatistics apply the same two filters in the same column order. Example: columns
        /// A (numbers), B (text only), C (numbers) give lists of length 2 and rows like {label, A:
        /// ..., C: ...}. Columns sharing a name overwrite each other in a row.
        /// </summary>
        public List<Dictionary<string, object>> BuildSummaryRows(List<string> names = null) {
            List<Dictionary<string, object>> newlist = new List<Dictionary<string, object>>();
            List<Column> list = NumericColumns(names);
            if (list.Count == 0) {
                return newlist;
            }
            Dictionary<string, List<string>> d = ComputeStatistics(names);
            List<string> objs = StatisticNames();
            for (int j = objs.Count, i = 0; i < j; i++) {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                string key = objs[i];
                dic[Strings.dkm()] = key;
                List<string> values = d[key];
                for (int k = 0; k < values.Count; k++) {
                    dic[list[k].Name()] = values[k];
                }
                newlist.Add(dic);
            }
            return newlist;
        }

        /// <summary>
        /// Gives the order of the summary rows. Each of the 16 keys is also set by
        /// ComputeStatistics, so the lookup in BuildSummaryRows always finds it.
        /// </summary>
        public List<string> StatisticNames() {
            return new List<string>() {
                Strings.dgd(),
                Strings.dkd(),
                Strings.dke(),
                Strings.div(),
                Strings.diw(),
                Strings.dix(),
                Strings.dkf(),
                Strings.dkg(),
                Strings.dkh(),
                Strings.diy(),
                Strings.dkj(),
                Strings.dki(),
                Strings.dkk(),
                Strings.diz(),
                Strings.dkl(),
                Strings.dja()
            };
        }

        /// <summary>
        /// Uses the same name filter and numeric test as ComputeStatistics, keeping the two results
        /// in step.
        /// </summary>
        public List<Column> NumericColumns(List<string> names = null) {
            List<Column> newdata = new List<Column>();
            foreach (Column column in Columns()) {
                if (names != null && names.Count > 0) {
                    if (!names.Contains(column.Name())) {
                        continue;
                    }
                }

                if (column.HasNumbers()) {
                    newdata.Add(column);
                }
            }
            return newdata;
        }


        /// <summary>
        /// The column count is stored next to the column list, but LoadFromDictionary rebuilds the
        /// columns from the list alone.
        /// </summary>
        public Dictionary<string, object> ToDictionary() {
            Dictionary<string, object> newdic = new Dictionary<string, object>();
            newdic[Strings.djl()] = Name();
            newdic[Strings.dkn()] = ColumnCount();
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (Column column in Columns()) {
                list.Add(column.ToDictionary());
            }
            newdic[Strings.dko()] = list;
            return newdic;
        }

        /// <summary>
        /// Existing columns are cleared first, so if a key is missing and loading throws, the table
        /// is left without its earlier columns.
        /// </summary>
        public void LoadFromDictionary(Dictionary<string, object> data) {
            Columns().Clear();
            Name(data[Strings.djl()].ToString());
            var processedlist = JsonListReader.ReadListFromDictionary<Dictionary<string, object>>(data, Strings.dko());
            foreach (Dictionary<string, object> dic in processedlist) {
                Columns().Add(new Column(this, dic));
            }
        }

        /// <summary>
        /// Generate a list of datum grouped by observation
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, object>> ToRowDictionaries() {
            // Emits one dictionary per row up to the longest column, and shorter columns fill in
            // the default value. Columns that share a name overwrite one another, and the later
            // one wins.
            int maxrow = MaxRowCount();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            for (int i = 0; i < maxrow; i++) {
                Dictionary<string, object> newrow = new Dictionary<string, object>();
                foreach (Column col in Columns()) {
                    newrow[col.Name()] = col.GetValue(i);
                }
                rows.Add(newrow);
            }
            return rows;
        }
    }

    /// <summary>
    /// Holds the list of tables and which one is active. The active index is -1 whenever there are
    /// no tables.
    /// </summary>
    public class Workspace {
        private readonly List<Table> tables = new List<Table>();
        public List<Table> Tables() { return tables; }

        /// <summary>
        /// Created on first use by GetInstance and replaced by Reset.
        /// </summary>
        private static Workspace instance;
        private int activeIndex;
        public const int MaxTableCount = 32;
        public int TableCount() { return Tables().Count; }

        /// <summary>
        /// Clamps before returning, so the result is a valid index, or -1 when there are no tables,
        /// even after tables were removed or replaced.
        /// </summary>
        public int ActiveIndex() {
            ClampActiveIndex();
            return activeIndex;
        }
        /// <summary>
        /// An index past the end selects the last table; for example, with 3 tables
        /// SetActiveIndex(7) selects index 2. A negative index is stored as it is and becomes 0 at
        /// the next ActiveIndex call when tables exist.
        /// </summary>
        public void SetActiveIndex(int index) {
            // Called only for its clamping side effect. The returned value is not used.
            ActiveIndex();
            if (index >= Tables().Count) {
                activeIndex = Tables().Count - 1;
                return;
            }
            activeIndex = index;
        }


        public Table FindTable(string name) {
            foreach (Table table in Tables()) {
                if (table.Name().Equals(name, StringComparison.OrdinalIgnoreCase)) {
                    return table;
                }

            }
            return null;
        }

        /// <summary>
        /// An invalid index makes List.RemoveAt throw. The active index is clamped but not shifted,
        /// so removing a table before the active one moves the selection to the next table.
        /// </summary>
        public void RemoveTable(int index) {
            Tables().RemoveAt(index);
            ClampActiveIndex();
        }

        public void ClampActiveIndex() {
            if (Tables().Count == 0) {
                activeIndex = -1;
            } else {
                if (activeIndex < 0) {
                    activeIndex = 0;
                } else if (activeIndex >= Tables().Count) {
                    activeIndex = Tables().Count - 1;
                }
            }
        }

        /// <summary>
        /// Get the list of table names
        /// </summary>
        /// <returns></returns>
        public List<string> TableNames() {
            List<string> names = new List<string>();
            foreach (Table table in Tables()) {
                names.Add(table.Name());
            }
            return names;
        }

        /// <summary>
        /// Get the current table model
        /// </summary>
        /// <returns></returns>
        public Table ActiveTable() {
            // Returns null when the workspace has no tables.
            int cur = ActiveIndex();
            if (cur < 0) {
                return null;
            }
            return Tables()[cur];
        }

        /// <summary>
        /// Appends without changing the active index and without checking for duplicate names.
        /// </summary>
        public Table AddTable(string name) {
            Table newtable = new Table(name);
            Tables().Add(newtable);
            return newtable;
        }

        /// <summary>
        /// Only acts on an empty workspace, adding one table with the default columns.
        /// </summary>
        public void EnsureDefaultTable() {
            if (Tables().Count > 0) {
                return;
            }
            AddTable(Strings.dkp()).FillDefaultColumns();
        }

        /// <summary>
        /// Uses the same smallest-free-number scheme as Table.NextColumnName, with the table-name
        /// prefix.
        /// </summary>
        public string NextTableName() {
            List<string> names = TableNames();
            int total = names.Count + 2;
            for (int i = 1; i <= total; i++) {
                string name = Strings.dkq() + i.ToString();
                if (!names.Contains(name, StringComparer.OrdinalIgnoreCase)) {
                    return name;
                }
            }
            return Strings.crv();
        }
        /// <summary>
        /// Writes each table to its own file, numbered from 1 in list order, overwriting any file
        /// with the same name. Files with higher numbers from an earlier, larger save are left in
        /// the folder. Any exception returns false, and the files already written stay on disk.
        /// </summary>
        public bool SaveAll(string folder) {
            try {
                int i = 0;
                foreach (Table table in Tables()) {
                    i += 1;
                    Dictionary<string, object> newdic = table.ToDictionary();
                    string path = System.IO.Path.Combine(folder, Strings.die() + $"{i}" + Strings.dkr());
                    string json = JsonConvert.SerializeObject(newdic);
                    System.IO.File.WriteAllText(path, json);
                }
                return true;
            } catch {
                return false;
            }
        }
        public bool LoadAll(string folder) {
            try {
                // Tables are replaced only once every file has been read. If a file fails, the
                // workspace keeps its tables and false is returned.
                List<Table> read = new List<Table>();
                // Every file in the folder is read as a table regardless of its extension. Table
                // order follows the file number, shorter names first, so "data2" comes before
                // "data10".
                foreach (string file in System.IO.Directory.GetFiles(folder).OrderBy(x => x.Length).ThenBy(x => x, StringComparer.Ordinal)) {
                    Dictionary<string, object> dic = JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(file));
                    read.Add(new Table(dic));
                }
                Tables().Clear();
                Tables().AddRange(read);
                // Selects the first table. When the folder had no files the list is empty, so this
                // sets the index to -1.
                SetActiveIndex(0);
                return true;
            } catch {
                return false;
            }
        }
        /// <summary>
        /// Creates the shared instance on first call and returns that same object afterwards, until
        /// Reset replaces it.
        /// </summary>
        public static Workspace GetInstance() {
            if (instance == null) {
                instance = new Workspace();
            }
            return instance;
        }
        /// <summary>
        /// Code that kept the earlier instance still holds the old tables, which no longer match
        /// the new shared instance.
        /// </summary>
        public static Workspace Reset() {
            instance = new Workspace();
            return instance;
        }
    }
}
