/*
 * Groups the game's fixed values in nested classes: GameObject tags, gameplay numbers and scores,
 * a currency-code table, beam and trail colours, analytics event and parameter names, PlayerPrefs
 * keys and scene names. Almost everything is a compile-time const. The few static readonly fields
 * are computed once, when the statics of their nested class are initialised. Many string values
 * must match data held outside the code, such as project tags, saved preference keys and scene
 * names. Changing a value, rather than a member name, breaks that match.
 */
using System.Linq;
using UnityEngine;

public class Constants
{
    /// <summary>
    /// Each value must equal a tag defined in the project's tag list. Assigning an undefined tag to
    /// GameObject.tag throws, and comparing against one with == simply never matches.
    /// </summary>
    public class Tags
    {
        public const string NextButton = "NextButton";
        public const string PrevButton = "PrevButton";
        public const string MenuHelp = "MenuHelp";
        public const string MainCamera = "MainCamera";
        public const string Main = "Main";
        public const string Figure = "Figure";
        public const string Platform = "Platform";
        public const string GameOver = "GameOver";
        public const string LevelComplete = "LevelComplete";
        public const string Pause = "Pause";
        public const string MenuNewGame = "MenuNewGame";
        public const string MenuContinue = "MenuContinue";
        public const string MenuOptions = "MenuOptions";
        public const string MenuStore = "MenuStore";
        public const string MenuMore = "MenuMore";
        public const string MenuOptionMusic = "MenuOptionMusic";
        public const string MenuOptionSounds = "MenuOptionSounds";
        public const string MenuExit = "MenuExit";
        public const string MenuFullVersion = "MenuFullVersion";
        public const string MenuGameCenter = "MenuGameCenter";
        public const string Bonus = "Bonus";
        public const string Indicator = "Indicator";
        public const string Music = "Music";
        public const string BlueFigure = "BlueFigure";
        public const string BlueFigureNonGame = "BlueFigureNonGame";
        public const string RedFigure = "RedFigure";
        public const string GreenFigure = "GreenFigure";
        public const string StaticFigure = "StaticFigure";
        public const string ChildFigure = "ChildFigure";
        public const string FreezeIconHud = "FreezeIconHud";
        public const string CrystalIconHud = "CrystalIconHud";
        public const string TransparencyLevel = "TransparencyLevel";
        public const string TransparencyLevelSlider = "TransparencyLevelSlider";
        public const string Ok = "Ok";
        public const string CustomSliderIndicator = "CustomSliderIndicator";
    }

    public class Game
    {          
        public const float Version = 2.0f;
        
        /// <summary>
        /// This is summed once from the values of Common.LevelsCountDict when this class's statics
        /// are initialised, so later edits to the dictionary do not change it. For example, values
        /// 20, 20 and 10 give 50. Const members such as Version can be read without triggering that
        /// initialisation.
        /// </summary>
        public static readonly int WholeLevelsCount = Common.LevelsCountDict.Values.Sum();

        /// <summary>
        /// Life counts: 10 at the start of an adventure, and 3 at the start of a replay with 6 as
        /// the replay maximum.
        /// </summary>
        public const int AdventureStartLives = 10;

        public const int MinLivesOnLevelStart = 1;

        public const int ReplayStartLives = 3;

        public const int ReplayMaxLives = 6;

        /// <summary>
        /// These are plain ints, so every place that relies on three stars picks up a change here
        /// only after recompiling.
        /// </summary>
        public const int StarsQuantity = 3;

        /// <summary>
        /// The three timed bonuses each hold their own 10, so changing one leaves the others as
        /// they are.
        /// </summary>
        public const int BonusMagnetSeconds = 10;

        public const int BonusFreezeSeconds = 10;

        public const int BonusScoreX2Seconds = 10;

        /// <summary>
        /// BonusShuffleDuration is an int, while the shuffle delay and BeforeBonusEndSeconds below
        /// are floats, so fractions fit only in those two.
        /// </summary>
        public const int BonusShuffleDuration = 2;

        public const float BonusShuffleDelay = .1f;

        public const float BeforeBonusEndSeconds = .5f;        

        public const float LightIntensity = 1f;

        /// <summary>
        /// The three-argument Color constructor leaves alpha at 1. The channels are 34, 47 and 91
        /// out of 255.
        /// </summary>
        public static readonly Color StandardDebrisColor = new Color(34f / 255, 47f / 255, 91f / 255);

        /// <summary>
        /// A byte holds 0 to 255, so these crystal counts and level pack prices cannot go above 255
        /// without changing the type.
        /// </summary>
        public const byte CrystalsForBroadcastRecommend = 100;

        public const byte CrystalsForQuiz = 1;

        public const byte LevelPackPriceFull = 50;

        public const byte LevelPackPriceLite = 10;

        /// <summary>
        /// Store page addresses for the full version, one for each app store.
        /// </summary>
        public const string AmazonFullVersion = "http://www.amazon.com/gp/mas/dl/android?asin=B008NCTIDW";

        public const string ItunesFullVersion = "http://itunes.apple.com/app/crystal-tower/id499884520";

        /// <summary>
        /// A blue block adds 10. The red-block penalties below are signed bytes, -30 for a fallen
        /// block and -10 for a touched one, and must stay within -128 to 127.
        /// </summary>
        public const byte BlueBlockScore = 10;

        public const sbyte FalledRedBlockScore = -30;

        public const sbyte TouchedRedBlockScore = -10;

        /// <summary>
        /// Maps three-letter ISO 4217 currency codes to group labels "1" to "5", kept as strings.
        /// The inline comments name each group, and many codes share one label. Lookup is
        /// case-sensitive, so "eur" is not found. The indexer throws KeyNotFoundException for any
        /// code not listed, so arbitrary codes need TryGetValue or ContainsKey.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<string, string> CurrencyCodes = new System.Collections.Generic.Dictionary<string, string>
                                                                         {
                                                                             //EUR
                                                                             { "EUR", "1" },
                                                                             //GBP
                                                                             { "GBP", "2" },
                                                                             { "FKP", "2" },
                                                                             { "GIP", "2" },
                                                                             { "GGP", "2" },
                                                                             { "IMP", "2" },
                                                                             { "JEP", "2" },
                                                                             { "LBP", "2" },
                                                                             { "SHP", "2" },
                                                                             { "SYP", "2" },
                                                                             //JPY - CNY
                                                                             { "JPY", "3" },
                                                                             { "CNY", "3" },
                                                                             //USD
                                                                             { "USD", "4" },
                                                                             { "ARS", "4" },
                                                                             { "AUD", "4" },
                                                                             { "BSD", "4" },
                                                                             { "BBD", "4" },
                                                                             { "BMD", "4" },
                                                                             { "BND", "4" },
                                                                             { "CAD", "4" },
                                                                             { "KYD", "4" },
                                                                             { "CLP", "4" },
                                                                             { "COP", "4" },
                                                                             { "XCD", "4" },
                                                                             { "SVC", "4" },
                                                                             { "FJD", "4" },
                                                                             { "GYD", "4" },
                                                                             { "HKD", "4" },
                                                                             { "MXN", "4" },
                                                                             { "NAD", "4" },
                                                                             { "NZD", "4" },
                                                                             { "SGD", "4" },
                                                                             { "SRD", "4" },
                                                                             { "TVD", "4" },
                                                                             //KPW - KRW
                                                                             { "KPW", "5" },
                                                                             { "KRW", "5" }
                                                                         };
    }

    public static class Colors
    {
        /// <summary>
        /// Channels are written as n / 255 with a float operand, so the division is floating point.
        /// 89 / 255 with two int operands would give 0. An alpha of 1 is opaque.
        /// </summary>
        public static readonly Color FreezeBeam = new Color(89f / 255, 96f / 255, 1f, 1f);

        /// <summary>
        /// Each trail holds five colours. Most use one hue with alphas of 180, 187, 255, 180 and 10
        /// out of 255, so the middle entry is opaque and the last is nearly transparent.
        /// </summary>
        public static readonly Color[] FreezeTrail =
        {
            new Color(89f / 255, 96f / 255, 1, 180f / 255),
            new Color(89f / 255, 96f / 255, 1, 187f / 255),
            new Color(89f / 255, 96f / 255, 1, 1),
            new Color(89f / 255, 96f / 255, 1, 180f / 255),
            new Color(89f / 255, 96f / 255, 1, 10f / 255),
        };

        public static readonly Color MagnetBeam = new Color(1f, 0f, 1f, 1f);

        /// <summary>
        /// In this trail the first two entries use the freeze blue and the last three use the red
        /// of LifeBeam. Its beam is magenta, a colour none of the five entries uses.
        /// </summary>
        public static readonly Color[] MagnetTrail =
        {
            new Color(89f / 255, 96f / 255, 1, 180f / 255),
            new Color(89f / 255, 96f / 255, 1, 187f / 255),
            new Color(1f, 43f / 255, 43f / 255, 1),
            new Color(1f, 43f / 255, 43f / 255, 180f / 255),
            new Color(1f, 43f / 255, 43f / 255, 10f / 255),
        };

        public static readonly Color LifeBeam = new Color(1f, 43f / 255, 43f / 255, 1);

        public static readonly Color[] LifeTrail =
        {
            new Color(1f, 43f / 255, 43f / 255, 180f / 255),
            new Color(1f, 43f / 255, 43f / 255, 187f / 255),
            new Color(1f, 43f / 255, 43f / 255, 1),
            new Color(1f, 43f / 255, 43f / 255, 180f / 255),
            new Color(1f, 43f / 255, 43f / 255, 10f / 255),
        };

        public static readonly Color RandomBeam = new Color(24f / 255, 205f / 255, 43f / 255, 1);

        public static readonly Color[] RandomTrail =
        {
            new Color(24f / 255, 205f / 255, 43f / 255, 180f / 255),
            new Color(24f / 255, 205f / 255, 43f / 255, 187f / 255),
            new Color(24f / 255, 205f / 255, 43f / 255, 1),
            new Color(24f / 255, 205f / 255, 43f / 255, 180f / 255),
            new Color(24f / 255, 205f / 255, 43f / 255, 10f / 255),
        };

        /// <summary>
        /// Blue is 0, so this beam and its trail are a yellow-orange mix of red and green only.
        /// </summary>
        public static readonly Color ScoreX2Beam = new Color(224f / 255, 187f / 255, 0f, 1);

        public static readonly Color[] ScoreX2Trail =
        {
            new Color(224f / 255, 187f / 255, 0f, 180f / 255),
            new Color(224f / 255, 187f / 255, 0f, 187f / 255),
            new Color(224f / 255, 187f / 255, 0f, 1),
            new Color(224f / 255, 187f / 255, 0f, 180f / 255),
            new Color(224f / 255, 187f / 255, 0f, 10f / 255),
        };

        /// <summary>
        /// Int arguments such as 1 convert to float, so 1 here means a full channel, the same as
        /// 255f / 255.
        /// </summary>
        public static readonly Color ShuffleBeam = new Color(30f / 255, 1f, 1f, 1);

        public static readonly Color[] ShuffleTrail =
        {
            new Color(30f / 255, 1, 1, 180f / 255),
            new Color(30f / 255, 1, 1, 187f / 255),
            new Color(30f / 255, 1, 1, 1),
            new Color(30f / 255, 1, 1, 180f / 255),
            new Color(30f / 255, 1, 1, 10f / 255),
        };

        public static readonly Color CrystalBeam = new Color(86f / 255f, 163f / 255f, 1, 1);

        public static readonly Color[] CrystalTrail =
        {
            new Color(86f / 255f, 163f / 255f, 1, 180f / 255),
            new Color(86f / 255f, 163f / 255f, 1, 187f / 255),
            new Color(86f / 255f, 163f / 255f, 1, 1),
            new Color(86f / 255f, 163f / 255f, 1, 180f / 255),
            new Color(86f / 255f, 163f / 255f, 1, 10f / 255),
        };
        
        /// <summary>
        /// This is plain white at full alpha. The white trail below swaps the first two alphas,
        /// putting 187 before 180.
        /// </summary>
        public static readonly Color DefaultBeam = new Color(1, 1, 1, 1);

        public static readonly Color[] DefaultWhite =
        {
            new Color(1, 1, 1, 187f / 255),
            new Color(1, 1, 1, 180f / 255),
            new Color(1, 1, 1, 1),
            new Color(1, 1, 1, 180f / 255),
            new Color(1, 1, 1, 10f / 255),
        };
    }

    /// <summary>
    /// Event name strings, written with underscores between words. Renaming a member keeps the
    /// string sent, but editing a string gives the event a new name.
    /// </summary>
    public class Flurry
    {
        public const string LevelStarted = "Level_Started";

        public const string LevelCompleted = "Level_Completed";

        public const string LevelRestarted = "Level_Restarted";

        public const string LevelFailed = "Level_Failed";

        public const string Quiz = "Quiz";

        public const string Bonus = "Bonus";

        public const string PausedWindow = "Paused_Window";

        public const string SettingsClicked = "Settings_Clicked";

        public const string FreezeInvoked = "Freeze_Invoked";

        public const string Store1Show = "Store1_Show";

        public const string Store2Show = "Store2_Show";

        public const string Store1Buy = "Store1_Buy";

        public const string Store2Purchase = "Store2_Purchase";

        /// <summary>
        /// Members take implicit values from 0 upward in this order, so inserting one shifts the
        /// number of every member after it. ToString returns the member name.
        /// </summary>
        public enum ReferrerValues
        {
            MainMenu,
            Pause,
            GameOver,
            StatusLife,
            StatusFreeze,
            StatusCrystal,
            LevelLife,
            LevelCrystal,
            CantWait,
            GetMoreCrystals,
            CrystalsPlus
        }
        
        /// <summary>
        /// These start at 0 as well, so Music is 0 and Quiz is 3.
        /// </summary>
        public enum SettingValues
        {
            Music,
            Sounds,
            Opacity,
            Quiz
        }

        /// <summary>
        /// Parameter key strings used alongside the event names above.
        /// </summary>
        public class ParameterNames
        {
            public const string Level = "Level";
            
            public const string Type = "Type";

            public const string Guessed = "Guessed";

            public const string Button = "Button";

            public const string Referrer = "Referrer";

            public const string Lives = "Lives";

            public const string Crystals = "Crystals";

            public const string CrystalsEarned = "CrystalsEarned";

            public const string Score = "Score";

            public const string Purchase = "Purchase";
        }
    }

    /// <summary>
    /// PlayerPrefs keys. PlayerPrefs finds a value only by its exact key, so changing a string
    /// leaves any value saved under the old key unread.
    /// </summary>
    public class Prefs
    {
        public const string FPSPref = "FPS";

        public const string Version = "Version";

        /// <summary>
        /// These are format strings for string.Format. For example, FormatLevelScore with
        /// "Level005" gives "Level005_Score". CurrentLevelCrystals, CurrentLevelLives and
        /// CurrentLevelLivesInitial put the argument at the end instead.
        /// </summary>
        public const string FormatLevelScore = "{0}_Score";

        public const string FormatLevelStars = "{0}_Stars";

        /// <summary>
        /// The stored key is "NextLevel", not the member name, and saved progress lives under that
        /// string.
        /// </summary>
        public const string CurrentLevel = "NextLevel";

        public const string CurrentScore = "CurrentScore";

        public const string BestScore = "BestScore";

        public const string CollectedLives = "CollectedLives";

        public const string PurchasedLives = "PurchasedLives";

        public const string SoundLevel = "SoundLevel";

        public const string Sound = "Sound";

        public const string MusicLevel = "MusicLevel";

        public const string Music = "Music";

        public const string ShownHelp = "ShownHelp";

        public const string ShownZoomHelp = "ShownZoomHelp";

        public const string BackgroundIndex = "BackgroundIndex";

        public const string CollectedCrystals = "CollectedCrystals";

        public const string PurchasedCrystals = "PurchasedCrystals";

        public const string CurrentLevelCrystals = "CurrentLevelCrystals_{0}";

        public const string CurrentLevelLives = "CurrentLevelLives_{0}";

        public const string CurrentLevelLivesInitial = "CurrentLevelLivesInitial_{0}";

        public const string Freezes = "Freezes";

        public const string FacebookTokenKey = "FacebookTokenKey";

        public const string FacebookUserName = "FacebookUserName";

        public const string QuizEnabled = "QuizEnabled";

        public const string QuizSolved = "{0}_QuizSolved";

        public const string Transparency = "Transparency";

        /// <summary>
        /// CommonObject sets this to 1 when the transparency dialog's checkbox is ticked. It checks
        /// only HasKey, so the key's presence alone stops the prompt, whatever value is stored.
        /// </summary>
        public const string TransparencyDontShowAgain = "TransparencyDontShowAgain";

        public const string TransparencyLevel = "TransparencyLevel";

        public const string UnlockAllLevels = "UnlockAllLevels";

        /// <summary>
        /// The stored key ends in "ID", with a capital D, while the member name ends in "Id".
        /// </summary>
        public const string TwitterUserId = "TwitterUserID";

        public const string TwitterUserScreenName = "TwitterUserScreenName";

        public const string TwitterUserToken = "TwitterUserToken";

        public const string TwitterUserTokenSecret = "TwitterUserTokenSecret";

        public const string RecommendedOnWall = "RecommendedOnWall";

        public const string Guid = "GUID";

        /// <summary>
        /// Like the score and star keys, the argument comes before the suffix, so "Pack1" gives
        /// "Pack1_LevelPack".
        /// </summary>
        public const string LevelPack = "{0}_LevelPack";
        
        public const string ShowTutorial = "ShowTutorial";

        public const string ShowBonusTutorial = "ShowBonusTutorial";

        public const string BonusHelpFreeze = "BonusHelpFreeze";

        public const string BonusHelpMagnet = "BonusHelpMagnet";

        public const string BonusHelpLife = "BonusHelpLife";

        public const string BonusHelpRandom = "BonusHelpRandom";

        public const string BonusHelpScoreX2 = "BonusHelpScoreX2";

        public const string BonusHelpShuffle = "BonusHelpShuffle";

        public const string Broke1000BlocksUnlocked = "Broke1000BlocksUnlocked";

        public const string Broke100BlocksUnlocked = "Broke100BlocksUnlocked";

        public const string Collected200CrystalsUnlocked = "Collected200CrystalsUnlocked";

        public const string USTowersCompletedUnlocked = "USTowersCompletedUnlocked";

        public const string WorldTowersCompletedUnlocked = "WorldTowersCompletedUnlocked";

        public const string CrystalTowersCompletedUnlocked = "CrystalTowersCompletedUnlocked";

        public const string AllLevelsCompletedUnlocked = "AllLevelsCompletedUnlocked";

        public const string ManualFreezeUseUnlocked = "ManualFreezeUseUnlocked";

        public const string TotalBlueBlocksBroken = "TotalBlueBlocksBroken";

        public const string TotalRedBlocksBroken = "TotalRedBlocksBroken";

        public const string ShowAds = "ShowAds";
    }

    /// <summary>
    /// Scene names. Loading a scene by name works only if a scene with exactly this name is in the
    /// build.
    /// </summary>
    public class Levels
    {
        public const string Menu = "GameMenu";
        
        public const string SelectLevel = "SelectLevel";

        public const string SelectLevelPack = "SelectLevelPack";
        
        public const string Base = "Level";
        
        /// <summary>
        /// The number is padded to at least three digits: 7 gives "Level007", 123 gives "Level123"
        /// and 1234 gives "Level1234".
        /// </summary>
        public const string Format = "Level{0:000}";

        /// <summary>
        /// This is a two-digit name that Format never produces, since Format with 1 gives
        /// "Level001".
        /// </summary>
        public const string Level01 = "Level01";

        public const string Options = "Options";

        public const string Store = "Store";

        public const string Help = "Help";
    }
}
