using App.Backup;
using App.Panels;
using Lib;
using NiceViews;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Xunit;

namespace QuanoVan.Tests
{
    public class UiTests
    {
        [Fact]
        public void DialogValidatesItsFieldsAndReturnsKeyedValues()
        {
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            TextBoxEditor name = dialog.AddTextField("Name", 1f, "", false, "name", FormFieldFactory.CreateVariableField("Name", new[] { "height" }, 0));
            TextBoxEditor size = dialog.AddTextField("Size", 1f, "10", false, "size", FormFieldFactory.CreateIntegerField("Size", 1, 100));
            ComboBoxField choice = dialog.AddComboField("Choice", new List<string> { "a", "b" }, 1f, "b");

            Assert.False(dialog.ValidateFields());
            Assert.True(name.HasError);

            name.GetTextBox().Text = "weight";
            Assert.True(dialog.ValidateFields());
            Assert.Equal(new Dictionary<string, string> { { "name", "weight" }, { "size", "10" } }, dialog.GetValues());
            Assert.Equal("b", choice.GetFormattedValue());

            // A name already taken and a size out of range both fail.
            name.GetTextBox().Text = "height";
            Assert.False(dialog.ValidateFields());
            name.GetTextBox().Text = "weight";
            size.GetTextBox().Text = "101";
            Assert.False(dialog.ValidateFields());
            dialog.Dispose();
        }

        [Fact]
        public void RequiredFieldRefusesEmptyInput()
        {
            Assert.False(new FormField("Note", true).Validate(""));
            Assert.False(new DelimitedListField("Notes", true).Validate(""));
        }

        [Fact]
        public void ListPickerKeepsItsCounts()
        {
            ListPicker picker = new ListPicker("Columns", new List<string> { "a", "b", "c", "d" }, null);
            picker.SetMinimumCount(2);
            picker.SetMaximumCount(3);
            Assert.False(picker.IsCountAllowed(1));
            Assert.True(picker.IsCountAllowed(2));
            Assert.True(picker.IsCountAllowed(3));
            Assert.False(picker.IsCountAllowed(4));
        }

        [Fact]
        public void ReplaceColorTurnsTheOldColourIntoTheNew()
        {
            Bitmap image = new Bitmap(2, 2);
            using (Graphics g = Graphics.FromImage(image))
                g.Clear(Color.Red);
            Bitmap replaced = (Bitmap)ImageExtensions.ReplaceColor(image, Color.Blue, Color.Red);
            Assert.Equal(Color.Blue.ToArgb(), replaced.GetPixel(1, 1).ToArgb());
        }

        [Fact]
        public void BadgeBorderIsWholeAndTheFillReachesIt()
        {
            Bitmap badge = (Bitmap)ImageExtensions.CreateTextBadge("", new Size(40, 20), SystemFonts.DefaultFont, Color.Black, Color.White, true, 4, 2, Color.Red);
            Assert.Equal(Color.Red.ToArgb(), badge.GetPixel(0, 10).ToArgb());
            Assert.Equal(Color.White.ToArgb(), badge.GetPixel(36, 10).ToArgb());
        }

        // The last points of the path, rounded.
        static float[] Points(string data, int count) =>
            ImageExtensions.ParsePathData(data).PathPoints.Reverse().Take(count).Reverse().SelectMany(p => new[] { p.X, p.Y }).Select(v => (float)System.Math.Round(v, 3)).ToArray();

        [Fact]
        public void PathDataDrawsEachCommandAsWritten()
        {
            // A second move starts a new figure.
            Assert.Equal((byte)PathPointType.Start, ImageExtensions.ParsePathData("M0 0L10 0M0 10L10 10").PathTypes[2]);
            // A quadratic's cubic controls lie two thirds of the way towards its control point.
            Assert.Equal(new float[] { 2, 2, 4, 2, 6, 0 }, Points("M0 0Q3 3 6 0", 3));
            // A smooth cubic after a line starts from the current point.
            Assert.Equal(new float[] { 3, 0, 6, 3, 9, 0 }, Points("M0 0L3 0S6 3 9 0", 3));
            // A smooth quadratic mirrors the control point of the quadratic before it.
            Assert.Equal(new float[] { 8, -2, 10, -2, 12, 0 }, Points("M0 0Q3 3 6 0T12 0", 3));
        }

        [Fact]
        public void ItemListPlacesLeftCenterAndRightItems()
        {
            ItemList list = new ItemList(Color.Gray, 36, 8);
            list.GetControl().Width = 600;
            ImageLabel left = ControlFactory.CreateMenuItem("Left", null, ItemAlignment.Left);
            ImageLabel center = ControlFactory.CreateMenuItem("Center", null, ItemAlignment.Center);
            ImageLabel right = ControlFactory.CreateMenuItem("Right", null, ItemAlignment.Right);
            list.AddItem(left);
            list.AddItem(right);
            list.AddItem(center);

            Assert.Equal(8, left.GetHostControl().Left);
            Assert.Equal(600 - 8, right.GetHostControl().Right);
            int centerLeft = center.GetHostControl().Left;
            Assert.InRange(centerLeft, (600 - center.GetHostControl().Width) / 2 - 1, (600 - center.GetHostControl().Width) / 2 + 5);

            // Moving an item to the right edge places it before the right item.
            center.SetAlignment(ItemAlignment.Right);
            Assert.Equal(right.GetHostControl().Left - 8, center.GetHostControl().Right);
        }
    }
}
