/*
 * Chooses store product ids and the happy-bundle set from the player's saved ABNumber. Part 2 uses
 * the base id for groups 1 and 3 and the "a" id for any other number. Happy bundles and the bundle
 * set use the first group for numbers 1 and 4 and the second for any other number, so group 3 gets
 * base part 2 but second-group bundles.
 */
using UnityEngine;

public class ABTestingUtils
{
    private static string[] BundleIdType1 = { Constants.IAP_HAPPY_BUNDLE1, Constants.IAP_HAPPY_BUNDLE2, Constants.IAP_HAPPY_BUNDLE3, Constants.IAP_HAPPY_BUNDLE4, Constants.IAP_HAPPY_BUNDLE5 };
    private static string[] BundleIdType2 = { Constants.IAP_HAPPY_BUNDLE1a, Constants.IAP_HAPPY_BUNDLE2a, Constants.IAP_HAPPY_BUNDLE3a, Constants.IAP_HAPPY_BUNDLE4a, Constants.IAP_HAPPY_BUNDLE5a };

	public static string GetPart2BundleAccordingToAB()
	{
        string part2Id;
        if (Singleton<GameManager>.Instance.playerData.general.ABNumber == 1 || Singleton<GameManager>.Instance.playerData.general.ABNumber == 3)
            part2Id = Constants.IAP_GAME_PART_2;
        else
            part2Id = Constants.IAP_GAME_PART_2a;
		return part2Id;
	}

	/// <summary>
	/// bundleIndex is one-based: 3 reads element 2, and any value outside 1 to 5 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static string GetHappyBundleAccordingToAB(int bundleIndex)
	{
		string bundle;
		if (Singleton<GameManager>.Instance.playerData.general.ABNumber == 1 || Singleton<GameManager>.Instance.playerData.general.ABNumber == 4)
			bundle = BundleIdType1[bundleIndex-1];
		else
			bundle = BundleIdType2[bundleIndex - 1];
		return bundle;
	}

    public static Constants.HappyBundle[] GetHappyBundleSetAccordingToAB()
    {
        bool type1 = Singleton<GameManager>.Instance.playerData.general.ABNumber == 1 || Singleton<GameManager>.Instance.playerData.general.ABNumber == 4;
        return type1 ? Constants.HappyBundleSetA : Constants.HappyBundleSetB;
    }
}
