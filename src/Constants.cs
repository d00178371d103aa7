/// <summary>
/// Shared lookup values: physics layer numbers, GameObject tags, message names passed to
/// BroadcastMessage, display strings and PlayerPrefs keys. Every field is static and writable, and
/// Layer.Default has no initializer, so it is 0. Layer numbers are indexes, not masks; LayerToMask
/// shifts 1 left by the layer, so Soldiers (17) gives 131072 and Default gives 1. Event names must
/// match the receiving method names exactly, because BroadcastMessage finds methods by string.
/// </summary>
public class Constants
{
    public class Layer
    {
        public static int Default;

        public static int Water = 4;

        public static int Soldiers = 17;

        public static int Shooters = 18;

        public static int Projectiles = 19;

        public static int TagCompared = 20;

        public static int WaterProjectilesCollider = 22;

        public static int IgnoreAll = 9;

        public static int PlayerProjectiles = 13;

        public static int Player = 14;

        public static int Terrain = 15;

        public static int Map = 16;

        public static int Overlay = 31;
    }

    public class Tags
    {
        public static string LandingPad = "LandingPad";

        public static string LandingArea = "LandingArea";

        public static string LandingLine = "LandingLine";

        public static string Soldier = "Soldier";

        public static string Player = "Player";

        public static string PlayArea = "PlayArea";

        public static string MainCamera = "MainCamera";

        public static string MapCamera = "MapCamera";

        public static string HUDCamera = "HUDCamera";

        public static string MapHandler = "MapHandler";

        public static string ActionCamera = "ActionCamera";

        public static string Wheels = "Wheels";
    }

    public class Events
    {
        public static string Triggered = "Triggered";

        public static string TargetDestroyed = "TargetDestroyed";

        public static string UpdateState = "updateState";

        public static string TargetFixed = "TargetFixed";

        public static string EnableControls = "EnableControls";

        public static string EnableMenuControls = "EnableMenuControls";
    }

    public class Strings
    {
        public static string YES = "YES";

        public static string NO = "NO";

        public static string ON = "ON";

        public static string OFF = "OFF";
    }

    public class PlayerPrefKeys
    {
        public static string Music = "Music";

        public static string Effects = "Effects";

        public static string InvertYAxis = "InvertYAxis";
    }

    public static int LayerToMask(int layer)
    {
        return 1 << layer;
    }
}
