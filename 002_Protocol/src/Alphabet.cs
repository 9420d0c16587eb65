/// <summary>
/// Ends of the Latin capital letter range.
/// </summary>
public enum Alphabet
{
	A = 'A',
	Z = 'Z',
}
