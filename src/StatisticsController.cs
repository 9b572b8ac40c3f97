/*
 * Keeps the player's persistent progress in memory and mirrors it to PlayerPrefs: collectible
 * counters, star balance, helper stock, unlocked avatars, worlds and levels, per-level stars, and
 * settings. Awake loads the saved values if the saved-flag key is nonzero; otherwise it builds
 * defaults and saves them at once. Every save goes through NotifySave, which writes only while
 * loaded is true, so nothing is written during a partial load. Star and helper counts are written
 * through Encode and read back through Decode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatisticsController : MonoBehaviour {

    /// <summary>
    /// Indices into each bool[3] held in levelStars.
    /// </summary>
    public const int LifeStar = 0;
    public const int TimeStar = 1;
    public const int CrystalStar = 2;

    /// <summary>
    /// This key is set nonzero at the end of SaveValuesToFile, which lets Awake tell a saved game
    /// from a first launch.
    /// </summary>
    private const string IsLoadedPlayerPrefs = "IsSavedInFile";

    private int counterPortals;
    private int counterHearts;
    private int counterLights;
    /// <summary>
    /// Holds the star balance in encoded form, where 0 stays 0 and n becomes 2n+1; read and write
    /// it only through CounterStars.
    /// </summary>
    private int counterStars;    
    
    private Dictionary<AvatarType, bool> avatars;
    private Dictionary<WorldTheme, bool> worlds;
    /// <summary>
    /// Levels are keyed 1 to LevelCount under each world present in worlds.
    /// </summary>
    private Dictionary<WorldTheme, Dictionary<int, bool>> levels;
    /// <summary>
    /// Each level has a three-flag array indexed by LifeStar, TimeStar and CrystalStar.
    /// </summary>
    private Dictionary<WorldTheme, Dictionary<int, bool[]>> levelStars;

    /// <summary>
    /// Gates NotifySave. It is false while a load fills the fields, so a save cannot write a
    /// half-built state.
    /// </summary>
    private bool loaded;

    /// <summary>
    /// Helper counts are kept plain in memory and are only encoded when written to PlayerPrefs.
    /// </summary>
    public int CounterMagnesHelper { get; set; }
    public int CounterLifeHelper { get; set; }
    public int CounterLightHelper { get; set; }  
    
    /// <summary>
    /// These flags are stored inverted: true saves as 0, so a missing key reads back as true.
    /// </summary>
    public bool FirstVisitShopHelpers{ get; set;}
    public bool FirstVisitShopAvatars { get; set;}
    public bool FirstVisitShopWorlds { get; set; }
    public bool FirstVisitShopStars { get; set; }

    public bool FirstBuyHelper { get; set; }
    public bool FirstLottery { get; set; }
    public bool FirstTapjoyTransaction { get; set;  }

    public bool WasMagnesUsed { get; set; }
    public bool WasLifeUsed { get; set; }
    public bool WasLightUsed { get; set; }

    public DateTime LastLotteryTime { get; set; }
    
    public bool FirstRun { get; set; }
    public AvatarType Avatar { get; set; }
    public bool SoundEnabled{ get; set; }
    public bool ShouldShowRate { get; set; }
    public Language Language { get; set; }
    public WorldTheme LastWorld { get; set; }
    public Dictionary<WorldTheme, int> LastLevel { get; set; }
    public bool WasFirstLifeLost { get; set; }

    public int CounterStars
    {
        // Example: a stored 21 decodes to 10, and setting 10 stores 21.
        get { return Decode(counterStars); }
        set { counterStars = Encode(value); }
    }
    
    public int CounterPortals
    {
        get { return counterPortals; }
    }

    public int CounterHearts
    {
        get { return counterHearts; }
    }

    public int CounterLights
    {
        get { return counterLights; }
    }

    /// <summary>
    /// The number of enum members. The avatar loops cast 0 up to this count minus 1 back to
    /// AvatarType, so avatar keys run from 0.
    /// </summary>
    public int AvatarTypesCount
    {
        get { return Enum.GetValues(typeof(AvatarType)).Length; }
    }

    public int ThemeCount
    {
        // The world loops run from 1 to this count, so world keys are 1 to ThemeCount.
        get { return Enum.GetValues(typeof(WorldTheme)).Length; }
    }

    public int LevelCount
    {
        // Fixed number of levels per world, so level keys run from 1 to 8.
        get { return 8; }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy. The Unblock methods and the loads replace it, so a
    /// reference kept from earlier stops tracking changes.
    /// </summary>
    public Dictionary<AvatarType, bool> AvatarAvailable
    {
        get { return avatars; }
    }

    public Dictionary<WorldTheme, bool> WorldAvailable
    {
        get { return worlds; }
    }

    public Dictionary<WorldTheme, Dictionary<int, bool>> LevelAvailable
    {
        get { return levels; }
    }

    public Dictionary<WorldTheme, Dictionary<int, bool[]>> LevelStars
    {
        get { return levelStars; }
    }

    void Awake() {
        // GetInt returns the default 0 when the key is missing, as on a first launch.
        int isLoaded = PlayerPrefs.GetInt(IsLoadedPlayerPrefs, 0);

        if (isLoaded != 0)
        {
            loaded = false;
            LoadValuesFromFile();
        }
        else
        {
            // The defaults end with a save, so the next Awake takes the load path.
            LoadDefaultValues();
        }
    }

    void Update() {

    }

    public void IncrementPortals()
    {
        counterPortals++;
        // The equality test fires the achievement once, on the increment that reaches exactly 75;
        // a later session already past 75 will not fire it again.
        if(counterPortals == 75)
        {
            AchievementManager.Instance.OnAchievement(AchievementType.ACHV_88_MILES_PER_SEC);            
        }
    }

    public void IncrementDiamonds()
    {
        // The diamond count lives in counterHearts, and its achievement triggers when it reaches
        // 200.
        counterHearts++;

        if (counterHearts == 200)
        {
            AchievementManager.Instance.OnAchievement(AchievementType.ACHV_LOVE_IS_IN_THE_AIR);
        }
    }

    public void IncrementLights()
    {
        counterLights++;

        if (counterLights == 100)
        {
            AchievementManager.Instance.OnAchievement(AchievementType.ACHV_LIGHTS_OUT);
        }
    }

    public void IncrementStars(int num)
    {
        // Decodes, adds and re-encodes, e.g. 10 stars plus 5 turns a stored 21 into a stored 31; a
        // negative num subtracts.
        CounterStars += num;
    }

    public void NotifySave()
    {
        // While a load is in progress this does nothing, so saves requested then are dropped
        // rather than queued.
        if (loaded)
        {
            SaveValuesToFile();
        }
    }
    
    public void UnblockWorlds()
    {
        // Replaces the dictionary with every world from 1 to ThemeCount set to true.
        worlds = new Dictionary<WorldTheme, bool>();
        for (int i = 1; i <= ThemeCount; i++)
        {
            worlds.Add((WorldTheme)i, true);
        }
        NotifySave();
    }

    public void UnblockAvatars()
    {
        avatars = new Dictionary<AvatarType, bool>();
        for (int i = 0; i < AvatarTypesCount; i++)
        {
            avatars.Add((AvatarType)i, true);
        }
        NotifySave();
    }

    public void UnblockLevels()
    {
        levels = new Dictionary<WorldTheme, Dictionary<int, bool>>();
        // Built from worlds.Keys, so it covers exactly the worlds present; levelStars is left as
        // it is.
        foreach (WorldTheme theme in worlds.Keys)
        {
            Dictionary<int, bool> themeLevels = new Dictionary<int, bool>();
            for (int i = 1; i <= LevelCount; i++)
            {
                themeLevels.Add(i, true);
            }
            levels.Add(theme, themeLevels);
        }
        NotifySave();
    }

    public void UnblockAll()
    {
        // UnblockWorlds runs first so UnblockLevels sees the full world list; each step saves on
        // its own.
        UnblockWorlds();
        UnblockAvatars();
        UnblockLevels();
    }

    public void LoadDefaultValues()
    {
        // Cleared first so nothing saves while the defaults are assigned. It is set true just
        // before the final NotifySave, which then writes them.
        loaded = false;
        counterPortals = 0;
        counterHearts = 0;
        counterLights = 0;        
        CounterStars = Prices.InitStarsCount;

        CounterMagnesHelper = Prices.InitMagnesCount;
        CounterLightHelper = Prices.InitLightCount;
        CounterLifeHelper = Prices.InitLifeCount;


        Avatar = AvatarType.Basic;
        FirstVisitShopHelpers = true;
        FirstVisitShopAvatars = true;
        FirstVisitShopWorlds = true;
        FirstVisitShopStars = true;

        FirstBuyHelper = true;
        FirstLottery = true; 


        avatars = new Dictionary<AvatarType, bool>();
        for (int i = 0; i < AvatarTypesCount; i++)
        {
            // Only avatar value 0 starts unlocked.
            avatars.Add((AvatarType)i, i==0);
        }

        worlds = new Dictionary<WorldTheme, bool>();
        for (int i = 1; i <= ThemeCount; i++)
        {
            // Only world 1 starts open.
            worlds.Add((WorldTheme)i, i==1);
        }

        levels = new Dictionary<WorldTheme, Dictionary<int, bool>>();
        foreach (WorldTheme theme in worlds.Keys)
        {
            Dictionary<int, bool> themeLevels = new Dictionary<int, bool>();
            for (int i = 1; i <= LevelCount; i++)
            {
                // Only level 1 of WorldTheme.Theme1 is open at the start.
                themeLevels.Add(i, theme==WorldTheme.Theme1&&i==1);
            }
            levels.Add(theme, themeLevels);
        }

        levelStars = new Dictionary<WorldTheme, Dictionary<int, bool[]>>();
        foreach (WorldTheme theme in worlds.Keys)
        {
            Dictionary<int, bool[]> themeStars = new Dictionary<int, bool[]>();
            for (int i = 1; i <= LevelCount; i++)
            {
                bool[] stars = new bool[3];
                stars[0] = false;
                stars[1] = false;
                stars[2] = false;
                themeStars.Add(i, stars);                
            }
            levelStars.Add(theme, themeStars);
        }

        LastLotteryTime = new DateTime(1970, 1, 1);        

        FirstRun = true;
        SoundEnabled = true;
        WasLifeUsed = false;
        WasLightUsed = false;
        WasMagnesUsed = false;
        // LastWorld starts at LevelOrder's theme number 0, and each theme's last level starts at
        // 1.
        LastWorld = LevelOrder.NumberToTheme(0);
        LastLevel = new Dictionary<WorldTheme, int>();
        for(int i = 0; i < LevelOrder.ThemeCount; i++)
        {
            LastLevel[LevelOrder.NumberToTheme(i)] = 1;
        }
        ShouldShowRate = true;
        WasFirstLifeLost = false;

        loaded = true;
        // Language is set after loaded becomes true but before NotifySave, so the save still
        // includes it.
        Language = global::Language.English;
        NotifySave();
    }

    private void LoadValuesFromFile()
    {
        loaded = false;
        // GetInt without a default returns 0 for a missing key. counterStars is read raw because
        // it is already stored encoded.
        counterPortals = PlayerPrefs.GetInt("3");
        counterHearts = PlayerPrefs.GetInt("4");
        counterLights = PlayerPrefs.GetInt("1");        
        counterStars = PlayerPrefs.GetInt("5",0);

        // Helper counts are decoded here because SaveValuesToFile encodes them.
        CounterMagnesHelper = Decode(PlayerPrefs.GetInt("MagnesHelperPlayerPrefsXYZ",0));
        CounterLightHelper = Decode(PlayerPrefs.GetInt("LightHelperPlayerPrefs",0));
        CounterLifeHelper = Decode(PlayerPrefs.GetInt("LifeHelperPlayerPrefs",0));

        Avatar = (AvatarType) PlayerPrefs.GetInt("AvatarTypePlayerPrefs",0);
        FirstVisitShopHelpers = PlayerPrefs.GetInt("FirstVisitHelpersShopPlayerPrefs",0)==0;
        FirstVisitShopAvatars = PlayerPrefs.GetInt("FirstVisitAvatarsShopPlayerPrefs", 0) == 0;
        FirstVisitShopWorlds = PlayerPrefs.GetInt("FirstVisitWorldsShopPlayerPrefs", 0) == 0;
        FirstVisitShopStars = PlayerPrefs.GetInt("FirstVisitStarsShopPlayerPrefs", 0) == 0;
        FirstBuyHelper = PlayerPrefs.GetInt("FirstBuyHelperPlayerPrefs", 0) == 0;
        FirstLottery = PlayerPrefs.GetInt("FirstLotteryPlayerPrefs", 0) == 0;

        avatars = new Dictionary<AvatarType, bool>();
        for (int i = 0; i < AvatarTypesCount; i++)
        {
            string name = "AvatarPlayerPrefs" + Convert.ToString(i);
            int val = PlayerPrefs.GetInt(name,0);
            // Saved flags use 5 for true, so any other stored value, including 1, reads as locked.
            avatars.Add((AvatarType)i, val == 5);
        }

        worlds = new Dictionary<WorldTheme, bool>();
        for (int i = 1; i <= ThemeCount; i++)
        {
            string name = "WorldsPlayerPrefs" + Convert.ToString(i);
            int val = PlayerPrefs.GetInt(name,0);
            worlds.Add((WorldTheme)i, val==5);
        }

        levels = new Dictionary<WorldTheme, Dictionary<int, bool>>();
        foreach (WorldTheme theme in worlds.Keys)
        {
            Dictionary<int, bool> themeLevels = new Dictionary<int, bool>();
            for (int i = 1; i <= LevelCount; i++)
            {
                // Level keys combine the world number and the level, e.g. world 2 level 3 gives
                // "WorldsPlayerPrefs2L3". Star keys add "S" and the star index.
                string name = "WorldsPlayerPrefs" + (int)theme + "L" + i;
                int val =  PlayerPrefs.GetInt(name);
                themeLevels.Add(i, val == 5);
            }
            levels.Add(theme, themeLevels);
        }

        levelStars = new Dictionary<WorldTheme, Dictionary<int, bool[]>>();
        foreach (WorldTheme theme in worlds.Keys)
        {
            Dictionary<int, bool[]> themeStars = new Dictionary<int, bool[]>();
            for (int i = 1; i <= LevelCount; i++)
            {
                bool[] stars = new bool[3];
                string name = "WorldsPlayerPrefs" + (int)theme + "L" + i + "S";
                stars[0] = PlayerPrefs.GetInt(name+"0",0) == 5;
                stars[1] = PlayerPrefs.GetInt(name+"1",0) == 5;
                stars[2] = PlayerPrefs.GetInt(name+"2",0) == 5;
                themeStars.Add(i, stars);
            }
            levelStars.Add(theme, themeStars);
        }   

        // Each part has its own fallback; if a stored part is out of range, the DateTime
        // constructor throws.
        int year   = PlayerPrefs.GetInt("LastLotteryYearPlayerPrefs", 1970);
        int month  = PlayerPrefs.GetInt("LastLotteryMonthPlayerPrefs", 1);
        int day    = PlayerPrefs.GetInt("LastLotteryDayPlayerPrefs", 1);
        int hour   = PlayerPrefs.GetInt("LastLotteryHourPlayerPrefs", 1);
        int minute = PlayerPrefs.GetInt("LastLotteryMinutePlayerPrefs", 1);
        int second = PlayerPrefs.GetInt("LastLotterySecondPlayerPrefs", 1);
        LastLotteryTime = new DateTime(year, month, day, hour, minute, second);

        SoundEnabled = PlayerPrefs.GetInt("SoundEnabledPlayerPrefs",1) == 1;

        WasMagnesUsed = PlayerPrefs.GetInt("WasMagnesUsedPlayerPrefs",0) == 1;
        WasLightUsed = PlayerPrefs.GetInt("WasLightUsedPlayerPrefs",0) == 1;
        WasLifeUsed = PlayerPrefs.GetInt("WasLifeUsedPlayerPrefs",0) == 1;

        LastWorld = LevelOrder.NumberToTheme(PlayerPrefs.GetInt("LastWorldPlayerPrefs", 0));
        LastLevel = new Dictionary<WorldTheme, int>();
        for(int i = 0; i < LevelOrder.ThemeCount; i++)
        {
            // Keys use the theme's LevelOrder position i, so the saved order follows LevelOrder's
            // numbering.
            LastLevel[LevelOrder.NumberToTheme(i)] = PlayerPrefs.GetInt("LastLevelPlayerPrefs" + Convert.ToString(i),1);
        }

        ShouldShowRate = PlayerPrefs.GetInt("ShouldShowRatePlayerPrefs",1) == 1;
        WasFirstLifeLost =  PlayerPrefs.GetInt("FirstLifeLost",0) != 0;

        FirstTapjoyTransaction = PlayerPrefs.GetInt("TapjoyTransaction", 0) == 1;

        // The stored number is cast directly to Language, with 0 as the fallback.
        Language = (Language)PlayerPrefs.GetInt("LanguagePlayerPrefs", 0);
    
        // Loading from a file never counts as a first run; FirstRun itself is not saved.
        FirstRun = false;
        loaded = true;
    }

    private void LoadValuesFromServer()
    {
    }

    private void SaveValuesToFile()
    {
        // The star balance is written as held because it is already encoded; the helper counts on
        // the next lines are encoded here.
        PlayerPrefs.SetInt("3", counterPortals);
        PlayerPrefs.SetInt("4", counterHearts);
        PlayerPrefs.SetInt("1", counterLights);        
        PlayerPrefs.SetInt("5", counterStars);
        PlayerPrefs.SetInt("MagnesHelperPlayerPrefsXYZ",Encode(CounterMagnesHelper));
        PlayerPrefs.SetInt("LightHelperPlayerPrefs", Encode(CounterLightHelper));
        PlayerPrefs.SetInt("LifeHelperPlayerPrefs", Encode(CounterLifeHelper));
        PlayerPrefs.SetInt("AvatarTypePlayerPrefs", (int)Avatar);

        PlayerPrefs.SetInt("FirstVisitHelpersShopPlayerPrefs", FirstVisitShopHelpers?0:1);
        PlayerPrefs.SetInt("FirstVisitAvatarsShopPlayerPrefs", FirstVisitShopAvatars?0:1);
        PlayerPrefs.SetInt("FirstVisitWorldsShopPlayerPrefs", FirstVisitShopWorlds?0:1);
        PlayerPrefs.SetInt("FirstVisitStarsShopPlayerPrefs", FirstVisitShopStars?0:1);

        PlayerPrefs.SetInt("FirstBuyHelperPlayerPrefs", FirstBuyHelper?0:1);
        PlayerPrefs.SetInt("FirstLotteryPlayerPrefs", FirstLottery?0:1);

        foreach (var pair in avatars)
        {
            string name = "AvatarPlayerPrefs" + Convert.ToString((int)pair.Key);
            // Unlock flags are saved as 5 or 0 to match the == 5 test in LoadValuesFromFile.
            PlayerPrefs.SetInt(name, (pair.Value) ? 5 : 0);
        }

        foreach (var pair in worlds)
        {
            string name = "WorldsPlayerPrefs" + Convert.ToString((int)pair.Key);
            PlayerPrefs.SetInt(name, (pair.Value) ? 5 : 0);
        }

        foreach (WorldTheme theme in levels.Keys)
        {
            foreach (int key in levels[theme].Keys)
            {
                string name = "WorldsPlayerPrefs" + (int)theme + "L" + key;
                PlayerPrefs.SetInt(name, (levels[theme][key]) ? 5 : 0);
            }
        }

        foreach (WorldTheme theme in levelStars.Keys)
        {
            foreach (var pair in levelStars[theme])
            {
                string name = "WorldsPlayerPrefs" + (int)theme + "L" + pair.Key + "S";
                PlayerPrefs.SetInt(name + "0", (pair.Value[0]) ? 5 : 0);
                PlayerPrefs.SetInt(name + "1", (pair.Value[1]) ? 5 : 0);
                PlayerPrefs.SetInt(name + "2", (pair.Value[2]) ? 5 : 0);
            }
        }

        PlayerPrefs.SetInt("LastLotteryYearPlayerPrefs", LastLotteryTime.Year);
        PlayerPrefs.SetInt("LastLotteryMonthPlayerPrefs", LastLotteryTime.Month);
        PlayerPrefs.SetInt("LastLotteryDayPlayerPrefs", LastLotteryTime.Day);
        PlayerPrefs.SetInt("LastLotteryHourPlayerPrefs", LastLotteryTime.Hour);
        PlayerPrefs.SetInt("LastLotteryMinutePlayerPrefs", LastLotteryTime.Minute);
        PlayerPrefs.SetInt("LastLotterySecondPlayerPrefs", LastLotteryTime.Second);

        PlayerPrefs.SetInt("SoundEnabledPlayerPrefs", (SoundEnabled) ? 1 : 0);

        PlayerPrefs.SetInt("WasMagnesUsedPlayerPrefs", (WasMagnesUsed) ? 1 : 0);
        PlayerPrefs.SetInt("WasLightUsedPlayerPrefs", (WasLightUsed) ? 1:0);
        PlayerPrefs.SetInt("WasLifeUsedPlayerPrefs", (WasLifeUsed)?1:0);

        PlayerPrefs.SetInt("LastWorldPlayerPrefs", LevelOrder.ThemeToNumber(LastWorld));
        for (int i = 0; i < LevelOrder.ThemeCount; i++)
        {
            PlayerPrefs.SetInt("LastLevelPlayerPrefs" + Convert.ToString(i), LastLevel[LevelOrder.NumberToTheme(i)]);
        }

        PlayerPrefs.SetInt("ShouldShowRatePlayerPrefs", ShouldShowRate ? 1 : 0);
        PlayerPrefs.SetInt("LanguagePlayerPrefs",(int)Language);
        PlayerPrefs.SetInt("FirstLifeLost",WasFirstLifeLost ? 1 : 0);

        PlayerPrefs.SetInt("TapjoyTransaction",FirstTapjoyTransaction?1:0);
        
        // The saved-flag key is written after every other key, and PlayerPrefs.Save then writes
        // everything to disk.
        PlayerPrefs.SetInt(IsLoadedPlayerPrefs,1);
        PlayerPrefs.Save();
    }

    private void SaveValuesToServer()
    {
    }

    /**
     * Encoding used to make it hard for people to fake the save by simple edit
     */
    private int Encode(int x)
    {
        // Zero maps to itself, so a missing key read as 0 decodes to 0. Other values become 2x+1,
        // e.g. 3 becomes 7.
        if (x == 0)
        {
            return x;
        }
        else
        {
            return 2 * x + 1;
        }
    }
    
    /** 
     * Decode of Encoding
     */
    private int Decode(int x)
    {
        if (x == 0)
        {
            return x;
        }
        else
        {
            // Inverse of Encode for odd values, e.g. 7 becomes 3. Integer division also turns an
            // even value such as 8 into 3.
            return (x - 1) / 2;
        }
    }

    public void OnDestroy()
    {
        // Saves whenever Unity destroys this component, for example when its scene unloads.
        NotifySave();
    }

    /// <summary>
    /// Checks if all avatars are unlocked.
    /// </summary>
    public bool AreAllAvatarsUnlocked()
    {
        // Looks up each avatar by its AvatarOrder position; if a key is missing, the dictionary
        // indexer throws.
        for (int i = 0; i < AvatarOrder.AvatarsCount; i++)
        {
            bool isUnlocked = AvatarAvailable[AvatarOrder.NumberToAvatar(i)];
            if (!isUnlocked)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// get number of unlocked worlds
    /// </summary>
    public int GetWorldsUnlocked()
    {
        int worldsUnlocked = 0;
        // Counts the true entries over LevelOrder's themes, e.g. two open worlds give 2.
        for (int i = 0; i < LevelOrder.ThemeCount; i++)
        {
            if (WorldAvailable[LevelOrder.NumberToTheme(i)])
            {
                worldsUnlocked++;
            }
        }
        return worldsUnlocked;
    }
}
