// The start: plays the Unity player's part.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
