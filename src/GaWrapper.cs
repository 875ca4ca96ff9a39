/*
 * Turns game analytics into static helper calls: level, purchase, referral, button and window
 * events become GA design or business events. String events pass through StringParameter, which
 * refuses any value that parses as a number. Numeric events pass through FloatParameter. Both also
 * call uaEvent, whose body is empty. InitGa applies the analytics keys and build string and then
 * spawns the system tracker prefab.
 */
using System;
using GA;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class GaWrapper : PersistentSingleton<GaWrapper>
{
    public const string QUIT = "Quit";

    private const string LEVEL = "Level";
    /// <summary>
    /// Name of the Social enum member, used as the category for referral and invite events.
    /// </summary>
    static readonly string social = Enum.GetName(typeof(AnalyticsCategory), AnalyticsCategory.Social);

    public Text ResultText;

    public static void InitGa()
    {            
        ProjectSettings.ApplyAnalyticsKeys();
        // Only on BlackBerry is the user ID set explicitly, from the invitation guid.
        if (Utils.TargetPlatform == RuntimePlatform.BlackBerryPlayer)
        {
            GA.SettingsGA.SetCustomUserID(InvitationModel.Guid.Value);
        }

        GA.SettingsGA.Build = ProjectSettings.GetVersionStr();
        Utils.InstantiatePrefab("GA_SystemTracker", true);
    }
        
    public static void LevelReplay(Level level)
    {
        levelEvent(level, "Replay");
    }

    public static void LevelQuit(Level level)
    {
		levelEvent(level, QUIT);
    }

    public static void LevelCompletedFirstTime(Level level, int time)
    {
        // Sends a numeric event with id "Level:Time:" followed by the formatted level name,
        // carrying the completion time as its value.
        FloatParameter(LEVEL, "Time:" + level.formattedName, time , true);
		if( InvitationModel.UserIsInvitedByFriend())
		{
			levelEvent(level, "ReferralCompleted", false);
		}
    }

    private static void levelEvent(Level level, string action, bool logToFile = false)
    {
		// Produces an id like "Level:Replay:Level" plus the formatted name; the "Level" prefix
		// keeps a name such as "12" from parsing as a number, which StringParameter would reject.
		StringParameter(LEVEL, action, LEVEL + level.formattedName, logToFile);
    }

    public static void FullVersionPurchased(bool iapWarningShown)
    {
        StringParameter("Purchase:ee_full_version", "IapWarningShown", iapWarningShown.ToString());
        // The formatted store price is not used; the amount comes from the server settings price
        // divided by 100, e.g. 299 becomes 2.99, and is reported in USD.
        IAP.GetPrice("ee_full_version", formattedPrice => {
				decimal price = (decimal)ServerSettings.Data.price / 100;
				var currency = "USD"; // (from: http://docs.unity3d.com/ScriptReference/UnityEngine.Analytics.Transaction.html)
				SendPurchaseEvent("ee_full_version", price, currency);
			});
    }

	public static void SendPurchaseEvent(string product, decimal price, string currency)
	{						
		// Business events take an integer amount, so the price is scaled back by 100 and rounded,
		// e.g. 2.99 becomes 299.
		API.Business.NewEvent(product, currency, (price * 100).RoundToInt());
	}

    public static void ReferralCodeEntered()
    {
        FloatParameter(social, "ReferralCodeEntered", 1f);
    }

    public static void FriendsInvited(int count)
    {
        // Sends one event per invited friend rather than one event carrying the count.
        for (int i = 0; i < count; i++)
            FloatParameter(social, "InvitedFriend", 1f);
    }

    public static void ButtonPressed(AnalyticsCategory category, string buttonName)
    {
        StringParameter(category.ToString(), "ButtonPressed", buttonName);      
    }

    public static void WindowOpened(UnityEngine.UI.Window window)
    {
		StringParameter("Window", "Opened", window.name);
    }

    public static void StringParameter(string category, string valueName, string value, bool logToFile = false)
    {
        int vInt;
        float vFloat;
        double vDouble;

        // A value that looks numeric is logged as an error and not sent at all; numbers belong in
        // FloatParameter.
        if (int.TryParse(value, out vInt) || float.TryParse(value, out vFloat) || double.TryParse(value, out vDouble))
        {
            Debug.LogError("value should not be parsed to a number " + value);
        }else{            
            gaEventString(category, valueName, value);
            uaEvent(category, valueName, value, logToFile);
        }		
    }

    public static void FloatParameter(string category, string valueName, float value, bool logToFile = false)
    {
        gaEventFloat(category, valueName, value);
        uaEvent(category, valueName, value, logToFile);
    }   

    private static void gaEventString(string category, string valueName, string value)
    {
        var valueStr = string.Empty;
        // A null or empty value leaves the id as "category:valueName" with no trailing colon.
        if (!value.IsNullOrEmpty())
            valueStr = ":" + value;

        API.Design.NewEvent(category + ":" + valueName + valueStr);
    }

    private static void gaEventFloat(string category, string valueName, float value)
    {
        API.Design.NewEvent(category + ":" + valueName, value);
    }

    private static void uaEvent(string category, string valueName = null, object value = null, bool logToFile = false)
    {
    }
}
