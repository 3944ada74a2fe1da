using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace App.Backup
{
	/**
	 * Definition of service names
	 */
    class FieldNames
    {

		public const string CodeKey = "code"; // Name for product code
		public const string NameKey = "name";
		public const string PrecisionKey = "precision"; // Name of graph text display precision
		public const string GraphFontKey = "graph_font";
		public const string MaximumIterationKey = "maximum_iteration";
		public const string BinSizeKey = "bin_size";
		public const string BinMethodKey = "bin_method";

		public const string CountryKey = "country";
		public const string ProductKeyField = "product_key"; // Name of licence key to post to server

		public const string EmailKey = "email";
		public const string DataKey = "data";
		public const string UrlKey = "url";

    }

	/// <summary>
	/// Binds the product key to this machine: a key is valid only if it equals a code derived from
	/// hardware identifiers, and it is stored under the current user's registry key.
	/// </summary>
	class LicenseManager
	{
		//---------------------------
		// Constants
		//---------------------------
		// Registry key values
		public const string RegistryRoot = @"SOFTWARE\QuanoVanStatApp";
		public const string ProductPrefix = "aplc";

		public const int LicenseKeyLength = 15;

		public const int ShortCodeLength = 12;
		//---------------------------
		// Fields
		//---------------------------
		private static string machineId = "";
		private static string licenseKey = "";

        /// <summary>
        /// Values in these three lists are treated as non-identifying and are left out of the
        /// machine ID.
        /// </summary>
        public static string[] CommonWords = new string[] {  "00:07:E9", "00:14:84", "00:1F:35", "00:3C:DA", "00:61:97",
                                                    "00:7E:56", "00:86:DF", "00:9F:C2", "00:A0:CC", "00:A8:A0",
                                                    "00:BF:01", "00:CC:CC", "00:D0:CF", "00:EB:2D", "00:F0:75",
                                                    "00:F7:6F", "02:00:54", "02:07:01" };
        public static string[] ReservedCodes = new String[] { "E6:A2:EA", "EA:EA:EA", "41:61:70", "12:FC:95"};
        public static string[] RestrictedTerms = new String[] { "00:03:2d", "00:03:2D", "00:05:1A", "00:04:38", "00:0E:58", "00:25:90", ""};
        //---------------------------

		public static string GetMachineId()
		{
			return machineId;
		}

		public static string GetLicenseKey()
		{
			return licenseKey;
		}

        /// <summary>
        /// Compute the ID of the device that is running the app, make sure the Registry key exists
        /// and load the stored product key
        /// </summary>
		public static void LoadLicenseState()
		{
			
			// The machine ID must be computed before LoadStoredLicense, which compares the stored
			// key against a code derived from it.
			machineId = ComputeMachineId();

            EnsureRegistryKey(); // Make sure the Registry key of the app exists
			LoadStoredLicense(); // Setup the product key reading from the Registry
		}

        /// <summary>
        /// Check if the value for this device's product key is saved, return result accordingly
        /// </summary>
        /// <returns></returns>
		public static bool HasValidLicense()
		{
			// The key is checked against the machine again on every call, not just when it is
			// loaded.
			return !string.IsNullOrEmpty(licenseKey) && IsCurrentMachine(licenseKey);
		}

        /// <summary>
        /// Read devices' ids, formulate a string and encode that into a device ID
        /// </summary>
        /// <returns></returns>
        private static string ComputeMachineId()
        {
            // The root without its trailing separator: "C:" for "C:\", "/" on Unix.
            string driveName = System.IO.Path.GetPathRoot(Application.StartupPath).TrimEnd('\\');
            DeviceIdentity identity = DeviceIdentity.GetInstance(driveName);

            DeviceInfo.aco().Trim();
            DeviceInfo.acl().Trim();
            string hardwareId = DeviceInfo.acj().Trim();

            string caption = identity.Caption.Trim();

            string volumeId = DeviceInfo.acq().Trim();

            // Filter only accepted device IDs
            List<string> ids = new List<string>();
            // Identifiers shorter than three characters are skipped as too short to identify a
            // machine.
            var minLength = 3;

            // Each accepted identifier is hashed separately, and the hashes are joined in a fixed
            // order (caption, volume, hardware), so that order is part of the ID.
            if (!string.IsNullOrEmpty(caption) && caption.Length>=minLength && !ReservedCodes.Contains(caption))
            {
                ids.Add(ComputeSha1Hex(caption));
            }

            if (!string.IsNullOrEmpty(volumeId) && volumeId.Length >= minLength && !RestrictedTerms.Contains(volumeId))
            {
                ids.Add(ComputeSha1Hex(volumeId));

            }

            if (!string.IsNullOrEmpty(hardwareId) && hardwareId.Length >= minLength && !CommonWords.Contains(hardwareId))
            {
                ids.Add(ComputeSha1Hex(hardwareId));
            }


            string subKey = AppConstants.RegistrySubKey;
            // The ID is the first 10 encoded characters plus the last 2 characters of
            // RegistrySubKey; this throws if the encoded text is shorter than 10 or the subkey
            // shorter than 2.
            return EncodeKey(ComputeSha1Hex(string.Join(Support.Strings.ctc(), ids))).Substring(0,10) +  subKey.Substring(subKey.Length - 2);
        }

        // Return the shortened device ID dependent on the HW the app is running on
        public static string GetShortLicenseCode()
        {
            // Throws if the encoding yields fewer than 15 characters; the result must stay the
            // same across runs or stored keys stop matching.
            return EncodeKey(GetMachineId()).Substring(0,15);
        }
        //---------------------------
        // Hashing methods
        //---------------------------
        /**
		 * SHA1 hash of the given string, written as hex
		 */
		public static string ComputeSha1Hex(string text)
		{
			var sha1 =  System.Security.Cryptography.SHA1.Create();

			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);

			// Hash it
			byte[] hash = sha1.ComputeHash(bytes);

			string result = Support.Strings.crv();
			foreach (byte hashByte in hash)
			{
				result += string.Format(Support.Strings.dae(), hashByte);
			}
			return result;
		}

		/**
		 * Encode the given string by transposition and substitution
		 * 
		 */
		public static string EncodeKey(string text)
		{
			// Upper-casing first means input differing only in letter case encodes the same.
			text = text.ToUpper();
			string alphabet = Support.Strings.dam();
			int alphabetLength = alphabet.Length; // Length of the substitution array
			int bitCount = 7; // Number of bit (7-bit ASCII)
			string bits = Support.Strings.crv();

			// Convert all string characters to binary strings
			for (int i = 0, len = text.Length; i < len; i++)
			{
				// Each character contributes a 7-bit padded, shuffled copy followed by its raw,
				// unpadded binary, so the bit string has variable length per character.
				string binary = Convert.ToString(char.ConvertToUtf32(text, i), 2);
				bits += ShuffleString(binary.PadLeft(bitCount, '0')) + binary;
			}
			// Transposition - apply to whole string array at once
			bits = ShuffleString(bits);
			int bitsLength = bits.Length;

			// Substitution in blocks of 7-bit
			string result = Support.Strings.crv();
			// Trailing bits that do not fill a 7-bit block are dropped; for example 30 bits give 4
			// output characters.
			for (int i = 0; i < bitsLength; i += bitCount)
			{
				if (i + bitCount > bitsLength)
				{
					break;
				}
				// Convert binary to decimal, re-center 0 index
				int index = Convert.ToInt32(bits.Substring(i, bitCount), 2) % alphabetLength;
				result += alphabet[index];
			}
			return result;
		}

		/**
		 * Shuffle the characters of the string, seeded by the string itself
		 */
		public static string ShuffleString(string s)
		{
			UInt32 seed = ComputeSeed(s);
			UInt32 limit = seed + (UInt32)s.Length;

			// Create a permutation of the character indices seeded by the string
			SeededShuffler shuffler = new SeededShuffler(seed, limit);

			int length = s.Length; // Length of the string
			// Convert string to an array of char, then select all elements of the array, then create a string of that

			string[] chars = s.ToCharArray().Select((char arg) => arg.ToString()).ToArray(); // Map a value via the function

			// Shuffle the alphabets of the given string
			for (int i = 0; i < length; i++)
			{
				// Pick a position to swap with
				int swapIndex = shuffler.aet(i, length); // Produce the next integer value
				if (i != swapIndex)
				{
					// Swap char at index i with char at swapIndex
					string temp = chars[i];
					chars[i] = chars[swapIndex];
					chars[swapIndex] = temp;
				}
			}
			return string.Concat(chars);
		}
		/// <summary>
		/// Throws on an empty string. Example: "AB" gives 65 * 66 * 2 % 50000 = 8580.
		/// </summary>
		public static UInt32 ComputeSeed(string s)
		{
			UInt32 sum = Convert.ToUInt32(char.ConvertToUtf32(s, 0) * char.ConvertToUtf32(s, s.Length - 1) * s.Length % 50000);
			return sum;
		}
		//---------------------------

		/**
		 * Make sure the Registry key of the app exists under the current CU key
		 */
		public static void EnsureRegistryKey()
		{
			// CreateSubKey opens the key if it already exists, so repeated calls are harmless.
			Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Support.Strings.dan());
			Microsoft.Win32.RegistryKey appKey = rootKey.CreateSubKey(AppConstants.RegistrySubKey);

			appKey.Close();
			rootKey.Close();
			appKey.Dispose();
			rootKey.Dispose();
		}

		/**
		 * Return the path to the origin product key used by this device
		 */
		private static string GetRegistryValueName()
		{
			return AppConstants.RegistryValuePrefix + Support.Strings.dao();
		}

		/**
		 * Persist the activation key of this device to the Registry
		 * return true if the value is set successfully
		 */
		public static bool WriteLicenseToRegistry()
		{
			try
			{
				string key = GetLicenseKey();

				Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Support.Strings.dan());
				Microsoft.Win32.RegistryKey appKey = rootKey.CreateSubKey(AppConstants.RegistrySubKey);

				// Combine the subkey and the value name for the registry path to store current licence
				string subPath = GetRegistryValueName();

				// Set the key and value to the already created key
				appKey.SetValue(subPath, key, Microsoft.Win32.RegistryValueKind.String);

				appKey.Close();
				rootKey.Close();
				appKey.Dispose();
				rootKey.Dispose();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/**
		 * Check to see if the current device has been activated with a product key previously
		 */
		public static bool HasStoredLicense()
		{
			try
			{
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Support.Strings.dan());
				Microsoft.Win32.RegistryKey act_key = key.CreateSubKey(AppConstants.RegistrySubKey);


				// Combine the subkey and the value name for the registry path to store the current key
				string subPath = GetRegistryValueName();

                // A value that is present but blank counts as not stored.
                bool actState = (act_key.GetValue(subPath) != null && !String.IsNullOrEmpty(act_key.GetValue(subPath).ToString()));
                act_key.Close();
                key.Close();
                act_key.Dispose();
                key.Dispose();
                return actState;
			}
			catch 
			{
				return false;
			}
		}

		/**
		 * Retrieve the stored CAK value
		 */

		public static void LoadStoredLicense()
		{
			try
			{
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Support.Strings.dan());
				Microsoft.Win32.RegistryKey sand_key = key.CreateSubKey(AppConstants.RegistrySubKey);


				// Combine the subkey and the value name for the registry path at which to pull the stored CAK
				string subPath = GetRegistryValueName();

				if (sand_key.GetValue(subPath) != null)
				{
					string cak = sand_key.GetValue(subPath).ToString();
                    if(string.IsNullOrEmpty(cak))
                    {
                        sand_key.Close();
                        key.Close();
                        sand_key.Dispose();
                        key.Dispose();
                        return;
                    }

                    // If the current CAK resolve the current device ID, assign to the actual product key
                    if (IsCurrentMachine(cak))
                    {
                        licenseKey = cak;
                    }
				}
                sand_key.Close();
                key.Close();
                sand_key.Dispose();
                key.Dispose();

            }
			catch
			{

			}
		}

		/**
		 * Check if the stated key matches this device
		 */
		public static bool IsCurrentMachine(string key)
		{
			return GetShortLicenseCode().Equals(key, StringComparison.OrdinalIgnoreCase);
		}

		/**
		 * Save the product key to Registry
		 */
		public static bool SaveLicenseKey(string newKey)
		{
			try
			{

				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Support.Strings.dan());
				Microsoft.Win32.RegistryKey sand_key = key.CreateSubKey(AppConstants.RegistrySubKey);

				// Combine the subkey and the value name for the registry path to store current licence
				string subPath = GetRegistryValueName();


				// Set the key and value to the already created key
				sand_key.SetValue(subPath, newKey);

				// Update the current stored value
				licenseKey = newKey;

                sand_key.Close();
                key.Close();
                sand_key.Dispose();
                key.Dispose();
                return true;
			}
			catch
			{
				return false;
			}
		}

	}
}
