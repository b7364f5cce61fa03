public class UtilTools
{
    /// <summary>
    /// Joins the parts into one string.
    /// </summary>
    public static string StringBuilder(params string[] parts)
    {
        return string.Concat(parts);
    }
}
