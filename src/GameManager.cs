/*
 * Keeps the game's shared run-time state in one singleton: flags for which popups are open, one
 * state object per game screen, and the player's saved data. Each screen state is a plain object
 * of public fields whose Clear method puts every field back to its initial value. ClearAllStates
 * calls Clear on every screen state but leaves popupsManager untouched. Initialize must run before
 * the player data is used: it prepares audio, creates the PlayerDataVO, fills it from LocalStorage
 * and keeps the screen awake. SaveData and LoadData move that data to and from LocalStorage as an
 * XML string.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
	/// <summary>
	/// Flags recording which popup is open. All start false and Clear resets all eight to false;
	/// ClearAllStates doesn't touch them, so this Clear has to be called on its own.
	/// </summary>
	public class PopupsManager
	{
		public bool PausePopupOpen;
		public bool RateUsPopupOpen;
		public bool HintBuyPopupOpen;
		public bool PictureHintPopupOpen;		
		public bool RUSureExitPopupOpen;
		public bool ToBeContinuesPopupOpen;
		public bool PrivacyPolicyPopupOpen;
		public bool NewGameQuestionPopupOpen;

		public PopupsManager()
		{

		}

		public void Clear()
		{
			PausePopupOpen = false;
			RateUsPopupOpen = false; 
			HintBuyPopupOpen = false; 
			PictureHintPopupOpen = false;		
			RUSureExitPopupOpen = false;
			ToBeContinuesPopupOpen = false;     
			PrivacyPolicyPopupOpen = false;
			NewGameQuestionPopupOpen = false;
		}
	}

	/// <summary>
	/// Progress on screen 5; FirstTimeOnScreen is the only flag that starts true and is reset to
	/// true.
	/// </summary>
	public class Screen5State
	{
		public bool PlayedPuzzleGame;
		public bool WonPictureGame;
		public bool PicIsDown;
		public bool FireIsActivatedInMachine;
		public bool LoveIsActivatedInMachine;
		public bool FireCupIsReadyInMachine;
		public bool LoveCupIsReadyInMachine;
		public bool FirstTimeOnScreen = true;
		public bool TookPepperFromMachine;
		public bool TookPepper2;
		public bool TookWorm;
		public bool WonFlyGame;
		public bool TookLight;
		public bool ClickedOnPicture;
		public bool ClickedOnPictureBack;

		public Screen5State()
		{
		}

		public void Clear()
		{
			PlayedPuzzleGame = false;
			WonPictureGame = false;
			PicIsDown = false;
			FireIsActivatedInMachine = false;
			LoveIsActivatedInMachine = false;
			FireCupIsReadyInMachine = false;
			LoveCupIsReadyInMachine = false;
			FirstTimeOnScreen = true;
			TookPepperFromMachine = false;
			TookPepper2 = false;
			TookWorm = false;
			WonFlyGame = false;
			TookLight = false;
			ClickedOnPicture = false;
			ClickedOnPictureBack = false;
		}
	}

	/// <summary>
	/// FirstTimeOnRoom and CarrotHoldingPen start true and Clear restores both to true; every other
	/// flag here returns to false.
	/// </summary>
	public class Screen6State
	{
		public bool FirstTimeOnRoom = true;
		public bool TookBirdHead;
		public bool LightWasOpen;
		public bool PutLightBolb;
		public bool HeadOnFan;
		public bool BirdHeadOnFloor;
		public bool PenIsDown;
		public bool FlyIsOut;
		public bool LeafIsDown;
		public bool CandyIsDown;
		public bool CarrotHoldingPen= true;
		public bool pineapple_in_love;
		public bool UsedFireCupOnPig;
		public bool WormUsedOnBunny;
		public bool UsedFanForFirstTime;
        public bool partyIsOn;
        public bool TookLeaf;
        public bool TookCandy;

		public Screen6State()
		{
		}

		public void Clear()
		{
			FirstTimeOnRoom = true;
			TookBirdHead = false;
			LightWasOpen = false;
			PutLightBolb = false;
			HeadOnFan = false;
			BirdHeadOnFloor = false;
			PenIsDown = false;
			FlyIsOut = false;
			LeafIsDown = false;
			CandyIsDown = false;
			pineapple_in_love = false;
			UsedFireCupOnPig = false;
			WormUsedOnBunny = false;
			UsedFanForFirstTime = false;
			CarrotHoldingPen= true;
            partyIsOn = false;
            TookLeaf = false;
            TookCandy = false;
		}
	}

	public class Screen7State
	{
		public bool IsLeftDoorOpen;
		public bool AlreadyGaveToiletPaper;
		public bool AlreadyGotScrewDriver;
		public bool GotWheel;
		public bool FirstTimeOnScreen = true;

		public Screen7State()
		{
		}

		public void Clear()
		{
			FirstTimeOnScreen = true;			
			IsLeftDoorOpen = false;
			AlreadyGaveToiletPaper = false;
			AlreadyGotScrewDriver = false;
			GotWheel = false;
		}
	}

	public class Screen8State
	{
		public bool WaterIsOpen;
		public bool HatchIsOpen;
		public bool InPipe;
		public bool FirstTimeOnScreen = true;

		public Screen8State()
		{
		}

		public void Clear()
		{
			WaterIsOpen = false;
			HatchIsOpen = false;
			InPipe = false;
			FirstTimeOnScreen = true;
		}
	}

	public class Screen9State
	{
		/// <summary>
		/// The EnterFrom enums record which side the player came from. Each screen state declares
		/// its own enum, so values from different screens can't be mixed without a cast. A field
		/// without an initializer starts at the first member, which is also what Clear restores,
		/// Left here.
		/// </summary>
		public enum EnterFromEnum
		{
			Left,
			Top,
			Right
		}

		public bool TookToiletPaper;
		public EnterFromEnum EnterFrom;		
		public bool FirstTimeOnScreen = true;

		public Screen9State()
		{
		}

		public void Clear()
		{
			TookToiletPaper = false;
			FirstTimeOnScreen = true;
			EnterFrom = EnterFromEnum.Left;
		}
	}

	public class Screen10State
	{
		public enum EnterFromEnum
		{
			Left,
			Bottom,
			Right
		}

		/// <summary>
		/// Unlike most screens, this one starts and resets to Bottom rather than its first member.
		/// </summary>
		public EnterFromEnum EnterFrom = EnterFromEnum.Bottom;
		public bool FirstTimeOnScreen = true;

		public Screen10State()
		{
		}

		public void Clear()
		{
			FirstTimeOnScreen = true;
			EnterFrom = EnterFromEnum.Bottom;
		}
	}

	public class Screen11State
	{
		public bool WheelInGate;
		public bool AlreadyPlayedOneGameAtLeast = false;
		public bool FirstTimeOnScreen = true;

		public Screen11State()
		{
		}

		public void Clear()
		{
			FirstTimeOnScreen = true;
			WheelInGate = false;
			AlreadyPlayedOneGameAtLeast = false;
		}
	}

	public class Screen12State
	{
		public enum EnterFromEnum
		{
			Left,
			Top,
			Right
		}

		public EnterFromEnum EnterFrom;		
		public bool FirstTimeOnScreen = true;

		public Screen12State()
		{
		}

		public void Clear()
		{
			FirstTimeOnScreen = true;
			EnterFrom = EnterFromEnum.Left;
		}
	}

	/// <summary>
	/// Screens 13 to 25 hold only an EnterFrom value, and Clear puts it back to the member it
	/// starts with.
	/// </summary>
	public class Screen13State
	{
		public enum EnterFromEnum
		{
			Left,
			TopLeft
		}	
		public EnterFromEnum EnterFrom;		


		public Screen13State()
		{
		}

		public void Clear()
		{			
			EnterFrom = EnterFromEnum.Left;
		}
	}

	public class Screen14State
	{
		public enum EnterFromEnum
		{
			Left,
			BottomLeft
		}	
		public EnterFromEnum EnterFrom;		

		public Screen14State()
		{
		}

		public void Clear()
		{			
			EnterFrom = EnterFromEnum.Left;
		}
	}

	public class Screen15State
	{
		public enum EnterFromEnum
		{
			Left,
			Right,
			Bottom
		}
		public EnterFromEnum EnterFrom;		


		public Screen15State()
		{
		}

		public void Clear()
		{			
			EnterFrom = EnterFromEnum.Left;
		}
	}

	public class Screen16State
	{		
		public enum EnterFromEnum
		{
			Left,
			Top,
			Right,
		}
		public EnterFromEnum EnterFrom;

		public Screen16State()
		{
		}

		public void Clear()
		{
			EnterFrom = EnterFromEnum.Left;
		}
	}

	public class Screen19State
	{
		public enum EnterFromEnum
		{
			Left,
			Bottom,			
			Right,
		}
		public EnterFromEnum EnterFrom;

		public Screen19State()
		{
		}

		public void Clear()
		{			
			EnterFrom = EnterFromEnum.Left;
		}
	}

	public class Screen20State
	{		
		public enum EnterFromEnum
		{			
			Left,			
			Right,
		}
		public EnterFromEnum EnterFrom;

		public Screen20State()
		{
		}

		public void Clear()
		{
			EnterFrom = EnterFromEnum.Left;
		}
	}

	public class Screen21State
	{			
		public enum EnterFromEnum
		{			
			Left,			
			Bottom,
		}
		public EnterFromEnum EnterFrom;

		public Screen21State()
		{
		}

		public void Clear()
		{
			EnterFrom = EnterFromEnum.Left;
		}
	}

	/// <summary>
	/// Screens 22 to 24 start at Top, their first member, and Clear resets them to Top.
	/// </summary>
	public class Screen22State
	{		
		public enum EnterFromEnum
		{			
			Top,			
			Bottom,
		}
		public EnterFromEnum EnterFrom;

		public Screen22State()
		{
		}

		public void Clear()
		{
			EnterFrom = EnterFromEnum.Top;
		}
	}

	public class Screen23State
	{		
		public enum EnterFromEnum
		{			
			Top,			
			Bottom,
		}
		public EnterFromEnum EnterFrom;

		public Screen23State()
		{
		}

		public void Clear()
		{
			EnterFrom = EnterFromEnum.Top;
		}
	}

	public class Screen24State
	{		
		public enum EnterFromEnum
		{			
			Top,			
			Left,
		}
		public EnterFromEnum EnterFrom;

		public Screen24State()
		{
		}

		public void Clear()
		{
			EnterFrom = EnterFromEnum.Top;
		}
	}

	public class Screen25State
	{
		public enum EnterFromEnum
		{
			Left,
			Right,
		}
		public EnterFromEnum EnterFrom;

		public Screen25State()
		{
		}

		public void Clear()
		{
			EnterFrom = EnterFromEnum.Left;
		}
	}

	/// <summary>
	/// Tracks only the first visit; the field name is lower-case here, so references must match
	/// that case.
	/// </summary>
	public class Screen26State
	{			
		public bool firstTimeOnScreen = true;

		public Screen26State()
		{
		}

		public void Clear()
		{			
			firstTimeOnScreen = true;
		}
	}

	public class Screen27State
	{
		/// <summary>
		/// The owl's position; Clear returns it to Regular along with both flags.
		/// </summary>
		public enum OwlStateEnum
		{
			Regular,
			Turned,
			OnGround
		}
		public OwlStateEnum owlState;		
		public bool sawOwlTurned;
		public bool firstTimeOnScreen = true;

		public Screen27State()
		{
		}

		public void Clear()
		{
			sawOwlTurned = false;
			firstTimeOnScreen = true;
			owlState = OwlStateEnum.Regular;
		}
	}

	public class Screen28State
	{
		public enum EnterFromEnum
		{
			Left,
			Right,
		}

		/// <summary>
		/// Screens 28 to 31 start and reset EnterFrom to Right, the last member of their enums.
		/// </summary>
		public EnterFromEnum EnterFrom = EnterFromEnum.Right;
		public bool tookString;
		public bool stringInPlace;
		public bool owlOnSwing;
		public bool tookSpoon;
		public bool tvWasOn;
		public bool FirstTimeOnScreen = true;

		public Screen28State()
		{
		}

		public void Clear()
		{
			FirstTimeOnScreen = true;
			tookString = false;
			stringInPlace = false;
			owlOnSwing = false;
			tookSpoon = false;
			tvWasOn = false;
			EnterFrom = EnterFromEnum.Right;
		}
	}

	public class Screen29State
	{
		public enum EnterFromEnum
		{
			Left,
			Right,
		}

		public EnterFromEnum EnterFrom = EnterFromEnum.Right;
		/// <summary>
		/// Level reached in this screen's tree game; Clear sets it back to 0.
		/// </summary>
		public int treeGameLevel;
		public bool wonTreeGame;
		public bool FirstTimeOnScreen = true;

		public Screen29State()
		{
		}

		public void Clear()
		{
			FirstTimeOnScreen = true;
			treeGameLevel = 0;
			wonTreeGame = false;
			EnterFrom = EnterFromEnum.Right;
		}
	}

	public class Screen30State
	{
		public enum EnterFromEnum
		{
			Left,
			Right,
		}

		public EnterFromEnum EnterFrom = EnterFromEnum.Right;
		public bool tookRemote;
		public bool remoteOnFloor;
		public bool FirstTimeOnScreen = true;

		public Screen30State()
		{
		}

		public void Clear()
		{
			FirstTimeOnScreen = true;
			EnterFrom = EnterFromEnum.Right;
			tookRemote = false;
			remoteOnFloor = false;
		}
	}

	public class Screen31State
	{
		public enum EnterFromEnum
		{
			Left,
			Right
		}

		public EnterFromEnum EnterFrom = EnterFromEnum.Right;	
		public bool tookCoin;
		public bool tookCoin2;
		public bool tookScissors;

		public Screen31State()
		{
		}

		public void Clear()
		{
			EnterFrom = EnterFromEnum.Right;
			tookCoin = false;
			tookCoin2 = false;
			tookScissors = false;
		}
	}

	public class Screen32State
	{		
		public bool bossHaveCoins;
		public bool firstTimeOnScreen = true;

		public Screen32State()
		{
		}

		public void Clear()
		{
			firstTimeOnScreen = true;
			bossHaveCoins = false;
		}
	}

	/// <summary>
	/// The popup flags and all screen states are created in the constructor, so they exist before
	/// Initialize runs.
	/// </summary>
	public PopupsManager popupsManager;

	public Screen5State screen5State;
	public Screen6State screen6State;
	public Screen7State screen7State;
	public Screen8State screen8State;
	public Screen9State screen9State;
	public Screen10State screen10State;
	public Screen11State screen11State;
	public Screen12State screen12State;
	public Screen13State screen13State;
	public Screen14State screen14State;
	public Screen15State screen15State;
	public Screen16State screen16State;
	public Screen19State screen19State;
	public Screen20State screen20State;
	public Screen21State screen21State;
	public Screen22State screen22State;
	public Screen23State screen23State;
	public Screen24State screen24State;
	public Screen25State screen25State;
	public Screen26State screen26State;
	public Screen27State screen27State;
	public Screen28State screen28State;
	public Screen29State screen29State;
	public Screen30State screen30State;
	public Screen31State screen31State;
	public Screen32State screen32State;

	public float screenTimeCounter;
	/// <summary>
	/// Backing field of playerData; it is null until Initialize creates it, so SaveData and
	/// LoadData require Initialize to have run first.
	/// </summary>
	PlayerDataVO mPlayerData;

	/// <summary>
	/// Protected, so code outside the class and its subclasses can't call new GameManager(). Builds
	/// one state object per screen, each starting from its field initializers.
	/// </summary>
	protected GameManager()
	{
		popupsManager = new PopupsManager();
		screen5State = new Screen5State();
		screen6State = new Screen6State();
		screen7State = new Screen7State();
		screen8State = new Screen8State();
		screen9State = new Screen9State();
		screen10State = new Screen10State();
		screen11State = new Screen11State();
		screen12State = new Screen12State();
		screen13State = new Screen13State();
		screen14State = new Screen14State();
		screen15State = new Screen15State();
		screen16State = new Screen16State();
		screen19State = new Screen19State();
		screen20State = new Screen20State();
		screen21State = new Screen21State();
		screen22State = new Screen22State();
		screen23State = new Screen23State();
		screen24State = new Screen24State();
		screen25State = new Screen25State();
		screen26State = new Screen26State();
		screen27State = new Screen27State();
		screen28State = new Screen28State();
		screen29State = new Screen29State();
		screen30State = new Screen30State();
		screen31State = new Screen31State();
		screen32State = new Screen32State();
	}

	/// <summary>
	/// Resets each of the 26 screen states; popupsManager and the player data stay as they are.
	/// </summary>
	public void ClearAllStates()
	{		
		screen5State.Clear();
		screen6State.Clear();
		screen7State.Clear();
		screen8State.Clear();
		screen9State.Clear();
		screen10State.Clear();
		screen11State.Clear();
		screen12State.Clear();
		screen13State.Clear();
		screen14State.Clear();
		screen15State.Clear();
		screen16State.Clear();
		screen19State.Clear();
		screen20State.Clear();
		screen21State.Clear();
		screen22State.Clear();
		screen23State.Clear();
		screen24State.Clear();
		screen25State.Clear();
		screen26State.Clear();
		screen27State.Clear();
		screen28State.Clear();
		screen29State.Clear();
		screen30State.Clear();
		screen31State.Clear();
		screen32State.Clear();
	}

	public void Initialize()
	{
		Singleton<AudioManager>.Instance.Initialize();
		// The data object must exist before LoadData, which fills it in place; with nothing
		// stored, it keeps its default contents.
		mPlayerData = new PlayerDataVO();
		LoadData();
		// Keeps the device screen from dimming or locking while the game runs.
		UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public PlayerDataVO playerData
	{
		// Returns the object created in Initialize, or null before that.
		get
		{
			return mPlayerData;
		}
	}

	public void SaveData()
	{		
		Debug.Log("Saving data");
		// Serializes the whole player data to XML and hands it to LocalStorage, so each call sends
		// the full state.
		LocalStorage.SavePlayerData(playerData.ConvertToXMLStr());
	}

	public void LoadData()
	{
		Debug.Log("Loading data");		
		string playerDataStr = LocalStorage.LoadPlayerData();	
		// An empty string means nothing has been saved yet. In that case the fresh PlayerDataVO is
		// kept and event_dataIsLoaded isn't raised, so listeners hear of loading only when stored
		// data was applied.
		if(playerDataStr.Length>0)
		{
			playerData.LoadFromString(playerDataStr);
			Singleton<EventManagerScript>.Instance.TriggerEvent("event_dataIsLoaded", null);
		}
	}
}
