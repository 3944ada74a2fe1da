using App.Backup;

namespace App.Panels {
	internal class RemoveTextTransform : TextTransform {
		public override string Transform( string input ) {
			// Removes every occurrence of one fixed substring.
			return input.Replace( Support.Strings.csg(), Support.Strings.crv() );
		}
	}
}
