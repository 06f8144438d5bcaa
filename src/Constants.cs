/*
 * Holds fixed game-wide values: a 1280×720 reference screen size, in-app purchase product ids, a
 * list of store links, and two tables of hint bundles. HappyBundle pairs a bHintCount with a
 * picHintCount. HappyBundleSetA and HappyBundleSetB each list five bundles in ascending order, so
 * one index picks the same tier from either set.
 */
using UnityEngine;

public class Constants
{
	public class HappyBundle
	{
		public int bHintCount;
		public int picHintCount;
		public HappyBundle(int pbHintCount,int ppicHintCount)
		{
			bHintCount = pbHintCount;
			picHintCount = ppicHintCount;
		}
	}

	public static float SCREEN_WIDTH = 1280.0f;
	public static float SCREEN_HEIGHT = 720.0f;

	/// <summary>
	/// Each product id comes in a plain and an "a" form: five happy bundles plus the game part two.
	/// </summary>
	public static string IAP_HAPPY_BUNDLE1 = "happy_bundle_1";
	public static string IAP_HAPPY_BUNDLE1a = "happy_bundle_1a";
	public static string IAP_HAPPY_BUNDLE2 = "happy_bundle_2";
	public static string IAP_HAPPY_BUNDLE2a = "happy_bundle_2a";
	public static string IAP_HAPPY_BUNDLE3 = "happy_bundle_3";
	public static string IAP_HAPPY_BUNDLE3a = "happy_bundle_3a";
	public static string IAP_HAPPY_BUNDLE4 = "happy_bundle_4";
	public static string IAP_HAPPY_BUNDLE4a = "happy_bundle_4a";
	public static string IAP_HAPPY_BUNDLE5 = "happy_bundle_5";
	public static string IAP_HAPPY_BUNDLE5a = "happy_bundle_5a";
	public static string IAP_GAME_PART_2 = "game_part_2";
	public static string IAP_GAME_PART_2a = "game_part_2a";

	public static string [] MORE_GAMES_LINKS = 
	{
		"https://play.google.com/store/apps/details?id=com.example.game1",
		"https://play.google.com/store/apps/details?id=com.example.game2",
		"https://play.google.com/store/apps/details?id=com.example.game3",
		"https://play.google.com/store/apps/details?id=com.example.game4",
		"https://play.google.com/store/apps/details?id=com.example.game5"
	};

	public static HappyBundle[] HappyBundleSetA = 
	{
		new HappyBundle(3,1),
		new HappyBundle(10,5),
		new HappyBundle(20,9),
		new HappyBundle(50,16),
		new HappyBundle(200,50)
	};

	/// <summary>
	/// Set B gives more hints per tier than set A; at index 1, set A gives 10 and 5 while set B
	/// gives 23 and 9.
	/// </summary>
	public static HappyBundle[] HappyBundleSetB = 
	{
		new HappyBundle(10,5),
		new HappyBundle(23,9),
		new HappyBundle(50,20),
		new HappyBundle(120,50),
		new HappyBundle(260,100)
	};

	public Constants()
	{
	}
}
