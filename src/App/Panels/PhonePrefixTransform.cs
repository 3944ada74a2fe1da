using App.Backup;

namespace App.Panels {
	internal class PhonePrefixTransform : TextTransform {
		string prefix;

		public PhonePrefixTransform( string replace = "+234" ) {
			prefix = replace;
		}

		public override string Transform( string input ) {
			// Null, empty and inputs under 5 characters are returned unchanged. Otherwise only the
			// first character is replaced by the prefix.
			if( string.IsNullOrEmpty( input ) || input.Length < 5 ) {
				return input;
			}
			if( input.StartsWith( Support.Strings.cxv() ) ) {
				input = prefix + input.Substring( 1 );
			}
			return input;
		}
	}
}
