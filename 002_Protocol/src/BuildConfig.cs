/*
 * Static build settings: target platform (Android by default), a RELEASE or DEV configuration
 * (RELEASE by default, as the enum's first value), and test-featuring and QA flags, both off.
 */
using UnityEngine;

public class BuildConfig 
{
	public enum Platform
	{
		Unity,
		Android,
		iPhone,
		PC,
		Editor
	}

	public static Platform _platform = Platform.Android;
	
	public enum Config
	{
		RELEASE,
		DEV
	}
	public static Config _config;
	
	public static bool _isTestFeaturing = false;
	public static bool _isQA = false;
	
}
