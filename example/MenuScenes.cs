// Scene data for the Splash and Menu scenes: the objects the scripts find by name, the inspector
// values they index, and each button wired to the method its name says.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
	/// <summary>
	/// Panels are built at local x OffScreenX, and SharedPanels gives the menu both values as its
	/// on- and off-screen positions.
	/// </summary>
	public const float OnScreenX = 0, OffScreenX = 1500;
	/// <summary>Levels are built for mobile: taps and drags become touches.</summary>
	public static bool mobile;

	public static void Register()
	{
		// Each name maps to the method that builds that scene's objects; the Loading scene is just
		// one LoadingScreen object.
		Host.RegisterScene("Splash", Splash);
		Host.RegisterScene("Menu", Menu);
		Host.RegisterScene("Level", Level);
		Host.RegisterScene("LevelSelect", LevelSelect);
		Host.RegisterScene("Loading", () => Build.Obj("LoadingScreen", null, typeof(LoadingScreen)));
		Host.RegisterScene("LoadingProgress", LoadingProgress);
		Host.RegisterScene("TweenSamples", TweenSamples);
		// Points is handed to Host.Asset here, once at registration, and the result is registered
		// under the name Points.
		Host.RegisterResource("Points", Host.Asset(Points));
	}

	static void Splash()
	{
		Build.Obj("SplashScreen", null, typeof(SplashSceneScript));
		Build.Obj("StatTracker", null, typeof(MenuAndStats));
		// The AudioSource and AudioManager share one object.
		AudioManager audio = Build.Obj("AudioManager", null, typeof(AudioSource), typeof(AudioManager)).GetComponent<AudioManager>();
		// Clip counts: six sound effects, four game effects and three music tracks, each numbered
		// from 1.
		audio.soundEffects = Build.Clips("Effect", 6);
		audio.gameEffects = Build.Clips("GameEffect", 4);
		audio.musicTracks = Build.Clips("Track", 3);
		// The source starts on musicTracks[0], the clip named Track1.
		audio.GetComponent<AudioSource>().clip = audio.musicTracks[0];
		Build.Obj("AdHandler", null, typeof(AdHandler));
	}

	static void Menu()
	{
		Camera camera = Build.MainCamera(typeof(FacebookManager), typeof(MenuScript));
		// At z = -10 the camera, facing +z by default, has the MenuCube at the origin ten units
		// ahead.
		camera.transform.position = new Vector3(0, 0, -10);
		MenuScript menu = camera.GetComponent<MenuScript>();
		FacebookManager facebook = camera.GetComponent<FacebookManager>();
		Build.EventSystem();
		// The canvas gets only a RectTransform; Build.Ui adds nothing when no types are given.
		Transform canvas = Build.Ui("MenuCanvas", null).transform;
		SharedPanels(menu, canvas);
		menu.puzzleCube = Build.Obj("MenuCube", null, typeof(MeshRenderer));

		KubitColorChange title = Build.Ui("Title", canvas, typeof(KubitColorChange)).GetComponent<KubitColorChange>();
		title.colors = Build.Colors(6);
		title.changeTime = 1;
		// Five letter Texts under the title, TitleLetter1 to TitleLetter5, with six colours and a
		// change time of 1.
		title.letters = Enumerable.Range(1, 5).Select(i => Build.Label("TitleLetter" + i, title.transform)).ToArray();
		Build.Ui("LifeTimer", canvas, typeof(Text), typeof(TimerScript));

		// The order fixes the indices of mainScreenButtons: 0 is ChallengeButton, which calls
		// StartEndless, 1 is LevelsButton calling StartTimed, 2 is StoryButton calling
		// LoadLevelSelect; only the GameObjects are kept.
		menu.mainScreenButtons = new[] {
			Build.Button("ChallengeButton", canvas, menu.StartEndless),
			Build.Button("LevelsButton", canvas, menu.StartTimed),
			Build.Button("StoryButton", canvas, menu.LoadLevelSelect),
			Build.Button("OptionsButton", canvas, menu.ShowOptionsPanel),
			Build.Button("HighScoresButton", canvas, menu.ShowHighScorePanel),
			Build.Button("InfoButton", canvas, menu.ShowInfoPanel),
			Build.Button("AchievementsButton", canvas, menu.ShowAchievementsPanel),
			Build.Button("ShareButton", canvas, facebook.Share),
		}.Select(b => b.gameObject).ToArray();
		// Both login buttons call the same facebook.Login.
		menu.fbButton = Build.Button("LoginButton", canvas, facebook.Login).gameObject;
		menu.fbButton2 = Build.Button("LoginButton2", canvas, facebook.Login).gameObject;

		facebook.ScrollScoreList = Build.Ui("ScrollScoreList", canvas);
		// The score entry template has no parent and three children, FriendName, FriendScore and
		// FriendAvatar.
		facebook.ScoreEntryPanel = Host.Asset(() =>
		{
			GameObject entry = Build.Ui("ScoreEntryPanel", null);
			Build.Label("FriendName", entry.transform);
			Build.Label("FriendScore", entry.transform);
			Build.Picture("FriendAvatar", entry.transform);
			return entry;
		});

		// Kept as the Image on the panel, not the GameObject; Stats and HighScores are its
		// children.
		Image scores = Build.Panel("HighScorePanel", canvas, OffScreenX, typeof(Image)).GetComponent<Image>();
		menu.highScorePanel = scores;
		menu.stats = Build.Ui("Stats", scores.transform);
		menu.highScore = Build.Ui("HighScores", scores.transform);
		menu.statsButton = Build.Button("StatsTabButton", scores.transform, menu.ShowStats);
		menu.highScoreButton = Build.Button("HighScoresTabButton", scores.transform, menu.ShowHighScores);
		// Each name is looked up with Type.GetField, which finds only public fields, and set to a
		// label named with the first letter raised, so challengeHighScoreText gets a Text named
		// ChallengeHighScoreText under HighScores; a name with no such field gives null and
		// SetValue then throws.
		foreach (string field in new[] { "challengeHighScoreText", "challengeHighCubeCountText", "challengeHighComboText", "challengeLastScoreText",
			"challengeLastCubeCountText", "challengeLastComboText", "levelsHighScoreText", "levelsHighLevelText", "levelsHighComboText",
			"levelsLastScoreText", "levelsLastLevelText", "levelsLastComboText" })
			typeof(MenuScript).GetField(field).SetValue(menu, Build.Label(char.ToUpper(field[0]) + field.Substring(1), menu.highScore.transform));
		Build.Button("HighScoreBackButton", scores.transform, menu.HideHighScorePanel);
	}

	/// <summary>Buttons named 1 to 8, each setting the story level and then loading it, and the current level's Text.</summary>
	static void LevelSelect()
	{
		Build.EventSystem();
		LevelSelect select = Build.Ui("LevelSelectCanvas", null, typeof(LevelSelect)).GetComponent<LevelSelect>();
		// CurrentLevel starts at 1 and is not stored in a field.
		Build.Label("CurrentLevel", select.transform, "1");
		for (int i = 1; i <= 8; i++)
		{
			// Buttons are named 1 to 8; Build.Button adds SetStoryLevel as the first listener and
			// LoadLevel is added after it.
			Button button = Build.Button(i.ToString(), select.transform, select.SetStoryLevel);
			button.onClick.AddListener(select.LoadLevel);
		}
	}

	/// <summary>The progress loading screen: percentage, ready, next and previous tip buttons, the tips and the level to load.</summary>
	static void LoadingProgress()
	{
		Build.EventSystem();
		TestLoadingScreen loading = Build.Obj("LoadingController", null, typeof(TestLoadingScreen)).GetComponent<TestLoadingScreen>();
		Transform canvas = Build.Ui("LoadingCanvas", null).transform;
		// Level is one of the scene names Register maps.
		loading.levelToLoad = "Level";
		loading.loadingPercentageText = Build.Label("LoadingPercentage", canvas, "0%");
		loading.tipText = Build.Label("TipText", canvas);
		loading.tips = new[] { "Slide pieces into the empty slot.", "Runs of three clear.", "Quick clears raise the multiplier.", "Bricks crack, then break." };
		loading.readyButton = Build.Button("ReadyButton", canvas, loading.PressedReady).gameObject;
		// The ready button starts hidden; the tip buttons step through tips by +1 and -1.
		loading.readyButton.SetActive(false);
		loading.nextButton = Build.Button("NextTipButton", canvas, () => loading.ChangeTipText(1)).gameObject;
		loading.previousButton = Build.Button("PreviousTipButton", canvas, () => loading.ChangeTipText(-1)).gameObject;
	}

	/// <summary>The tween samples: one object moving, one turning, and the info labels.</summary>
	static void TweenSamples()
	{
		Build.MainCamera().transform.position = new Vector3(0, 0, -10);
		Build.Obj("MovingSample", null, typeof(MeshRenderer), typeof(MoveSample));
		// The rotating sample stands 2 units above the moving one, which stays at the origin.
		Build.Obj("RotatingSample", null, typeof(MeshRenderer), typeof(RotateSample)).transform.position = new Vector3(0, 2, 0);
		Build.Obj("SampleInfo", null, typeof(SampleInfo));
	}

	static GameObject Points()
	{
		GameObject points = Build.Ui("Points", null, typeof(Text), typeof(Points));
		Points script = points.GetComponent<Points>();
		// Values for the Points template registered in Register.
		script.distanceToPan = 1;
		script.moveSpeed = 0.05f;
		script.fadeSpeed = 0.05f;
		return points;
	}

	/// <summary>The panels the Menu and a Level share: options, confirm, earn more lives, info and achievements.</summary>
	static void SharedPanels(MenuScript menu, Transform canvas)
	{
		// (0, 0) on screen and (1500, 0) off screen, matching the x every panel here is built at.
		menu.menuPanelOnScreenPosition = new Vector2(OnScreenX, 0);
		menu.menuPanelOffScreenPosition = new Vector2(OffScreenX, 0);
		// Blank mute and unmute sprites; both toggle buttons then swap their Build.Button blank
		// for the unmute one.
		menu.toggleMuteImage = Build.Blank("Mute");
		menu.toggleUnMuteImage = Build.Blank("UnMute");

		Transform options = (menu.optionsMenuPanel = Build.Panel("OptionsPanel", canvas, OffScreenX)).transform;
		// The slider's new value v is not passed on; each change calls the menu's getter instead.
		Build.Slider("SoundEffectVolumeSlider", options, v => menu.GetSoundEffectVolume());
		Build.Slider("MusicVolumeSlider", options, v => menu.GetMusicVolume());
		menu.musicToggleMuteButton = Build.Button("MusicToggleMute", options, menu.ToggleMusicMute);
		menu.musicToggleMuteButton.GetComponent<Image>().sprite = menu.toggleUnMuteImage;
		menu.soundToggleMuteButton = Build.Button("SoundToggleMute", options, menu.ToggleSoundMute);
		menu.soundToggleMuteButton.GetComponent<Image>().sprite = menu.toggleUnMuteImage;
		Build.Button("NextTrackButton", options, () => menu.ChangeSongIndex(1));
		Build.Button("PreviousTrackButton", options, () => menu.ChangeSongIndex(-1));
		// The track label is only named, not kept in a field.
		Build.Label("TrackNumber", options, "Track 1");
		// ColorBlindAssistToggle holds the Text inside the button, not the button; a click passes
		// true.
		menu.ColorBlindAssistToggle = Build.Label("ColorBlindAssistText", Build.Button("ColorBlindAssistButton", options, () => menu.ToggleColorBlindAssist(true)).transform);
		Build.Button("OptionsBackButton", options, menu.HideOptionsPanel);

		Transform confirm = (menu.confirmPromptPanel = Build.Panel("ConfirmPromptPanel", canvas, OffScreenX)).transform;
		// Quit and cancel are the only buttons on the confirm prompt.
		Build.Button("QuitButton", confirm, menu.QuitGame);
		Build.Button("CancelQuitButton", confirm, menu.HideConfirmPrompt);

		Transform lives = (menu.earnMoreLivesPanel = Build.Panel("EarnMoreLivesPanel", canvas, OffScreenX)).transform;
		// The earn-lives panel offers the reward ad or a way back.
		Build.Button("WatchAdButton", lives, menu.ShowRewardAd);
		Build.Button("EarnMoreLivesBackButton", lives, menu.HideEarnMoreLivesPanel);

		Transform info = (menu.infoMenuPanel = Build.Panel("InfoPanel", canvas, OffScreenX)).transform;
		// Credits and terms are labels stored by their GameObjects, beside the buttons that show
		// them.
		menu.credits = Build.Label("Credits", info, "Credits").gameObject;
		menu.terms = Build.Label("TermsOfUse", info, "Terms of Use").gameObject;
		menu.creditsButton = Build.Button("CreditsButton", info, menu.ShowCredits);
		menu.termsButton = Build.Button("TermsButton", info, menu.ShowTermsOfUse);
		Build.Button("InfoBackButton", info, menu.HideInfoPanel);

		// The achievements panel holds nothing but its back button.
		menu.achievementsPanel = Build.Panel("AchievementsPanel", canvas, OffScreenX);
		Build.Button("AchievementsBackButton", menu.achievementsPanel.transform, menu.HideAchievementsPanel);
	}
}
