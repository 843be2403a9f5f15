/*
 * Single-bit layer masks for roads and props, made by shifting 1 left by each layer id.
 */
namespace Holoville.GameLib.Enums
{
    public static class GameLayerMask
    {
        public static int roads = 1 << LayerId.Road;
        public static int props = 1 << LayerId.Prop;
    }
}
