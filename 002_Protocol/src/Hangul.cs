/// <summary>
/// The Hangul syllable block: 11172 syllables from U+AC00, each initial with 21 vowels times 28
/// finals (final 0 being none).
/// </summary>
public class Hangul
{
	public const char _Hangul_Syllables_Begin = '\uAC00';
	public const char _Hangul_Syllables_End = '\uD7A3';

	private const int kJongseongCount = 28;

	/// <summary>
	/// The syllables are computed from their code points, so there is no table to prepare.
	/// </summary>
	public static void Init()
	{
	}

	/// <summary>
	/// True when the syllable ends in a final consonant (e.g. 을 rather than 를 follows it).
	/// </summary>
	public static bool HasJongseong(char ch)
	{
		return _Hangul_Syllables_Begin <= ch && ch <= _Hangul_Syllables_End && (ch - _Hangul_Syllables_Begin) % kJongseongCount != 0;
	}
}
