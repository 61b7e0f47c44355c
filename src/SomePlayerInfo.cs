/// <summary>
/// Plain data holder for one player.
/// </summary>
public class SomePlayerInfo
{
    public string playerName;
    public int score;
}
