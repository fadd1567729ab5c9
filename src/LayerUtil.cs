/*
 * Builds single-bit layer masks from named layers once, in the static constructor, before the
 * first property read.
 */
using UnityEngine;

public static class LayerUtil {

	public static int BackgroundObjectsMask {
		get;
		private set;
	}

	public static int UIOnlyMask {
		get;
		private set;
	}

	public static int WeaponsMask {
		get;
		private set;
	}
	
	static LayerUtil() {
		BackgroundObjectsMask 	= 1 << LayerMask.NameToLayer("Background Objects");
		UIOnlyMask 				= 1 << LayerMask.NameToLayer("UI Only");
		WeaponsMask				= 1 << LayerMask.NameToLayer("Weapons");
	}
}
