using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes in build order and the prefabs it loads, built from its real components.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Each name maps to a builder. "3-1" and "4-1" share one layout, 1-1 and 1-2 differ only in
	/// the number of quarter turns, and 2-1 and 2-2 differ only in the cassette.
	/// </summary>
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("splash", () => Build(Splash));
		EngineHost.RegisterScene("splash iap warning", () => Build(IapWarning));
		EngineHost.RegisterScene("main", () => Build(MainWorld));
		EngineHost.RegisterScene("1-1", () => Build(() => RotatableLevel(1)));
		EngineHost.RegisterScene("1-2", () => Build(() => RotatableLevel(2)));
		EngineHost.RegisterScene("story scene", () => Build(Story));
		EngineHost.RegisterScene("2-1", () => Build(() => DraggableLevel(true)));
		EngineHost.RegisterScene("2-2", () => Build(() => DraggableLevel(false)));
		EngineHost.RegisterScene("3-1", () => Build(StraightLevel));
		EngineHost.RegisterScene("4-1", () => Build(StraightLevel));
		EngineHost.RegisterPrefab("MusicController", MusicControllerPrefab);
		EngineHost.RegisterPrefab("GA_SystemTracker", GaTrackerPrefab);
	}

	public static GameObject MusicControllerPrefab()
	{
		var go = new GameObject("MusicController");
		go.Add<MusicController>();
		return go;
	}

	public static GameObject GaTrackerPrefab()
	{
		var go = new GameObject("GA_SystemTracker");
		go.Add<GA_SystemTracker>();
		return go;
	}

	public static void Splash() { Go("Splash Screen").Add<SplashScreen>(); }

	public static void IapWarning()
	{
		var root = Go("Iap Warning");
		root.Add<Canvas>();
		var screen = root.Add<IapWarningScreen>();
		screen.Fade = Fade(root.transform, "warning");
		Label(screen.Fade.transform, "warning text", "iap_warning");
	}

	// ---- the main world ----

	public static void MainWorld()
	{
		var ui = Core(true);
		// This must run first, because the lookups of "bg holder" and "poi 2" below find them by
		// name in roots and would fail on null otherwise.
		CameraAndBackground(new Vector3(2, 0, 0.5f), 5, "poi 0 max fov", "poi 1", "poi 2");
		// From chapter 2 on the main world takes the colours of dusk.
		var bgs = roots.Find(r => r.name == "bg holder").GetComponent<BackgroundSetuper>();
		var dusk = ScriptableObject.CreateInstance<LevelColors>();
		dusk.bgColor = new Color(0.4f, 0.5f, 0.8f, 1);
		// Colour set 0 is kept, and every later set is replaced by dusk.
		bgs.colors = new[] { bgs.colors[0], dusk };
		// onChapters[k] pairs with colors[k], so set 0 applies from chapter 0 and dusk from
		// chapter 2. Keep both arrays the same length.
		bgs.onChapters = new[] { 0, 2 };
		MainWindows(ui);
		var msc = Go("Main Scene Controller").Add<MainSceneController>();
		// Hall block 0 is the robot's start, and door i stands behind hall block i for i = 1..4.
		var hall = new NavPoint[5];
		// The end of the hall shows the next point of interest, once door 2 is open.
		roots.Find(r => r.name == "poi 2").transform.position += new Vector3(2, 0, 0);
		var tour = Go("Camera Tour");
		var doorOpen = tour.Add<Condition>();
		var wait = Ev<WaitForCondition>(tour.transform, "wait door 2");
		wait.condition = doorOpen;
		var timer = Ev<Timer>(tour.transform, "camera delay");
		timer.delay = 0.5f;
		var next = Ev<CameraNextPoint>(tour.transform, "next point");
		// The tour waits for door 2 to open, waits 0.5 s more, then moves the camera to the next
		// point.
		var tourSeq = Seq(tour, wait, timer, next);
		for (int i = 0; i < hall.Length; i++)
			hall[i] = i < 4 ? Block(null, "hall " + i, i, 0, 0) : ButtonBlock(null, "hall " + i, i, 0, 0, new ScriptableEvent[] { tourSeq });
		msc.initialPoint = hall[0].Root;
		// Slot 0 stays null so that doors[i] is door i.
		msc.doors = new List<EventSequence> { null };
		for (int i = 1; i < hall.Length; i++)
		{
			msc.doors.Add(Door(i, msc, hall[i]));
			// doors[2] exists only after this iteration's Add, which is why the condition is set
			// inside the loop.
			if (i == 2) doorOpen.conditionals = new MonoBehaviour[] { msc.doors[2] };
			// Plate i stands at (i, 0.6, 2), above door i at (i, 0, 1).
			var plate = Go("Plate " + i, null, i, 0.6f, 2).Add<ChapterPlate>();
			plate.chapterindex = i;
			plate.numberMF = plate.gameObject.Add<MeshFilter>();
			plate.attractor = Ev<DummyEvent>(plate.transform, "attractor");
		}
		Robot(hall[0]);
		Go("Version Checker").Add<VersionChecker>();
	}

	/// <summary>
	/// Door i of chapter i behind hall block i: a sequence whose completed state is open (its
	/// threshold boundaries walkable), its nav point, "ON WALK OUT" (walks out to the hall when the
	/// robot is put on the door, i.e. reserved with no boundary) and the walk-in trigger (stepping
	/// on through the hall side calls MainSceneController.WalkIntoDoor(i)).
	/// </summary>
	static EventSequence Door(int i, MainSceneController msc, NavPoint hall)
	{
		// Door i sits at (i, 0, 1), one unit along +z from hall block i at (i, 0, 0), so its back
		// side meets the hall block's forward side.
		var door = Go("Door " + i, null, i, 0, 1);
		var enter = Ev<UnityEventsExecuterInt>(door.transform, "Enter " + i);
		enter.parameter = i;
		enter.events.AddListener(msc.WalkIntoDoor);
		var walkOut = Go("ON WALK OUT", door.transform);
		var walk = Ev<WalkCommand>(walkOut.transform, "walk out");
		walk.Target = hall.Root;
		var walkOutSeq = Seq(walkOut, walk);
		walkOutSeq.eventEnabled = false;
		var np = ButtonBlock(null, "door " + i, 0, 0, 0, new ScriptableEvent[] { enter }, door);
		var bp = door.GetComponent<WorldPiece>();
		var threshold = new[] { Side(np, Vector3.back), Side(hall, Vector3.forward) };
		// Neighbouring doors touch: no way leads from one door into the next.
		Side(np, Vector3.left).Walkable = Side(np, Vector3.right).Walkable = false;
		// Only arrival across the door's own hall-facing side counts as stepping on, and that runs
		// the enter event.
		Set(bp, "StepOnFilter", new[] { threshold[0] });
		Set(bp, "ReserveEvents", new ScriptableEvent[] { walkOutSeq });
		// A null entry matches a reservation with no boundary, that is, the robot put straight on
		// the door, and it runs the walk-out.
		Set(bp, "ReserveFilter", new NavBoundary[] { null });
		var enablers = new ScriptableEvent[2];
		for (int k = 0; k < 2; k++)
		{
			// Both threshold sides start closed. The enablers become the door sequence's steps,
			// and they open these sides.
			threshold[k].Walkable = false;
			enablers[k] = threshold[k].gameObject.Add<NavBoundaryEnabler>();
		}
		return Seq(door, enablers);
	}

	static void MainWindows(Transform ui)
	{
		var wm = Go("Windows", ui).Add<WindowManager>();
		var t = wm.transform;
		var hud = Win<MainMenuButtonController>(t, "Main Menu Button", true);
		var menu = Win<MainMenuController>(t, "Main Menu");
		var settings = Win<SettingsWindowController>(t, "Settings");
		var langs = Win<LanguageSelectWindow>(t, "Languages");
		var credits = Win<CreditsWindow>(t, "Credits");
		var full = Win<GetFullVersionWindowController>(t, "Get Full Version");
		var rate = Win<RateUsWindowController>(t, "Rate Us");
		var feedback = Win<SendFeedbackWindowController>(t, "Send Feedback");
		var self = Win<SelfCodeWindowController>(t, "Self Code");
		var enter = Win<EnterCodeWindowController>(t, "Enter Code");
		var invite = Win<InviteFriendsWindowController>(t, "Invite Friends");
		CommonWindows(t);
		// The HUD with the menu button is the window shown first.
		wm.initialWindow = hud.GetComponent<Window>();

		hud.MainMenuButton = Btn(hud.transform, "Menu", "menu", W(menu).Open);

		var m = menu.transform;
		Btn(m, "Main Menu Close", "play", W(menu).Hide);
		Btn(m, "Settings Button", "settings", W(settings).Open);
		Btn(m, "Languages Button", "languages", W(langs).Open);
		Btn(m, "Credits Button", "credits", W(credits).Open);
		var fullButton = Btn(m, "Full Version Button", "buy", W(full).Open);
		menu.DisableFullVersionButtonEvent = fullButton.gameObject.Add<InteractableSwitcher>();
		menu.EnterFriendsCodeHolder = Go("Enter Code Holder", m).Add<CanvasGroup>();
		// Passing true makes the search include inactive children.
		menu.EnterFriendsCodeButtonLabel = Btn(menu.EnterFriendsCodeHolder.transform, "Enter Code Button", "enter_code",
			() => wm.UpdateUserStateAndOpen(W(enter))).GetComponentInChildren<Text>(true);
		Btn(m, "Invite Friends Button", "get_keys", () => wm.UpdateUserStateAndOpen(W(self)));
		Btn(m, "Feedback Button", "feedback", W(feedback).Open);
		var ach = Btn(m, "Achievements", "achievements", menu.Achievements);
		menu.AchievementButtons = new[] { ach.gameObject.Add<PlatformSpecificObject>() };
		Track(Btn(m, "YouTube", "YouTube", menu.YoutubeChannel), AnalyticsCategory.Social);
		Track(Btn(m, "Twitter", "Twitter", menu.Twitter), AnalyticsCategory.Social);
		Track(Btn(m, "Facebook", "Facebook", menu.FacebookGroup), AnalyticsCategory.Social);
		Btn(m, "Quit", "quit", menu.QuitTheGame);

		var s = settings.transform;
		settings.SoundToggle = Tgl(s, "Sound", "sound");
		settings.MusicToggle = Tgl(s, "Music", "music");
		settings.SaveBatteryToggle = Tgl(s, "Save Battery", "save_battery");
		settings.RestorePurchasesButton = Btn(s, "Restore Purchases", "restore_purchases");
		settings.VersionLabel = Label(s, "version", "");
		settings.PurchaseDateLabel = Label(s, "purchase date", "");
		Btn(s, "Settings Close", "back", W(settings).Hide);

		var template = Go("Language Button", langs.transform);
		Btn(template.transform, "Language", "");
		// The template stays inactive so it is never shown itself. LanguageButtonHolder is given
		// the template, not a container.
		template.SetActive(false);
		langs.LanguageButtonHolder = template.transform;
		langs.ButtonsHolder = Go("Language Buttons", langs.transform).transform;
		Go("placeholder", langs.ButtonsHolder);
		Btn(langs.transform, "Help Translate", "help_translate", langs.HelpWithTranslation);
		Btn(langs.transform, "Languages Close", "back", W(langs).Hide);

		var scroll = Go("Credits Scroll", credits.transform);
		credits.ScrollRect = scroll.Add<ScrollRect>();
		credits.ScrollAnimator = scroll.Add<FieldAnimatorFloat>();
		credits.ScrollAnimator.target = credits.ScrollRect;
		// The field is named by string, so it must match the ScrollRect property exactly. In
		// Unity, 1 is the top and 0 the bottom.
		credits.ScrollAnimator.fieldName = "verticalNormalizedPosition";
		credits.ScrollAnimator.pingPong = false;
		credits.CreditsText = Label(scroll.transform, "credits", "A game by a small studio.");
		credits.highlighColor = new Color(1, 0.8f, 0, 1);
		Btn(credits.transform, "Credits Close", "back", W(credits).Hide);

		full.BuyButton = Btn(full.transform, "Buy", "buy");
		full.PriceLabel = Label(full.transform, "price", "buy");
		full.InviteFriendsHolder = Go("Invite Holder", full.transform).Add<CanvasGroup>();
		Btn(full.InviteFriendsHolder.transform, "Get Keys", "get_keys", () => wm.UpdateUserStateAndOpen(W(self)));
		Btn(full.transform, "Full Version Close", "back", W(full).Hide);

		rate.WeHopeLabel = Label(rate.transform, "we hope", "");
		rate.color = new Color(1, 0.8f, 0, 1);
		Track(Btn(rate.transform, "Rate", "rate", rate.Rate), AnalyticsCategory.RateUs);
		Track(Btn(rate.transform, "Later", "later", W(rate).Hide), AnalyticsCategory.RateUs);

		feedback.FeedbackInputField = Go("Feedback Input", feedback.transform).Add<InputField>();
		feedback.SendFeedbackButton = Btn(feedback.transform, "Send Feedback", "send");
		Btn(feedback.transform, "Feedback Close", "back", W(feedback).Hide);

		self.LockIndicator = Go("lock", self.transform).Add<Image>();
		self.LockImages = new LockImages { Locked = new Sprite { name = "locked" }, Unlocked = new Sprite { name = "unlocked" } };
		self.SelfReferalCode = Label(self.transform, "self code", "");
		self.InfoLabel = Label(self.transform, "info", "");
		Btn(self.transform, "Copy Code", "copy", self.CopyToClipBoard);
		// Share replaces the active window with the invite window.
		Btn(self.transform, "Share", "share", W(invite).ReplaceActiveWindow);
		Btn(self.transform, "Self Code Close", "back", W(self).Hide);

		var loading = Go("code loading", enter.transform);
		enter.CodeLoadingIndicator = Seq(loading, Alpha(loading, loading.Add<CanvasGroup>(), 0, 1));
		enter.ErrorText = Label(enter.transform, "error", "");
		enter.WindowContent = Go("content", enter.transform).Add<CanvasGroup>();
		enter.InputField = Go("Code Input", enter.WindowContent.transform).Add<InputFieldExtended>();
		Btn(enter.WindowContent.transform, "Paste", "paste", enter.PasteFromClipboard);
		Btn(enter.transform, "Enter Code Close", "back", W(enter).Hide);

		var i = invite.transform;
		// The invite window's share buttons call methods of the self-code controller.
		invite.DisableFacebookButtonEvent = Btn(i, "Share Facebook", "Facebook", self.ShareOnFacebook).gameObject.Add<InteractableSwitcher>();
		Btn(i, "Share Twitter", "Twitter", self.ShareOnTwitter);
		Btn(i, "Share Email", "share_email", self.ShareOnEmail);
		Btn(i, "Share BBM", "BBM", self.ShareOnBbm);
		Btn(i, "Invite Close", "back", W(invite).Hide);
	}

	static Window W(Component c) { return c.GetComponent<Window>(); }

	/// <summary>The button's presses reported to analytics under the category.</summary>
	static void Track(Button b, AnalyticsCategory category) { b.gameObject.Add<ButtonPressTracker>().analyticsCategory = category; }

	/// <summary>The modal message and the loading window, in every scene with windows.</summary>
	static void CommonWindows(Transform t)
	{
		var modal = Win<ModalWindowController>(t, "Modal");
		modal.Message = Label(modal.transform, "message", "");
		var holder = Go("Modal Buttons", modal.transform);
		modal.ButtonsHolder = holder.Add<RectTransform>();
		holder.Add<TextGroup>();
		// This makes three unlabelled buttons, numbered 1 to 3.
		for (int i = 1; i <= 3; i++) Btn(holder.transform, "Modal Button " + i, "");
		var loading = Win<LoadingWindowController>(t, "Loading");
		loading.LoadingAnimation = Ev<DummyEvent>(loading.transform, "spinner");
		Label(loading.transform, "loading text", "loading");
	}

	// ---- levels ----

	/// <summary>
	/// Camera, windows (the initial "Level Menu" with the way back to the main world, modal,
	/// loading) and the pause pop-up; returns the goal's finishing event.
	/// </summary>
	static LevelEvent LevelBase(Vector3 look)
	{
		var ui = Core(true);
		CameraAndBackground(look, 5, "poi");
		var wm = Go("Windows", ui).Add<WindowManager>();
		var back = Win<ReturnToMainWorldWindow>(wm.transform, "Level Menu", true);
		Btn(back.transform, "Main World", "main_world", back.ReturnToMainChapter);
		CommonWindows(wm.transform);
		wm.initialWindow = W(back);
		var pauseGo = Go("Pause Menu", ui);
		var panel = pauseGo.Add<CanvasGroup>();
		// The pause panel starts invisible, and its pop-up sequence fades the alpha from 0 to 1.
		panel.alpha = 0;
		var pause = pauseGo.Add<PauseMenuController>();
		pause.SoundToggle = Tgl(pauseGo.transform, "Sound", "sound");
		pause.PopUpExecuter = Seq(Go("Pause Popup", pauseGo.transform), Alpha(pauseGo, panel, 0, 1));
		var finish = Go("Finish").Add<LevelEvent>();
		finish.methodName = "Finished";
		return finish;
	}

	/// <summary>
	/// Chapter 1: start "1", "2" beside it, the goal; a Rotatable ("Rotor", turning about the
	/// vertical) carries block "3" next to "2". Turns (quarter turns) bring "3" between "2" and the goal.
	/// </summary>
	public static void RotatableLevel(int turns)
	{
		var finish = LevelBase(new Vector3(1, 0, 0));
		var start = Block(null, "1", 0, 0, 0);
		Block(null, "2", 1, 0, 0);
		var pivot = Go("Rotor Base", null, 1, 0, 0);
		// Tilting the base by -90 about x turns its local +z to world up. The arm's +90 cancels
		// the tilt, so "3" stands upright at (1, 0, 1) while the rotor is unturned.
		pivot.transform.rotation = Quaternion.Euler(-90, 0, 0);
		var rotor = Go("Rotor", pivot.transform);
		var arm = Go("Arm", rotor.transform);
		arm.transform.localRotation = Quaternion.Euler(90, 0, 0);
		Block(arm.transform, "3", 0, 0, 1);
		// A local z of -1.2 under the tilted base puts the cog 1.2 below it in world space. The
		// cog is subscribed to the rotor with multiplier -1.
		var cog = Go("Cog", pivot.transform, 0, 0, -1.2f).Add<Rotatable>();
		cog.multiplier = -1;
		rotor.Add<Rotatable>().subscribers.Add(cog);
		rotor.Add<MovableInputHandler>();
		// A quarter turn about the vertical moves "3" from (1, 0, 1) to (2, 0, 0), between "2" and
		// a goal at x 3. Two turns move it to (1, 0, -1), in front of a goal at (1, 0, -2).
		if (turns == 1)
		{
			ButtonBlock(null, "goal", 3, 0, 0, new ScriptableEvent[] { finish });
			// An optical illusion: "4" floats two units toward the camera from the spot in front of
			// "2", so the two meet on screen only (a visual link).
			var p = new Vector3(1, 0, -1) + Quaternion.Euler(30, 45, 0) * Vector3.back * 2;
			// p works out to about (-0.22, 1, -2.22).
			Block(null, "4", p.x, p.y, p.z);
		}
		else ButtonBlock(null, "goal", 1, 0, -2, new ScriptableEvent[] { finish });
		Robot(start);
	}

	/// <summary>
	/// Chapter 2: start "1", a gap, the goal; a Draggable ("Slider", sliding along +z by 0..1)
	/// carries block "2" from beside the gap into it. 2-1 also has the cassette and its tutorial.
	/// </summary>
	public static void DraggableLevel(bool cassette)
	{
		var finish = LevelBase(new Vector3(1, 0, 0));
		var start = Block(null, "1", 0, 0, 0);
		// Block "2" starts at (1, 0, -1). Dragged the full 1 along +z, it reaches (1, 0, 0),
		// filling the gap between the start at (0, 0, 0) and the goal at (2, 0, 0).
		var slider = Go("Slider", null, 1, 0, -1);
		Block(slider.transform, "2", 0, 0, 0);
		var drag = slider.Add<Draggable>();
		drag.max = 1;
		slider.Add<DraggableInputHandler>();
		ButtonBlock(null, "goal", 2, 0, 0, new ScriptableEvent[] { finish });
		Robot(start);
		if (cassette) Cassette();
	}

	/// <summary>
	/// The cassette on its own ground ("c1".."c6", x 0..2, z 3..4), with a nav point on its top
	/// ("np cassette"), a drag handler and the tutorial that shows the recorded moves.
	/// </summary>
	static void Cassette()
	{
		NavPoint first = null;
		for (int i = 0; i < 6; i++)
		{
			// i % 3 gives x 0..2, and 3 + i / 3 gives z 3 for c1..c3 and z 4 for c4..c6.
			var np = Block(null, "c" + (i + 1), i % 3, 0, 3 + i / 3);
			// Only the first block is kept: c1 at (0, 0, 3), where the cassette is placed.
			first = first ?? np;
		}
		var go = Go("Cassette");
		go.transform.position = first.transform.position;
		var cassette = go.Add<Cassette>();
		cassette.model = Go("model", go.transform).transform;
		cassette.animator = cassette.model.gameObject.Add<Animator>();
		// The cassette's own block lies half a unit above its ground, at (0, 0.5, 3).
		Block(go.transform, "cassette", 0, 0.5f, 0);
		go.Add<FriendInputHandler>();
		var tutorial = go.Add<CassetteTutorialController>();
		tutorial.dragAttractorHolder = Go("Drag Attractor").transform;
		tutorial.dragAttractor = Ev<DummyEvent>(tutorial.dragAttractorHolder, "drag attractor");
	}

	public static void StraightLevel()
	{
		var finish = LevelBase(new Vector3(1, 0, 0));
		var start = Block(null, "1", 0, 0, 0);
		Block(null, "2", 1, 0, 0);
		ButtonBlock(null, "goal", 2, 0, 0, new ScriptableEvent[] { finish });
		Robot(start);
	}

	public static void Story()
	{
		Core(false);
		CameraAndBackground(Vector3.zero, 5, "poi");
		var go = Go("Story Teller");
		go.Add<Canvas>();
		var text = Label(go.transform, "story text", "");
		var st = go.Add<StoryTeller>();
		st.textGo = text.gameObject;
		// The field is set by name, so the string must match the StoryTeller field.
		Set(st, "textComp", text);
		// The fader takes the text's alpha from 1 to 0.
		st.fader = Alpha(text.gameObject, text.gameObject.Add<CanvasGroup>(), 1, 0);
		st.delayBetween = 0.5f;
		st.robotHolder = Go("robot holder", go.transform);
		st.cassetteHolder = Go("cassette holder", go.transform);
		st.bytePeopleHolder = Go("byte people holder", go.transform);
		st.byteDeadHolder = Go("byte dead holder", go.transform);
		st.tapAttractors = new ScriptableEvent[] { Ev<DummyEvent>(go.transform, "tap attractor") };
		st.StartFromCompleted = true;
	}
}
