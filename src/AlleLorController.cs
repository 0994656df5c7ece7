/*
 * Bridges the native platform plugin and the game's event system. Start runs once: it keeps this
 * object across scene loads, initialises the store, conditionally subscribes to player state
 * loading and raises a boot event. InitialGameLoadComplete later triggers the game-stage setup.
 * The public string methods are plugin callbacks that split newline-separated payloads into typed
 * fields and re-raise them as HLEventDispatch events. State flags make each initialisation stage
 * run at most once, and the Unity lifecycle hooks forward focus, pause and quit to Ads.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using AlleLor;
using Lorsalio;
using SonicDash.AgeLimit;
using System.Collections;

public class AlleLorController : MonoBehaviour
{
	/// <summary>
	/// Flags, so the two stages can be recorded independently in one field.
	/// </summary>
	[Flags]
	enum State
	{
    	InitialisedBoot 	= (1 << 0), //this is called when app starts
    	InitialisedGame		= (1 << 1), //this is called a bit later when gameplay/menus are actually availiable
	}

	/// <summary>
	/// Starts with no flags set, so each stage runs the first time it is called.
	/// </summary>
	private State m_state;

    public static AlleLorController Instance { get; set; }

    // Use this for initialization
    void Start()
    {
        // Kept across scene loads so plugin callbacks and event registrations keep reaching this
        // object.
        AlleLorController.Instance = this;
        GameObject.DontDestroyOnLoad(this);

		SetAPITokens();
        InitialiseOnBoot();
        
        // listen for start event
        HLEventDispatch.RegisterInterest("InitialGameLoadComplete", this);
    }
    
	/// <summary>
	/// Pumps the store every frame; this does nothing if the Java store class failed to load.
	/// </summary>
	void Update()
	{
		Store.Update();
	}

    void InitialiseOnBoot()
    {
        // Skips everything when boot setup has already run.
        if ((m_state & State.InitialisedBoot) == State.InitialisedBoot)
        {
            return;
        }
        m_state |= State.InitialisedBoot;

		Store.Initalise();
        
        // Only listen for load complete event if ads in game
        if (SonicDash.SupportedFeatures.IsFeatureSupported(SonicDash.SupportedFeatures.FeatureType.Ads))
        {
            // Without this registration Event_PlayerStateLoadComplete is not reached through the
            // dispatcher, so Ads.Initialise is never called.
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
        }

        Debug.Log("TESTING, AlleLorController:InitialiseOnBoot, Initialise Appsflyer");
        AlleLor.TrackingEvent.Initialise();
        
        // Raised only after the store and tracking are set up, so listeners can use them.
        HLEventDispatch.GenerateEvent("LorsalioPlugIns_InitialisedOnBoot");
    }
    
    private void Event_PlayerStateLoadComplete(SonicDash.PlayerState state)
    {
        StartCoroutine(WaitForAgeGateBeforeInitialisingSystem());
    }
    
    // do this on a delay to ensure the player has entered their age on fresh install. (age gate is not ready when player state data is loaded)
    private IEnumerator WaitForAgeGateBeforeInitialisingSystem()
    {
        // Polls once per frame until an age has been entered.
        while (MonoSingleton<AgeLimitManager>.Instance.AgeNotSet)
        {
            yield return null;
        }
    
        // Ads are initialised only after the age is known and interstitial adverts are not blocked
        // for it.
        if (!MonoSingleton<AgeLimitManager>.Instance.IsFeatureBlocked("InterstitialAdverts"))
        {
            Ads.Initialise();
        }
    }

    void InitialiseOnGame()
    {
        // Same guard as boot setup, so repeated InitialGameLoadComplete events start the store
        // once.
        if ((m_state & State.InitialisedGame) == State.InitialisedGame)
        {
            return;
        }
        m_state |= State.InitialisedGame;
        
        Store.Start();


        HLEventDispatch.GenerateEvent("LorsalioPlugIns_InitialisedOnGame");

	}

    void SetAPITokens()
    {
        
    }

    public static string GetExceptionLogFileAsWholeString()
    {
        // File.OpenText throws if the file does not exist; the using block disposes the reader
        // after ReadToEnd.
        string filePath = Application.persistentDataPath + "/exception_log.txt";
        using (TextReader reader = File.OpenText(filePath))
        {
            string text = reader.ReadToEnd();
            return text;
        }
    }

    public void ProductStateChanged(string productID)
    {
        HLEventDispatch.GenerateEvent("ProductStateChanged", productID);
    }

    public void PurchasesUpdated(string data)
    {
        HLEventDispatch.GenerateEvent("PurchasesUpdated");
    }


    public void ProvideContent(string Data)
    {
        // Expects ten newline-separated fields in a fixed order; fields 1 and 2 are parsed as
        // ints, with field 2 cast to ProvideContentSource, and field 8 is parsed as a long. A
        // payload with fewer lines throws IndexOutOfRangeException and no event is raised.
        string[] tempRet = Data.Split('\n');

        string FileName = tempRet[0];
        int TransactionID = int.Parse(tempRet[1]);
        int source = int.Parse(tempRet[2]);


        string productId = tempRet[3];
        string transactionIdentifier = tempRet[4];
       	string signature = tempRet[5];  
    	string publicKey = tempRet[6]; 
    	string purchasedProductTypeName = tempRet[7];
    	long expirationDate = long.Parse(tempRet[8]);
    	string productSet = tempRet[9];

        
        object[] paramList = new object[] {FileName, TransactionID, (ProvideContentSource)source, productId, transactionIdentifier, signature, publicKey, purchasedProductTypeName, expirationDate, productSet };
        HLEventDispatch.GenerateEvent("ProvideContent", paramList);
    }

    public void FileIAPPurchase(string Data)
    {
        string[] tempRet = Data.Split('\n');
        string FileName = tempRet[0];
        string payload = tempRet[1];
        string receipt = tempRet[2];
        string signature = tempRet[3];
        string public_key = tempRet[4];

        object[] paramList = new object[] {FileName, payload, receipt, signature, public_key};
        HLEventDispatch.GenerateEvent("OnFileIAPPurchase", paramList);
    }
    //// Called from Plugin

    public void ReceivedRemoteNotification(string Data)
    {
    }

    public void ReceivedLocalNotification(string Data)
    {
        if (!string.IsNullOrEmpty(Data))
        {
        }
    }

    public void ReceivedMemoryWarning(string Data)
    {
        GC.Collect();
    }

    public void UserRegisteredNotificationSettings(string Data)
    {
        if (MonoSingleton<global::SonicDash.NotificationScheduler>.Instance)
        {
            // Any positive value counts as opted in, so "0" gives false and "2" gives true; a
            // non-numeric string throws.
            int flag = int.Parse(Data);
            bool opted = flag > 0;

            MonoSingleton<global::SonicDash.NotificationManager>.Instance.UserRegisteredNotificationSettings(opted);
        }
    }

    public void StoreTransactionFailed(string Data)
    {
        string[] tempRet = Data.Split('\n');

        // For "item\n3" this raises PaymentFailed with "item" and PaymentErrorCode 3.
        object[] paramList = new object[] { tempRet[0], (PaymentErrorCode)(int.Parse(tempRet[1])) };
        HLEventDispatch.GenerateEvent("PaymentFailed", paramList);
    }

    public void StoreRestoreComplete(string Data)
    {
        string[] tempRet = Data.Split('\n');

        // For "1\n5" this raises RestorePurchasesComplete with flags 5; any first field other than
        // 1 raises RestorePurchasesFailed.
        int result 	= int.Parse(tempRet[0]);
        int flags 	= int.Parse(tempRet[1]);

        if (result == 1)
        {
            object[] paramList = new object[] { flags };
            HLEventDispatch.GenerateEvent("RestorePurchasesComplete", paramList);
        }
        else
        {
            HLEventDispatch.GenerateEvent("RestorePurchasesFailed");
        }
    }

    public void OfferDisplayed(string slotName)
    {
        object[] paramList = new object[] { slotName };
        HLEventDispatch.GenerateEvent("OfferDisplayed", paramList);
    }

    public void OfferNoContent(string slotName)
    {
        object[] paramList = new object[] { slotName };
        HLEventDispatch.GenerateEvent("OfferNoContent", paramList);
    }

    public void RewardedVideoEnded(string Data)
    {
        // Only the exact lowercase string "true" credits the reward, while AdInactive runs in
        // every case.
        if ("true".Equals(Data))
        {
            Ads.AdIncentivisedVideoComplete(Data);
        }

        Ads.AdInactive(Data);
    }

    public void Ads3rdPartyActive(string adProvider)
    {
        Ads.AdActive(adProvider);
    }


    public void Ads3rdPartyInactive(string adProvider)
    {
        Ads.AdInactive(adProvider);
    }

    public void AdsFailedToLoad(string Data)
    {
    }

    public void AdsIncentivisedVideoComplete(string adProvider)
    {
    }

    public void AdsZoneImpression(string ZoneIDZoneProvider)
    {
    }

    void OnApplicationFocus(bool focusState)
    {
        Ads.OnApplicationFocus( focusState);
    }

    void OnApplicationQuit()
    {
        Ads.OnApplicationQuit();
    }

    void OnApplicationPause(bool paused)
    {
        Ads.OnApplicationPause(paused);
    
        if (paused)
        {
        }
        else
        {
            // Runs only when the app resumes from a pause.
            ServerDispatch.ForceKeepAlive();
        }
    }


    private void StoreRestorePurchaseComplete(string data)
    {
    }

    private void Event_InitialGameLoadComplete()
    {
        InitialiseOnGame();
    }
}
