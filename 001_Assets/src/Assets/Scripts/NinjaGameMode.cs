// Golf comes first: a new GamePlayer starts in golf mode
public enum NinjaGameMode
{
    Golf,
    Running,
    Waiting
}
