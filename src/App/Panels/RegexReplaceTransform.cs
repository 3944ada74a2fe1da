using System.Text.RegularExpressions;

using App.Backup;

namespace App.Panels {
	internal class RegexReplaceTransform : TextTransform {
		string searchText = Support.Strings.crv();
		string replaceText = Support.Strings.crv();
		private bool isRegex;
		private Regex regex;

		public RegexReplaceTransform( string search, string replace, bool isRegex = false ) {
			searchText = search;
			replaceText = replace;
			this.isRegex = isRegex;
			// The pattern is compiled once here. An invalid pattern throws from the constructor
			// rather than from Transform.
			if( isRegex ) {
				regex = new Regex( search );
			}
		}

		public override string Transform( string input ) {
			if( isRegex )
				return regex.Replace( input, replaceText );
			return input.Replace( searchText, replaceText );
		}
	}
}
