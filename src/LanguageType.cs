/// <summary>
/// The game's languages; _NONE until one is chosen on the first run.
/// </summary>
public enum LanguageType
{
	_NONE,
	_ENGLISH,
	_SPANISH,
	_CATALAN,
	_ITALIAN,
	_DEUTSCH,
	_FRENCH
}
