/// <summary>
/// Sound names; each is a file name under Resources/Sounds/.
/// </summary>
public enum SoundType
{
    Button,
    eat_crunch,
    foodSwipeCompressed,
    player_hit,
    plate_wobble,
    win
}
