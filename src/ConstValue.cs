/// <summary>
/// Shared numbers: scene wrap count and levels between interstitial ads.
/// </summary>
public class ConstValue
{
    public static int TotleLevel = 60;

    public static int InsertInterval =3;
}
