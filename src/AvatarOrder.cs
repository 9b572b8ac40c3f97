/*
 * Maps each of ten AvatarType values to a fixed index from 0 to 9 and back. Both switches fall
 * back to the first entry, so an unlisted type gives 0 and a number outside 0–9 gives Basic; for
 * example, NumberToAvatar(12) returns Basic, and AvatarToNumber of that returns 0.
 */
using UnityEngine;

public class AvatarOrder {

    public static int AvatarsCount = 4;

    public static int AvatarToNumber(AvatarType type)
    {
        switch (type)
        {
            case AvatarType.Basic: return 0;
            case AvatarType.Fly: return 1;
            case AvatarType.Ladybug: return 2;
            case AvatarType.Zombie: return 3;
            case AvatarType.Alien: return 4;
            case AvatarType.Butterfly: return 5;
            case AvatarType.Robot: return 6;
            case AvatarType.Wasp: return 7;
            case AvatarType.Vampire: return 8;
            case AvatarType.Mosquito: return 9;
            default: return 0;
        }
    }

    public static AvatarType NumberToAvatar(int n)
    {
        switch (n)
        {
            case 0: return AvatarType.Basic;
            case 1: return AvatarType.Fly;
            case 2: return AvatarType.Ladybug;
            case 3: return AvatarType.Zombie;
            case 4: return AvatarType.Alien;
            case 5: return AvatarType.Butterfly;
            case 6: return AvatarType.Robot;
            case 7: return AvatarType.Wasp;
            case 8: return AvatarType.Vampire;
            case 9: return AvatarType.Mosquito;
            default: return AvatarType.Basic;
        }
    }

}
