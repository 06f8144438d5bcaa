namespace GooglePlayGames
{
    /// <summary>
    /// Plugin Version info
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// CPP Major and Minor version key: PPMMmm
        /// </summary>
        public const string VersionKeyCPP = "00911";

        /// <summary>
        /// CPP Major and Minor version key: PPMMmm
        /// </summary>
        public const string VersionKeyU5 = "00915";

        /// <summary>
        /// CPP Major and Minor version key of 27 release-patch: PPMMmm + release character
        /// </summary>
        public const string VersionKey27Patch = "00927a";

        /// <summary>
        /// CPP Major and Minor version key: PPMMmm
        /// </summary>
        public const string VersionKeyJarResolver = "00928";

        /// <summary>
        /// CPP Major and Minor version key: PPMMmm
        /// </summary>
        public const string VersionKeyNativeCRM = "00930";

        /// <summary>
        /// CPP Major and Minor version key: PPMMmm
        /// </summary>
        public const string VersionKeyJNIStats = "00934";

        /// <summary>
        /// This key has no summary but keeps the zero-padded string form of the keys above, for
        /// example VersionKey "00936" next to VersionString "0.9.36". The keys are strings so their
        /// leading zeros are kept, which an int would drop.
        /// </summary>
        public const string VersionKeyJarResolverDLL = "00935";

        /// <summary>
        /// The with of the version.
        /// </summary>
        public const int VersionInt = 2358;

        /// <summary>
        /// This version string
        /// </summary>
        public const string VersionString = "0.9.36";

        /// <summary>
        /// Release version key.
        /// </summary>
        public const string VersionKey = "00936";

        /// <summary>
        /// Min google play services required.
        /// </summary>
        public const int MinGmsCoreVersionCode = 8487000;

        /// <summary>
        /// Dependency version constraint on Play Services.
        /// </summary>
        public const string PlayServicesVersionConstraint = "9+";
    }
}
