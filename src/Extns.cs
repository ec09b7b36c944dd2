/// <summary>
/// Parses a string of decimal digits into an int, multiplying the total by ten per character: "207"
/// gives 207.
/// </summary>
public static class Extns{
    public static int ParseFast(this string s)
    {
        int result = 0;
        for (int index = 0; index < s.Length;index++)
        {
            char letter = s[index];
            result = result *10;
            result += (int) char.GetNumericValue(letter);

        }
        return result;
    }
}
