/// <summary>
/// Unicode ranges of the scripts that user names may hold: CJK ideographs, hiragana, katakana.
/// </summary>
public class GlobalLanguageUnicode
{
	public const char _ChinaJapanKorea_Unicode_Begin = '\u4E00';
	public const char _ChinaJapanKorea_Unicode_End = '\u9FFF';
	public const char _ChinaJapanKorea_Unicode_UpA_Begin = '\u3400';
	public const char _ChinaJapanKorea_Unicode_UpA_End = '\u4DBF';
	public const char _Japan_Unicode_Hira_Begin = '\u3041';
	public const char _Japan_Unicode_Hira_End = '\u309F';
	public const char _Japan_Unicode_Kata_Begin = '\u30A1';
	public const char _Japan_Unicode_Kata_End = '\u30FF';
}
