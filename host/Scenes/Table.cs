using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>The local table: "04HostMultiGamePlay4" (host or game against bots) and "04JoinMultiGamePlay4".</summary>
		static void Table(bool join) {
			MainCamera();
		}

		static void Practice() {
			MainCamera();
		}
	}
}
