/*
 * Maps Unity screen and device orientations onto three int codes and compares layouts by those
 * codes. Screen orientations collapse to portrait or landscape, so auto never comes out of that
 * conversion, and device orientations are first turned into screen orientations.
 */
using UnityEngine;

public class Orientation {
	
	public const int portrait = 0;
	public const int landscape = 1;
	public const int auto = 2;
	
	public static string ToString(int orientation) {
		switch (orientation) {
		    case portrait:	return "portrait";
		    case landscape:	return "landscape";
		    case auto:		return "auto";
		}
		// Any code other than the three constants yields the text "null", not a null reference.
		return "null";
	}

	public static int CurrentOrientation() {
		return ScreentOrientationToMyOrientation(Screen.orientation);
	}

	public static int ScreentOrientationToMyOrientation(ScreenOrientation so) {
		switch(so) {
			case ScreenOrientation.LandscapeLeft: 
			case ScreenOrientation.LandscapeRight: return Orientation.landscape;

			case ScreenOrientation.Portrait:
			case ScreenOrientation.PortraitUpsideDown: return Orientation.portrait;

			// Unknown and any other screen orientation fall back to portrait.
			default: return Orientation.portrait;
		}
	}

	public static bool IsSameLayout(UnityEngine.ScreenOrientation leftSo, UnityEngine.ScreenOrientation rightSo) {
		int left = ScreentOrientationToMyOrientation(leftSo);
		int right = ScreentOrientationToMyOrientation(rightSo);
		// LandscapeLeft and LandscapeRight count as the same layout, and so do Unknown and
		// Portrait.
		return ( left == right );
	}

	public static UnityEngine.ScreenOrientation DeviceOrientationToScreenOrientation(UnityEngine.DeviceOrientation orientation) {
		switch(orientation) {
			case UnityEngine.DeviceOrientation.LandscapeLeft: 			return UnityEngine.ScreenOrientation.LandscapeLeft;
			case UnityEngine.DeviceOrientation.LandscapeRight: 			return UnityEngine.ScreenOrientation.LandscapeRight;
			case UnityEngine.DeviceOrientation.Portrait: 				return UnityEngine.ScreenOrientation.Portrait;
			case UnityEngine.DeviceOrientation.PortraitUpsideDown: 		return UnityEngine.ScreenOrientation.PortraitUpsideDown;
			// FaceUp, FaceDown and Unknown device states all map to ScreenOrientation.Unknown.
			default : 													return UnityEngine.ScreenOrientation.Unknown;
		}
	}
}
