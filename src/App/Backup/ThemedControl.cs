using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup {
	/// <summary>
	/// Base Gui Element Class
	/// </summary>
	abstract class ThemedControl {

		/// <summary>
		/// Element's Host Control
		/// </summary>
		protected Control HostControl;

		/// <summary>
		/// The Normal and Active colours are the inputs; UpdateColors derives the Current pair from
		/// them and the brushes are built from that pair.
		/// </summary>
		protected Color NormalBackColor;
		protected Color NormalForeColor;
		protected Color ActiveBackColor;
		protected Color ActiveForeColor;
		/// <summary>
		/// Color.Empty means "no selected styling", so selection changes colours only once a
		/// selected back colour is set.
		/// </summary>
		protected Color SelectedForeColor = Color.Empty;
		protected Color SelectedBackColor = Color.Empty;
		/// <summary>
		/// These only hold until the first UpdateColors call overwrites them.
		/// </summary>
		protected Color CurrentBackColor = Color.DarkBlue;
		protected Color CurrentForeColor = Color.White;

		/// <summary>
		/// Element's Label
		/// </summary>
		protected string Caption;
		protected Image Image;
		/// <summary>
		/// Used by SetImage as the width and height, in pixels, of the resized image.
		/// </summary>
		private int imageSize = 30;

		protected bool IsActive;
		protected bool Selected;
		protected EventHandler ClickHandler;

		/// <summary>
		/// Alpha values go to Color.FromArgb, which throws unless they are within 0 to 255.
		/// </summary>
		protected int ActiveAlpha = 160;
		protected int InactiveAlpha = 32;

		protected int Spacing;

		/// <summary>
		/// Element height
		/// </summary>
		protected int ItemHeight = 40;

		protected Font Font = new Font( Support.Strings.cwb(), 12f, FontStyle.Bold );
		protected Lib.ItemAlignment Alignment;

		protected int CornerRadius = 5;
		protected int BorderWidth = 6;

		private ToolTip toolTip = new ToolTip();
		private bool visible = true;

		/// <summary>
		/// Parent Layout Manager
		/// </summary>
		public ItemList Layout;

		/// <summary>
		/// Element's Tooltip
		/// </summary>
		protected string ToolTipText;
		private bool enabled = true;
		private bool locked = true;

		// Default Constructor - Setup tooltip
		public ThemedControl() {
			// Replaces the tooltip created by the field initializer, so the one configured here is
			// the one later calls use.
			toolTip = new ToolTip() {
				IsBalloon = false,
				UseAnimation = true,
				UseFading = true
			};
		}
		public abstract void Refresh();


		/// <summary>
		/// Builds the colours used for painting. Disabled items use the normal colours at inactive
		/// alpha and ignore selection. Otherwise the active or normal colours apply, and the
		/// selected colours override them last.
		/// </summary>
		protected void UpdateColors() {
			if( !enabled ) {
				CurrentBackColor = NormalBackColor;
				CurrentForeColor = NormalForeColor;
				// Only the background is faded. Text keeps full opacity so it stays readable.
				CurrentBackColor = Color.FromArgb( InactiveAlpha, CurrentBackColor );
				return;
			}

			CurrentBackColor = IsActive ? ActiveBackColor : NormalBackColor;
			CurrentForeColor = IsActive ? ActiveForeColor : NormalForeColor;


			// Alpha is applied before the selected override, so a selected item keeps the selected
			// colour's own alpha.
			CurrentBackColor = Color.FromArgb( IsActive ? ActiveAlpha : InactiveAlpha, CurrentBackColor );
			// Both conditions are needed. Selection alone does nothing while the selected back
			// colour is Empty.
			if( SelectedBackColor != Color.Empty && Selected ) {
				CurrentBackColor = SelectedBackColor;
				CurrentForeColor = SelectedForeColor;
			}
		}

		/// <summary>
		/// Get Host Control
		/// </summary>
		/// <returns>Host Control</returns>
		public Control GetHostControl() {
			return HostControl;
		}

		/// <summary>
		/// Get Background Color
		/// </summary>
		/// <returns>Background Color</returns>
		public Brush CreateCurrentBackBrush() {
			return new SolidBrush( CurrentBackColor );
		}

		/// <summary>
		/// Get Text Color
		/// </summary>
		/// <returns>Text Color</returns>
		public Brush CreateCurrentForeBrush() {
			return new SolidBrush( CurrentForeColor );
		}

		#region Properties
		/// <summary>
		/// Get Image Size
		/// </summary>
		public int GetImageSize() {
			return imageSize;
		}

		/// <summary>
		/// Set Image Size
		/// </summary>
		public void SetImageSize( int size ) {
			imageSize = size;
		}

		/// <summary>
		/// Is Element Selected
		/// </summary>
		public bool GetSelected() {
			return Selected;
		}

		/// <summary>
		/// Get Element Height
		/// </summary>
		public int GetItemHeight() {
			return ItemHeight;
		}

		/// <summary>
		/// Set Element Height
		/// </summary>
		public void SetItemHeight( int height ) {
			ItemHeight = height;
		}

		/// <summary>
		/// Get Element Spacing
		/// </summary>
		public int GetSpacing() {
			return Spacing;
		}

		/// <summary>
		/// Set Element Spacing
		/// </summary>
		public void SetSpacing( int spacing ) {
			Spacing = spacing;
		}

		/// <summary>
		/// Get Element Corner Radius
		/// </summary>
		public int GetCornerRadius() {
			return CornerRadius;
		}

		/// <summary>
		/// Set Element Corner Radius
		/// </summary>
		public void SetCornerRadius( int radius ) {
			CornerRadius = radius;
		}

		/// <summary>
		/// Get Element Border Width
		/// </summary>
		public int GetBorderWidth() {
			return BorderWidth;
		}

		/// <summary>
		/// Set Element Border Width
		/// </summary>
		public void SetBorderWidth( int width ) {
			BorderWidth = width;
		}

		/// <summary>
		/// Element Visibility
		/// </summary>
		public bool GetVisible() {
			return visible;
		}

		/// <summary>
		/// Set Element Visibility
		/// </summary>
		public void SetVisible( bool value ) {
			visible = value;
			HostControl.Visible = visible;
		}

		/// <summary>
		/// Element Tooltip
		/// </summary>
		public string GetToolTipText() {
			return ToolTipText;
		}

		/// <summary>
		/// Set Element Tooltip
		/// </summary>
		public void SetToolTipText( string text ) {
			ToolTipText = text;
			if(!string.IsNullOrEmpty(ToolTipText)) {
				toolTip.SetToolTip( HostControl, ToolTipText );
			} else {
				toolTip.RemoveAll();
			}
		}

		/// <summary>
		/// Element Active Background Alpha
		/// </summary>
		public int GetActiveAlpha() {
			return ActiveAlpha;
		}

		public void SetActiveAlpha( int alpha ) {
			ActiveAlpha = alpha;
		}

		/// <summary>
		/// Element Inactive Background Alpha
		/// </summary>
		public int GetInactiveAlpha() {
			return InactiveAlpha;
		}

		public void SetInactiveAlpha( int alpha ) {
			InactiveAlpha = alpha;
		}

		/// <summary>
		/// Element Alignment
		/// </summary>
		public Lib.ItemAlignment GetAlignment() {
			return Alignment;
		}

		/// <summary>
		/// Asks the parent layout to rearrange when the element has one. Without a layout it only
		/// stores the value.
		/// </summary>
		public void SetAlignment( Lib.ItemAlignment alignment ) {
			Alignment = alignment;

			if(Layout != null) {
				Layout.Redraw();
			}
		}

		/// <summary>
		/// Element on click Callback
		/// </summary>
		public EventHandler GetClickHandler() {
			return ClickHandler;
		}

		public void SetClickHandler( EventHandler handler ) {
			ClickHandler = handler;
		}

		/// <summary>
		/// Element Text Font
		/// </summary>
		public Font GetFont() {
			return Font;
		}

		public void SetFont( Font font ) {
			Font = font;
		}

		/// <summary>
		/// Element Normal Background Color
		/// </summary>
		public Color GetNormalBackColor() {
			return NormalBackColor;
		}

		public void SetNormalBackColor( Color color ) {
			NormalBackColor = color;
		}

		/// <summary>
		/// Element Normal Text Color
		/// </summary>
		public Color GetNormalForeColor() {
			return NormalForeColor;
		}

		public void SetNormalForeColor( Color color ) {
			NormalForeColor = color;
		}

		/// <summary>
		/// Element Active Background Color
		/// </summary>
		public Color GetActiveBackColor() {
			return ActiveBackColor;
		}

		public void SetActiveBackColor( Color color ) {
			ActiveBackColor = color;
		}

		/// <summary>
		/// Element Active Text Color
		/// </summary>
		public Color GetActiveForeColor() {
			return ActiveForeColor;
		}

		public void SetActiveForeColor( Color color ) {
			ActiveForeColor = color;
		}

		/// <summary>
		/// Element Selected Background Color
		/// </summary>
		public Color GetSelectedBackColor() {
			return SelectedBackColor;
		}

		public void SetSelectedBackColor( Color color ) {
			SelectedBackColor = color;
		}

		/// <summary>
		/// Element Selected Text Color
		/// </summary>
		public Color GetSelectedForeColor() {
			return SelectedForeColor;
		}

		public void SetSelectedForeColor( Color color ) {
			SelectedForeColor = color;
		}

		/// <summary>
		/// Element Label
		/// </summary>
		public string GetCaption() {
			return Caption;
		}

		/// <summary>
		/// Refreshes straight away, so HostControl must exist before a caption is set.
		/// </summary>
		public void SetCaption( string caption ) {
			Caption = caption;
			this.Refresh();
		}

		/// <summary>
		/// Element Image
		/// </summary>
		public Image GetImage() {
			return Image;
		}

		/// <summary>
		/// Null clears the image. Any other image is stored as a resized copy whose side is the
		/// image size, e.g. 30 by 30 at the default.
		/// </summary>
		public void SetImage( Image image ) {
			Image = image == null ? image : ImageExtensions.Resize( image, new Size( GetImageSize(), GetImageSize() ), false );
		}

		/// <summary>
		/// Is Element On-Click enabled
		/// </summary>
		public bool IsClickable() {
			return ClickHandler != null && enabled;
		}

		/// <summary>
		/// Is Element Enabled
		/// </summary>
		public bool GetEnabled() {
			return enabled;
		}

		/// <summary>
		/// Element Enabled Handler
		/// </summary>
		public void SetEnabled( bool value ) {
			enabled = value;
			this.Refresh();
			HostControl.Enabled = value;
		}

		public bool GetLocked() {
			return locked;
		}

		public void SetLocked( bool value ) {
			locked = value;
		}
		#endregion Properties

		/// <summary>
		/// Does nothing while disabled. The handler runs after the flip, so it sees the new
		/// Selected value, and repainting happens last.
		/// </summary>
		public virtual void ToggleSelected() {
			if( !enabled ) return;
			Selected = !Selected;
			if( ClickHandler != null ) {
				ClickHandler( this, null );
			}
			UpdateColors();
			this.Refresh();
		}
	}
}
