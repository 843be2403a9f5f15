/*
 * Records the x and z position and the type of each block the player ship enters, and draws that
 * route as a line map on a square texture. Init clears the static route and subscribes to ship
 * events, and Destroy unsubscribes. Because the route is static, CreateMapTexture still draws the
 * last run after Destroy, until the next Init clears it.
 */
using System.Collections.Generic;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.Components;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems
{
    /// <summary>
    /// Records the route flown by the player ship (each block it reaches)
    /// and draws it into a texture.
    /// </summary>
    public class MapSystem : ITemporalSystem
    {
        const int _Margin = 4;
        static readonly Color _BackgroundColor = new Color(0, 0, 0, 0.6f);
        static readonly Color _RouteColor = Color.white;
        static readonly Color _GapColor = new Color(1, 0.6f, 0);
        static readonly Color _EndColor = Color.red;

        // Position (x, z) and type of each block reached
        static readonly List<Vector2> _Route = new List<Vector2>();
        /// <summary>
        /// Kept parallel to _Route: index i of both lists describes the same block, and
        /// CreateMapTexture relies on this to color each segment.
        /// </summary>
        static readonly List<BlockType> _RouteBlockTypes = new List<BlockType>();

        public bool destroyed { get; private set; }

        #region ISystem

        public void Init()
        {
            _Route.Clear();
            _RouteBlockTypes.Clear();
            PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
        }

        public void Destroy()
        {
            if (destroyed) return;

            destroyed = true;
            PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Draws the route flown into a new square texture, scaled to fit it
        /// </summary>
        /// <param name="displaySize">Size at which the map will be shown</param>
        /// <param name="maxTexSize">Maximum size of the texture</param>
        public static Texture2D CreateMapTexture(int displaySize, int maxTexSize)
        {
            // The floor leaves room for both margins plus two pixels, so a display size of 5 still
            // gives a 10x10 texture; larger requests are cut to maxTexSize.
            int size = Mathf.Clamp(displaySize, _Margin * 2 + 2, maxTexSize);
            Texture2D tex = new Texture2D(size, size, TextureFormat.ARGB32, false);
            Color[] pixels = new Color[size * size];
            for (int i = 0; i < pixels.Length; ++i) pixels[i] = _BackgroundColor;
            tex.SetPixels(pixels);
            if (_Route.Count > 0) {
                Vector2 min = _Route[0], max = _Route[0];
                foreach (Vector2 p in _Route) {
                    min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                    max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
                }
                // Fits the longer side of the route's bounding box; the floor of 1 avoids dividing
                // by zero when every point is the same.
                float extent = Mathf.Max(Mathf.Max(max.x - min.x, max.y - min.y), 1);
                // Maps the route's span onto size-1 minus both margins: a 100 px texture and an
                // extent of 46 give (99 - 8) / 46, about 1.98 pixels per world unit.
                float scale = (size - 1 - _Margin * 2) / extent;
                Vector2 offset = new Vector2((size - 1 - (max.x - min.x) * scale) * 0.5f, (size - 1 - (max.y - min.y) * scale) * 0.5f);
                Vector2 prev = ToPixel(_Route[0], min, scale, offset);
                for (int i = 0; i < _Route.Count; ++i) {
                    Vector2 curr = ToPixel(_Route[i], min, scale, offset);
                    // The first segment runs from point 0 to itself, which only plots the start
                    // pixel; each segment takes the color of the block it ends at.
                    DrawLine(tex, prev, curr, _RouteBlockTypes[i] == BlockType.Gap ? _GapColor : _RouteColor);
                    prev = curr;
                }
                tex.SetPixel((int)prev.x, (int)prev.y, _EndColor);
            }
            tex.Apply();
            return tex;
        }

        #endregion

        #region Methods

        static Vector2 ToPixel(Vector2 p, Vector2 min, float scale, Vector2 offset)
        {
            return new Vector2(Mathf.Round((p.x - min.x) * scale + offset.x), Mathf.Round((p.y - min.y) * scale + offset.y));
        }

        static void DrawLine(Texture2D tex, Vector2 from, Vector2 to, Color color)
        {
            // Plots one pixel per step along the longer axis so the line has no gaps; a
            // zero-length line sets a single pixel.
            int steps = (int)Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y));
            for (int i = 0; i <= steps; ++i) {
                float t = steps == 0 ? 0 : i / (float)steps;
                tex.SetPixel(Mathf.RoundToInt(from.x + (to.x - from.x) * t), Mathf.RoundToInt(from.y + (to.y - from.y) * t), color);
            }
        }

        #endregion

        #region Event Handlers

        void PlayerShipEventHandler(PlayerShipEventArgs e)
        {
            if (e.type != PlayerShipEventArgs.EType.BlockChange || e.target.currentBlock == null) return;

            Vector3 pos = e.target.currentBlock.data.position;
            _Route.Add(new Vector2(pos.x, pos.z));
            _RouteBlockTypes.Add(e.target.currentBlock.data.blockType);
        }

        #endregion
    }
}
