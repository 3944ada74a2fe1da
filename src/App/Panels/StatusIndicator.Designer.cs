namespace App.Panels
{
    partial class StatusIndicator
    {
        private ImageLabelPlain statusLabel;
    }
}
