using System.Collections.Generic;

namespace App.Backup {
	/// <summary>
	/// Text Abstraction
	/// </summary>
	public class FormField {
		private bool isRequired;
		/// <summary>
		/// Rules and transforms run in the order they were added.
		/// </summary>
		protected List<ValidationRule> Rules;
		protected bool TrimInput;
		protected bool CaseSensitive;
		protected List<TextTransform> Transforms;

		/// <summary>
		/// Input Title
		/// </summary>
		protected string Label = Support.Strings.crv();

		/// <summary>
		/// Input Validator Output
		/// </summary>
		protected string ErrorMessage = Support.Strings.crv();

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="title"></param>
		/// <param name="checkIfEmpty"></param>
		/// <param name="removeSpaces"></param>
		public FormField(string title, bool checkIfEmpty = false,
			bool removeSpaces = true) {
			Label = title;
			// Each rule's first failure stops validation and its message becomes ErrorMessage.
			this.SetIsRequired( checkIfEmpty );
			this.TrimInput = removeSpaces;
			Rules = new List<ValidationRule>();
			Transforms = new List<TextTransform>();
		}

		/// <summary>
		/// Get Input Title
		/// </summary>
		public string GetLabel() {
			return Label;
		}

		/// <summary>
		/// Set Input Title
		/// </summary>
		public void SetLabel( string title ) {
			Label = title;
		}

		public bool GetIsRequired() {
			return isRequired;
		}

		public void SetIsRequired( bool value ) {
			isRequired = value;
		}

		/// <summary>
		/// Get Input Validator Output
		/// </summary>
		public string GetErrorMessage() {
			return ErrorMessage;
		}

		public bool GetTrimInput() {
			return TrimInput;
		}

		public void SetTrimInput( bool value ) {
			TrimInput = value;
		}

		public bool GetCaseSensitive() {
			return CaseSensitive;
		}

		public void SetCaseSensitive( bool value ) {
			CaseSensitive = value;
		}

		/// <summary>
		/// Add Input Info - Usefulfor combining input types
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public FormField AddRule( ValidationRule info ) {
			Rules.Add( info );
			return this;
		}

		/// <summary>
		/// Add Input Transform
		/// </summary>
		/// <param name="transform">Transform</param>
		/// <returns>Current class</returns>
		public FormField AddTransform( TextTransform transform ) {
			Transforms.Add( transform );
			return this;
		}

		/// <summary>
		/// Validate Input
		/// </summary>
		/// <param name="input">Input to Validate</param>
		/// <returns>Validation Success/Failure</returns>
		public virtual bool Validate( string input ) {
			// Null is always rejected, and so is an empty string on a field flagged as required,
			// without running any rule.
			if( input == null ) {
				ErrorMessage = Support.Strings.cwl();
				return false;
			} else if( input.Length == 0 && this.GetIsRequired() ) {
				ErrorMessage = Support.Strings.cwl();
				return false;
			}

			foreach( var info in Rules ) {
				// Every rule is set up from this field's state before each check, so one rule
				// instance can be shared by several fields.
				info.SetDisplayName( Label );
				info.SetTrimInput( TrimInput );
				info.SetCaseSensitive( CaseSensitive );
				if( !info.IsValid( input ) ) {
					ErrorMessage = info.GetMessage();
					return false;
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
		public virtual FormField CloneWithLabel( string title ) {
			// Rules are shared by reference with the clone. Transforms are not copied.
			FormField info = new FormField( title, this.GetIsRequired(), TrimInput );

			info.SetCaseSensitive( CaseSensitive );

			foreach( var rule in Rules ) {
				info.AddRule( rule );
			}

			return info;
		}

		/// <summary>
		/// Transform Input
		/// </summary>
		/// <param name="input">Input to be Transformed</param>
		/// <returns>Transformed Input</returns>
		public string ApplyTransforms( string input ) {
			if( TrimInput ) {
				input = input.Trim();
			}

			foreach( var transform in Transforms ) {
				input = transform.Transform( input );
			}

			return input;
		}

		/// <summary>
		/// Factory Method - Phone Number Input
		/// </summary>
		/// <param name="title">Input Title</param>
		/// <param name="checkIfEmpty">Check if Empty</param>
		/// <returns>Phone Number Validator</returns>
		public static FormField CreatePhoneField( string title = "Phone Number",
			bool checkIfEmpty = false ) {
			// The phone transform runs only in ApplyTransforms. Validate checks the raw input.
			FormField info = new FormField( title, checkIfEmpty, true );
			info.AddRule( new App.Panels.RegexValidator( Support.Strings.cwm(), Support.Strings.crv() ) );
			info.AddTransform( new App.Panels.PhonePrefixTransform( Support.Strings.cwn() ) );
			return info;
		}

		/// <summary>
		/// Factory Method - Email Input
		/// </summary>
		/// <param name="title">Input Title</param>
		/// <param name="checkIfEmpty">Check if Empty</param>
		/// <returns>Email Validator</returns>
		public static FormField CreateEmailField( string title = "Email Address",
			bool checkIfEmpty = false ) {
			FormField info = new FormField( title, checkIfEmpty, true );
			info.AddRule( new App.Panels.RegexValidator( Support.Strings.cwo(), Support.Strings.crv() ) );
			return info;
		}

		/// <summary>
		/// Factory Method - Name Input
		/// </summary>
		/// <param name="title">Input Title</param>
		/// <param name="checkIfEmpty">Check if Empty</param>
		/// <returns>Name Validator</returns>
		public static FormField CreateNameField( string title = "Name",
			bool checkIfEmpty = false ) {
			FormField info = new FormField( title, checkIfEmpty, true );
			// Name length is limited to 2 to 45 characters before the pattern is tested.
			info.AddRule( new App.Panels.LengthValidator( 2, 45, Support.Strings.crv() ) );
			info.AddRule( new App.Panels.RegexValidator( Support.Strings.cwp(), Support.Strings.crv() ) );
			info.AddTransform( new App.Panels.TitleCaseTransform() );
			return info;
		}

		/// <summary>
		/// Factory Method - Registration Number Input
		/// </summary>
		/// <param name="title">Input Title</param>
		/// <param name="checkIfEmpty">Check if Empty</param>
		/// <returns>Registration Number Validator</returns>
		public static FormField CreateRegnoField( string title = "Regno",
			bool checkIfEmpty = false ) {
			FormField info = new FormField( title, checkIfEmpty, true );
			// Registration numbers are limited to 4 to 20 characters, then pattern-checked and
			// upper-cased.
			info.AddRule( new App.Panels.LengthValidator( 4, 20, Support.Strings.crv() ) );
			info.AddRule( new App.Panels.RegexValidator( Support.Strings.cwq(), Support.Strings.crv() ) );
			info.AddTransform( new App.Panels.UpperCaseTransform() );
			return info;
		}

		/// <summary>
		/// Factory Method - Code Input
		/// </summary>
		/// <param name="title">Input Title</param>
		/// <param name="upperCase">Convert Input to Upper Case</param>
		/// <param name="checkIfEmpty">Check if Empty</param>
		/// <returns>Code Validator</returns>
		public static FormField CreateCodeField( string title,
			bool upperCase = true, bool checkIfEmpty = false ) {
			FormField info = new FormField( title, checkIfEmpty, true );
			info.AddRule( new App.Panels.LengthValidator( 1, 50, Support.Strings.crv() ) );
			info.AddRule( new App.Panels.RegexValidator( Support.Strings.cwr(), Support.Strings.crv() ) );
			if( upperCase ) {
				info.AddTransform( new App.Panels.UpperCaseTransform() );
			}
			return info;
		}

		/// <summary>
		/// Factory Method - Plain Input
		/// </summary>
		/// <returns></returns>
		public static FormField CreatePlainField() {
			FormField field = new FormField( Support.Strings.cws(),
				false, false );
			field.AddRule( new App.Panels.LengthValidator( 4, 50, Support.Strings.crv() ) );
			return field;
		}

		public static FormField CreateRangedField( string title, int start = 2, int end = 100 ) {
			// The field is neither required nor trimmed. Length must lie within start to end, 2 to
			// 100 by default.
			FormField field = new FormField( title, false, false );
			field.AddRule( new App.Panels.LengthValidator( start, end, Support.Strings.crv() ) );
			field.AddRule( new App.Panels.RegexValidator( Support.Strings.cwt(), Support.Strings.crv() ) );
			return field;
		}
	}
}
