// The two levels, built in code in place of Unity scenes: every object, component, public field link
// and named child that the scripts in src/ use. Scene data (language packs, sound packs, skins) comes
// from scene.json beside the player. No app logic here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Builds the two levels from code: every object gets its components through Obj or Add, and each
/// builder reads scene.json itself and wires the public links between the scripts by direct
/// assignment.
/// </summary>
public static class Levels
{
	// EZ GUI controls are drawn sprites: their objects carry a Renderer.
	static readonly Type[] visual = {
		typeof(SpriteText), typeof(UIButton), typeof(UIRadioBtn), typeof(UIStateToggleBtn), typeof(UISlider),
		typeof(UIProgressBar), typeof(UITextField), typeof(PackedSprite), typeof(SuperSprite) };

	public static void Register()
	{
		// Maps level index 0 to the sign-in builder and 1 to the app builder; nothing is built
		// until Engine asks for that level.
		Engine.RegisterLevel(0, BuildLevel0);
		Engine.RegisterLevel(1, BuildLevel1);
	}

	// ---- helpers

	public static GameObject Obj(string name, GameObject parent, params Type[] comps)
	{
		// The object starts as a root with only its name; the parent, if any, is attached next.
		GameObject g = new GameObject(name);
		// A null parent leaves the object at the root, which is how BuildLevel0 and BuildLevel1
		// make their top-level objects.
		if (parent != null) g.transform.parent = parent.transform;
		// One Renderer is added, before any requested component, when at least one requested type
		// is a drawn control and Renderer was not asked for. For example, Obj("x", p,
		// typeof(UIButton)) gets Renderer then UIButton, and Obj("shadow", n, typeof(Renderer),
		// typeof(ShadowOpacityResponder)) gets exactly one Renderer. An object with no listed
		// type, such as a plain GUITexture holder, gets none.
		if (Array.Exists(comps, t => Array.IndexOf(visual, t) >= 0) && Array.IndexOf(comps, typeof(Renderer)) < 0)
			g.AddComponent<Renderer>();
		// Components are added in the order given, and each goes through Serialized at once,
		// before the caller sets any link.
		foreach (Type t in comps) Serialized(g.AddComponent(t));
		return g;
	}

	// As Unity's serializer leaves a scene script: unset public strings are "" and arrays empty.
	static void Serialized(Component c)
	{
		// Only scripts get the serializer defaults; Renderer, Camera and other built-in components
		// are left as constructed.
		if (!(c is MonoBehaviour)) return;
		// Only public instance fields are touched, so private script state keeps whatever its
		// constructor or initializer gave it.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Readonly fields and fields already set by an initializer are skipped, so only null
			// strings and null arrays are replaced.
			if (f.IsInitOnly || f.GetValue(c) != null) continue;
			// Other reference fields, such as GameObject and component links, stay null for the
			// level builders to assign.
			if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
			else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}
	}

	// A child object holding T (plus a Renderer for a drawn control); returns the component.
	public static T Add<T>(string name, GameObject parent, params Type[] more) where T : Component
	{
		// T goes first so that it is added ahead of the extra types; for a drawn T, Obj still puts
		// the Renderer before it.
		Type[] comps = new Type[more.Length + 1];
		comps[0] = typeof(T);
		more.CopyTo(comps, 1);
		// GetComponent returns the T just added, because the new object has no other component of
		// that type.
		return Obj(name, parent, comps).GetComponent<T>();
	}

	/// <summary>
	/// Deactivates the object and returns it, so it can wrap an Obj call; children added later are
	/// inactive in the hierarchy too.
	/// </summary>
	static GameObject Inactive(GameObject g) { g.SetActive(false); return g; }

	/// <summary>
	/// Sets a world position and a uniform scale on an empty object. For example, Marker(name, p,
	/// -6, 3, 0, 0.4) sits at (-6, 3, 0) with scale (0.4, 0.4, 0.4).
	/// </summary>
	static Transform Marker(string name, GameObject parent, float x, float y, float z, float scale)
	{
		GameObject g = Obj(name, parent);
		g.transform.position = new Vector3(x, y, z);
		g.transform.localScale = new Vector3(scale, scale, scale);
		return g.transform;
	}

	static JsonElement Scene()
	{
		// The file is looked for next to the running program, and it is read again on every level
		// build.
		string path = Path.Combine(AppContext.BaseDirectory, "scene.json");
		// Clone is needed because the document is disposed when the using block ends; the cloned
		// root stays valid after that. A missing file or malformed JSON throws here.
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) return doc.RootElement.Clone();
	}

	// Sets the public fields named in the JSON object (strings, flags, numbers, colours, textures,
	// fonts, clips).
	static void Fill(object target, JsonElement data)
	{
		// Every JSON property must name a public field on the target, so keys used to label
		// objects, such as languageName, packName and skinName, must also be fields.
		foreach (JsonProperty p in data.EnumerateObject())
		{
			FieldInfo f = target.GetType().GetField(p.Name);
			// An unknown key throws instead of being ignored, so a misspelt key stops the level
			// build.
			if (f == null) throw new InvalidDataException("scene.json: no field " + p.Name + " on " + target.GetType().Name);
			JsonElement v = p.Value;
			object value;
			// Colours come from a four-number array read as r, g, b, a, so [1, 0.5, 0, 1] gives
			// Color(1, 0.5, 0, 1). Textures are [width, height] and named after the field. Fonts
			// are only a name, and any other field type throws.
			if (f.FieldType == typeof(string)) value = v.GetString();
			else if (f.FieldType == typeof(bool)) value = v.GetBoolean();
			else if (f.FieldType == typeof(int)) value = v.GetInt32();
			else if (f.FieldType == typeof(float)) value = v.GetSingle();
			else if (f.FieldType == typeof(Color)) value = new Color(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v[3].GetSingle());
			else if (f.FieldType == typeof(Texture2D)) value = new Texture2D(v[0].GetInt32(), v[1].GetInt32()) { name = p.Name };
			else if (f.FieldType == typeof(Font)) value = new Font { name = v.GetString() };
			else throw new InvalidDataException("scene.json: field type " + f.FieldType.Name);
			f.SetValue(target, value);
		}
	}

	/// <summary>
	/// One root object named LanguagePacks holds a child per entry, and the array order is kept, so
	/// the first entry is the one the app builder selects with defaultLanguageIndex 0.
	/// </summary>
	static LanguagePack[] LanguagePacks(JsonElement scene)
	{
		GameObject root = Obj("LanguagePacks", null);
		List<LanguagePack> packs = new List<LanguagePack>();
		foreach (JsonElement l in scene.GetProperty("languages").EnumerateArray())
		{
			LanguagePack pack = Add<LanguagePack>(l.GetProperty("languageName").GetString(), root);
			Fill(pack, l);
			packs.Add(pack);
		}
		return packs.ToArray();
	}

	static SoundPack[] SoundPacks(JsonElement scene)
	{
		GameObject root = Obj("SoundPacks", null);
		// clipLengths is one object shared by all packs and keyed by field name, so every pack
		// gets the same length for a given clip field.
		JsonElement lengths = scene.GetProperty("clipLengths");
		List<SoundPack> packs = new List<SoundPack>();
		foreach (JsonElement s in scene.GetProperty("soundPacks").EnumerateArray())
		{
			SoundPack pack = Add<SoundPack>(s.GetProperty("packName").GetString(), root);
			// Fill runs first so that packName is set before it is used in the clip names below; a
			// clip field in a pack entry would make Fill throw, because AudioClip is not a type it
			// handles.
			Fill(pack, s);
			// Every public AudioClip field gets a fresh clip named packName + "/" + field name.
			// Its length comes from clipLengths, and a field with no length there makes
			// GetProperty throw.
			foreach (FieldInfo f in typeof(SoundPack).GetFields())
				if (f.FieldType == typeof(AudioClip))
					f.SetValue(pack, new AudioClip(pack.packName + "/" + f.Name, lengths.GetProperty(f.Name).GetSingle()));
			packs.Add(pack);
		}
		return packs.ToArray();
	}

	/// <summary>
	/// Builds one skin the same way as the packs, but under a root the caller supplies.
	/// </summary>
	static AppSkin Skin(JsonElement data, GameObject root)
	{
		AppSkin skin = Add<AppSkin>(data.GetProperty("skinName").GetString(), root);
		Fill(skin, data);
		return skin;
	}

	// ---- level 0: sign-in

	public static void BuildLevel0()
	{
		JsonElement scene = Scene();
		LanguagePack[] languages = LanguagePacks(scene);
		// A root object with only a Renderer, which the login controller receives as its hider.
		GameObject hider = Obj("hider", null, typeof(Renderer));
		// The API object also serves as the login panel's event manager (see below).
		ClientServerAPI api = Add<ClientServerAPI>("clientServerAPI", null);

		// Before splash: its Start hides the panel's children, then Bootstrap's shows them.
		GameObject panel = Obj("loginPanel", null);
		LoginPanelController login = panel.AddComponent<LoginPanelController>(); // no public strings or arrays
		login.background = Obj("background", panel, typeof(Renderer));
		login.userNameText = Add<SpriteText>("userNameText", panel);
		UITextField user = Add<UITextField>("userNameField", panel);
		// The text field calls back by method name on the login controller, so this string must
		// match a method of LoginPanelController.
		user.scriptWithMethodToInvoke = login;
		user.methodToInvoke = "usernameInputCallback";
		// The controller keeps the field's GameObject, not the UITextField component.
		login.userNameField = user.gameObject;
		login.passwordText = Add<SpriteText>("passwordText", panel);
		UITextField password = Add<UITextField>("passwordField", panel);
		password.scriptWithMethodToInvoke = login;
		password.methodToInvoke = "passwordInputCallback";
		login.passwordField = password.gameObject;
		login.submitText = Add<SpriteText>("submitText", panel);
		login.errorText = Add<SpriteText>("errorText", panel).gameObject;
		// Linked to no field of the controller; it exists only as a named child of the panel.
		Obj("splashBackground", panel, typeof(Renderer));
		login.clientScript = api;
		login.hider = hider;
		login.eventManager = api.gameObject;

		// Starts inactive, so its components' Start does not run until something activates it;
		// Bootstrap holds the reference.
		GameObject remote = Inactive(Obj("remoteMessaging", null, typeof(Renderer), typeof(MessageResponder)));

		// Built last of the level's objects, after every object it links to already exists.
		Bootstrap boot = Obj("splash", null, typeof(Bootstrap)).GetComponent<Bootstrap>();
		boot.remoteMessaging = remote;
		boot.loginPanel = panel;
		boot.clientServerAPI = api;
		boot.languages = languages;
	}

	// ---- level 1: the app

	public static void BuildLevel1()
	{
		JsonElement scene = Scene();
		LanguagePack[] languages = LanguagePacks(scene);
		SoundPack[] soundPacks = SoundPacks(scene);
		GameObject skinRoot = Obj("Skins", null);
		List<AppSkin> skins = new List<AppSkin>();
		// Skins keep their scene.json order, and the first one is the default through
		// defaultSkinIndex 0.
		foreach (JsonElement s in scene.GetProperty("skins").EnumerateArray()) skins.Add(Skin(s, skinRoot));
		// Made under the same Skins root, but kept out of app.skins; only the courses panel
		// receives it.
		AppSkin disabledPieSkin = Skin(scene.GetProperty("disabledPieSkin"), skinRoot);

		ClientServerAPI api = Add<ClientServerAPI>("clientServerAPI", null);
		// Linked to no field here; the object exists so the component is present in the level.
		Obj("rssObject", null, typeof(InteractiveRSSUtility));
		GameObject coverPanel = Obj("loginPanel", null); // ServerEventController.notifiers[1]

		// Anchors the indicators move between.
		GameObject positions = Obj("positions", null);
		// Full-size anchors near the origin (lungs 0.5 above, shadow 2 below) and 0.4-scale copies
		// at the upper left, x = -6; the dial has a centre anchor and an upper-right one at x = 6.
		Transform anaCenter = Marker("anaCenterPosition", positions, 0f, 0f, 0f, 1f);
		Transform lungCenter = Marker("lungCenterPosition", positions, 0f, 0.5f, 0f, 1f);
		Transform shadowCenter = Marker("shadowCenterPosition", positions, 0f, -2f, 0f, 1f);
		Transform anaUpperLeft = Marker("upperLeftAnaPosition", positions, -6f, 3f, 0f, 0.4f);
		Transform lungUpperLeft = Marker("upperLeftLungsPosition", positions, -6f, 3.2f, 0f, 0.4f);
		Transform shadowUpperLeft = Marker("upperLeftShadowPosition", positions, -6f, 2.2f, 0f, 0.4f);
		Transform dialCenter = Marker("dialCenterPosition", positions, 0f, 0f, 0f, 1f);
		Transform dialUpperRight = Marker("dialUpperRightPosition", positions, 6f, 3f, 0f, 0.4f);

		// Prefabs for the info page lists (assets in Unity, kept inactive here).
		GameObject prefabs = Inactive(Obj("Prefabs", null));
		// The prefab objects sit under the inactive Prefabs root, so they never run as live list
		// items themselves.
		GameObject stringItemPrefab = Obj("stringItemPrefab", prefabs, typeof(UIListItem));
		GameObject buttonItemPrefab = Obj("buttonItemPrefab", prefabs, typeof(UIListButton));
		GameObject patternItemPrefab = Obj("patternItemPrefab", prefabs, typeof(UIListItem), typeof(PatternListItemDelegate));

		// The notification root: every receiver of the app's broadcasts. Built before Application,
		// so these Starts run before ApplicationController's.
		GameObject n = Obj("Notifications", null);

		ServerEventController events = Add<ServerEventController>("eventManager", n);
		events.clientScript = api;
		// The two links run both ways: the controller calls the API, and the API reports back to
		// the controller.
		api.serverEventController = events;

		AudioResponder audio = Add<AudioResponder>("audio", n);
		// The first sound pack is the starting one; an empty soundPacks list in scene.json makes
		// this index throw.
		audio.soundPack = soundPacks[0];
		JsonElement chimes = scene.GetProperty("chimes");
		// The chime lengths come from a separate chimes object and not from clipLengths.
		audio.endOfExerciseClip = new AudioClip("endOfExerciseClip", chimes.GetProperty("endOfExerciseClip").GetSingle());
		audio.endOfWorkoutClip = new AudioClip("endOfWorkoutClip", chimes.GetProperty("endOfWorkoutClip").GetSingle());
		Obj("analytics", n, typeof(AnalyticsResponder));
		Obj("exerciseLogger", n, typeof(ExerciseLoggerResponder));
		Inactive(Obj("debug", n, typeof(DebugResponder))); // logs every frame of a workout; activate to use
		// No Renderer is added, because neither GUITexture nor BackdropResponder is a drawn
		// control type.
		Obj("backdrop", n, typeof(GUITexture), typeof(BackdropResponder));

		// Indicators.
		GameObject anatomical = Obj("anatomicalIndicator", n, typeof(SuperSprite), typeof(AnatomicalIndicatorResponder));
		// Four PackedSprite children under the indicator; none of them is assigned to a field
		// here.
		foreach (string s in new[] { "idle", "inhale", "exhale", "retain" }) Obj(s, anatomical, typeof(PackedSprite));
		// The options panel is created with the indicator, then hidden at once.
		Obj("optionsPanel", anatomical, typeof(Renderer), typeof(UIPanel)).SetActive(false);
		PackedSprite lungs = Add<PackedSprite>("lungIndicator", n);
		GameObject shadow = Obj("shadow", n, typeof(Renderer), typeof(ShadowOpacityResponder));
		OpacityResponder opacity = Add<OpacityResponder>("opacityControl", n);
		// This one slider, named Slider, is shared by the shadow responder and the anatomical
		// responder, and its parent object is the sliderGUI below.
		UISlider opacitySlider = Add<UISlider>("Slider", opacity.gameObject);
		opacity.anatomicalIndiactor = anatomical;
		shadow.GetComponent<ShadowOpacityResponder>().opacitySlider = opacitySlider;
		AnatomicalIndicatorResponder ana = anatomical.GetComponent<AnatomicalIndicatorResponder>();
		ana.lungs = lungs;
		ana.shadow = shadow;
		ana.opacitySlider = opacitySlider;
		ana.sliderGUI = opacity.gameObject;
		ana.anaCenterPosition = anaCenter;
		ana.lungCenterPosition = lungCenter;
		ana.shadowCenterPosition = shadowCenter;
		ana.upperLeftAnaPosition = anaUpperLeft;
		ana.upperLeftLungsPosition = lungUpperLeft;
		ana.upperLeftShadowPosition = shadowUpperLeft;

		GameObject dial = Obj("dialIndicator", n);
		// DialIndicatorResponder is not a drawn type, so the Renderer is requested explicitly; the
		// parent link points back to the dialIndicator object that holds it.
		DialIndicatorResponder dialContent = Add<DialIndicatorResponder>("dialContent", dial, typeof(Renderer));
		dialContent.parent = dial;
		dialContent.centerPosition = dialCenter;
		dialContent.upperRightPosition = dialUpperRight;
		GameObject social = Obj("socialIndicator", n, typeof(Renderer), typeof(SocialIndicatorResponder));
		social.GetComponent<SocialIndicatorResponder>().rotationalSpeed = 30f;

		// Labels and workout buttons.
		Obj("sharingIndicator", n, typeof(SpriteText), typeof(SharingIndicatorResponder));
		Obj("phaseLabel", n, typeof(SpriteText), typeof(PhaseLabelResponder));
		Obj("phaseDuration", n, typeof(UIProgressBar), typeof(PhaseDurationResponder));
		Obj("workoutDescription", n, typeof(SpriteText), typeof(WorkoutDescriptionResponder));
		Obj("workoutDescriptionDuration", n, typeof(SpriteText), typeof(WorkoutDescriptionDurationResponder));
		Obj("workoutDuration", n, typeof(SpriteText), typeof(WorkoutDurationResponder));
		GameObject begin = Obj("beginButton", n, typeof(UIButton)); // taps: Application beginButtonWasSelected
		begin.transform.position = new Vector3(0f, -3f, -10.26679f);
		// The label is a child of the button, so it moves with the button's position.
		Obj("beginLabel", begin, typeof(SpriteText), typeof(BeginButtonResponder));
		// Pause, resume and stop share y = -3 and z = -10 at x = -2, 0 and 2; resume takes the
		// same x and y as begin.
		Obj("pauseButton", n, typeof(UIButton), typeof(PauseButtonResponder)).transform.position = new Vector3(-2f, -3f, -10f);
		Obj("resumeButton", n, typeof(UIButton), typeof(ResumeButtonResponder)).transform.position = new Vector3(0f, -3f, -10f);
		Obj("stopButton", n, typeof(UIButton), typeof(StopButtonResponder)).transform.position = new Vector3(2f, -3f, -10f);

		// Menu bar: its menuPanel holds the page buttons.
		MenuBarResponder menuBar = Add<MenuBarResponder>("menuBar", n);
		// The menu camera is a component on its own child object under the menu bar.
		menuBar.menuCamera = Add<Camera>("menuCamera", menuBar.gameObject);
		GameObject menuPanel = Obj("menuPanel", menuBar.gameObject, typeof(Renderer), typeof(UIPanel));
		Inactive(Obj("deflector", menuBar.gameObject, typeof(Renderer)));
		// Every page button gets a selIndicator child with a Renderer and is placed under
		// menuPanel.
		UIButton MenuButton(string name)
		{
			UIButton b = Add<UIButton>(name, menuPanel);
			Obj("selIndicator", b.gameObject, typeof(Renderer));
			return b;
		}
		UIButton coursesButton = MenuButton("coursesButton"), logButton = MenuButton("logButton"),
			musicButton = MenuButton("musicButton"), communityButton = MenuButton("communityButton"),
			infoButton = MenuButton("infoButton"), accountButton = MenuButton("accountButton");
		// Hidden only after all six buttons exist, so the buttons are created and then become
		// inactive through their parent.
		menuPanel.SetActive(false);

		// Menu content: the selector and its six panels, outside menuPanel.
		MenuSelectorController menu = Add<MenuSelectorController>("menu", n);
		menu.coursesButton = coursesButton; menu.logButton = logButton; menu.musicButton = musicButton;
		menu.communityButton = communityButton; menu.infoButton = infoButton; menu.accountButton = accountButton;
		// The six panels are children of the menu object, not of menuPanel, so hiding menuPanel
		// does not hide them.
		menu.coursesPanel = CoursesPanel(menu.gameObject, disabledPieSkin);
		menu.logPanel = LogPanel(menu.gameObject, events);
		menu.musicPanel = MusicPanel(menu.gameObject);
		UIPanel community = Add<UIPanel>("communityPanel", menu.gameObject, typeof(CommunityViewController));
		community.GetComponent<CommunityViewController>().communityLabel = Add<SpriteText>("communityLabel", community.gameObject);
		menu.communityPanel = community;
		menu.infoPanel = InfoPanel(menu.gameObject, stringItemPrefab, buttonItemPrefab);
		UIPanel account = Add<UIPanel>("accountPanel", menu.gameObject, typeof(AccountViewController));
		AccountViewController accountView = account.GetComponent<AccountViewController>();
		accountView.loggedAsText = Add<SpriteText>("loggedAsText", account.gameObject);
		accountView.accountLine = Add<SpriteText>("accountLine", account.gameObject);
		accountView.logoutText = Add<SpriteText>("logoutText", account.gameObject);
		menu.accountPanel = account;

		// Survey, warning popup, session editing and the sessions list.
		surveyPanelResponder survey = Add<surveyPanelResponder>("surveyPanel", n, typeof(Renderer));
		survey.questionText = Add<SpriteText>("questionText", survey.gameObject);
		survey.button1 = Add<UIRadioBtn>("button1", survey.gameObject);
		survey.button2 = Add<UIRadioBtn>("button2", survey.gameObject);
		survey.button3 = Add<UIRadioBtn>("button3", survey.gameObject);
		survey.button4 = Add<UIRadioBtn>("button4", survey.gameObject);
		survey.button5 = Add<UIRadioBtn>("button5", survey.gameObject);
		survey.submitText = Add<SpriteText>("submitText", survey.gameObject);
		survey.gameObject.SetActive(false);
		GameObject warning = Obj("warningPopup", n, typeof(Renderer)); // close: Application didCloseWarningPopupMessage
		Add<SpriteText>("text", warning);
		// Hidden after its text child exists, so the popup starts closed.
		warning.SetActive(false);

		SessionEditViewController edit = Add<SessionEditViewController>("sessionEditPanel", n, typeof(UIPanel));
		GameObject e = edit.gameObject;
		edit.sessionLabel = Add<SpriteText>("sessionLabel", e);
		edit.durationLabel = Add<SpriteText>("durationLabel", e);
		edit.pauseDurationLabel = Add<SpriteText>("pauseDurationLabel", e);
		edit.inhaleCountLabel = Add<SpriteText>("inhaleCountLabel", e);
		edit.inhaleRetainCountLabel = Add<SpriteText>("inhaleRetainCountLabel", e);
		edit.exhaleCountLabel = Add<SpriteText>("exhaleCountLabel", e);
		edit.exhaleRetainCountLabel = Add<SpriteText>("exhaleRetainCountLabel", e);
		// A plain Renderer object, not a sprite control, is used as the pie.
		edit.patternPie = Obj("patternPie", e, typeof(Renderer));

		SessionsViewController sessions = Add<SessionsViewController>("sessionsPanel", n, typeof(UIPanel));
		sessions.workoutLabel = Add<SpriteText>("workoutLabel", sessions.gameObject);
		sessions.patternScrollList = Add<UIScrollList>("patternScrollList", sessions.gameObject);
		// The list receives the inactive prefab made earlier; the prefab itself stays under
		// Prefabs.
		sessions.patternItemPrefab = patternItemPrefab;

		// The visual cue carousel and its paths.
		GameObject cues = Obj("visualCues", null);
		VisualCueRotisserie rotisserie = cues.AddComponent<VisualCueRotisserie>(); // no public strings or arrays left unset
		rotisserie.animationDuration = 1f;
		rotisserie.primaryCueTarget = Marker("primaryCueTarget", cues, 0f, 0f, 0f, 1f);
		rotisserie.leftCueTarget = Marker("leftCueTarget", cues, -6f, 3f, 0f, 1f);
		rotisserie.rightCueTarget = Marker("rightCueTarget", cues, 6f, 3f, 0f, 1f);
		rotisserie.cue = new GameObject[] { dial, anatomical, social }; // ends with anatomical primary, dial right
		// Read after the markers are placed, so P, L and R are the world positions set just above.
		Vector3 P = rotisserie.primaryCueTarget.position, L = rotisserie.leftCueTarget.position, R = rotisserie.rightCueTarget.position;
		// Each path has three nodes: start, the midpoint pushed 1 along z, and end. For P = (0, 0,
		// 0) and L = (-6, 3, 0), the middle node is (-3, 1.5, 1).
		void AddPath(string name, Vector3 from, Vector3 to)
		{
			iTweenPath p = Add<iTweenPath>(name, cues);
			p.pathName = name;
			p.nodes = new Vector3[] { from, (from + to) * 0.5f + new Vector3(0f, 0f, 1f), to };
		}
		// Six paths cover every ordered pair of the three targets, and each path's pathName equals
		// its object name.
		AddPath("primaryToLeft", P, L); AddPath("leftToRight", L, R); AddPath("rightToPrimary", R, P);
		AddPath("primaryToRight", P, R); AddPath("rightToLeft", R, L); AddPath("leftToPrimary", L, P);

		// The application object, outside the notification root; made last, so its Start runs last.
		GameObject application = new GameObject("Application");
		// The order matters, because the cover panel must sit at index 1.
		events.notifiers = new GameObject[] { application, coverPanel };
		// Added directly instead of through Obj, so Serialized never runs on it; the string below
		// is set by hand for that reason.
		ApplicationController app = application.AddComponent<ApplicationController>();
		app.instance_app_id = string.Empty;
		app.notificationTarget = n;
		app.skins = skins.ToArray();
		app.defaultSkinIndex = 0;
		app.languages = languages;
		app.defaultLanguageIndex = 0;
		app.soundPacks = soundPacks;
		app.warningPopupMessage = warning;
		app.loginPanel = coverPanel;
		// A bare TextAsset that carries only its name.
		app.strings = new TextAsset { name = "strings" };
		app.anatomicalIndicator = anatomical;
		app.lungIndicator = lungs.gameObject;
		app.dialIndicator = dial;
		app.shadow = shadow;
		app.surveyPanel = survey.gameObject;
		app.clientServerAPI = api;
		app.eventManager = events;
	}

	static UIPanel CoursesPanel(GameObject parent, AppSkin disabledPieSkin)
	{
		UIPanel panel = Add<UIPanel>("coursesPanel", parent, typeof(CoursesViewController));
		GameObject p = panel.gameObject;
		CoursesViewController c = p.GetComponent<CoursesViewController>();
		// The same skin object is the one built from disabledPieSkin in scene.json.
		c.disabledPieSkin_ = disabledPieSkin;

		// Each selector is a plain holder object, and its label is a SpriteText child.
		c.levelSelector = Obj("levelSelector", p);
		c.levelLabel = Add<SpriteText>("levelLabel", c.levelSelector);
		c.stockDurationSelector = Obj("stockDurationSelector", p);
		c.durationLabel = Add<SpriteText>("durationLabel", c.stockDurationSelector);
		c.difficultySelector = Obj("difficultySelector", p);
		c.difficultyLabel = Add<SpriteText>("difficultyLabel", c.difficultySelector);
		c.easyButton = Obj("easyButton", c.difficultySelector, typeof(UIButton));
		c.mediumButton = Obj("mediumButton", c.difficultySelector, typeof(UIButton));
		c.hardButton = Obj("hardButton", c.difficultySelector, typeof(UIButton));
		c.easyHardSlider = Add<UISlider>("easyHardSlider", p);
		c.symptomDescriptionLabel = Obj("symptomDescriptionLabel", p, typeof(SpriteText));
		c.primaryPie = Obj("primaryPie", p, typeof(Renderer));
		c.pieLeftArrow = Add<UIButton>("pieLeftArrow", p);
		c.pieRightArrow = Add<UIButton>("pieRightArrow", p);
		c.pieLabel = Add<SpriteText>("pieLabel", p);
		c.bpmLabel = Add<SpriteText>("bpmLabel", p);
		c.inhaleText = Add<SpriteText>("inhaleText", p);
		c.inhaleRetainText = Add<SpriteText>("inhaleRetainText", p);
		c.exhaleText = Add<SpriteText>("exhaleText", p);
		c.exhaleRetainText = Add<SpriteText>("exhaleRetainText", p);
		c.stockInhaleCountLabel = Add<SpriteText>("stockInhaleCountLabel", p);
		c.stockInhaleRetainCountLabel = Add<SpriteText>("stockInhaleRetainCountLabel", p);
		c.stockExhaleCountLabel = Add<SpriteText>("stockExhaleCountLabel", p);
		c.stockExhaleRetainCountLabel = Add<SpriteText>("stockExhaleRetainCountLabel", p);
		c.freeVersionLevelLabel = Add<SpriteText>("freeVersionLevelLabel", p);
		c.freeVersionDurationLabel = Add<SpriteText>("freeVersionDurationLabel", p);
		c.stockCourseViews = Obj("stockCourseViews", p);

		c.commonViews = Obj("commonViews", p);
		c.customBpmLabel = Add<SpriteText>("customBpmLabel", c.commonViews);

		// The chained assignment stores the holder in the controller and keeps it as the parent
		// for the custom-course labels.
		GameObject custom = c.customCourseViews = Obj("customCourseViews", p);
		c.customInhaleCountLabel = Add<SpriteText>("customInhaleCountLabel", custom);
		c.customInhaleRetainCountLabel = Add<SpriteText>("customInhaleRetainCountLabel", custom);
		c.customExhaleCountLabel = Add<SpriteText>("customExhaleCountLabel", custom);
		c.customExhaleRetainCountLabel = Add<SpriteText>("customExhaleRetainCountLabel", custom);
		c.customDurationLabel = Add<SpriteText>("customDurationLabel", custom);
		c.customPauseLabel = Add<SpriteText>("customPauseLabel", custom);
		c.miniPies = new GameObject[6];
		c.miniPieFocusRings = new GameObject[6];
		// Names count from 1 while indices count from 0, so miniPie1 is miniPies[0] and focusRing6
		// is miniPieFocusRings[5].
		for (int i = 0; i < 6; i++)
		{
			c.miniPies[i] = Obj("miniPie" + (i + 1), custom, typeof(Renderer));
			c.miniPieFocusRings[i] = Obj("focusRing" + (i + 1), custom, typeof(Renderer));
		}

		GameObject editing = c.editCustomViews = Obj("editCustomViews", p);
		c.customEditPie = Obj("customEditPie", editing, typeof(Renderer));
		c.auxInhaleText = Add<SpriteText>("auxInhaleText", editing);
		c.auxInhaleRetainText = Add<SpriteText>("auxInhaleRetainText", editing);
		c.auxExhaleText = Add<SpriteText>("auxExhaleText", editing);
		c.auxExhaleRetainText = Add<SpriteText>("auxExhaleRetainText", editing);

		GameObject create = c.createNewSessionViews = Obj("createNewSessionViews", p);
		GameObject outline = Obj("whiteOutline", create, typeof(Renderer));
		// The text field is nested under whiteOutline and not directly under
		// createNewSessionViews.
		c.customSessionNameTextField = Add<UITextField>("textField", outline);
		c.customSessionNameEntryField = Add<SpriteText>("customSessionNameEntryField", create);
		c.createText = Add<SpriteText>("createText", create);
		c.newSessionText = Add<SpriteText>("newSessionText", create);
		return panel;
	}

	static UIPanel LogPanel(GameObject parent, ServerEventController events)
	{
		UIPanel panel = Add<UIPanel>("logPanel", parent, typeof(LogViewController));
		GameObject p = panel.gameObject;
		LogViewController log = p.GetComponent<LogViewController>();
		log.monthLabel = Add<SpriteText>("monthLabel", p);
		// Two grids of 6 rows by 7 columns, 42 SpriteText children each, named by row digit then
		// column digit, from "00" to "56"; none of them is assigned to a field here.
		foreach (string gridName in new[] { "DayNumbers", "pranayamaCounts" })
		{
			GameObject grid = Obj(gridName, p);
			for (int r = 0; r < 6; r++)
				for (int col = 0; col < 7; col++)
					Obj(r.ToString() + col.ToString(), grid, typeof(SpriteText));
		}
		log.errorText = Obj("errorText", p, typeof(SpriteText));
		log.loadingSprite = Obj("loadingSprite", p, typeof(PackedSprite));
		log.materials = new Material[5];
		// Five materials named lotus0 to lotus4, indexed to match their names.
		for (int i = 0; i < 5; i++) log.materials[i] = new Material { name = "lotus" + i };
		// Starts empty rather than null.
		log.lotuses = new UIButton[0];
		log.serverEventController = events;
		return panel;
	}

	static UIPanel MusicPanel(GameObject parent)
	{
		// Eight links: a label and a value for music and language, and a label and a slider for
		// each volume.
		UIPanel panel = Add<UIPanel>("musicPanel", parent, typeof(MusicViewController));
		GameObject p = panel.gameObject;
		MusicViewController m = p.GetComponent<MusicViewController>();
		m.musicText = Add<SpriteText>("musicText", p);
		m.musicValue = Add<SpriteText>("musicValue", p);
		m.languageText = Add<SpriteText>("languageText", p);
		m.languageValue = Add<SpriteText>("languageValue", p);
		m.foregroundVolText = Add<SpriteText>("foregroundVolText", p);
		m.foregroundVol = Add<UISlider>("foregroundVol", p);
		m.backgroundVolText = Add<SpriteText>("backgroundVolText", p);
		m.backgroundVol = Add<UISlider>("backgroundVol", p);
		return panel;
	}

	static UIPanel InfoPanel(GameObject parent, GameObject stringItemPrefab, GameObject buttonItemPrefab)
	{
		UIPanel panel = Add<UIPanel>("infoPanel", parent, typeof(InfoViewController));
		GameObject p = panel.gameObject;
		InfoViewController info = p.GetComponent<InfoViewController>();
		GameObject selectors = Obj("selectors", p);
		// Every page except videoPanel gets a TextScroller list with up and down buttons.
		UIPanel Page(string name)
		{
			UIPanel page = Add<UIPanel>(name, p);
			if (name != "videoPanel")
			{
				Add<UIScrollList>("TextScroller", page.gameObject);
				Add<UIButton>("scrollUpButton", page.gameObject);
				Add<UIButton>("scrollDownButton", page.gameObject);
			}
			return page;
		}
		// All selectors share one selectors holder, apart from the pages.
		UIStateToggleBtn Selector(string name) { return Add<UIStateToggleBtn>(name, selectors); }
		info.videoPanel = Page("videoPanel"); info.videoSelector = Selector("videoSelector");
		info.pranayamaPanel = Page("pranayamaPanel"); info.pranayamaSelector = Selector("pranayamaSelector");
		info.breathingPanel = Page("breathingPanel"); info.breathingSelector = Selector("breathingSelector");
		info.exercisesPanel = Page("exercisesPanel"); info.exercisesSelector = Selector("exercisesSelector");
		info.musicPanel = Page("musicPanel"); info.musicSelector = Selector("musicSelector");
		info.animationPanel = Page("animationPanel"); info.animationSelector = Selector("animationSelector");
		info.blogPanel = Page("blogPanel"); info.blogSelector = Selector("blogSelector");
		// The blog page gets its own loadingSprite, separate from the panel-level one made below;
		// both use the same name under different parents.
		Obj("loadingSprite", info.blogPanel.gameObject, typeof(PackedSprite));
		info.versionInfo = Add<SpriteText>("versionInfo", p);
		info.demoText = Add<SpriteText>("demoText", p);
		info.loadingSprite = Obj("loadingSprite", p, typeof(PackedSprite));
		info.stringItemPrefab = stringItemPrefab;
		info.buttonItemPrefab = buttonItemPrefab;
		return panel;
	}
}
