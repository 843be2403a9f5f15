namespace Holoville.GameLib.Enums
{
    public static class GameLayerMask
    {
        public static int roads = 1 << 16;
        public static int props = 1 << 17;
    }
}
