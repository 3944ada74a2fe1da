using App.Backup;
using App.Panels;
using Lib;
using NiceViews;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace QuanoVan.Tests
{
    public class UiTests
    {
        [Fact]
        public void DialogValidatesItsFieldsAndReturnsKeyedValues()
        {
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            TextBoxEditor name = dialog.AddTextField("Name", 1f, "", false, "name", FieldFactory2.CreateVariableField("Name", new[] { "height" }, 0));
            TextBoxEditor size = dialog.AddTextField("Size", 1f, "10", false, "size", FieldFactory2.CreateIntegerField("Size", 1, 100));
            ComboBoxField choice = dialog.AddComboField("Choice", new List<string> { "a", "b" }, 1f, "b");

            Assert.False(dialog.ValidateFields());
            Assert.True(name.HasError);

            name.GetTextBox().Text = "weight";
            Assert.True(dialog.ValidateFields());
            Assert.Equal(new Dictionary<string, string> { { "name", "weight" }, { "size", "10" } }, dialog.tf());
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
