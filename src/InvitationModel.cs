/*
 * Tracks this device's registration with the invitation server and the keys that unlock chapters.
 * The static constructor loads stored values and creates a Guid if none exists; Init then either
 * refreshes the user state or schedules registration. Every request goes through the core
 * sendRequest, which hands the response to ParseUserState. That method checks the HASH header,
 * stores the returned UserState and copies its fields into the saved values. GetErrorText turns
 * the numeric errorCode into the text passed to the error callback, where an empty string means
 * success.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using ArabicSupport;

public static class InvitationModel {
	/// <summary>
	/// Must equal the text GetErrorText returns for code 201, because RegisterUser compares against
	/// it to decide whether to regenerate the Guid.
	/// </summary>
	const string guidDuplication = "Guid already exist";

	public static string domain { get { return "https://www.game-server.example/"; } }
	public static readonly Ref<string> Token;
	public static readonly Ref<string> Salt;
	/// <summary>
	/// Stored through PlayerPrefsSecured like Token and Salt, while the values below use
	/// PlayerPrefsX. Chapter.LastAvailableChapterIndex reads it.
	/// </summary>
	public static readonly Ref<int> KeysAvaliable;

	public static SaveableObject<UserState> CurrentUserStateSaver;
	static UserState CurrentUserState {
		get {
			return CurrentUserStateSaver.Value;
		}
	}

	public static readonly Ref<string> Guid;
	public static readonly Ref<string> InviteCode;
	public static readonly Ref<int> KeysRequired;
	public static readonly Ref<string> FriendsReferralCode;
	static readonly Ref<bool> IsRewardChapterCompleteReportSent;
	/// <summary>
	/// Example: 10 required and 3 available leaves 7. The result goes negative when more keys are
	/// available than required.
	/// </summary>
	public static int KeysLeft { get { return KeysRequired.Value - KeysAvaliable.Value; } }
	
	static readonly ProjectSettings ps;
	
	/// <summary>
	/// Static field initializers run before the static constructor body, and domain is a property,
	/// so this value does not depend on the constructor.
	/// </summary>
	public static string domain_evoexplores = domain + "api/evoexplores/";
	
	static InvitationModel () {
		Token = PlayerPrefsSecured.SaveableString("Token", string.Empty);
		Salt = PlayerPrefsSecured.SaveableString("Salt", string.Empty);
		KeysAvaliable = PlayerPrefsSecured.SaveableInt("KeysAvaliable");
		
		Guid = PlayerPrefsX.SaveableString("Guid", string.Empty);
		InviteCode = PlayerPrefsX.SaveableString("InviteCode", string.Empty);
		KeysRequired = PlayerPrefsX.SaveableInt("KeysRequired", 10);
		FriendsReferralCode = PlayerPrefsX.SaveableString("FriendsReferralCode", string.Empty);
		IsRewardChapterCompleteReportSent = PlayerPrefsX.SaveableBool("IsRewardChapterCompleteReportSent", false);

		ps = ScriptableObjectSingleton<ProjectSettings>.Instance;

		// The Guid is created once and kept; only a duplicate-Guid registration error replaces it.
		if (Guid.Value.IsNullOrEmpty()) {
			generateNewGuid();
		}
	
		CurrentUserStateSaver = new SaveableObject<UserState>("CurrentUserState");
	}

	public static string serverErrorMessage {
		get { return Loc.Trans("failed_connect"); }
	}

	static void generateNewGuid () {
		var g = System.Guid.NewGuid();
		var s = g.ToString("D", CultureInfo.InvariantCulture);
		Guid.Value = s;
	}

	public static bool Registered { get {
		// Salt, InviteCode and Guid must all be non-empty. ParseUserState fills Salt and
		// InviteCode from a successful response.
		return new [] { Salt.Value, InviteCode.Value, Guid.Value }.All(s=>!s.IsNullOrEmpty());
	}}

	public static void Init () {
		if (Registered) {
			// Applies the cached state first, so server settings are usable before the refresh
			// answers.
			ServerSettings.SetData(CurrentUserState);
			UpdateCurrentUserState(timeout:20);
		}
		else {
			// Registration starts after a delay of 5 and is retried from RegisterUser until it
			// succeeds.
			Task.DoDelayed(5, RegisterUser);
		}
	}

	static void RegisterUser () {
		if (ps.UseRealServer) {
			// A retry scheduled earlier can still fire after success, so it stops here once
			// registered.
			if (Registered) {
				return;
			}
			// Any failure retries after wwwRequestRepeatRate. Trace: server code 201 makes
			// GetErrorText return guidDuplication, which matches here, so the next attempt uses a
			// fresh Guid.
			Action<string> reRegister = error => {
				Debug.Log(error + ", repeating registration...");
				if (error == guidDuplication) {
					generateNewGuid();
				}
				Task.DoDelayed(ps.wwwRequestRepeatRate, RegisterUser);
			};
			sendRequest( "RegisterNewUser", error : reRegister );
		}
		else {
			Token.Value = "testtoken";
			InviteCode.Value = "testcode";
		}
	}

	public static void ValidateReferralCode (string code, Action<string> error) {
		// The same callback reports both outcomes: an empty string means success, and any other
		// text is the message to show.
		if (IsValidReferralCode(code) ==false) {
			error(Loc.Trans("error_wrong_code") + checkAndRetry);
		}
		else {
			if (ps.UseRealServer) {
				var form = new WWWForm();
				form.AddField("DeviceGuid", Guid.Value);
				form.AddField("Invite", code);
				Action success = () => {
					FriendsReferralCode.Value = code;				
					error(string.Empty);
				};
				sendRequest ("ValidateFriendsCode", form, success, error, 20);
			}
			else {
				// Without the real server, a modal lets the tester pick the outcome. Full unlock
				// adds KeysRequired keys, and the other success choice adds one.
				Action<bool> finished = (fullUnlock) => {
					error(string.Empty);
					FriendsReferralCode.Value = code;
					var count = fullUnlock ? KeysRequired.Value : 1;
					AddKeys(count);
				};
				ModalWindowController.Show("select result", 
					new ButtonData("+1 key", () => { finished(false); } ),
					new ButtonData("full unlock", () => { finished(true); } ),
					new ButtonData("fail", () => { error("code submission failed!"); } )
				);
			}
		}
	}

	public static bool IsValidReferralCode(string code) {
		// After trimming, the code must be 5 to 8 ASCII letters or digits: "ab12C" passes, while
		// "abcd" and "ab-12" fail.
		return Regex.IsMatch(code.Trim(), "^[a-zA-Z0-9]{5,8}$", RegexOptions.CultureInvariant);
	}
	
	public static void UpdateCurrentUserState (Action<string> error = null, float timeout = 20) {
		if (error == null) {
			error = a => {};
		}
		
		if (ps.UseRealServer) {
			if (Registered) {
				Action success = () => {
					error(string.Empty);
				};
				sendRequest("GetUserState", success, error, timeout);
				// Fires alongside the state request rather than after it, so it uses whatever
				// state is already stored.
				ReportIfRewardChapterCompleted ();
			}
			else {
				error("not registered yet");
			}
		}
		else {
			error(string.Empty);
		}
	}

	public static void ReportIfRewardChapterCompleted () {
		if (Registered && Chapter.IsOpened(ServerSettings.Data.keyRewardChapter) && !IsRewardChapterCompleteReportSent.Value) {
			sendRequest("RewardChapterCompleted", success: () => { IsRewardChapterCompleteReportSent.Value = true; });
		}
	}

	/// <summary>
	/// Sends the form with the request. When ForChilds is set, nothing is sent and neither callback
	/// ever runs.
	/// </summary>
	static void sendRequest (string methodName, WWWForm form, Action success = null, Action<string> error = null, float timeout = 20) {
		if (ScriptableObjectSingleton<ProjectSettings>.Instance.ForChilds == false) {
			sendRequest(new WWW(domain_evoexplores + methodName, form), success, error, timeout);
		}
	}
	
	static void sendRequest (string methodName, Action success = null, Action<string> error = null, float timeout = 20) {
		if (ScriptableObjectSingleton<ProjectSettings>.Instance.ForChilds == false) {
			// Passes the Guid as a query parameter instead of in a form; the ForChilds rule above
			// applies here too.
			sendRequest(new WWW(domain_evoexplores + methodName + "/?guid=" + Guid.Value), success, error, timeout);
		}
	}
	
	static void sendRequest (WWW w, Action success = null, Action<string> error = null, float timeout = 20) {
		if (success == null) {
			success = () => {};
		}
		if (error == null) {
			error = a => {};
		}
		Task.SendWWWRequest(w,
			successfullWww => {
				// A parsed response can still carry a server error code; only code 0 maps to empty
				// text and counts as success.
				if (ParseUserState(successfullWww)) {
					var errorCode = CurrentUserState.errorCode;
					var errorText = GetErrorText(errorCode);
					if (errorText.IsNullOrEmpty()) {
						success();
					}
					else {
						logRequestErrorToConsole(errorCode.ToString());
						error(errorText);
					}
				}
				else {
					// A deserialization failure and a hash mismatch both end here with the generic
					// connection message.
					logRequestErrorToConsole("user state not parsed");
					error(serverErrorMessage);
				}
			},
			wwwError => {
				logRequestErrorToConsole(wwwError);
				error(serverErrorMessage);
			},
		true, timeout);
	}


	public static void logRequestErrorToConsole(string error) {
		if (error.Any()) {
			// Keeps only the text from the first "Operation has failed" onward and drops anything
			// before it.
			var i = error.IndexOf("Operation has failed");
			if (i >= 0) {
				error = error.Substring(i);
			}
			Debug.LogWarning("sendRequest failed: " + error);
		}
		else {
			Debug.LogError("InvitationModel.logRequestErrorToConsole(): error was null or empty");
		}
	}

	static string checkAndRetry { get { return " " + Loc.Trans ("error_retry") + "."; } }
	public static string youEnteredYourOwnCode { get { return Loc.Trans ("error_self") + " :("; } }

	public static string GetErrorText (int errorCode) {
		var expiredReferralCode = Loc.Trans("error_expired");
		// Rebuilt on each call, so the Loc.Trans texts are fetched at lookup time. Code 0 maps to
		// empty text, which sendRequest treats as success, and codes 306 and 307 share one
		// message.
		var errorTypes = new Dictionary<int, string> {
			{101, "User does not exist"},
			{201, guidDuplication},
			{202, "Error. Can't generate token"},
			
			{302, Loc.Trans ("error_unknown_code") + "." + checkAndRetry},
			{303, Loc.Trans ("error_format") + "." + checkAndRetry},
			{304, youEnteredYourOwnCode},
			{305, Loc.Trans ("error_friend_later")},
			{306, expiredReferralCode},
			{307, expiredReferralCode},
			
			{0, string.Empty}
		};
		string msg;
		
		if (errorTypes.TryGetValue(errorCode, out msg)) {
			return msg;
		}
		// Any code missing from the table falls back to the localized unknown-error text.
		Debug.LogError("unknown code code: " + errorCode);
		return Loc.Trans ("error_unknown");
	}

	public static bool UserIsInvitedByFriend() {
		return (CurrentUserState != null && CurrentUserState.referralCodeEntered);
	}

	static bool ParseUserState (WWW www) {
		var text = www.text;
		UserState us;
		if (text.TryDeserialize(out us)) {
			var isValid = true;
			string hashFromResp;
			// A missing HASH header leaves hashFromResp null, which marks the response invalid.
			www.responseHeaders.TryGetValue("HASH", out hashFromResp);
			var currentHash = Utils.CalculateHash(text);
			isValid = hashFromResp != null && hashFromResp.Equals(currentHash);
			if (isValid) {
				// Only a success response replaces the stored state and the saved copies of its
				// fields.
				if (us.errorCode == 0) {
					CurrentUserStateSaver.SetValueAndSave(us);
					InviteCode.Value = us.invite;
					var tempToken = us.token;
					// An empty token keeps the previously stored one.
					if (!tempToken.IsNullOrEmpty()) {
						Token.Value = tempToken;
					}
					Salt.Value = us.salt;
					KeysRequired.Value = us.keysRequired;
					KeysAvaliable.Value = us.keysAvaliable;
					ServerSettings.SetData(us);
					if (CheckFullVersion()) {
						Products.SetFullVersionAvailable();
					}
					return true;
				}
				else {
					// An error response keeps the earlier state and overwrites only its errorCode,
					// so sendRequest can read the code. The error state itself is stored only when
					// nothing was stored before.
					if (CurrentUserState == null) {
						CurrentUserStateSaver.SetValueAndSave(us);
					}
					CurrentUserState.errorCode = us.errorCode;
					return true;
				}
			}
			Debug.Log("Hash is not correct");
		}
		return false;
	}

	static bool CheckFullVersion () {
		if (!Registered) {
			return false;
		}
		
		if (Token == null || Token.Value.IsNullOrEmpty()) {
			return false;
		}

		// The token is valid when it equals the base64 of Utils.GenerateSaltedHashSha256 computed
		// over the Guid's bytes with the base64-decoded Salt.
		byte[] salt = Convert.FromBase64String(Salt.Value);
		var id = new System.Guid(Guid.Value);
		
		byte[] hash = Utils.GenerateSaltedHashSha256(id.ToByteArray(), salt);
		string encodedToken = Convert.ToBase64String(hash);
		
		return encodedToken.Equals(Token.Value);
	}

	public static void AddKeys (int count) {
		// Each added key raises Chapter.LastAvailableChapterIndex by chaptersPerFriend, up to the
		// platform limit.
		KeysAvaliable.Value += count;
	}

	public static void SendFeedback(string feedback, Action success, Action<string> error) {
		var form = new WWWForm();
		form.AddField("DeviceGuid", Guid.Value);
		form.AddField("UserFeedback", feedback);
		sendRequest("SendFeedback", form, success, error);
	}

	public static string DeviceUniqueIdOrGuid () {
		// Returns the stored Guid value as it stands.
		var id = Guid.Value;
		return id;
	}
}
