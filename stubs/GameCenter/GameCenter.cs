// Stand-in for the Game Center sign-in service (GameSocialPlatformSingleton): signs nobody in and says so.
using System;

public class GameSocialPlatformSingleton
{
    public static readonly GameSocialPlatformSingleton Instance = new GameSocialPlatformSingleton();

    public void Initialize() { Console.WriteLine("GameCenter: not signed in (no Game Center here)"); }
}
