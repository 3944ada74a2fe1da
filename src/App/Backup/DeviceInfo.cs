using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace App.Backup {
	/// <summary>
	/// Identifiers of the device the app runs on, read from what .NET offers on every platform
	/// (no WMI). An identifier that cannot be read is returned empty.
	/// </summary>
	internal static class DeviceInfo {

		/// <summary>
		/// Name of the machine
		/// </summary>
		public static string aco() {
			return Environment.MachineName;
		}

		/// <summary>
		/// Name of the signed-in user
		/// </summary>
		public static string acl() {
			return Environment.UserName;
		}

		/// <summary>
		/// Hardware address of the first network adapter that is up and not a loopback, written as
		/// colon-separated hex pairs, e.g. "02:FC:00:00:00:01".
		/// </summary>
		public static string acj() {
			try {
				foreach( NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces() ) {
					if( adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback || adapter.OperationalStatus != OperationalStatus.Up ) {
						continue;
					}
					byte[] bytes = adapter.GetPhysicalAddress().GetAddressBytes();
					if( bytes.Length > 0 ) {
						return string.Join( ":", bytes.Select( b => b.ToString( "X2" ) ) );
					}
				}
			} catch { }
			return string.Empty;
		}

		/// <summary>
		/// The volume the app runs from: its format and total size in bytes
		/// </summary>
		public static string acq() {
			try {
				DriveInfo drive = new DriveInfo( Path.GetPathRoot( Application.StartupPath ) );
				return drive.DriveFormat + drive.TotalSize;
			} catch { }
			return string.Empty;
		}

		/// <summary>
		/// Short description of the device sent along with server requests
		/// </summary>
		public static string GetInfo() {
			return string.Join( ", ", Environment.OSVersion.ToString(), aco(), acl(), acj() );
		}
	}
}
