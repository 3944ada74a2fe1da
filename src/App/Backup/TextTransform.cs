namespace App.Backup {
	/// <summary>
	/// Maps one string to another. Fields apply these in order after trimming.
	/// </summary>
	public abstract class TextTransform {
		public abstract string Transform( string input );
	}
}
