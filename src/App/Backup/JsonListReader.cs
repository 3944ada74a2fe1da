using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace App.Backup {
	internal class JsonListReader {
		/// <summary>
		/// A missing key gives null. A value that is not a JArray, or an element that fails to
		/// convert, gives an empty list.
		/// </summary>
		public static List<T> ReadListFromDictionary<T>( Dictionary<string, object> attr,
			string key ) {
			if( !attr.ContainsKey( key ) ) {
				return null;
			}

			try {
				JArray val = (JArray) attr[ key ];
				List<T> attrs = new List<T>();
				foreach( var attribute in val ) {
					attrs.Add( attribute.ToObject<T>() );
				}
				return attrs;
			} catch {
				return new List<T>();
			}
		}

		public static List<T> ConvertToList<T>( object attr ) {
			try {
				// Any failure, including null or non-array input, gives an empty list, never an
				// exception.
				JArray val = (JArray) attr;
				List<T> attrs = new List<T>();
				foreach( var attribute in val ) {
					attrs.Add( attribute.ToObject<T>() );
				}
				return attrs;
			} catch {
				return new List<T>();
			}
		}
	}
}
