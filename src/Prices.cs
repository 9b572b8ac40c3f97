/*
 * Static values used as starting stock and costs: initial helper and star counts, helper prices
 * and pack sizes, avatar and world prices, star and lottery pack sizes, and level-skip values.
 */
using UnityEngine;

public class Prices{

    //starting count of helpers
    public static int InitLightCount = 1;
    /// <summary>
    /// StatisticsController.LoadDefaultValues copies these starting counts into its helper counters
    /// when no save exists.
    /// </summary>
    public static int InitLifeCount = 1;
    public static int InitMagnesCount = 1;
    /// <summary>
    /// A new save starts with this many stars; LoadDefaultValues assigns it through CounterStars,
    /// which stores it encoded.
    /// </summary>
    public static int InitStarsCount = 0;

    //helpers prices
    public static int HelperMagnes = 3;
    /// <summary>
    /// These fields are static and not readonly, so any code can change a price or pack size at
    /// runtime for every reader.
    /// </summary>
    public static int HelperLight = 4;
    public static int HelperLife = 2;

    //helpers packs sizes
    public static int MagnesPackCount = 3;
    public static int LightPackCount = 3;
    public static int LifePackCount = 3;


    //avatars prices
    public static int AvatarBasic = 0;
    public static int AvatarFly = 25;
    public static int AvatarLadybug = 25;
    public static int AvatarZombie = 30;
    public static int AvatarAlien = 15;
    public static int AvatarButterfly = 15;
    public static int AvatarMosquito = 15;
    public static int AvatarVampire = 20;
    public static int AvatarRobot = 20;
    public static int AvatarWasp = 15;
    

    //worlds prices
    public static int WorldJungle = 0;
    public static int WorldDesert = 15;
    public static int WorldIce = 15;
    public static int WorldMarshmallows = 15;
    public static int WorldCoockievers = 15;
    public static int WorldTechnopolis = 15;

    //others
    public static int LotteryTicket = 1;

    public static int StarPack1Count = 15;
    public static int StarPack2Count = 40;
    public static int StarPack3Count = 80;
    public static int StarPack4Count = 220;

    public static int LotteryStarPack1Count = 1;
    public static int LotteryStarPack2Count = 3;
    public static int LotteryStarPack3Count = 5;   
    
    public static int SkipLevelPrice = 1;
    public static int SkipLevelLifes = 6;
    
    
    
}
