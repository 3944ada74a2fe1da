using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace App.Backup {
	/// <summary>
	/// Resizable Helper
	/// </summary>
	internal class NumericRange {
		/// <summary>
		/// Maximum Intervals Allowed
		/// </summary>
		public const int MaxSteps = 100;
		private const string LabelKey = "label";
		private const string MinKey = "min";
		private const string MaxKey = "max";
		private const string StepKey = "step";
		private string label = Support.Strings.crv();
		private float min = -2;
		private float max = 8;
		private float step = 1;

		/// <summary>
		/// Initialize Value
		/// </summary>
		/// <param name="title">Value Title</param>
		/// <param name="min">Minimum value</param>
		/// <param name="max">Maximum Value</param>
		/// <param name="step">Resize steps</param>
		public NumericRange( string title = "", float min = -2, float max = 8, float step = 1 ) {
			label = title;
			this.min = min;
			this.max = max;
			this.step = step;
		}

		/// <summary>
		/// Get Number of Intervals between maximum - minimum values and initial steps
		/// </summary>
		/// <returns>Number of Intervals</returns>
		public int GetStepCount() {
			// The step count is floored and clamped to the range 1 to MaxSteps. For example, min
			// -2, max 8, step 1 gives 10. Step must be non-zero.
			return Math.Min( Math.Max( 1,
				Convert.ToInt32( Math.Floor( ( max - min ) / step ) ) ), MaxSteps );
		}
		
		/// <summary>
		/// Number of Intervals
		/// </summary>
		/// <returns></returns>
		public float GetStepCountExact() {
			return Math.Min( Math.Max( 1f, ( max - min ) / step ), MaxSteps );
		}
		
		/// <summary>
		/// Get Value Title
		/// </summary>
		public string GetLabel() {
			return label;
		}

		/// <summary>
		/// Set Value Title
		/// </summary>
		public void SetLabel( string value ) {
			label = value;
		}

		/// <summary>
		/// Get Minimum Allowed
		/// </summary>
		public float GetMin() {
			return min;
		}

		/// <summary>
		/// Set Minimum Allowed
		/// </summary>
		public void SetMin( float value ) {
			// A min above max is ignored without an error. The constructor, CopyFrom and FromJson
			// skip this check.
			if(value > max) {
				return;
			}
			min = value;
		}

		/// <summary>
		/// Get Maximum Allowed
		/// </summary>
		public float GetMax() {
			return max;
		}

		/// <summary>
		/// Set Maximum Allowed
		/// </summary>
		public void SetMax( float value ) {
			if(value < min) {
				return;
			}
			max = value;
		}

		/// <summary>
		/// Get Resize Step
		/// </summary>
		public float GetStep() {
			return step;
		}

		/// <summary>
		/// Set Resize Step
		/// </summary>
		public void SetStep( float value ) {
			// Steps of zero or below are ignored, which keeps the division in the step count
			// finite.
			if(value <= 0) {
				return;
			}
			step = value;
		}

		/// <summary>
		/// Complete current resizable value
		/// </summary>
		/// <param name="resizable"></param>
		public void CopyFrom( NumericRange resizable ) {
			this.SetLabel( resizable.GetLabel() );
			min = resizable.GetMin();
			max = resizable.GetMax();
			step = resizable.GetStep();
		}

		/// <summary>
		/// Clone this class
		/// </summary>
		/// <returns>Cloned class</returns>
		public NumericRange Clone() {
			return new NumericRange( label, min, max, step );
		}

		public override string ToString() {
			return string.Format(
				Support.Strings.cwv(),
				min, step, max
				);
		}

		/// <summary>
		/// Picks a tidy step from the raw step (max - min) / intervals, using 1, 2, 4, 5 or 10
		/// times a power of ten. It then pads one step on each side and snaps both ends to
		/// multiples of the step. For example, 0 to 100 gives -10 to 110 in steps of 10.
		/// </summary>
		public static NumericRange CreateFromRange( float min, float max,
			float intervals = 10f, bool negative = true ) {
			float steps = ( max - min ) / intervals;
			// Equal bounds would make Log10 of zero invalid, so the default range is returned
			// instead. Max below min gives a negative step, and Log10 of a negative value is NaN.
			if( steps == 0 ) {
				return new NumericRange( Support.Strings.crv(), -2f, 8f, 1f );
			}
			double magnitude = Math.Floor(
				Math.Log10( steps )
			);
			double rem = steps / Math.Pow( 10, magnitude );

			if( rem > 5 ) {
				steps = Convert.ToSingle( 1 * 10 * Math.Pow( 10, magnitude ) );
			} else if( rem > 4 ) {
				steps = Convert.ToSingle( 1 * 5 * Math.Pow( 10, magnitude ) );
			} else if( rem > 2 ) {
				steps = Convert.ToSingle( 1 * 4 * Math.Pow( 10, magnitude ) );
			} else if( rem > 1 ) {
				steps = Convert.ToSingle( 1 * 2 * Math.Pow( 10, magnitude ) );
			} else {
				steps = Convert.ToSingle( 1 * 1 * Math.Pow( 10, magnitude ) );
			}

			float start = min - steps;
			float last;

			// A start at or above zero is moved below zero only if that takes at most two more
			// steps. For example, min 5 and max 45 give step 4 and start 1, then -3, which snaps
			// to -4. With min 20 the start stays at 16.
			if( negative && start >= 0 ) {
				float original = start;
				for( int i = 0; i < 2; ++i ) {
					start -= steps;
					if( start < 0 ) {
						break;
					}
				}
				if( start > 0 ) {
					start = original;
				}
			}

			last = max + steps;

			start = (float) Math.Floor( start / steps ) * steps;
			// The end is rounded, not floored, so it can land below max plus a step. For example,
			// 49 with step 4 gives 48.
			last = (float) Math.Round( last / steps ) * steps;

			return new NumericRange( Support.Strings.crv(), start, last, steps );
		}

		/// <summary>
		/// The key strings must match those FromJson reads.
		/// </summary>
		public string ToJson() {
			Dictionary<string, object> res = new Dictionary<string, object>() {
				[ Support.Strings.cww() ] = label,
				[ Support.Strings.cwx() ] = min,
				[ Support.Strings.cwy() ] = max,
				[ Support.Strings.cwz() ] = step
			};
			return Newtonsoft.Json.JsonConvert.SerializeObject( res );
		}

		/// <summary>
		/// A missing key throws, and the values are stored without the setter checks.
		/// </summary>
		public void FromJson( string rawString ) {
			Dictionary<string, object> val =
				JsonConvert.DeserializeObject<Dictionary<string, object>>( rawString );
			label = val[ Support.Strings.cww() ].ToString();
			min = Convert.ToSingle( val[ Support.Strings.cwx() ] );
			max = Convert.ToSingle( val[ Support.Strings.cwy() ] );
			step = Convert.ToSingle( val[ Support.Strings.cwz() ] );
		}
	}
}
