/*
 * Shows the workspace's tables as a spreadsheet: a tab bar with one tab per table sits above a
 * virtual-mode grid that reads and writes every cell through the active table, so the grid holds
 * no values of its own. One shared instance is built on first request. Tab indices, grid column
 * indices and grid row indices are kept equal to the workspace's table, column and row positions,
 * so each change is made on both sides or followed by RebuildColumns. The tab, column-header and
 * row-header menus store the clicked index in their tag for their actions to read back, while the
 * cell menu acts on the current cell. Dropped or browsed files are imported and the grid rebuilt,
 * and two picker dialogs let other code ask the user for one column or several.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using App.Panels;
using Support;
using MiniExcelLibs;
using NiceViews;
using QuanoVan.Properties;

namespace App.Backup
{
    internal class DataSheetPanel
    {
        /// <summary>
        /// Height of the tab bar and of each tab; the grid's Top is set to it so the grid starts
        /// right below the bar.
        /// </summary>
        private const int TabBarHeight = 40;
        /// <summary>
        /// Edge length of the square bar buttons, also used as the column header height and in the
        /// room kept for the add button.
        /// </summary>
        private const int ButtonSize = 32;
        /// <summary>
        /// Gap in pixels between bar controls and their top offset inside the bar.
        /// </summary>
        private const int Spacing = 4;
        /// <summary>
        /// Shared instance, created lazily by GetInstance.
        /// </summary>
        private static DataSheetPanel instance;
        private Panel rootPanel;
        private Panel tabBar;
        private ActionButton scrollLeftButton;
        private ActionButton scrollRightButton;
        private ActionButton addTabButton;
        private SheetTabStrip tabStrip;
        private RowNumberGrid grid;
        /// <summary>
        /// Each of the tab, column and row menus carries the index it was opened for in its tag,
        /// set just before it is shown.
        /// </summary>
        private ContextMenuHelper tabMenu;
        private ContextMenuHelper columnMenu;
        private ContextMenuHelper rowMenu;
        private ContextMenuHelper cellMenu;
        private ToolTip toolTip;

        /// <summary>
        /// Builds the whole control tree at once; GetInstance reuses the result rather than
        /// building another.
        /// </summary>
        public DataSheetPanel()
        {
            InitializeComponents();
        }

        /// <summary>
        /// Creates the bar and grid, wires all grid, tab and menu events, and fills one tab per
        /// workspace table; it runs once per instance.
        /// </summary>
        private void InitializeComponents()
        {
            rootPanel = new Panel();
            Color headerColor = AppColors.HeaderBackColor;
            tabBar = new Panel()
            {
                Height = TabBarHeight,
                BackColor = headerColor
            };
            toolTip = new ToolTip()
            {
                ShowAlways = false,
                AutoPopDelay = 5000
            };
            int spacing = Spacing;
            int top = Spacing;
            // Bar controls run left to right from x = 4: the left button spans 4–36, the right
            // button starts at 40 and ends at 72, and the strip starts at 76.
            scrollLeftButton = ControlFactory.CreateActionButton(Strings.Empty(), ButtonSize, ButtonSize, spacing, top, headerColor, Resources.arrow_left);
            scrollRightButton = ControlFactory.CreateActionButton(Strings.Empty(), ButtonSize, ButtonSize, scrollLeftButton.Right + spacing, top, headerColor, Resources.arrow_right);
            tabBar.Controls.Add(scrollLeftButton);
            tabBar.Controls.Add(scrollRightButton);
            tabStrip = new SheetTabStrip();
            tabStrip.SetActiveColor(AppColors.SmokeColor);
            tabStrip.SetBarColor(headerColor);
            tabStrip.SetCornerRadius(10);
            tabStrip.Height = TabBarHeight;
            // A starting width only; UpdateTabStripWidth later fits the strip to its tabs and to
            // the bar.
            tabStrip.Width = 200;
            tabStrip.Left = scrollRightButton.Right + spacing;
            tabStrip.Padding = new Padding(12, 8, 12, 8);
            tabStrip.Font = AppFonts.BodyFont;
            tabStrip.Cursor = Cursors.Hand;
            tabBar.Controls.Add(tabStrip);
            // Placed after the strip's starting width; UpdateTabStripWidth moves it whenever the
            // strip width changes.
            addTabButton = ControlFactory.CreateActionButton(Strings.Empty(), ButtonSize, ButtonSize, tabStrip.Right + spacing, top, headerColor, Resources.plus);
            tabBar.Controls.Add(addTabButton);
            toolTip.SetToolTip(addTabButton, Strings.AddSheetTip());
            rootPanel.Controls.Add(tabBar);
            grid = new RowNumberGrid();
            grid.Width = 100;
            grid.Height = 300;
            grid.Font = AppFonts.BodyFont;
            grid.BorderStyle = BorderStyle.None;
            // The header starts 32 pixels high, matching the bar buttons, and the user can still
            // resize it.
            grid.ColumnHeadersHeight = ButtonSize;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            grid.BackgroundColor = Color.White;
            grid.AllowUserToDeleteRows = true;
            grid.AllowUserToAddRows = true;
            grid.AllowUserToOrderColumns = false;
            grid.AllowUserToResizeColumns = true;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            grid.ReadOnly = false;
            grid.ForeColor = Color.Black;
            // In virtual mode the grid stores no cell values: it asks CellValueNeeded for each
            // shown cell and hands edits to CellValuePushed, and only its RowCount has to be kept
            // right.
            grid.VirtualMode = true;
            grid.AllowDrop = true;
            // Copy yields cell text only, without column header names.
            grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            grid.Top = TabBarHeight;
            rootPanel.Controls.Add(grid);
            addTabButton.Click += delegate (object sender, EventArgs e)
            {
                AddNewTab();
            };
            scrollLeftButton.MouseDown += delegate (object sender, MouseEventArgs e)
            {
                ScrollTabsLeft();
            };
            scrollRightButton.MouseDown += delegate (object sender, MouseEventArgs e)
            {
                ScrollTabsRight();
            };
            // Tabs are added in workspace order, so tab index i is table index i; ShowSheet,
            // rename and delete all depend on that.
            foreach (Table sheet in Workspace.GetInstance().Tables())
            {
                tabStrip.AddTab(sheet.Name(), null);
            }
            tabStrip.ArrangeTabs();
            // Selecting a tab only switches the workspace's active table and rebuilds the grid
            // columns from it.
            tabStrip.SetSelectionHandler(delegate (int index)
            {
                ShowSheet(index);
            });
            grid.CellValueNeeded += delegate (object sender, DataGridViewCellValueEventArgs e)
            {
                try
                {
                    // The active table is read on every request, so after a sheet switch only the
                    // columns and row count need rebuilding.
                    Table table = Workspace.GetInstance().ActiveTable();
                    e.Value = table.GetValue(e.ColumnIndex, e.RowIndex);
                }
                catch
                {
                    // Any exception from the lookup shows as an empty cell instead of reaching the
                    // grid.
                    e.Value = Strings.Empty();
                }
            };
            grid.CellValuePushed += delegate (object sender, DataGridViewCellValueEventArgs e)
            {
                Table table = Workspace.GetInstance().ActiveTable();
                // A cleared cell (null value) is stored as an empty string.
                string value = Strings.Empty();
                if (e.Value != null)
                {
                    value = e.Value.ToString();
                }
                table.SetValue(e.ColumnIndex, e.RowIndex, value);
            };
            grid.RowDirtyStateNeeded += delegate (object sender, QuestionEventArgs e)
            {
            };
            grid.CancelRowEdit += delegate (object sender, QuestionEventArgs e)
            {
            };
            grid.UserDeletingRow += delegate (object sender, DataGridViewRowCancelEventArgs e)
            {
                // The table row at the same index is removed here; the event is not cancelled, so
                // the grid then removes its own row and both stay in step.
                DeleteRowAt(e.Row.Index);
            };
            grid.DragEnter += new DragEventHandler(OnDragEnter);
            grid.DragDrop += new DragEventHandler(OnDragDrop);
            tabMenu = new ContextMenuHelper();
            tabMenu.AddItem(Strings.Rename(), Resources.rename, delegate
            {
                RenameSelectedTab();
            });
            tabMenu.AddItem(Strings.Delete(), Resources.delete, delegate
            {
                DeleteSelectedTab();
            });
            tabStrip.MouseClick += delegate (object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                {
                    // The tag holds whatever index TabIndexAt returns for the click point; the tab
                    // actions return at once when it is negative.
                    tabMenu.SetTag(tabStrip.TabIndexAt((float)e.X, (float)e.Y));
                    tabMenu.Show(tabStrip, e.Location);
                }
            };
            toolTip.SetToolTip(tabStrip, Strings.SheetTabsTip());
            columnMenu = new ContextMenuHelper();
            columnMenu.AddItem(Strings.Rename(), Resources.rename, delegate
            {
                RenameSelectedColumn();
            });
            columnMenu.AddItem(Strings.Delete(), Resources.delete, delegate
            {
                DeleteHeaderColumn();
            });
            columnMenu.AddSeparator();
            columnMenu.AddItem(Strings.ProcessData(), Resources.process_data, delegate
            {
                ProcessHeaderColumn();
            });
            columnMenu.AddSeparator();
            columnMenu.AddItem(Strings.Histogram(), Resources.histogram, delegate
            {
                ShowHeaderHistogram();
            });
            columnMenu.AddItem(Strings.BoxPlot(), Resources.candle_sticks, delegate
            {
                ShowHeaderBoxPlot();
            });
            columnMenu.AddItem(Strings.EmpiricalCdf(), Resources.emperical_cdf, delegate
            {
                ShowHeaderEmpiricalCdf();
            });
            columnMenu.AddSeparator();
            columnMenu.AddItem(Strings.FitDistribution(), Resources.distribution, delegate
            {
                FitHeaderDistribution();
            });
            grid.ColumnHeaderMouseClick += delegate (object sender, DataGridViewCellMouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                {
                    columnMenu.SetTag(e.ColumnIndex);
                    // Column index -1 gives the header cell; e.Location is relative to that cell,
                    // so adding the cell's corner turns it into a point in grid coordinates for
                    // the menu.
                    Point cellLocation = grid.GetCellDisplayRectangle(e.ColumnIndex, -1, false).Location;
                    Point menuLocation = new Point(cellLocation.X + e.Location.X, cellLocation.Y + e.Location.Y);
                    columnMenu.Show(grid, menuLocation);
                }
            };
            rowMenu = new ContextMenuHelper();
            rowMenu.AddItem(Strings.InsertRowAbove(), Resources.insert_row_above, delegate
            {
                InsertMenuRow();
            });
            rowMenu.AddItem(Strings.Clear(), Resources.clear, delegate
            {
                ClearMenuRow();
            });
            rowMenu.AddItem(Strings.Delete(), Resources.delete, delegate
            {
                DeleteMenuRow();
            });
            // The row header is found by hit test on the grid's own click: Mono's grid raises no
            // RowHeaderMouseClick.
            grid.MouseClick += delegate (object sender, MouseEventArgs e)
            {
                // The hit test tells a row-header click apart from clicks on cells or column
                // headers.
                DataGridView.HitTestInfo hit = grid.HitTest(e.X, e.Y);
                if (e.Button == MouseButtons.Right && hit.Type == DataGridViewHitTestType.RowHeader)
                {
                    // Deselecting shrinks SelectedRows, so the loop keeps taking element 0 until
                    // it is empty instead of enumerating a collection that changes.
                    while (grid.SelectedRows.Count > 0)
                    {
                        grid.SelectedRows[0].Selected = false;
                    }
                    // Only the clicked row stays selected, so the row menu visibly acts on one
                    // row, the one whose index goes into the tag.
                    grid.Rows[hit.RowIndex].Selected = true;
                    rowMenu.SetTag(hit.RowIndex);
                    rowMenu.Show(grid, e.Location);
                }
            };
            cellMenu = new ContextMenuHelper();
            cellMenu.AddItem(Strings.Copy(), Resources.copy, delegate
            {
                CopySelection();
            });
            cellMenu.AddItem(Strings.Paste(), Resources.paste, delegate
            {
                PasteClipboard();
            });
            cellMenu.AddSeparator();
            cellMenu.AddItem(Strings.DeleteRow(), Resources.delete_row, delegate
            {
                DeleteCurrentRow();
            });
            cellMenu.AddItem(Strings.DeleteColumn(), Resources.delete_column, delegate
            {
                DeleteCurrentColumn();
            });
            cellMenu.AddSeparator();
            cellMenu.AddItem(Strings.Histogram(), Resources.histogram, delegate
            {
                ShowCurrentHistogram();
            });
            cellMenu.AddItem(Strings.BoxPlot(), Resources.candle_sticks, delegate
            {
                ShowCurrentBoxPlot();
            });
            cellMenu.AddItem(Strings.EmpiricalCdf(), Resources.emperical_cdf, delegate
            {
                ShowCurrentEmpiricalCdf();
            });
            cellMenu.AddSeparator();
            cellMenu.AddItem(Strings.FitDistribution(), Resources.distribution, delegate
            {
                FitCurrentDistribution();
            });
            grid.CellMouseClick += delegate (object sender, DataGridViewCellMouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right && grid.CurrentCell != null)
                {
                    // e.Location is relative to the clicked cell, so the menu is placed from the
                    // cursor position converted to grid coordinates.
                    Point location = grid.PointToClient(Cursor.Position);
                    // Commits an open cell edit before the menu shows, so copy, delete and charts
                    // see the committed value.
                    grid.EndEdit();
                    cellMenu.Show(grid, location);
                }
            };
            grid.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                // Mono's grid removes the selected rows on Delete without raising UserDeletingRow,
                // so they are removed from table and grid here; the grid's own delete then finds
                // none selected.
                if (e.KeyCode == Keys.Delete)
                {
                    // The grid's uncommitted new row has no table row behind it, so it is left
                    // out.
                    List<int> rows = new List<int>();
                    foreach (DataGridViewRow row in grid.SelectedRows)
                    {
                        if (!row.IsNewRow)
                            rows.Add(row.Index);
                    }
                    // Rows are removed from highest index down: with rows 2 and 5 selected, 5 goes
                    // first, then 2; removing 2 first would move the old row 5 to index 4.
                    rows.Sort();
                    rows.Reverse();
                    foreach (int index in rows)
                    {
                        DeleteRowAt(index);
                        grid.Rows.RemoveAt(index);
                    }
                    // The key counts as handled only when rows were removed; with only the new row
                    // or nothing selected the grid still gets it.
                    e.Handled = rows.Count > 0;
                }
            };
            grid.CellBeginEdit += delegate (object sender, DataGridViewCellCancelEventArgs e)
            {
                // Mono's grid opens the cell editor for any letter key, Ctrl+V included; with Ctrl
                // held no edit begins, so the keys stay with the grid.
                e.Cancel = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            };
            grid.KeyUp += delegate (object sender, KeyEventArgs e)
            {
                if (e.Control)
                {
                    if (e.KeyCode.Equals(Keys.V))
                    {
                        PasteClipboard();
                        e.Handled = true;
                    }
                    if (e.KeyCode.Equals(Keys.C))
                    {
                        CopySelection();
                        e.Handled = true;
                    }
                }
            };
        }

        /// <summary>
        /// Puts the selected cells on the clipboard without header text; passing true keeps the
        /// data there after the application exits.
        /// </summary>
        private void CopySelection()
        {
            Clipboard.SetDataObject(grid.GetClipboardContent(), true);
        }

        private void PasteClipboard()
        {
            // An empty or missing clipboard text changes nothing.
            string text = Clipboard.GetText();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // Splits into rows on the three row separators; RemoveEmptyEntries drops blank lines,
            // so they take no grid row.
            string[] lines = text.Split(new string[]
            {
                Strings.PasteRowSeparator1(),
                Strings.PasteRowSeparator2(),
                Strings.PasteRowSeparator3()
            }, StringSplitOptions.RemoveEmptyEntries);
            // Pasting starts at the current cell, or at the top-left cell when none is current.
            int startRow = 0;
            int startColumn = 0;
            if (grid.CurrentCell != null)
            {
                startRow = grid.CurrentCell.RowIndex;
                startColumn = grid.CurrentCell.ColumnIndex;
            }
            Table table = Workspace.GetInstance().ActiveTable();
            int row = startRow;
            foreach (string line in lines)
            {
                // Each row is split on tabs into cells written to consecutive columns.
                string[] cells = line.Split(new char[]
                {
                    '\t'
                });
                int column = startColumn;
                foreach (string cell in cells)
                {
                    // A cell past the last column appends one new column, named by the table, to
                    // both table and grid. Pasting "a\tb\tc" at column 1 of a three-column table
                    // fills columns 1 and 2 and then adds column 3.
                    if (table.ColumnCount() <= column)
                    {
                        string name = table.NextColumnName();
                        table.AddColumn(name, name, -1);
                        grid.Columns.Add(name, name);
                    }
                    // Values go straight into the table; rows beyond its current size are written
                    // at their index like any other.
                    table.SetValue(column, row, cell);
                    column++;
                }
                row++;
            }
            // The rebuild re-reads the columns and grows the row count to cover pasted rows.
            RebuildColumns();
        }

        /// <summary>
        /// Forwards to the strip, which keeps the selected tab index.
        /// </summary>
        public void SelectTab(int index)
        {
            tabStrip.SelectTab(index);
        }

        /// <summary>
        /// The active index is set first because RebuildColumns reads the active table.
        /// </summary>
        public void ShowSheet(int index)
        {
            Workspace.GetInstance().SetActiveIndex(index);
            RebuildColumns();
        }

        /// <summary>
        /// Replaces all grid columns with the active table's columns in table order, which keeps
        /// grid column i equal to table column i.
        /// </summary>
        public void RebuildColumns()
        {
            Table table = Workspace.GetInstance().ActiveTable();
            // Mono's grid throws clearing columns while a cell past the first column is current.
            grid.CurrentCell = null;
            grid.Columns.Clear();
            foreach (Column column in table.Columns())
            {
                grid.Columns.Add(column.Name(), column.Title());
            }
            // The grid gets max(40, MaxRowCount) + 1 rows: a table of 10 rows shows 41 grid rows,
            // one of 100 rows shows 101.
            int rowCount = Math.Max(TabBarHeight, table.MaxRowCount()) + 1;
            grid.RowCount = rowCount;
            // The cells repaint and are fetched again through CellValueNeeded.
            grid.Invalidate();
        }

        private void ScrollTabsRight()
        {
            // Shifts the strip's content by -20 pixels along x on each mouse press of the right
            // button.
            tabStrip.ScrollBy(-20, 0);
        }

        private void ScrollTabsLeft()
        {
            // Shifts the strip's content by +20 pixels along x on each mouse press of the left
            // button.
            tabStrip.ScrollBy(20, 0);
        }

        private void AddNewTab()
        {
            Workspace workspace = Workspace.GetInstance();
            string name = workspace.NextTableName();
            // The new table is added under the workspace's next free name and given 6 default
            // columns before its tab exists.
            workspace.AddTable(name).FillDefaultColumns(6);
            tabStrip.AddTab(name, null);
            tabStrip.ArrangeTabs();
            UpdateTabStripWidth();
            // Selects index TableCount() - 1, the position of the tab just appended.
            SelectTab(workspace.TableCount() - 1);
        }

        /// <summary>
        /// Rebuilds every tab from the workspace's table names and reselects the active table, for
        /// when tables change outside this panel.
        /// </summary>
        public void RefreshTabs()
        {
            Workspace workspace = Workspace.GetInstance();
            tabStrip.Tabs().Clear();
            foreach (Table table in workspace.Tables())
            {
                tabStrip.AddTab(table.Name(), null);
                tabStrip.ArrangeTabs();
            }
            UpdateTabStripWidth();
            SelectTab(workspace.ActiveIndex());
        }

        /// <summary>
        /// Index -1 appends the new column; any other value is passed on to AddColumn as an insert
        /// position.
        /// </summary>
        public void ShowInsertColumnDialog(int index = -1)
        {
            Workspace workspace = Workspace.GetInstance();
            Table table = workspace.ActiveTable();
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.SMALL);
            dialog.SetTitle(Strings.InsertColumnTitle());
            dialog.SetCancelVisible(false);
            dialog.SetDescription(Strings.DialogHint());
            // The name field starts with the table's next column name, and its validator is built
            // from the existing column names.
            TextBoxEditor nameField = dialog.AddTextField(Strings.NameLabel(), 1f, table.NextColumnName(), false, Strings.Empty(), FormFieldFactory.CreateVariableField(Strings.ColumnLabel(), table.ColumnNames().ToArray(), 0));
            dialog.AddButton(Strings.InsertButton(), null, delegate
            {
                // When validation fails the dialog stays open and nothing is added.
                if (!dialog.ValidateFields())
                {
                    return;
                }
                string name = nameField.GetFormattedValue();
                dialog.CloseDialog();
                AddColumn(name, index);
            }, Strings.Empty(), Strings.Empty());
            dialog.ShowDialog();
        }

        /// <summary>
        /// Adds the column to the active table and the grid at the same position without a rebuild.
        /// With 4 grid columns, index 2 inserts before the third column, while 4 or -1 appends.
        /// </summary>
        public Column AddColumn(string name, int index = -1)
        {
            Column column = Workspace.GetInstance().ActiveTable().AddColumn(name, name, index);
            if (index < 0 || index >= grid.ColumnCount)
            {
                grid.Columns.Add(name, name);
            }
            else
            {
                DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
                gridColumn.Name = name;
                gridColumn.HeaderText = name;
                grid.Columns.Insert(index, gridColumn);
            }
            grid.Invalidate();
            return column;
        }

        public Panel GetRootPanel()
        {
            return rootPanel;
        }

        /// <summary>
        /// The grid fills the height below the bar: a 600-pixel panel gives a 560-pixel grid.
        /// </summary>
        public void ResizeLayout(int width, int height)
        {
            rootPanel.Width = width;
            rootPanel.Height = height;
            tabBar.Width = width;
            grid.Width = width;
            grid.Height = height - grid.Top;
            UpdateTabStripWidth();
        }

        /// <summary>
        /// The strip is as wide as its tabs plus 8, capped to leave the add button and two gaps. In
        /// an 800-pixel bar the cap is 800 − 76 − 32 − 8 = 684; tabs 300 wide give a 308 strip and
        /// the add button sits at x = 388.
        /// </summary>
        private void UpdateTabStripWidth()
        {
            int width = Math.Min(tabBar.Width - tabStrip.Left - ButtonSize - Spacing * 2, tabStrip.TotalWidth() + Spacing * 2);
            tabStrip.Width = width;
            addTabButton.Left = tabStrip.Right + Spacing;
        }

        /// <summary>
        /// The callback handed to the importer rebuilds the grid from the active table.
        /// </summary>
        public void ShowImportDialog()
        {
            FileImporter importer = new FileImporter(delegate
            {
                RebuildColumns();
            });
            importer.BrowseForFile();
        }

        /// <summary>
        /// Creates the panel on the first call and returns that same instance afterwards.
        /// </summary>
        public static DataSheetPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new DataSheetPanel();
            }
            return instance;
        }

        public void RenameSelectedTab()
        {
            // The tag was set by the right click on the strip; a negative value means no tab was
            // under the cursor.
            int index = (int)tabMenu.GetTag();
            if (index < 0)
            {
                return;
            }
            Workspace workspace = Workspace.GetInstance();
            Table table = workspace.Tables()[index];
            // The name field's validator is built from the current sheet names.
            ControlFactory.ShowSelectDialog(Strings.NameLabel(), table.Name(), Strings.RenameSheetPrompt(), Strings.Rename(), delegate (string name)
            {
                // The table, its tab text and the strip layout are all updated, because a new name
                // changes the tab's width.
                table.Name(name);
                tabStrip.Tabs()[index].Text = name;
                tabStrip.ArrangeTabs();
                tabStrip.Invalidate();
                UpdateTabStripWidth();
            }, FormFieldFactory.CreateVariableField(Strings.NameField(), workspace.TableNames().ToArray(), 0));
        }

        public void DeleteSelectedTab()
        {
            int index = (int)tabMenu.GetTag();
            if (index < 0)
            {
                return;
            }
            Workspace workspace = Workspace.GetInstance();
            string title = Strings.DeleteSheetTitle();
            // A workspace with one table refuses the delete with a message, so at least one sheet
            // always remains through this path.
            if (workspace.TableCount() <= 1)
            {
                ControlFactory.ShowMessage(Strings.LastSheetMessage(), title, Strings.Empty());
                return;
            }
            Table table = workspace.Tables()[index];
            ControlFactory.ShowMessage(string.Format(Strings.DeleteSheetConfirm(), table.Name()), title, Strings.DeleteButton(), delegate (ModalDialog dialog)
            {
                // Table and tab are removed at the same index, then the strip selects the
                // workspace's active index and the grid is rebuilt for that table.
                workspace.RemoveTable(index);
                tabStrip.Tabs().RemoveAt(index);
                tabStrip.SetSelectedIndex(workspace.ActiveIndex());
                tabStrip.ArrangeTabs();
                tabStrip.Invalidate();
                UpdateTabStripWidth();
                RebuildColumns();
            });
        }

        public void RenameSelectedColumn()
        {
            // Tag set by the column-header right click; a negative value does nothing.
            int index = (int)columnMenu.GetTag();
            if (index < 0)
            {
                return;
            }
            Table table = Workspace.GetInstance().ActiveTable();
            Column column = table.Columns()[index];
            ControlFactory.ShowSelectDialog(Strings.NameLabel(), column.Name(), Strings.RenameColumnPrompt(), Strings.Rename(), delegate (string name)
            {
                // Name and title both take the new text, and grid column index is assumed to match
                // table column index as RebuildColumns builds them.
                column.Name(name);
                column.Title(name);
                grid.Columns[index].Name = name;
                grid.Columns[index].HeaderText = name;
                grid.Invalidate();
            }, FormFieldFactory.CreateVariableField(Strings.NameField(), table.ColumnNames().ToArray(), 0));
        }

        /// <summary>
        /// Column header menu action; the tag holds the clicked header's column.
        /// </summary>
        private void DeleteHeaderColumn()
        {
            int index = (int)columnMenu.GetTag();
            DeleteColumnAt(index);
        }

        /// <summary>
        /// A table with a single column refuses the delete with a message; otherwise the column
        /// goes after the user confirms.
        /// </summary>
        public void DeleteColumnAt(int index)
        {
            if (index < 0)
            {
                return;
            }
            Workspace workspace = Workspace.GetInstance();
            Table table = workspace.ActiveTable();
            Column column = table.Columns()[index];
            string title = Strings.DeleteColumn();
            if (table.ColumnCount() <= 1)
            {
                ControlFactory.ShowMessage(Strings.LastColumnMessage(), title, Strings.Empty());
                return;
            }
            ControlFactory.ShowMessage(string.Format(Strings.DeleteColumnConfirm(), column.Name()), title, Strings.DeleteButton(), delegate (ModalDialog dialog)
            {
                // The column is removed from the table's own list, and the rebuild then drops it
                // from the grid.
                table.Columns().RemoveAt(index);
                RebuildColumns();
            });
        }

        private void ProcessHeaderColumn()
        {
            int index = (int)columnMenu.GetTag();
            ProcessColumnAt(index);
        }

        /// <summary>
        /// Opens the field dialog for the column and rebuilds the grid once it reports back, since
        /// its values may have changed.
        /// </summary>
        private void ProcessColumnAt(int index)
        {
            if (index < 0)
            {
                return;
            }
            ImportDialogs.ShowFieldDialog(Workspace.GetInstance().ActiveTable().Columns()[index], delegate
            {
                RebuildColumns();
            });
        }

        private void ShowHeaderHistogram()
        {
            int index = (int)columnMenu.GetTag();
            ShowHistogramAt(index);
        }

        /// <summary>
        /// The histogram is drawn from the column at this table index, which equals the grid column
        /// index.
        /// </summary>
        private void ShowHistogramAt(int index)
        {
            if (index < 0)
            {
                return;
            }
            ChartHelper.ShowHistogram(Workspace.GetInstance().ActiveTable().Columns()[index]);
        }

        private void ShowHeaderBoxPlot()
        {
            int index = (int)columnMenu.GetTag();
            ShowBoxPlotAt(index);
        }

        /// <summary>
        /// Same pattern as ShowHistogramAt, for a box plot.
        /// </summary>
        private void ShowBoxPlotAt(int index)
        {
            if (index < 0)
            {
                return;
            }
            ChartHelper.ShowBoxPlot(Workspace.GetInstance().ActiveTable().Columns()[index]);
        }

        private void ShowHeaderEmpiricalCdf()
        {
            int index = (int)columnMenu.GetTag();
            ShowEmpiricalCdfAt(index);
        }

        /// <summary>
        /// Same pattern as ShowHistogramAt, for the empirical CDF.
        /// </summary>
        private void ShowEmpiricalCdfAt(int index)
        {
            if (index < 0)
            {
                return;
            }
            ChartHelper.ShowEmpiricalCdf(Workspace.GetInstance().ActiveTable().Columns()[index]);
        }

        private void FitHeaderDistribution()
        {
            int index = (int)columnMenu.GetTag();
            FitDistributionAt(index);
        }

        /// <summary>
        /// Opens the distribution fit dialog for the column at this index.
        /// </summary>
        private void FitDistributionAt(int index)
        {
            if (index < 0)
            {
                return;
            }
            DistributionFitter.ShowFitDialog(Workspace.GetInstance().ActiveTable().Columns()[index]);
        }

        /// <summary>
        /// Touches only the table; callers remove or keep the matching grid row themselves.
        /// </summary>
        private void DeleteRowAt(int index)
        {
            Workspace.GetInstance().ActiveTable().RemoveRow(index);
        }

        /// <summary>
        /// The table gets a new row at the index and the grid count rises by one, keeping the
        /// virtual rows in step.
        /// </summary>
        public void InsertRowAt(int index)
        {
            Workspace.GetInstance().ActiveTable().InsertRow(index);
            grid.RowCount++;
            grid.Invalidate();
        }

        /// <summary>
        /// Row counts are unchanged, so a repaint is enough.
        /// </summary>
        public void ClearRowAt(int index)
        {
            Workspace.GetInstance().ActiveTable().ClearRow(index);
            grid.Invalidate();
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // The drag is accepted as a copy when any dropped file has either import extension,
            // compared without case.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string file in files)
                {
                    string extension = Path.GetExtension(file);
                    if (extension.Equals(Strings.ImportExtension1(), StringComparison.OrdinalIgnoreCase) || extension.Equals(Strings.ImportExtension2(), StringComparison.OrdinalIgnoreCase))
                    {
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
            }
            e.Effect = DragDropEffects.None;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Only the first file with an import extension is imported; dropping three files
                // where the second matches imports just the second.
                foreach (string file in files)
                {
                    string extension = Path.GetExtension(file);
                    if (extension.Equals(Strings.ImportExtension1(), StringComparison.OrdinalIgnoreCase) || extension.Equals(Strings.ImportExtension2(), StringComparison.OrdinalIgnoreCase))
                    {
                        FileImporter importer = new FileImporter(delegate
                        {
                            RebuildColumns();
                        });
                        importer.ImportFile(file);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// With minimumCount above zero, a column whose ParseNumbers() returns fewer values gets a
        /// message and onSelected is not called.
        /// </summary>
        public void ShowColumnPicker(System.Action<Column> onSelected = null, int minimumCount = 0)
        {
            Workspace workspace = Workspace.GetInstance();
            Table table = workspace.ActiveTable();
            // The first column is preselected below, so a table without columns gets a message.
            if (table.ColumnCount() == 0)
            {
                ControlFactory.ShowMessage(UiStrings.NoColumnsMessage, Strings.SelectColumnTitle(), Strings.Empty());
                return;
            }
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.SMALL);
            string title = Strings.SelectColumnTitle();
            dialog.SetTitle(title);
            ComboBoxField columnField = dialog.AddComboField(Strings.ColumnLabel(), table.ColumnNames(), 1f, Strings.Empty(), false, Strings.Empty());
            // The first column is preselected, so the combo always has a value when Select is
            // pressed.
            columnField.GetComboBox().SelectedIndex = 0;
            dialog.SetDescription(Strings.DialogHint());
            dialog.SetCancelVisible(false);
            dialog.AddButton(Strings.SelectButton(), null, delegate
            {
                string name = columnField.GetFormattedValue();
                Column column = table.FindColumn(name);
                // The dialog closes before the count check, so a rejected column shows its message
                // after the picker is gone.
                dialog.CloseDialog();
                if (minimumCount > 0 && column.ParseNumbers().Count < minimumCount)
                {
                    ControlFactory.ShowMessage(string.Format(Strings.TooFewValues(), minimumCount), title, Strings.Empty());
                    return;
                }
                if (onSelected != null)
                {
                    onSelected(column);
                }
            }, Strings.Empty(), Strings.Empty());
            dialog.ShowDialog();
        }

        /// <summary>
        /// The callback receives the chosen column names; a null onPicked is allowed and ignored.
        /// </summary>
        public void ShowListPicker(System.Action<List<String>> onPicked, bool selectAll = false, int maximumCount = -1, int minimumCount = 1)
        {
            Workspace workspace = Workspace.GetInstance();
            Table table = workspace.ActiveTable();
            List<string> columnNames = table.ColumnNames();
            ListPicker picker = new ListPicker(Strings.SelectColumnsTitle(), columnNames, delegate (List<string> selected)
            {
                onPicked?.Invoke(selected);
            });
            // The minimum is never below 1: passing 0 still makes the user pick one column.
            picker.SetMinimumCount(Math.Max(1, minimumCount));
            if (maximumCount > 0)
            {
                // A positive maximum is raised to the minimum if lower: maximum 1 with minimum 3
                // becomes 3; zero or negative leaves no maximum set.
                picker.SetMaximumCount(Math.Max(maximumCount, picker.GetMinimumCount()));
            }
            picker.SetColumnLabel(Strings.ColumnLabel());
            picker.SetMultiSelect(true);
            if (selectAll)
            {
                // With selectAll, every column starts selected.
                picker.SetSelectedItems(columnNames);
            }
            picker.SetSplitRatio(0.5f);
            picker.ShowPicker(ModalSize.MEDIUM, ModalSize.MEDIUM);
        }

        /// <summary>
        /// Row menu actions use the row index stored when the row header was right-clicked.
        /// </summary>
        private void InsertMenuRow()
        {
            InsertRowAt((int)rowMenu.GetTag());
        }

        private void ClearMenuRow()
        {
            ClearRowAt((int)rowMenu.GetTag());
        }

        private void DeleteMenuRow()
        {
            // The table row and the grid row are removed at the same index, keeping both counts in
            // step without a rebuild. The grid's uncommitted new row holds no table row and stays.
            int index = (int)rowMenu.GetTag();
            DeleteRowAt(index);
            if (!grid.Rows[index].IsNewRow)
                grid.Rows.RemoveAt(index);
        }

        private void DeleteCurrentRow()
        {
            // Same pairing as DeleteMenuRow, using the current cell's row.
            int index = grid.CurrentCell.RowIndex;
            DeleteRowAt(index);
            if (!grid.Rows[index].IsNewRow)
                grid.Rows.RemoveAt(index);
        }

        private void DeleteCurrentColumn()
        {
            // The cell menu checks that a current cell exists before opening, so these actions
            // read its column directly.
            DeleteColumnAt(grid.CurrentCell.ColumnIndex);
        }

        private void ShowCurrentHistogram()
        {
            ShowHistogramAt(grid.CurrentCell.ColumnIndex);
        }

        private void ShowCurrentBoxPlot()
        {
            ShowBoxPlotAt(grid.CurrentCell.ColumnIndex);
        }

        private void ShowCurrentEmpiricalCdf()
        {
            ShowEmpiricalCdfAt(grid.CurrentCell.ColumnIndex);
        }

        private void FitCurrentDistribution()
        {
            FitDistributionAt(grid.CurrentCell.ColumnIndex);
        }
    }
}
