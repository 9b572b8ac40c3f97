/// <summary>
/// The languages the texts ship in (Resources/Languages/&lt;name&gt;.txt), in the order the language
/// button cycles through them. The saved value is the number, so the order must stay.
/// </summary>
public enum Language
{
	English,
	Polish,
	Francis,
	Spanish,
	German,
	Italian,
	Portuguese,
	Russian
}
