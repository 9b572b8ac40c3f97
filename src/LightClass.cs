/// <summary>
/// Kind of light: WHITE burns again each time it is lit, COLOR burns out once.
/// </summary>
public enum LightClass
{
	WHITE,
	COLOR
}
