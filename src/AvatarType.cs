/// <summary>
/// The avatar skins, numbered from 0 in shop order (see AvatarOrder).
/// </summary>
public enum AvatarType
{
	Basic,
	Fly,
	Ladybug,
	Zombie,
	Alien,
	Butterfly,
	Robot,
	Wasp,
	Vampire,
	Mosquito
}
