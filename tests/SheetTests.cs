using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Backup;
using App.Panels;
using Support;
using Xunit;

namespace QuanoVan.Tests
{
    // The data sheet as MainForm shows it: DataSheetPanel over the shared Workspace.
    public class SheetTests
    {
        static readonly DataSheetPanel Panel = DataSheetPanel.GetInstance();
        static readonly Form Host = new Form();

        static SheetTests()
        {
            Host.Controls.Add(Panel.GetRootPanel());
            Host.Show();
            Panel.ResizeLayout(800, 500);
        }

        // A fresh workspace of one default table, shown in the sheet.
        static Table Fresh()
        {
            Workspace.Reset().EnsureDefaultTable();
            Panel.RefreshTabs();
            return Workspace.GetInstance().ActiveTable();
        }

        static object Field(string name) =>
            typeof(DataSheetPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Panel);

        static DataGridView Grid => (DataGridView)Field("grid");

        static void Call(string method) =>
            typeof(DataSheetPanel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Panel, null);

        // Raises one of the grid's own events, as Mono's grid does on mouse or key input.
        static void Raise(string method, EventArgs args) =>
            typeof(DataGridView).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { args });

        // The right-click that opens a context menu stores the index under the pointer.
        static void Tag(string menu, int index) => ((ContextMenuHelper)Field(menu)).SetTag(index);

        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        // Runs a job that opens a dialog; types text into its field (if given) and clicks the
        // button, or closes the dialog when it has no such button. Returns whether it had one.
        static bool Answer(Action job, string button, string text = null)
        {
            bool found = false;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                ModalDialog dialog = Application.OpenForms.OfType<ModalDialog>().FirstOrDefault(d => d.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                if (text != null)
                    All(dialog).OfType<TextBox>().First().Text = text;
                Button target = All(dialog).OfType<Button>().FirstOrDefault(b => b.Text == button);
                found = target != null;
                if (found)
                    target.PerformClick();
                else
                    dialog.Close();
            };
            timer.Start();
            job();
            timer.Dispose();
            return found;
        }

        [Fact]
        public void SheetIsAddedRenamedAndDeleted()
        {
            Fresh();
            Call("AddNewTab");
            Workspace workspace = Workspace.GetInstance();
            Assert.Equal(2, workspace.TableCount());
            Assert.Equal(1, workspace.ActiveIndex());
            Assert.Equal(6, Grid.ColumnCount);

            Tag("tabMenu", 1);
            Assert.True(Answer(Panel.RenameSelectedTab, Strings.Rename(), "Sales"));
            Assert.Equal("Sales", workspace.Tables()[1].Name());

            Tag("tabMenu", 1);
            Assert.True(Answer(Panel.DeleteSelectedTab, Strings.DeleteButton()));
            Assert.Equal(new[] { workspace.Tables()[0].Name() }, workspace.TableNames());
        }

        [Fact]
        public void LastSheetIsNotDeleted()
        {
            Fresh();
            Tag("tabMenu", 0);
            Assert.False(Answer(Panel.DeleteSelectedTab, Strings.DeleteButton()));
            Assert.Equal(1, Workspace.GetInstance().TableCount());
        }

        [Fact]
        public void ColumnIsInsertedAndDeleted()
        {
            Table table = Fresh();
            Panel.AddColumn("Height", 1);
            Assert.Equal("Height", table.Columns()[1].Name());
            Assert.Equal("Height", Grid.Columns[1].HeaderText);

            Assert.True(Answer(() => Panel.DeleteColumnAt(1), Strings.DeleteButton()));
            Assert.DoesNotContain("Height", table.ColumnNames());
            Assert.Equal(table.ColumnCount(), Grid.ColumnCount);
        }

        [Fact]
        public void LastColumnIsNotDeleted()
        {
            Table table = Fresh();
            table.Columns().RemoveRange(1, table.ColumnCount() - 1);
            Panel.RebuildColumns();
            Assert.False(Answer(() => Panel.DeleteColumnAt(0), Strings.DeleteButton()));
            Assert.Equal(1, table.ColumnCount());
        }

        [Fact]
        public void RowsAreInsertedClearedAndDeleted()
        {
            Table table = Fresh();
            table.Columns()[0].Values(new List<string> { "1", "2", "3" });
            Panel.RebuildColumns();
            int rows = Grid.RowCount;

            Panel.InsertRowAt(1);
            Assert.Equal(new[] { "1", "", "2", "3" }, table.Columns()[0].Values());
            Assert.Equal(rows + 1, Grid.RowCount);

            Panel.ClearRowAt(2);
            Assert.Equal(new[] { "1", "", "", "3" }, table.Columns()[0].Values());

            Tag("rowMenu", 0);
            Call("DeleteMenuRow");
            Assert.Equal(new[] { "", "", "3" }, table.Columns()[0].Values());
            Assert.Equal(rows, Grid.RowCount);

            // A right-click on a cell whose editor is open, then the cell menu's Delete Row.
            Grid.CurrentCell = Grid.Rows[2].Cells[0];
            Grid.BeginEdit(true);
            Raise("OnCellMouseClick", new DataGridViewCellMouseEventArgs(0, 2, 1, 1, new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0)));
            ContextMenuStrip menu = (ContextMenuStrip)typeof(ContextMenuHelper).GetField("menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field("cellMenu"));
            menu.Close();
            menu.Items.OfType<ToolStripMenuItem>().First(i => i.Text == Strings.DeleteRow()).PerformClick();
            Grid.CurrentCell = Grid.Rows[0].Cells[1];
            Assert.Equal(new[] { "", "" }, table.Columns()[0].Values());
        }

        [Fact]
        public void DeletingTheNewRowLeavesItInPlace()
        {
            Table table = Fresh();
            table.Columns()[0].Values(new List<string> { "1" });
            Panel.RebuildColumns();
            int rows = Grid.RowCount;
            Grid.CurrentCell = Grid.Rows[rows - 1].Cells[0];
            Assert.True(Grid.CurrentRow.IsNewRow);

            Call("DeleteCurrentRow");
            Assert.Equal(rows, Grid.RowCount);
            Assert.Equal(new[] { "1" }, table.Columns()[0].Values());
        }

        [Fact]
        public void ColumnPickerOnATableWithoutColumnsShowsOnlyAMessage()
        {
            Table table = Fresh();
            table.Columns().Clear();
            Panel.RebuildColumns();
            Assert.False(Answer(() => Panel.ShowColumnPicker(), Strings.SelectButton()));
        }

        [Fact]
        public void PastedBlockFillsCellsAndAddsColumns()
        {
            Table table = Fresh();
            int columns = table.ColumnCount();
            Grid.CurrentCell = Grid.Rows[1].Cells[columns - 1];
            Clipboard.SetText("7\t8\r\n\r\n9\t10");

            Call("PasteClipboard");
            Assert.Equal(columns + 1, table.ColumnCount());
            Assert.Equal(new[] { "", "7", "9" }, table.Columns()[columns - 1].Values());
            Assert.Equal(new[] { "", "8", "10" }, table.Columns()[columns].Values());
            Assert.Equal(columns + 1, Grid.ColumnCount);

            // Ctrl+C on the pasted block copies it back.
            Clipboard.SetText("-");
            Grid.ClearSelection();
            foreach (int row in new[] { 1, 2 })
                Grid.Rows[row].Cells[columns - 1].Selected = Grid.Rows[row].Cells[columns].Selected = true;
            Raise("OnKeyUp", new KeyEventArgs(Keys.Control | Keys.C));
            Assert.Equal(new[] { "7\t8", "9\t10" }, Clipboard.GetText().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void TablesLoadInTheOrderTheyWereSaved()
        {
            Workspace workspace = Workspace.Reset();
            for (int i = 1; i <= 11; i++)
                workspace.AddTable("T" + i);
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);

            Assert.True(workspace.SaveAll(folder));
            Assert.True(Workspace.Reset().LoadAll(folder));
            Assert.Equal(Enumerable.Range(1, 11).Select(i => "T" + i), Workspace.GetInstance().TableNames());
        }

        [Fact]
        public void MachineIdIsComputedAndNoLicenceIsValid()
        {
            LicenseManager.LoadLicenseState();
            Assert.Equal(LicenseManager.ShortCodeLength, LicenseManager.GetMachineId().Length);
            Assert.False(LicenseManager.HasValidLicense());
        }
    }
}
