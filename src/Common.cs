/*
 * Holds the game's global state in static members: audio settings, the current level and pack,
 * score, crystals, lives, freezes and block statistics, most of them mirrored to PlayerPrefs. The
 * static constructor runs Init, which takes the level number from the loaded scene name and loads
 * audio, currency, lives and preference values from storage. Counters change through Add/Remove
 * methods that check the amount and raise the matching event with the change and the new total,
 * and Save methods write them back. SaveStatsAtLevelStart takes a snapshot that ReloadLevel
 * restores. Level numbers are global across packs, and each pack's offset is the sum of the
 * earlier packs' counts in LevelsCountDict.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public static class Common
{
	#region Constants

	/// <summary>
	/// Time scale the GamePhase setter uses for Pause and Tutorial; it is very small but not zero.
	/// </summary>
	public const float PauseTimeScale = 0.0000001f;

	#endregion

	#region Fields

	private static bool _sound = true;
	private static bool _music = true;
	private static GamePhase _gamePhase;

	public static Queue<BonusType> BonusQueue = new Queue<BonusType>();
	private static int _currentLevel;

	/// <summary>
	/// -1 means the total has not been computed yet; GlobalScore and GlobalScoreAdd recompute it
	/// from the saved per-level scores when they find a negative value.
	/// </summary>
	private static int _globalScore = -1;

	/// <summary>
	/// Level counts per pack in enum order. UpdateCurrentLevelPack walks this order to map a global
	/// level number to a pack, and the offsets are sums of the earlier entries, e.g. WorldTowers
	/// starts after 60 + 21 = 81 levels.
	/// </summary>
	public static Dictionary<LevelPack, int> LevelsCountDict = new Dictionary<LevelPack, int>
	{
		{LevelPack.General, 60},
		{LevelPack.USATowers, 21},
		{LevelPack.WorldTowers, 24},
		{LevelPack.MoreLevels, 0},
		{LevelPack.FullVersion, 0}
	};

	/// <summary>
	/// Only copied into LevelsCountLite when CurrentLevelPack is set; it does not affect offsets or
	/// pack lookup.
	/// </summary>
	public static Dictionary<LevelPack, int> LevelsCountDictLite = new Dictionary<LevelPack, int>
	{
		{LevelPack.General, 21},
		{LevelPack.USATowers, 3},
		{LevelPack.WorldTowers, 3},
		{LevelPack.MoreLevels, 0},
		{LevelPack.FullVersion, 0}
	};

	private static LevelPack _currentLevelPack;
	private static int _recommendedSocials;
	private static float _soundLevel = 0.5f;
	private static float _musicLevel = 0.5f;
	/// <summary>
	/// Lives are kept in two parts: Lives sums them, and DecreaseLives spends collected lives
	/// before purchased ones.
	/// </summary>
	private static int _collectedLives;
	private static int _purchasedLives;
	/// <summary>
	/// The fields ending in AtLevelStart are filled by SaveStatsAtLevelStart and read back by
	/// ReloadLevel.
	/// </summary>
	private static int _collectedLivesAtLevelStart;
	private static int _purchasedLivesAtLevelStart;
	private static int _scoreAtLevelStart;
	private static int _currentLevelCrystalAtLevelStart;
	private static int _currentLevelLivesAtLevelStart;
	private static int _freezeAtLevelStart;
	private static int _purchasedCrystals;
	private static int _collectedCrystals;
	private static int _collectedCrystalsAtLevelStart;
	/// <summary>
	/// Read by the GamePhase setter so that during play the freeze button is hidden while a freeze
	/// is active.
	/// </summary>
	public static bool IsFreeze;

	#endregion

	#region Statistics

	private static int _totalBlueBlocksBroken;
	private static int _totalRedBlocksBroken;

	#endregion

	/// <summary>
	/// Runs on first access to any member, so every PlayerPrefs load in Init happens before the
	/// first read of any value.
	/// </summary>
	static Common()
	{
		Init();
	}

	#region Public Properties

	public static string Guid { get; private set; }

	/// <summary>
	/// Turning sound off stops playing sounds at once; turning it on only sets the flag.
	/// SaveAudioPreferences persists it.
	/// </summary>
	public static bool Sound
	{
		set
		{
			_sound = value;
			if (!value)
			{
				Audio.StopSounds();
			}
		}

		get { return _sound; }
	}

	/// <summary>
	/// The volume is pushed to Audio only when an Audio instance exists; otherwise the value is
	/// only stored.
	/// </summary>
	public static float SoundLevel
	{
		set
		{
			_soundLevel = value;
			if (Audio.Instance != null)
			{
				Audio.SetSoundsVolume(value);
			}
		}

		get { return _soundLevel; }
	}

	/// <summary>
	/// Volume is set from MusicLevel before playback changes. Turning music on resumes only when
	/// the track is not already playing, so it is not restarted; turning it off pauses it.
	/// </summary>
	public static bool Music
	{
		set
		{
			_music = value;
			if (Audio.Instance != null)
			{
				Audio.Instance.audio.volume = MusicLevel;
				if (value)
				{
					if (!Audio.Instance.audio.isPlaying)
					{
						Audio.Instance.audio.Play();
					}
				}
				else
				{
					Audio.Instance.audio.Pause();
				}
			}
		}

		get { return _music; }
	}

	public static float MusicLevel
	{
		set
		{
			_musicLevel = value;
			if (Audio.Instance != null)
			{
				Audio.Instance.audio.volume = _musicLevel;
			}
		}

		get { return _musicLevel; }
	}

	/// <summary>
	/// Packs other than General use 8 debris instead of 10, and DebrisAiCount gives 2 instead of 3.
	/// </summary>
	public static int DebrisCount
	{
		get { return IsComplexLevelPack ? 8 : 10; }
	}

	public static int DebrisAiCount
	{
		get { return IsComplexLevelPack ? 2 : 3; }
	}

	public static bool QuizEnabled { get; set; }

	public static bool Transparency { get; set; }

	public static float TransparencyLevel { get; set; }

	public static int Lives
	{
		get { return _collectedLives + _purchasedLives; }
	}

	public static int CollectedLives
	{
		get { return _collectedLives; }
	}

	public static int CollectedCrystals
	{
		get { return _collectedCrystals; }
	}

	/// <summary>
	/// Play restores normal time, enables FPS and the HUD and shows the freeze button unless a
	/// freeze is active. Pause and Tutorial nearly stop time and hide both. Any other phase is
	/// stored without touching time or the HUD.
	/// </summary>
	public static GamePhase GamePhase
	{
		set
		{
			switch (value)
			{
				case GamePhase.Play:
					FPS.Enabled = true;
					Time.timeScale = 1;
					HUDUI.Enabled = true;
					HUDUI.SetFreezeButtonVisibility(!IsFreeze);
					break;
				case GamePhase.Pause:
				case GamePhase.Tutorial:
					FPS.Enabled = false;
					Time.timeScale = PauseTimeScale;
					HUDUI.Enabled = false;
					HUDUI.SetFreezeButtonVisibility(false);
					break;
			}
			_gamePhase = value;
		}

		get { return _gamePhase; }
	}

	public static BonusEffecting BonusEffecting { get; set; }

	public static int CurrentLevelFalls { get; set; }

	/// <summary>
	/// The setter takes a level number within the current pack and adds LevelPackOffset, e.g. with
	/// USATowers (offset 60) setting 5 loads global level 65. The pack is then derived again from
	/// the global number, so a value above the pack's count moves to a later pack.
	/// </summary>
	public static int CurrentLevel
	{
		set
		{
			LoadCurrenLevelAndPack(LevelPackOffset + value);
		}
		get { return _currentLevel; }
	}

	public static bool CurrentLevelQuizAsked { get; set; }

	public static bool CurrentLevelShowTransparency { get; set; }

	public static int CurrentLevelWithOffset { get; private set; }

	public static string CurrentLevelString
	{
		// Three-digit zero-padded global number, e.g. 7 gives "Level007".
		get { return string.Format("Level{0:000}", CurrentLevelWithOffset); }
	}

	public static int GlobalScore
	{
		// Computed lazily on first read, while the field is still -1.
		get
		{
			if (_globalScore == -1)
			{
				RecalcGlobalScore();
			}

			return _globalScore;
		}
	}

	public static int CurrentLevelScore { get; set; }

	public static bool CurrentLevelIsFirstTime { get; set; }

	public static bool ShownZoomHelp { get; set; }

	public static LevelPack CurrentLevelPack
	{
		get
		{
			return _currentLevelPack;
		}
		// Also updates LevelsCount, LevelsCountLite and LevelPackOffset. MoreLevels and
		// FullVersion have no case, so the offset keeps its previous value.
		set
		{
			_currentLevelPack = value;
			LevelsCount = LevelsCountDict[_currentLevelPack];
			LevelsCountLite = LevelsCountDictLite[_currentLevelPack];
			switch (_currentLevelPack)
			{
				case LevelPack.General:
					LevelPackOffset = 0;
					break;
				case LevelPack.USATowers:
					LevelPackOffset = LevelsCountDict[LevelPack.General];
					break;
				case LevelPack.WorldTowers:
					LevelPackOffset = LevelsCountDict[LevelPack.General] + LevelsCountDict[LevelPack.USATowers];
					break;

			}
		}
	}

	/// <summary>
	/// Converts a pack-relative level to a global one, e.g. WorldTowers level 3 gives 3 + 60 + 21 =
	/// 84. Packs without a case return the number unchanged.
	/// </summary>
	public static int LevelPack2LevelNumber(LevelPack pack, int levelNumber)
	{
		switch (pack)
		{
			case LevelPack.General:
				return levelNumber;
			case LevelPack.USATowers:
				return levelNumber + LevelsCountDict[LevelPack.General];
			case LevelPack.WorldTowers:
				return levelNumber + LevelsCountDict[LevelPack.General] + LevelsCountDict[LevelPack.USATowers];
			default:
				return levelNumber;
		}
	}

	public static bool IsLevelPackAvailable(LevelPack levelPack)
	{
		// General is always available; other packs need their "{pack}_LevelPack" key set to 1.
		return levelPack == LevelPack.General || PlayerPrefs.GetInt(string.Format("{0}_LevelPack", levelPack)) == 1;
	}

	/// <summary>
	/// Also writes 0 stars for the pack's first global level, e.g. USATowers writes "61_Stars".
	/// </summary>
	public static void SetLevelPackAvailable(LevelPack levelPack)
	{
		PlayerPrefs.SetInt(string.Format("{0}_LevelPack", levelPack), 1);
		PlayerPrefs.SetInt(string.Format("{0}_Stars", LevelPack2LevelNumber(levelPack, 1)), 0);
	}

	/// <summary>
	/// Writes 0 stars only for levels that have no stars key, so existing star counts stay. It then
	/// marks every LevelPack value available and sets the unlock flag.
	/// </summary>
	public static void UnlockAllLevelsAndPacks()
	{
		for (var i = 1; i <= Constants.Game.WholeLevelsCount; i++)
		{
			if (PlayerPrefs.GetInt(string.Format("{0}_Stars", i), -1) == -1)
			{
				PlayerPrefs.SetInt(string.Format("{0}_Stars", i), 0);
			}
		}
		
		foreach (LevelPack levelPack in Enum.GetValues(typeof(LevelPack)).Cast<LevelPack>())
		{
			SetLevelPackAvailable(levelPack);
		}

		IsLevelsUnlocked = true;
	}

	/// <summary>
	/// A missing key reads as 1, so ads are on by default. Turning them off also destroys the
	/// existing ads manager.
	/// </summary>
	public static bool ShowAds
	{
		get
		{
			return PlayerPrefs.GetInt("ShowAds", 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("ShowAds", value ? 1 : 0);
			if (!value && AdsManager.Instance != null)
			{
				AdsManager.Instance.Destroy();
			}
		}
	}

	public static int LevelsCount { get; set; }

	public static int LevelsCountLite { get; set; }

	public static int LevelPackOffset { get; set; }

	/// <summary>
	/// Pack1 is simplified for better understanding of game's basics
	/// </summary>
	public static bool IsComplexLevelPack { get { return CurrentLevelPack != LevelPack.General; } }

	/// <summary>
	/// Every assignment is written to PlayerPrefs at once.
	/// </summary>
	public static int RecommendedSocials
	{
		get { return _recommendedSocials; }
		set
		{
			_recommendedSocials = value;
			SaveRecommendedSocials();
		}
	}

	public static int Crystals
	{
		get { return _collectedCrystals + _purchasedCrystals; }
	}

	public static int CurrentLevelCrystals { get; set; }

	public static int CurrentLevelLives { get; set; }

	/// <summary>
	/// Lives at the beginning of the level without falling and with initial freeze
	/// </summary>
	public static int CurrentLevelLivesInitial { get; set; }

	public static event Action<int, int> CrystalChanged;
	public static event Action<int, int> FreezeChanged;
	public static event Action<int, int> LivesChanged;
	public static event Action<int, int> ScoreChanged;

	/// <summary>
	/// Amounts below 1 throw ArgumentException. The new total is not saved until SaveCrystalsCount
	/// runs.
	/// </summary>
	public static void AddCollectedCrystals(int amount)
	{
		if (amount < 1)
		{
			throw new ArgumentException("Incorrect crystals amount", "amount");
		}

		_collectedCrystals += amount;
		DoCrystalChanged(amount, Crystals);
	}

	public static void AddPurchasedCrystals(int amount)
	{
		if (amount < 1)
		{
			throw new ArgumentException("Incorrect crystals amount", "amount");
		}

		_purchasedCrystals += amount;
		DoCrystalChanged(amount, Crystals);
	}

	/// <summary>
	/// Per-level crystals are keyed by the global level number, and a missing key reads as 0.
	/// </summary>
	public static void LoadCrystalsCount()
	{
		CurrentLevelCrystals = PlayerPrefs.GetInt(string.Format("CurrentLevelCrystals_{0}", CurrentLevelWithOffset), 0);
		_collectedCrystals = PlayerPrefs.GetInt("CollectedCrystals");
		_purchasedCrystals = PlayerPrefs.GetInt("PurchasedCrystals");
	}
	
	/// <summary>
	/// The amount comes from collected crystals first, and any shortfall from purchased ones; e.g.
	/// collected 3, purchased 10, remove 5 gives collected -2, so purchased becomes 8 and collected
	/// 0. Unlike the Add methods, this saves at once.
	/// </summary>
	public static void RemoveCrystals(int amount)
	{
		if (amount < 1)
		{
			throw new ArgumentException("Incorrect crystals amount", "amount");
		}
		if (Crystals - amount < 0)
		{
			throw new InvalidOperationException("Negative crystal count");
		}

		_collectedCrystals -= amount;
		if (_collectedCrystals < 0)
		{
			_purchasedCrystals += _collectedCrystals;
			_collectedCrystals = 0;
		}
		SaveCrystalsCount();
		DoCrystalChanged(-amount, Crystals);
	}

	public static void SaveCrystalsCount()
	{
		PlayerPrefs.SetInt("CollectedCrystals", _collectedCrystals);
		PlayerPrefs.SetInt("PurchasedCrystals", _purchasedCrystals);
	}

	public static bool IsLevelsUnlocked
	{
		get
		{
			return PlayerPrefs.GetInt("UnlockAllLevels") == 1;
		}
		set
		{
			PlayerPrefs.SetInt("UnlockAllLevels", value ? 1 : 0);
		}
	}

	public static int Freezes { get; private set; }

	/// <summary>
	/// Amounts below 1 throw; the count is saved only by SaveFreezesCount.
	/// </summary>
	public static void AddFreezes(int amount)
	{
		if (amount < 1)
		{
			throw new ArgumentException("Incorrect freezes amount", "amount");
		}
		Freezes += amount;
		DoFreezeChanged(amount, Freezes);
	}

	public static void LoadFreezesCount()
	{
		Freezes = PlayerPrefs.GetInt("Freezes");
	}
	
	/// <summary>
	/// Throws InvalidOperationException when no freezes remain, so callers must check Freezes
	/// first.
	/// </summary>
	public static void RemoveFreeze()
	{
		if (Freezes < 1)
		{
			throw new InvalidOperationException("Freezes");
		}
		Freezes--;
		DoFreezeChanged(-1, Freezes);
	}

	public static void SaveFreezesCount()
	{
		// Writes only when the stored value differs from the current count.
		if (PlayerPrefs.GetInt("Freezes") != Freezes)
		{
			PlayerPrefs.SetInt("Freezes", Freezes);
		}
	}

	public static int BlueBlocksBroken { get; set; }

	/// <summary>
	/// The running totals persist on every set; the per-level BlueBlocksBroken and RedBlocksBroken
	/// counts are not saved here.
	/// </summary>
	public static int TotalBlueBlocksBroken
	{
		get { return _totalBlueBlocksBroken; }
		set
		{
			_totalBlueBlocksBroken = value;
			PlayerPrefs.SetInt("TotalBlueBlocksBroken", value);
		}
	}

	public static int RedBlocksBroken { get; set; }

	public static int TotalRedBlocksBroken
	{
		get { return _totalRedBlocksBroken; }
		set
		{
			_totalRedBlocksBroken = value;
			PlayerPrefs.SetInt("TotalRedBlocksBroken", value);
		}
	}
	/// <summary>
	/// Must run when a level begins, before play changes any counter, because ReloadLevel restores
	/// exactly these values. Reading GlobalScore forces a recompute if the total is not yet known.
	/// </summary>
	public static void SaveStatsAtLevelStart()
	{
		_scoreAtLevelStart = GlobalScore;
		SaveCrystalStatsAtLevelStart();
		_currentLevelCrystalAtLevelStart = CurrentLevelCrystals;
		_currentLevelLivesAtLevelStart = CurrentLevelLives;
		_freezeAtLevelStart = Freezes;
		_collectedLivesAtLevelStart = _collectedLives;
		_purchasedLivesAtLevelStart = _purchasedLives;

	}

	/// <summary>
	/// Kept apart so the crystal baseline can be taken again on its own.
	/// </summary>
	public static void SaveCrystalStatsAtLevelStart()
	{
		_collectedCrystalsAtLevelStart = _collectedCrystals;
	}

	public static void AddPurchasedLives(int amount)
	{
		if (amount < 1)
		{
			throw new ArgumentException("Incorrect lives amount", "amount");
		}

		_purchasedLives += amount;
		DoLivesChanged(amount, Lives);
	}

	/// <summary>
	/// Ignored outside Play. ScoreX2 doubles the points before they are added, e.g. 50 becomes 100.
	/// </summary>
	public static void AddScore(int value)
	{
		if (GamePhase != GamePhase.Play) { return; }

		if (BonusEffecting == BonusEffecting.ScoreX2)
		{
			value *= 2;
		}
		CurrentLevelScore += value;
		// The total is the saved score plus this level's score, as the HUD shows it.
		DoScoreChanged(value, GlobalScore + CurrentLevelScore);
	}

	/// <summary>
	/// Does nothing once no lives remain, so it cannot bring a player back after game over. The
	/// value goes to collected lives, and its sign is not checked.
	/// </summary>
	public static void AddLives(int value)
	{
		if (Lives <= 0) return;
		_collectedLives += value;
		DoLivesChanged(value, Lives);
	}

	/// <summary>
	/// Counts only during Play. Each call adds a fall and spends one collected life, or a purchased
	/// one if none are collected; e.g. collected 0 and purchased 1 leaves Lives at 0, which calls
	/// GameOver instead of raising LivesChanged.
	/// </summary>
	public static void DecreaseLives()
	{
		if (GamePhase != GamePhase.Play) { return; }
		CurrentLevelFalls++;
		if (_collectedLives > 0)
		{
			_collectedLives--;
		}
		else if (_purchasedLives > 0)
		{
			_purchasedLives--;
		}
		if (Lives < 1)
		{
			Main.Instance.GameOver();
		}
		else
		{
			DoLivesChanged(-1, Lives);
		}
	}

	/// <summary>
	/// Each Do helper raises its event only when it has subscribers.
	/// </summary>
	private static void DoCrystalChanged(int amount, int total)
	{
		if (CrystalChanged != null)
		{
			CrystalChanged.Invoke(amount, total);
		}
	}

	private static void DoFreezeChanged(int amount, int total)
	{
		if (FreezeChanged != null)
		{
			FreezeChanged.Invoke(amount, total);
		}
	}

	private static void DoLivesChanged(int amount, int total)
	{
		if (LivesChanged != null)
		{
			LivesChanged.Invoke(amount, total);
		}
	}

	private static void DoScoreChanged(int amount, int total)
	{
		if (ScoreChanged != null)
		{
			ScoreChanged.Invoke(amount, total);
		}
	}

	public static void DrawOutline(Rect position, string text, ref GUIStyle style, Color outColor, Color inColor)
	{
		DrawOutline(position, text, ref style, outColor, inColor, null);
	}
	/// <summary>
	/// Draws text outline.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="text">Text.</param>
	/// <param name="style">Style.</param>
	/// <param name="outColor">Out color.</param>
	/// <param name="inColor">In color.</param>
	public static void DrawOutline(Rect position, string text, ref GUIStyle style, Color outColor, Color inColor, Font font)
	{
		GUIStyle oldStyle = style;
		if (font != null)
		{
			style.font = font;
		}
		style.normal.textColor = outColor;

		// Rect is a struct, so these shifts only change the local copy. The text is drawn one
		// pixel left, right, up and down in outColor, then once at the original spot in inColor on
		// top.
		position.x--;
		GUI.Label(position, text, style);
		position.x += 2;
		GUI.Label(position, text, style);
		position.x--;
		position.y--;
		GUI.Label(position, text, style);
		position.y += 2;
		GUI.Label(position, text, style);
		position.y--;

		style.normal.textColor = inColor;
		GUI.Label(position, text, style);

		style = oldStyle;
	}

	/// <summary>
	/// Recomputes from storage first if the total is still unknown, then adds the value to the
	/// cached total.
	/// </summary>
	public static void GlobalScoreAdd(int value)
	{
		if (_globalScore < 0)
		{
			RecalcGlobalScore();
		}
		_globalScore += value;
	}

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	private static void Init()
	{
		// Runs only when no level is set yet. The scene name is stripped of "Level" and parsed,
		// e.g. "Level012" gives 12; a scene whose name does not parse gives 0 and leaves the level
		// unset.
		if (CurrentLevelWithOffset < 1)
		{
			int current;
			int.TryParse(Application.loadedLevelName.Replace("Level", String.Empty), out current);
			if (current > 0)
			{
				LoadCurrenLevelAndPack(current);
			}
		}
		CurrentLevelShowTransparency = true;
		LoadAudioPreferences();
		LoadCrystalsCount();
		LoadFreezesCount();
		LoadLivesCount();
		LoadRecommendedSocials();
		LoadPreferences();
		OnLevelLoad();
	}

	/// <summary>
	/// Reloads crystal counts and the per-level lives keyed by the global level, and resets the
	/// per-level quiz and transparency flags.
	/// </summary>
	public static void OnLevelLoad()
	{
		LoadCrystalsCount();
		CurrentLevelQuizAsked = false;
		CurrentLevelShowTransparency = true;
		CurrentLevelLives = PlayerPrefs.GetInt(string.Format("CurrentLevelLives_{0}", CurrentLevelWithOffset), 0);
		CurrentLevelLivesInitial = PlayerPrefs.GetInt(string.Format("CurrentLevelLivesInitial_{0}", CurrentLevelWithOffset), 0);
	}

	public static void OnLevelClose()
	{
		SaveCrystalsCount();
		SaveLivesCount();
		SaveFreezesCount();
	}

	/// <summary>
	/// The volumes are loaded before the on/off flags because the Music setter applies MusicLevel
	/// as the volume.
	/// </summary>
	public static void LoadAudioPreferences()
	{
		SoundLevel = PlayerPrefs.GetFloat("SoundLevel", 0.5f);
		MusicLevel = PlayerPrefs.GetFloat("MusicLevel", 0.5f);
		Sound = PlayerPrefs.GetInt("Sound", 1) == 1;
		Music = PlayerPrefs.GetInt("Music", 1) == 1;
	}
	public static void LoadPreferences()
	{
		QuizEnabled = PlayerPrefs.GetInt("QuizEnabled", 1) == 1;
		// The default transparency level depends on the device: 0.5 on desktop, 0.75 on a powerful
		// device, 1 otherwise; any value below 1 turns Transparency on.
		if (DeviceInfo.IsDesktop)
		{
			TransparencyLevel = PlayerPrefs.GetFloat("TransparencyLevel", 0.5f);
		}
		else if (DeviceInfo.IsPowerfulDevice)
		{
			TransparencyLevel = PlayerPrefs.GetFloat("TransparencyLevel", 0.75f);
		}
		else
		{
			TransparencyLevel = PlayerPrefs.GetFloat("TransparencyLevel", 1f);
		}
		Transparency = TransparencyLevel < 1;
		_totalBlueBlocksBroken = PlayerPrefs.GetInt("TotalBlueBlocksBroken");
		_totalRedBlocksBroken = PlayerPrefs.GetInt("TotalRedBlocksBroken");
	}

	/// <summary>
	/// Loads the curren level and pack.
	/// </summary>
	public static void LoadCurrenLevelAndPack(int levelNWithOffset)
	{
		// The pack must be updated first so LevelPackOffset matches before the subtraction, e.g.
		// 70 selects USATowers and gives level 10. Values above WholeLevelsCount throw.
		UpdateCurrentLevelPack(levelNWithOffset);
		_currentLevel = levelNWithOffset - LevelPackOffset;
		CurrentLevelWithOffset = levelNWithOffset;
	}

	public static void LoadLivesCount()
	{
		_collectedLives = PlayerPrefs.GetInt("CollectedLives");
		_purchasedLives = PlayerPrefs.GetInt("PurchasedLives");
	}

	private static void LoadRecommendedSocials()
	{
		// On first run the key is missing, so 0 is written to create it.
		if (PlayerPrefs.HasKey("RecommendedOnWall"))
		{
			_recommendedSocials = PlayerPrefs.GetInt("RecommendedOnWall");
		}
		else
		{
			_recommendedSocials = 0;
			SaveRecommendedSocials();
		}
	}

	/// <summary>
	/// Sums the saved "{i}_Score" values for every level (missing keys count as 0) and adds the
	/// running score of the current level.
	/// </summary>
	public static void RecalcGlobalScore()
	{
		_globalScore = 0;
		for (var i = 1; i <= Constants.Game.WholeLevelsCount; i++)
		{
			_globalScore += PlayerPrefs.GetInt(string.Format("{0}_Score", i), 0);
		}
		_globalScore += CurrentLevelScore;
	}

	/// <summary>
	/// Restores the snapshot taken by SaveStatsAtLevelStart; it changes memory only and writes
	/// nothing to PlayerPrefs.
	/// </summary>
	public static void ReloadLevel()
	{
		_collectedLives = _collectedLivesAtLevelStart;
		_purchasedLives = _purchasedLivesAtLevelStart;
		_globalScore = _scoreAtLevelStart;
		_collectedCrystals = _collectedCrystalsAtLevelStart;
		CurrentLevelCrystals = _currentLevelCrystalAtLevelStart;
		CurrentLevelLives = _currentLevelLivesAtLevelStart;
		Freezes = _freezeAtLevelStart;
	}

	/// <summary>
	/// Resets collected lives to the adventure start amount; SetMinLives below uses
	/// MinLivesOnLevelStart instead.
	/// </summary>
	public static void ResetLives()
	{
		_collectedLives = Constants.Game.AdventureStartLives;
		PlayerPrefs.SetInt("CollectedLives",_collectedLives);
	}

	public static void ResetPreferences()
	{
		// Version (default 2), the unlock flag, the ads setting, purchased crystals, purchased
		// lives and freezes are carried across DeleteAll. Collected lives restart at the start
		// amount, unlocking runs again to rewrite the star keys, and Init reloads the static state
		// from the rewritten prefs.
		float version = PlayerPrefs.GetFloat("Version", 2);
		bool isLevelsUnlocked = IsLevelsUnlocked;
		bool showAds = ShowAds;
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("PurchasedCrystals", _purchasedCrystals);
		PlayerPrefs.SetInt("Freezes", Freezes);
		PlayerPrefs.SetInt("PurchasedLives", _purchasedLives);
		PlayerPrefs.SetFloat("Version", version);
		PlayerPrefs.SetInt("CollectedLives", Constants.Game.AdventureStartLives);
		if (isLevelsUnlocked) UnlockAllLevelsAndPacks();
		ShowAds = showAds;
		PlayerPrefs.Save();
		Init();
	}

	public static void SaveAudioPreferences()
	{
		PlayerPrefs.SetFloat("SoundLevel", SoundLevel);
		PlayerPrefs.SetInt("Sound", Sound ? 1 : 0);
		PlayerPrefs.SetFloat("MusicLevel", MusicLevel);
		PlayerPrefs.SetInt("Music", Music ? 1 : 0);
	}

	public static void SavePreferences()
	{
		SaveTransparencyLevel();
		SaveTransparecy();
		// Transparency is only written if its key already exists. QuizEnabled is written if its key
		// exists or the quiz is off: a missing key means the quiz is offered again.
		if (PlayerPrefs.HasKey("QuizEnabled") || !QuizEnabled)
		{
			PlayerPrefs.SetInt("QuizEnabled", QuizEnabled ? 1 : 0);
		}
	}

	public static void SaveTransparencyLevel()
	{
		// A level below 1 also switches Transparency on, but a level of 1 does not switch it off.
		PlayerPrefs.SetFloat("TransparencyLevel", TransparencyLevel);
		if (TransparencyLevel < 1)
		{
			Transparency = true;
		}
	}

	public static void SaveTransparecy()
	{
		// The flag is written only if its key already exists. When transparency is off, the level
		// is forced to 1 and saved.
		if (PlayerPrefs.HasKey("Transparency"))
		{
			PlayerPrefs.SetInt("Transparency", Transparency ? 1 : 0);
		}

		if (!Transparency)
		{
			TransparencyLevel = 1;
			SaveTransparencyLevel();
		}
	}

	public static void SaveLivesCount()
	{
		// With no lives left, collected lives are replaced by MinLivesOnLevelStart before both
		// parts are written.
		if (Lives < 1)
		{
			_collectedLives = Constants.Game.MinLivesOnLevelStart;
		}
		PlayerPrefs.SetInt("CollectedLives", _collectedLives);
		PlayerPrefs.SetInt("PurchasedLives", _purchasedLives);
	}

	private static void SaveRecommendedSocials()
	{
		PlayerPrefs.SetInt("RecommendedOnWall", _recommendedSocials);
	}

	public static void SetMinLives()
	{
		_collectedLives = Constants.Game.MinLivesOnLevelStart;
		PlayerPrefs.SetInt("CollectedLives", _collectedLives);
	}

	/// <summary>
	/// Updates the current level pack.
	/// </summary>
	public static void UpdateCurrentLevelPack()
	{
		UpdateCurrentLevelPack(CurrentLevelWithOffset);
	}

	private static void UpdateCurrentLevelPack(int level)
	{
		// Walks the packs in enum order, adding their counts until the level fits; e.g. 70 is
		// above 60 for General but within 60 + 21 = 81, so USATowers is chosen. Levels below 1
		// stay in General.
		if (level > Constants.Game.WholeLevelsCount) { throw new Exception("CurrentLevel is bigger than Whole Levels Count"); }

		LevelPack pack = LevelPack.General;
		var levelsInPack = LevelsCountDict[pack];
		while (level > levelsInPack)
		{
			pack++;
			levelsInPack += LevelsCountDict[pack];
		}

		CurrentLevelPack = pack;
	}

	public static void LoadFullVersion()
	{
		// Opens one of two store pages, chosen by whether the platform is Android.
		Application.OpenURL(Application.platform == RuntimePlatform.Android
								? "http://www.amazon.com/gp/mas/dl/android?asin=B008NCTIDW"
								: "http://itunes.apple.com/app/crystal-tower/id499884520");
	}

	#region CLICKS

	/// <summary>
	/// Determines whether button is clicked.
	/// </summary>
	/// <returns><c>true</c> if this instance is clicked the specified buttonCollider camera; otherwise, <c>false</c>.</returns>
	/// <param name="buttonCollider">Button collider.</param>
	public static bool IsClicked(Collider buttonCollider, Camera camera)
	{
		// A mouse release is checked first and returns its hit result without looking at touches;
		// otherwise any ended touch over the collider counts.
		if (Input.GetMouseButtonUp(0))
		{
			return IsHit(Input.mousePosition, buttonCollider, camera);
		}

		if (Input.touchCount > 0)
		{
			foreach (var touch in Input.touches)
			{
				if (touch.phase != TouchPhase.Ended)
				{
					continue;
				}

				if (IsHit(touch.position, buttonCollider, camera))
				{
					return true;
				}
			}
		}
		return false;
	}

	private static bool IsHit(Vector3 position, Collider buttonCollider, Camera camera)
	{
		// The ray length comes from the main camera's far clip plane, and all hits are checked, so
		// the button counts even when another collider lies in front of it.
		Ray ray = camera.ScreenPointToRay(position);
		RaycastHit[] hits = Physics.RaycastAll(ray, Camera.mainCamera.farClipPlane);

		foreach (RaycastHit hit in hits)
		{
			if (hit.collider == buttonCollider)
			{
				return true;
			}
		}
		return false;
	}

	#endregion //CLICKS
	
	/// <summary>
	/// The getter reads the stored value (default 30), not Application.targetFrameRate; the setter
	/// both saves and applies it.
	/// </summary>
	public static int FPSRate
	{
		set
		{
			PlayerPrefs.SetInt("FPS", value);						
			Application.targetFrameRate = value;
		}
		get { return PlayerPrefs.GetInt("FPS", 30); }
	}

	public static string GetStoreMessage(StoreHUD.StoreHUDButton button)
	{
		// The button's enum name is inserted as written. A null format argument prints as empty,
		// so for Purchase the message ends right after the name; other buttons add the store
		// phrase.
		return string.Format("Would you like to {0} more {1}{2}?", button == StoreHUD.StoreHUDButton.Purchase ? "purchase" : "get", button, button == StoreHUD.StoreHUDButton.Purchase ? null : " from the Game's Store");
	}
	#endregion
}
