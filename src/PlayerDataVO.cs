/*
 * Holds saved player state as dbVersion plus four nested sections, and round-trips it through an
 * encrypted XML string. ConvertToXMLStr builds a root element with general, payment, rateus and
 * block children, one child element per field, then encrypts the text with SimpleAES.
 * LoadFromString decrypts and parses the text and copies each element back through
 * GeneralUtilsScript helpers, passing each field's current value as the third argument.
 * MarkFlowWithCheck treats firstTimeFlowEncounterMark as a flat table of per-screen event flags.
 */
using System;
using System.Xml;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps player's data like his game progress, trophies, game achievements, statistics and so on.
/// Allows converting this data to xml and a string containing this xml, and reading data from xml or xml string.
/// </summary>
public class PlayerDataVO
{
	// General data
	[System.Serializable]
	public class General
	{
		public bool isFirstTime = true;
		public bool mSoundsEnabled = true;
		public bool mMusicEnabled = true;
		/// <summary>
		/// Random.Range with int arguments excludes the upper bound, so the constructor picks 1 to
		/// 4; a loaded value replaces it.
		/// </summary>
		public int ABNumber;
		public int lastScreenPlayed;
		public float totalGameTimePlayed;
		public bool fbMinTimeEventSent;
		public bool usedSettingsRope;
		/// <summary>
		/// Flat table of MAX_LEVELS × ELEMENTS_PER_LEVEL = 75 × 40 = 3000 flags, indexed by
		/// MarkFlowWithCheck.
		/// </summary>
		public bool[] firstTimeFlowEncounterMark;
		public int numOfRewardedVideoWatched;
		public bool privacyPolicyAgreed;

		public General ()
		{
			// The static sizes declared at the bottom of PlayerDataVO are initialized before this
			// first use, giving 3000 entries.
			firstTimeFlowEncounterMark = new bool[MAX_LEVELS * ELEMENTS_PER_LEVEL];
			for (int i = 0; i < firstTimeFlowEncounterMark.Length; i++) {
				firstTimeFlowEncounterMark [i] = false;
			}
			ABNumber = UnityEngine.Random.Range(1,5);
		}


		/// <summary>
		/// The XML element names come from the backing fields mSoundsEnabled and mMusicEnabled, not
		/// from these properties.
		/// </summary>
		public bool soundsEnabled {		
			get {
				return mSoundsEnabled;
			}
			set {
				mSoundsEnabled = value;
			}
		}
		public bool musicEnabled {		
			get {
				return mMusicEnabled;
			}
			set {
				mMusicEnabled = value;
			}
		}
	}

	// Payment
	[System.Serializable]
	public class Payment
	{
		public int bHintCount = 1;
		public int picHintCount = 1;
		public bool part2Open;
	}

	// RateUs
	[System.Serializable]
	public class RateUs
	{
		public bool doNotShowAgain;
	}

	// BlockUser
	[System.Serializable]
	public class BlockUser
	{
		public bool blockUser;
		public string blockMessage = string.Empty;
	}


	/// <summary>
	/// ConvertToXMLStr writes dbVersion inside the general section, but LoadFromString does not
	/// read it, so a loaded object keeps the value set by the constructor.
	/// </summary>
	public int dbVersion;
	public General general;
	public Payment payment;
	public RateUs rateUs;
	public BlockUser blockUser;

	public PlayerDataVO ()
	{
		dbVersion = AppConfigurationScript.DBVersion;
		general = new General ();
		payment = new Payment ();
		rateUs = new RateUs ();
		blockUser = new BlockUser ();
	}

	// XML Serialization functions

	/// <summary>
	/// Loads the data from encrypted string;
	/// if something fails trace warning.
	/// </summary>
	/// <param name="XMLStrEnc">encrypted xml string</param>
	public void LoadFromString (string XMLStrEnc)
	{
		string localStr;
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, parsing does not fetch external DTDs or entities that the text refers
		// to.
		xmlDoc.XmlResolver = null;

		try {		

			// Uses the same key argument as ConvertToXMLStr; text that does not decrypt or parse
			// throws, and the catch below handles it.
			localStr = SimpleAES.DecryptStringAES(XMLStrEnc, AppConfigurationScript.SCREEN_SIZE_MAX);
			xmlDoc.LoadXml(localStr);

			// Basic data
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["general"] ["isFirstTime"], out general.isFirstTime, general.isFirstTime);
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["general"] ["mSoundsEnabled"], out general.mSoundsEnabled, general.mSoundsEnabled);
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["general"] ["mMusicEnabled"], out general.mMusicEnabled, general.mMusicEnabled);
			GeneralUtilsScript.setIntlValue (xmlDoc ["root"]["general"] ["lastScreenPlayed"], out general.lastScreenPlayed, general.lastScreenPlayed);
			GeneralUtilsScript.setFloatValue (xmlDoc ["root"]["general"] ["totalGameTimePlayed"], out general.totalGameTimePlayed, general.totalGameTimePlayed);
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["general"] ["fbMinTimeEventSent"], out general.fbMinTimeEventSent, general.fbMinTimeEventSent);
			GeneralUtilsScript.setIntlValue (xmlDoc ["root"]["general"] ["ABNumber"], out general.ABNumber, general.ABNumber);
			// The returned array replaces the one built by the General constructor; a missing
			// element makes InnerText throw on null.
			general.firstTimeFlowEncounterMark = GeneralUtilsScript.stringIntoBoolArray (xmlDoc ["root"] ["general"] ["firstTimeFlowEncounterMark"].InnerText);
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["general"] ["usedSettingsRope"], out general.usedSettingsRope, general.usedSettingsRope);
			GeneralUtilsScript.setIntlValue (xmlDoc ["root"]["general"] ["numOfRewardedVideoWatched"], out general.numOfRewardedVideoWatched, general.numOfRewardedVideoWatched);
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["general"] ["privacyPolicyAgreed"], out general.privacyPolicyAgreed, general.privacyPolicyAgreed);

			// Payment related
			GeneralUtilsScript.setIntlValue (xmlDoc ["root"]["payment"] ["bHintCount"], out payment.bHintCount, payment.bHintCount);
			GeneralUtilsScript.setIntlValue (xmlDoc ["root"]["payment"] ["picHintCount"], out payment.picHintCount, payment.picHintCount);
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["payment"] ["part2Open"], out payment.part2Open, payment.part2Open);

			// Rateus data
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["rateus"] ["doNotShowAgain"], out rateUs.doNotShowAgain, rateUs.doNotShowAgain);

			// blockUser data
			GeneralUtilsScript.setBoolValue (xmlDoc ["root"]["block"] ["blockUser"],out blockUser.blockUser, blockUser.blockUser);
			// Read directly instead of through a helper, so a missing blockMessage element throws
			// here.
			blockUser.blockMessage = xmlDoc ["root"]["block"]["blockMessage"].InnerText;

			Debug.Log("Data loaded");
		}
		catch (System.Exception e) {
			// Fields assigned before the failure keep their loaded values, and the rest keep their
			// constructor defaults, so a partial load is possible.
			Debug.LogWarning("Error loading data, using default data (" + e.Message + ")");
		}
	}

	/// <summary>
	/// Converts to encrypted xml string.
	/// </summary>
	/// <returns>The encrypted xml string.</returns>
	public string ConvertToXMLStr () 
	{ 
		XmlDocument doc = new XmlDocument();
		
		// The section and element names written here must match the names that LoadFromString
		// looks up, including the lowercase "rateus" and "block".
		XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("root"));

		// **GENRAL** data
		XmlElement el = doc.CreateElement("general"); // 'general' section
		root.AppendChild (el);
		XmlNode node = doc.CreateNode(XmlNodeType.Element, "dbVersion", string.Empty);
		node.InnerText = dbVersion.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "isFirstTime", string.Empty);
		node.InnerText = general.isFirstTime.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "mSoundsEnabled", string.Empty);
		node.InnerText = general.mSoundsEnabled.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "mMusicEnabled", string.Empty);
		node.InnerText = general.mMusicEnabled.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "lastScreenPlayed", string.Empty);
		node.InnerText = general.lastScreenPlayed.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "totalGameTimePlayed", string.Empty);
		node.InnerText = general.totalGameTimePlayed.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "fbMinTimeEventSent", string.Empty);
		node.InnerText = general.fbMinTimeEventSent.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode (XmlNodeType.Element, "firstTimeFlowEncounterMark", string.Empty);
		// LoadFromString reverses this with stringIntoBoolArray.
		node.InnerText = GeneralUtilsScript.boolArrayIntoString (general.firstTimeFlowEncounterMark);
		el.AppendChild (node);
		node = doc.CreateNode(XmlNodeType.Element, "ABNumber", string.Empty);
		node.InnerText = general.ABNumber.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "usedSettingsRope", string.Empty);
		node.InnerText = general.usedSettingsRope.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "numOfRewardedVideoWatched", string.Empty);
		node.InnerText = general.numOfRewardedVideoWatched.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "privacyPolicyAgreed", string.Empty);
		node.InnerText = general.privacyPolicyAgreed.ToString();
		el.AppendChild(node);

		// ** PAYMENT data
		el = doc.CreateElement("payment"); // 'payment' section
		root.AppendChild (el);
		node = doc.CreateNode(XmlNodeType.Element, "bHintCount", string.Empty);
		node.InnerText = payment.bHintCount.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "picHintCount", string.Empty);
		node.InnerText = payment.picHintCount.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "part2Open", string.Empty);
		node.InnerText = payment.part2Open.ToString ();
		el.AppendChild(node);

		// ** RATE US data
		el = doc.CreateElement("rateus"); // 'rateus' section
		root.AppendChild (el);
		node = doc.CreateNode(XmlNodeType.Element, "doNotShowAgain", string.Empty);
		node.InnerText = rateUs.doNotShowAgain.ToString ();
		el.AppendChild(node);

		//** blockUser data
		el = doc.CreateElement("block"); // 'block' section
		root.AppendChild (el);
		node = doc.CreateNode(XmlNodeType.Element, "blockUser", string.Empty);
		node.InnerText = blockUser.blockUser.ToString ();
		el.AppendChild(node);
		node = doc.CreateNode(XmlNodeType.Element, "blockMessage", string.Empty);
		// The InnerText setter escapes XML special characters, so any message text is stored
		// safely in the document.
		node.InnerText = blockUser.blockMessage;
		el.AppendChild(node);
		
		string XMLStr = doc.OuterXml;
		// The key argument must match the one in LoadFromString, or the saved string cannot be
		// read back.
		string XMLStrEnc = SimpleAES.EncryptStringAES(XMLStr, AppConfigurationScript.SCREEN_SIZE_MAX);
		return XMLStrEnc;
	}

	/// <summary>
	/// These sizes fix both the flag array length and the index stride in MarkFlowWithCheck.
	/// </summary>
	private static int ELEMENTS_PER_LEVEL = 40;
	private static int MAX_LEVELS = 75;
	/// <summary>
	/// Marks the flow event (level per time it was played) with check.
	/// Using flat list index calculation.
	/// If returns true, this mean first time anyone played this event.
	/// </summary>
	/// <returns><c>true</c>, if flow with check was marked, <c>false</c> otherwise.</returns>
	/// <param name="screenIndex">Screen index.</param>
	/// <param name="eventId">Event identifier.</param>
	public bool MarkFlowWithCheck(int screenIndex, int eventId) 
	{
		bool res = false;
		// Accepts screenIndex 0 to 74 and eventId below 40.
		if (eventId < PlayerDataVO.ELEMENTS_PER_LEVEL && screenIndex > -1 && screenIndex < PlayerDataVO.MAX_LEVELS) {
			// Index is screenIndex × 40 + eventId, so screen 2, event 5 maps to 85. The first call
			// marks the flag and returns true, and later calls return false.
			if (!general.firstTimeFlowEncounterMark [screenIndex * PlayerDataVO.ELEMENTS_PER_LEVEL + eventId]) {
				general.firstTimeFlowEncounterMark [screenIndex * PlayerDataVO.ELEMENTS_PER_LEVEL + eventId] = true;
				res = true;
			}
		} else {
			// Out-of-range input leaves the table unchanged, is logged and reported to analytics,
			// and returns false.
			string strErr = "eventId " + eventId.ToString () + " for screen " + screenIndex.ToString () + " is not legal";
			Debug.LogWarning(strErr);
			Singleton<AnalyticsUtils>.Instance.SendErrorReport(strErr);
		}
		return res;
	}
}
