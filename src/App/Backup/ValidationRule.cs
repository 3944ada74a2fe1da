namespace App.Backup {
	/// <summary>
	/// Text Info Abstraction
	/// </summary>
	public abstract class ValidationRule {
		/// <summary>
		/// Set from the field's case-sensitivity flag before each check.
		/// </summary>
		protected bool CaseSensitive = false;
		protected string Message = Support.Strings.crv();
		/// <summary>
		/// Set from the field's trim flag before each check.
		/// </summary>
		protected bool TrimInput = true;
		protected string DisplayName;

		/// <summary>
		/// Default Constructor - Simple enough
		/// </summary>
		/// <param name="message"></param>
		public ValidationRule( string message = "" ) {
			// Null or empty messages fall back to a default. The constructor argument sets
			// DisplayName, not Message.
			if( string.IsNullOrEmpty( message ) ) {
				message = Support.Strings.cwu();
			}
			DisplayName = message;
		}

		/// <summary>
		/// Test the text abstraction
		/// </summary>
		/// <param name="input">Input to test</param>
		/// <returns></returns>
		public abstract bool IsValid( string input );

		/// <summary>
		/// Return Error Message
		/// </summary>
		/// <returns>Error Message</returns>
		public string GetMessage() {
			return Message;
		}

		/// <summary>
		/// Check if matching is case-sensitive
		/// </summary>
		/// <returns>Is Case-Sensitive</returns>
		public bool GetCaseSensitive() {
			return CaseSensitive;
		}

		/// <summary>
		/// Set case-sensitive matching
		/// </summary>
		/// <param name="args">Is Case-Sensitive</param>
		public void SetCaseSensitive( bool args ) {
			CaseSensitive = args;
		}

		/// <summary>
		/// Check if String is Empty should be trimmed before testing
		/// </summary>
		/// <returns>Trim String</returns>
		public bool GetTrimInput() {
			return TrimInput;
		}

		/// <summary>
		/// Set String is Empty should be trimmed before testing
		/// </summary>
		/// <param name="args">Trim String</param>
		public void SetTrimInput( bool args ) {
			TrimInput = args;
		}

		/// <summary>
		/// Get Input Title
		/// </summary>
		/// <returns>Input Title</returns>
		public string GetDisplayName() {
			return DisplayName;
		}

		/// <summary>
		/// Set Input Title
		/// </summary>
		/// <param name="name">Input Title</param>
		public void SetDisplayName( string name ) {
			DisplayName = name;
		}

		/// <summary>
		/// Does this text abstraction has an error message
		/// </summary>
		/// <returns></returns>
		public bool HasMessage() {
			return !string.IsNullOrEmpty( Message );
		}
	}
}
