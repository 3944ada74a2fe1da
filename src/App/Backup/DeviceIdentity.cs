using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace App.Backup {
	/// <summary>
	/// Looks up local disk details through WMI for a given key and caches one instance per
	/// upper-cased key.
	/// </summary>
	internal class DeviceIdentity {
		private static string[] primaryIds = new string[] {
			Support.Strings.cur(),
			Support.Strings.cus(),
			Support.Strings.cwc(),
		};
		private static string[] secondaryIds = new string[] {
			Support.Strings.cwd()
		};

		public string Model = Support.Strings.crv();
		public string Manufacturer = Support.Strings.crv();
		public string SerialNumber = Support.Strings.crv();
		public string Key;
		public string Caption = Support.Strings.crv();
		public string DeviceId = Support.Strings.crv();
		public ulong FreeSize;
		public ulong TotalSize;

		private bool found = false;
		private static Dictionary<string, DeviceIdentity> instances = new Dictionary<string, DeviceIdentity>();

		/// <summary>
		/// Matching ignores case, because the key and every compared value are upper-cased.
		/// </summary>
		public DeviceIdentity(string mac) {
			Key = mac.ToUpper();
			LoadDetails();
		}
		
		/// <summary>
		/// Check if this device's id is in the primary list
		/// </summary>
		/// <returns></returns>
		public bool IsPrimary() {
			return primaryIds.Contains( DeviceId );
		}
		
		/// <summary>
		/// Check if this device's id is in the secondary list
		/// </summary>
		/// <returns></returns>
		public bool IsSecondary() {
			return secondaryIds.Contains( DeviceId );
		}

		/// <summary>
		/// Walks three nested WMI queries and stops at the first match. A failure on any outer
		/// entry is swallowed and the next one is tried. With no match, the defaults set by the
		/// field initializers remain.
		/// </summary>
		private void LoadDetails() {
			// This local shadows the field. It only drives the loop exits, while the field records
			// the result.
			bool found = false;
			ManagementClass mc;
			ManagementObjectCollection moc;
			// Where WMI is missing (Mono throws NotImplementedException) no details are found.
			try {
				mc = new ManagementClass( Support.Strings.cun() );
				moc = mc.GetInstances();
			} catch {
				return;
			}
			foreach( var mo in moc ) {
				try {
					string protocol = mo[ Support.Strings.cuq() ].ToString().ToUpper();
					string info = mo[ Support.Strings.cuo() ].ToString();
					string udid = mo[ Support.Strings.cvm() ].ToString();
					ManagementObjectSearcher moc1 = new ManagementObjectSearcher(
						string.Format( Support.Strings.cwe(), udid )
					);
					foreach( var mo1 in moc1.Get() ) {
						string id = mo1[ Support.Strings.cvm() ].ToString();
						ManagementObjectSearcher moc2 = new ManagementObjectSearcher(
							string.Format( Support.Strings.cwf(), id )
						);
						foreach( var mo2 in moc2.Get() ) {
							string current_mac = System.Convert.ToString(
								mo2.Properties[ Support.Strings.cuz() ].Value
							);
							System.Convert.ToString(
								mo2.Properties[ Support.Strings.cwg() ].Value
							);
							// The outer item's protocol becomes DeviceId, which IsPrimary and
							// IsSecondary compare against their lists.
							if( current_mac.ToUpper().Equals( Key ) ) {
								this.Model = mo2.Properties[ Support.Strings.cwh() ].Value.ToString();
								this.Manufacturer = mo[ Support.Strings.cup() ].ToString();
								this.SerialNumber = System.Convert.ToString(
									mo2.Properties[ Support.Strings.cwi() ].Value
								);
								this.TotalSize = System.Convert.ToUInt64(
									mo2.Properties[ Support.Strings.cwj() ].Value
								);
								this.FreeSize = System.Convert.ToUInt64(
									mo2.Properties[ Support.Strings.cwk() ].Value
								);
								this.Caption = info;
								this.DeviceId = protocol;
								this.found = true;
								found = true;
								break;
							}
						}
						if( found ) {
							break;
						}
					}
				} catch { }
				if( found ) {
					break;
				}
			}
			mc.Dispose();
			moc.Dispose();
		}

		public bool IsFound() {
			return this.found;
		}

		/// <summary>
		/// Builds an instance on first request only, so the WMI lookup runs once per key. The
		/// dictionary has no locking.
		/// </summary>
		public static DeviceIdentity GetInstance( string mac ) {
			mac = mac.ToUpper();
			if( !instances.ContainsKey( mac ) ) {
				instances[ mac ] = new DeviceIdentity( mac );
			}
			return instances[ mac ];
		}
	}
}
