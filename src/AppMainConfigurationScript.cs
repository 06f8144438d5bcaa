/// <summary>
/// Holds the screen index enum, whose values from 0 are slot numbers and whose -1 means no screen
/// is set yet.
/// </summary>
public class AppMainConfigurationScript
{
    /// <summary>
    /// Screen indices: the slots of ScreensManager.mScreens and of AudioManager.ScreenNames.
    /// </summary>
    public enum eSCREENS_INDICES
    {
        /// <summary>
        /// -1 lies outside every slot, so it can mean no screen without clashing with SCREEN_1 at
        /// slot 0.
        /// </summary>
        SCREEN_UNITIALIZED = -1,
        /// <summary>
        /// Each SCREEN_n sits at slot n-1, so the enum names 37 slots, 0 through 36.
        /// </summary>
        SCREEN_1 = 0,
        SCREEN_2 = 1,
        SCREEN_3 = 2,
        SCREEN_4 = 3,
        SCREEN_5 = 4,
        SCREEN_6 = 5,
        SCREEN_7 = 6,
        SCREEN_8 = 7,
        SCREEN_9 = 8,
        SCREEN_10 = 9,
        SCREEN_11 = 10,
        SCREEN_12 = 11,
        SCREEN_13 = 12,
        SCREEN_14 = 13,
        SCREEN_15 = 14,
        SCREEN_16 = 15,
        SCREEN_17 = 16,
        SCREEN_18 = 17,
        SCREEN_19 = 18,
        SCREEN_20 = 19,
        SCREEN_21 = 20,
        SCREEN_22 = 21,
        SCREEN_23 = 22,
        SCREEN_24 = 23,
        SCREEN_25 = 24,
        SCREEN_26 = 25,
        SCREEN_27 = 26,
        SCREEN_28 = 27,
        SCREEN_29 = 28,
        SCREEN_30 = 29,
        SCREEN_31 = 30,
        SCREEN_32 = 31,
        SCREEN_33 = 32,
        SCREEN_34 = 33,
        SCREEN_35 = 34,
        SCREEN_36 = 35,
        SCREEN_37 = 36
    }
}
