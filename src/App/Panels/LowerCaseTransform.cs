using App.Backup;

namespace App.Panels {
	public class LowerCaseTransform : TextTransform {
		public override string Transform( string input ) {
			return input.ToLower();
		}
	}

	public class UpperCaseTransform : TextTransform {
		public override string Transform( string input ) {
			return input.ToUpper();
		}
	}

	public class TitleCaseTransform : TextTransform {
		public override string Transform( string input ) {
			// The input is lower-cased first, because ToTitleCase leaves all-capital words
			// unchanged. Null input throws.
			return new System.Globalization.CultureInfo( Support.Strings.dpj(), false )
				.TextInfo.ToTitleCase( input.ToLower() );
		}
	}
}
