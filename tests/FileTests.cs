using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Backup;
using App.Panels;
using Xunit;

namespace QuanoVan.Tests
{
    public class FileTests
    {
        static Column NumberColumn(params string[] values)
        {
            Table table = new Table("T");
            Column column = table.AddColumn("x", "x");
            column.Values(values.ToList());
            return column;
        }

        static double[] Numbers(Column column) => column.Values().Select(double.Parse).ToArray();

        /// <summary>
        /// Answers the program's dialogs as they open: each new dialog gets the next step, or is
        /// closed when no step is left. The texts of every dialog seen are kept.
        /// </summary>
        class DialogDriver : IDisposable
        {
            readonly Queue<Action<ModalDialog>> steps;
            readonly HashSet<ModalDialog> seen = new HashSet<ModalDialog>();
            readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            public readonly List<string> Texts = new List<string>();

            public DialogDriver(params Action<ModalDialog>[] answers)
            {
                steps = new Queue<Action<ModalDialog>>(answers);
                timer.Tick += delegate
                {
                    foreach (ModalDialog dialog in Application.OpenForms.OfType<ModalDialog>().ToList())
                    {
                        if (!dialog.Visible || !seen.Add(dialog))
                            continue;
                        Texts.Add(dialog.Text);
                        Texts.AddRange(All(dialog).OfType<Label>().Select(l => l.Text));
                        Action<ModalDialog> step = steps.Count > 0 ? steps.Dequeue() : d => d.Close();
                        dialog.BeginInvoke(new Action(() => step(dialog)));
                    }
                };
                timer.Start();
            }

            public void Dispose() => timer.Dispose();

            /// <summary>Pumps messages until the condition holds and no dialog is open.</summary>
            public void PumpUntil(Func<bool> done)
            {
                DateTime end = DateTime.Now.AddSeconds(20);
                while (!(done() && !Application.OpenForms.OfType<ModalDialog>().Any(d => d.Visible)) && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.True(done());
            }
        }

        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        static void Click(ModalDialog dialog, string text) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(All(dialog).OfType<ActionButton>().First(b => b.Text == text), new object[] { EventArgs.Empty });

        static T Field<T>(ModalDialog dialog, int index) => All(dialog).OfType<T>().ElementAt(index);

        static string TempFile(string extension) =>
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), RandomName.Generate(8) + extension);

        static bool OpenArchive(string path)
        {
            bool opened = false;
            Task.Run(() => new BackupManager().ImportArchiveAsync(path, false, ok => opened = ok)).Wait();
            return opened;
        }

        [Fact]
        public void SavedWorkspaceOpensAgainEqual()
        {
            Workspace workspace = Workspace.Reset();
            Table first = workspace.AddTable("Sales");
            first.AddColumn("Price", "Price").Values(new List<string> { "1.5", "", "3" });
            first.AddColumn("Item", "Item").Values(new List<string> { "pen", "cup" });
            first.FindColumn("Price").Unit("cm");
            workspace.AddTable("Empty");
            workspace.SetActiveIndex(1);
            string path = TempFile(AppConstants.ProjectExtension);

            Assert.True(new BackupManager().TryExportArchive(path));
            Workspace.Reset().EnsureDefaultTable();
            Assert.True(OpenArchive(path));

            Workspace opened = Workspace.GetInstance();
            Assert.Equal(new[] { "Sales", "Empty" }, opened.TableNames());
            Assert.Equal(1, opened.ActiveIndex());
            Table sales = opened.FindTable("Sales");
            Assert.Equal(new[] { "Price", "Item" }, sales.ColumnNames());
            Assert.Equal(new[] { "1.5", "", "3" }, sales.FindColumn("Price").Values());
            Assert.Equal("cm", sales.FindColumn("Price").Unit());
            Assert.Equal(new[] { "pen", "cup" }, sales.FindColumn("Item").Values());
            Assert.Empty(opened.FindTable("Empty").Columns());
            Assert.Equal(path, AppConstants.UserDataPath);
        }

        [Fact]
        public void DamagedArchiveReportsFailureAndKeepsTheWorkspace()
        {
            Workspace workspace = Workspace.Reset();
            workspace.EnsureDefaultTable();
            string path = TempFile(AppConstants.ProjectExtension);
            System.IO.File.WriteAllText(path, "PK not really a zip");

            Assert.False(OpenArchive(path));
            Assert.Equal(1, Workspace.GetInstance().TableCount());
            Assert.NotEqual(path, AppConstants.UserDataPath);

            // A readable archive whose second table's file is broken leaves the workspace as it was.
            workspace.AddTable("Second");
            Assert.True(new BackupManager().TryExportArchive(path));
            using (var zip = System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Update))
            using (var writer = new System.IO.StreamWriter(zip.Entries.Where(e => e.FullName.StartsWith(ReportKeys.DataKey)).OrderBy(e => e.FullName.Length).ThenBy(e => e.FullName).Last().Open()))
                writer.Write("{ broken");
            Workspace.Reset().AddTable("Kept");
            Assert.False(OpenArchive(path));
            Assert.Equal(new[] { "Kept" }, Workspace.GetInstance().TableNames());
        }

        static void Import(string path, bool header)
        {
            bool imported = false;
            using (var driver = new DialogDriver(d =>
            {
                Field<ComboBoxField>(d, 0).GetComboBox().SelectedIndex = header ? 1 : 0;
                Click(d, Support.Strings.dde());
            }))
            {
                new FileImporter(() => imported = true).ImportFile(path);
                driver.PumpUntil(() => imported);
            }
        }

        [Fact]
        public void CsvImportsWithOrWithoutHeaderAsChosen()
        {
            string headed = TempFile(".csv"), plain = TempFile(".csv");
            System.IO.File.WriteAllText(headed, "height,weight\n1.62,55\n1.8,80\n");
            System.IO.File.WriteAllText(plain, "3,4\n6,7\n");
            Workspace.Reset().AddTable("T").AddColumn("old", "old");
            Table table = Workspace.GetInstance().ActiveTable();

            Import(headed, true);
            Assert.Equal(new[] { "height", "weight" }, table.ColumnNames());
            Assert.Equal(new[] { "1.62", "1.8" }, table.FindColumn("height").Values());

            Import(plain, false);
            Assert.Equal(new[] { Support.Strings.dkc() + "1", Support.Strings.dkc() + "2" }, table.ColumnNames());
            Assert.Equal(new[] { "3", "6" }, table.Columns()[0].Values());
            Assert.Equal(new[] { "4", "7" }, table.Columns()[1].Values());
        }

        [Fact]
        public void FailedImportIsReportedAndKeepsTheTable()
        {
            string workbook = TempFile(".xlsx"), ragged = TempFile(".csv");
            System.IO.File.WriteAllText(workbook, "not a workbook");
            System.IO.File.WriteAllText(ragged, "a,b\n1,2\n3\n");
            Workspace.Reset().AddTable("T").AddColumn("old", "old").Values(new List<string> { "kept" });
            Table table = Workspace.GetInstance().ActiveTable();

            // A file that is no workbook, and a CSV whose third line is short.
            using (var driver = new DialogDriver())
            {
                new FileImporter(null).ImportFile(workbook);
                driver.PumpUntil(() => driver.Texts.Contains(Support.Strings.dpx()));
            }
            using (var driver = new DialogDriver(d => Click(d, Support.Strings.dde())))
            {
                new FileImporter(null).ImportFile(ragged);
                driver.PumpUntil(() => driver.Texts.Contains(Support.Strings.dpx()));
            }
            Assert.Equal(new[] { "old" }, table.ColumnNames());
            Assert.Equal(new[] { "kept" }, table.Columns()[0].Values());
        }

        static void Export(string path, bool excel)
        {
            var form = (MainForm)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainForm));
            GC.SuppressFinalize(form);
            using (var driver = new DialogDriver())
            {
                var task = (Task)typeof(MainForm).GetMethod("ExportToFile", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { path, excel });
                driver.PumpUntil(() => task.IsCompleted);
                Assert.Contains(Support.Strings.ExportSuccess(), driver.Texts);
            }
        }

        [Fact]
        public void ExcelExportHoldsEveryTableAndCsvTheActiveOne()
        {
            Workspace workspace = Workspace.Reset();
            workspace.AddTable("A").AddColumn("x", "x").Values(new List<string> { "1", "2" });
            workspace.AddTable("B").AddColumn("y", "y").Values(new List<string> { "z" });
            workspace.SetActiveIndex(1);
            string xlsx = TempFile(".xlsx"), csv = TempFile(".csv");

            Export(xlsx, true);
            Export(csv, false);

            Assert.Equal(new[] { "A", "B" }, MiniExcelLibs.MiniExcel.GetSheetNames(xlsx));
            var sheetA = MiniExcelLibs.MiniExcel.Query(xlsx, true, "A").Cast<IDictionary<string, object>>();
            Assert.Equal(new[] { "1", "2" }, sheetA.Select(r => r["x"].ToString()));
            var sheetB = MiniExcelLibs.MiniExcel.Query(xlsx, true, "B").Cast<IDictionary<string, object>>();
            Assert.Equal("z", sheetB.Single()["y"].ToString());
            Assert.Equal(new[] { "y", "z" }, System.IO.File.ReadAllLines(csv));
        }

        [Fact]
        public void CsvExportThatCannotWriteReportsTheError()
        {
            Workspace.Reset().AddTable("A").AddColumn("x", "x").Values(new List<string> { "1" });
            var form = (MainForm)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainForm));
            GC.SuppressFinalize(form);
            using (var driver = new DialogDriver())
            {
                var task = (Task)typeof(MainForm).GetMethod("ExportToFile", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { System.IO.Path.Combine(TempFile(""), "a.csv"), false });
                driver.PumpUntil(() => task.IsCompleted);
                Assert.Contains(Support.Strings.ExportError(), driver.Texts);
            }
        }

        [Fact]
        public void GeneratedNormalSampleHasItsMeanAndDeviation()
        {
            Workspace.Reset().AddTable("T").FillDefaultColumns();
            Table table = Workspace.GetInstance().ActiveTable();
            string column = table.ColumnNames()[1];
            var parameters = new Dictionary<string, string>
            {
                [QuanoVan.Distribution.ParameterNames.Mean] = "5",
                [QuanoVan.Distribution.ParameterNames.StandardDeviation] = "2",
            };
            using (var driver = new DialogDriver(
                d =>
                {
                    Field<ComboBoxField>(d, 0).GetComboBox().SelectedItem = AppConstants.NormalDistributionName;
                    Field<TextBoxEditor>(d, 0).GetTextBox().Text = "200";
                    Field<ComboBoxField>(d, 1).GetComboBox().SelectedItem = column;
                    Click(d, Support.Strings.dde());
                },
                d =>
                {
                    foreach (var parameter in parameters)
                        ((TextBoxEditor)d.Controls.Find(parameter.Key, true).Single()).GetTextBox().Text = parameter.Value;
                    Click(d, Support.Strings.dgk());
                }))
            {
                SampleDialogs.ShowSampleDialog();
            }
            List<double> values = table.FindColumn(column).ParseNumbers();
            Assert.Equal(200, values.Count);
            Assert.InRange(values.Average(), 4.5, 5.5);
            Assert.InRange(Math.Sqrt(values.Sum(v => Math.Pow(v - values.Average(), 2)) / 199), 1.6, 2.4);
        }

        [Fact]
        public void SampleAndTransformDialogsTellATableWithoutColumns()
        {
            Workspace.Reset().AddTable("T");
            using (var driver = new DialogDriver())
            {
                SampleDialogs.ShowSampleDialog();
                ImportDialogs.ShowMappingDialog(Workspace.GetInstance().ActiveTable(), null);
                Assert.Equal(2, driver.Texts.Count(t => t == UiStrings.NoColumnsMessage));
            }
        }

        [Fact]
        public void GatedDistributionIsRefusedWithoutLicence()
        {
            Assert.False(LicenseManager.HasValidLicense());
            Workspace.Reset().AddTable("T").AddColumn("x", "x").Values(new List<string> { "1" });
            using (var driver = new DialogDriver())
            {
                SampleDialogs.ShowSampleDialogFor("Gamma", "x", 10);
                Assert.Contains(Support.Strings.dgi(), driver.Texts);
            }
            Assert.Equal(new[] { "1" }, Workspace.GetInstance().ActiveTable().FindColumn("x").Values());
        }

        [Fact]
        public void EachListedTransformGivesItsResult()
        {
            var expected = new Dictionary<string, Func<double, double>>
            {
                ["Absolute"] = Math.Abs, ["Binary Step"] = v => v >= 0 ? 1 : 0, ["Ceil"] = Math.Ceiling,
                ["Cos"] = Math.Cos, ["Cosh"] = Math.Cosh, ["Cube Root"] = v => v < 0 ? -Math.Pow(-v, 1 / 3.0) : Math.Pow(v, 1 / 3.0),
                ["Exp"] = Math.Exp, ["Floor"] = Math.Floor, ["Log"] = Math.Log,
                ["Multiplicative Inverse"] = v => 1 / v, ["Round"] = v => Math.Round(v),
                ["Sigmoid"] = v => 1 / (1 + Math.Exp(-v)), ["Sin"] = Math.Sin, ["Sinh"] = Math.Sinh,
                ["Soft Plus"] = v => Math.Log(1 + Math.Exp(v)), ["Square"] = v => v * v,
                ["Square Root"] = Math.Sqrt, ["Tan"] = Math.Tan, ["Tanh"] = Math.Tanh,
            };
            List<string> names = ImportDialogs.GetColumnChoices();
            Assert.Equal(21, names.Distinct().Count());
            Assert.Empty(expected.Keys.Except(names));
            Column source = NumberColumn("-2", "0.5", "1.7", "3");
            foreach (string name in names)
            {
                Assert.NotNull(QuanoVan.Analysis.BaseTransform.InstantiateFromString(name));
                if (!expected.ContainsKey(name))
                    continue;
                Column result = source.Transform(name, "t");
                Assert.Equal(new[] { -2, 0.5, 1.7, 3 }.Select(expected[name]), Numbers(result), new DoubleEq());
            }
        }

        [Fact]
        public void MinMaxAndStandardizationUseTheColumnStatistics()
        {
            Column source = NumberColumn("2", "", "abc", "4", "9");
            Column minMax = source.Transform("Min Max", "m");
            Column standard = source.Transform("Standardization", "s");
            Assert.Equal("", minMax.Values()[1]);
            Assert.Equal(new[] { 0, double.NaN, 2 / 7.0, 1 }, minMax.Values().Where(v => v != "").Select(double.Parse), new DoubleEq());
            double sd = Math.Sqrt((9 + 1 + 16) / 2.0);
            Assert.Equal(new[] { -3 / sd, double.NaN, -1 / sd, 4 / sd }, standard.Values().Where(v => v != "").Select(double.Parse), new DoubleEq());
        }

        class DoubleEq : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => a.Equals(b) || Math.Abs(a - b) < 1e-9;
            public int GetHashCode(double d) => 0;
        }
    }
}
