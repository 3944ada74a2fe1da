using System.Collections.Generic;

using App.Backup;

namespace App.Panels {
	/// <summary>
	/// Validates each delimited item against the shared rules, and can reject duplicates.
	/// </summary>
	internal class DelimitedListField : FormField {
		private string delimiter = Support.Strings.csm();
		private bool requireUnique = true;

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="title"></param>
		/// <param name="checkIfEmpty"></param>
		/// <param name="removeSpaces"></param>
		public DelimitedListField( string title, bool checkIfEmpty = false,
			bool removeSpaces = true ) : base( title, checkIfEmpty, removeSpaces ) { }

		/// <summary>
		/// Get list separator
		/// </summary>
		public string GetDelimiter() {
			return delimiter;
		}

		/// <summary>
		/// Set list separator
		/// </summary>
		public void SetDelimiter( string value ) {
			delimiter = value;
		}

		/// <summary>
		/// Get whether list elements must be unique
		/// </summary>
		public bool GetRequireUnique() {
			return requireUnique;
		}

		/// <summary>
		/// Set whether list elements must be unique
		/// </summary>
		public void SetRequireUnique( bool value ) {
			requireUnique = value;
		}

		/// <summary>
		/// Validate Input
		/// </summary>
		/// <param name="input">Input to Validate</param>
		/// <returns>Validation Success/Failure</returns>
		public override bool Validate( string input ) {
			if( input == null ) {
				ErrorMessage = Support.Strings.cwl();
				return false;
			} else if( input.Length == 0 && !this.GetIsRequired() ) {
				ErrorMessage = Support.Strings.crv();
				return true;
			}

			// Empty items are dropped, so "a,,b" yields two items if the delimiter is a comma.
			string[] list = input.Split( new string[] { GetDelimiter() },
				System.StringSplitOptions.RemoveEmptyEntries );
			// A required field is rejected when it holds no item, even if it holds delimiters.
			if( list.Length == 0 && this.GetIsRequired() ) {
				ErrorMessage = Support.Strings.cwl();
				return false;
			}

			List<string> seen = new List<string>();
			foreach( var text in list ) {
				if( GetRequireUnique() ) {
					// The duplicate key is trimmed when trimming is on and lower-cased unless case
					// matters. With both applied, " A" and "a" collide.
					string cmp = text;
					if( TrimInput ) {
						cmp = cmp.Trim();
					}

					if( !CaseSensitive ) {
						cmp = cmp.ToLower();
					}

					if( seen.Contains( cmp ) ) {
						ErrorMessage = Support.Strings.dos() + text.Trim();
						return false;
					}

					seen.Add( cmp );
				}

				foreach( var rule in Rules ) {
					rule.SetDisplayName( Label );
					rule.SetTrimInput( TrimInput );
					rule.SetCaseSensitive( CaseSensitive );
					// Rules see the untrimmed item, not the comparison key.
					if(  !rule.IsValid( text ) ) {
						ErrorMessage = rule.GetMessage() + Support.Strings.dfz() + text + Support.Strings.dga();
						return false;
					}
				}
			}

			ErrorMessage = Support.Strings.crv();
			return true;
		}

		/// <summary>
		/// Clone Class with a new title
		/// </summary>
		/// <param name="title">New Title</param>
		/// <returns>New Class</returns>
		public DelimitedListField CloneDelimited( string title ) {
			// The clone keeps the delimiter and case setting, shares rule instances, and does not
			// copy the uniqueness setting.
			DelimitedListField clone = new DelimitedListField( title, this.GetIsRequired(), TrimInput );

			clone.SetCaseSensitive( CaseSensitive );
			clone.SetDelimiter( GetDelimiter() );

			foreach( var rule in Rules ) {
				clone.AddRule( rule );
			}

			return clone;
		}
	}
}
