namespace App.Panels
{
    partial class Toolbar
    {
        private ImageLabel saveButton;
        private ImageLabel addColumnButton;
        private ImageLabelPlain spacerButton;
        private ImageLabel keyButton;
    }
}
