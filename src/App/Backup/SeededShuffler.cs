namespace App.Backup {
	/// <summary>
	/// Deterministic number source for LicenseManager.ShuffleString: the same two seeds always
	/// give the same sequence (multiply-with-carry generator), so encoded keys stay the same
	/// across runs and machines.
	/// </summary>
	internal class SeededShuffler {
		private uint high;
		private uint low;

		public SeededShuffler( uint seed, uint limit ) {
			high = seed;
			low = limit;
		}

		private uint Next() {
			high = 36969 * ( high & 65535 ) + ( high >> 16 );
			low = 18000 * ( low & 65535 ) + ( low >> 16 );
			return ( high << 16 ) + low;
		}

		/// <summary>
		/// Next index from minimum (inclusive) to maximum (exclusive)
		/// </summary>
		public int aet( int minimum, int maximum ) {
			return minimum + (int)( Next() % (uint)( maximum - minimum ) );
		}
	}
}
