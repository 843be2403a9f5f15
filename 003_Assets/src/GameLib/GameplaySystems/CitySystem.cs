/*
 * Builds a 9 by 9 grid of city blocks around the player's ship, keeps it under the background
 * camera, and swaps to the next enabled city as the ship's block id grows. Init collects the
 * enabled city settings, and Start builds the first grid and subscribes to option and ship events.
 * LateUpdate recycles edge rows or columns so the grid follows the camera. Ship block changes
 * trigger ChangeCity, which tweens the old grid away and the new one in. A BeatClock pulses
 * blocks, and a coroutine swaps the quote text on every block; the static properties expose the
 * current city state to other code.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using Holoville.GameCore.Extensions;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.QuoteSystems;
using Holoville.GameLib.SoundSystems;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Holoville.GameLib.GameplaySystems
{
    public class CitySystem : ABSDestroyableMonoBehaviour, ISystem
    {
        #region Events

        /// <summary>
        /// Raised with CityChangeStart when a change begins and CityChangeComplete when its tween
        /// sequence ends; being static, its handlers stay attached until removed.
        /// </summary>
        public static event CityEventDelegate CityEvent;
        private static void DispatchCityEvent (CityEventArgs e)
        {
            if (CityEvent != null) CityEvent(e);
        }

        #endregion

        #region Consts

        /// <summary>
        /// Length in seconds of the old and new city slide tweens; the background plane's two 3.25
        /// second halves add up to the same total.
        /// </summary>
        public const float CityChangeDuration = 6.5f;
        private const int _BlockOffset = 32; // Size of the block (in world space)
        /// <summary>
        /// Odd so that _TotRows / 2 is the exact middle index used by gridCenter: 9 gives index 4,
        /// with four rows on each side. ChangeCity hard-codes 8 as the last index, so it relies on
        /// 9.
        /// </summary>
        private const int _TotRows = 9; // Must be an odd number
        private const int _TotColumns = 9; // Must be an odd number
        #endregion

        #region Shared

        #region Getters/Setters

        /// <summary>
        /// Block distance at which the last enabled city is reached, set in Init; for example 4
        /// enabled cities with citiesDistance 50 give 150.
        /// </summary>
        public static int lastCityDistance {get; private set;}

        /// <summary>
        /// False in Training and Freak difficulty, where PlayerShipEventHandler never starts a city
        /// change.
        /// </summary>
        public static bool canChangeCity {
            get {
                return Vars.options.gameDifficulty != GameDifficulty.Training
                    && Vars.options.gameDifficulty != GameDifficulty.Freak;
            }
        }
        /// <summary>
        /// True from the start of ChangeCity until its sequence completes; the text coroutine skips
        /// its updates meanwhile.
        /// </summary>
        public static bool isChangingCity {get; private set;}
        public static CitySetting currCity {get; private set;}
        public static CitySetting prevCity {get; private set;}

        #endregion
        
        #region Objects variables
        
        private Transform _cityContainer;
        /// <summary>
        /// First index is the row along Z (row 0 has the highest Z), second the column along X
        /// (column 0 has the lowest X); every shift method keeps this ordering as blocks are
        /// recycled.
        /// </summary>
        private CityBlock[,] _grid;
        private Transform _bgPlane;

        private BeatClock _beatClock;
        /// <summary>
        /// _gridShifts counts every shift and sets the beat parity, _lastCityId is the index in
        /// _cities of the shown city, and _lastCityChangeStep is the block id threshold last used
        /// by a city change.
        /// </summary>
        private int _gridShifts, _lastCityId, _lastCityChangeStep;
        private List<CitySetting> _cities;
        private Transform _trans;
        /// <summary>
        /// Per-instance copy of the text material, shared by every block's text renderer, so
        /// tweening its colour fades all block texts at once without touching the loaded asset.
        /// </summary>
        private Material _cityBlockTxtMaterial;
        private Color _txtCol;

        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// Must run before Start, since CreateCity reads _cities and _trans and only this method
        /// sets them. Disabled settings are skipped, so city ids index the enabled list.
        /// </summary>
        public void Init()
        {
            _trans = transform;
            
            // Create cities
            _cities = new List<CitySetting>(GameplaySystem.settings.citySettings.Count);
            foreach (CitySetting cs in GameplaySystem.settings.citySettings) {
                if (cs.enabled) _cities.Add(cs);
            }
            // With no enabled city the method stops before setting lastCityDistance.
            if (_cities.Count == 0) {
                Debug.LogError("No enabled city settings found");
                return;
            }
            lastCityDistance = (_cities.Count-1) * GameplaySystem.settings.citiesDistance;
        }

        #endregion

        #region Unity Methods

        void Start()
        {
            // new Material copies the loaded asset; _txtCol keeps its original colour as the
            // target of every fade-in.
            _cityBlockTxtMaterial = new Material(Resources.Load(ResourcePath.CityBlockTextMat) as Material);
            _txtCol = _cityBlockTxtMaterial.color;

            CreateCity(0);
            SetRandomCityText();
            StartCoroutine(AutoChangeTextCoroutine());

            _beatClock = new BeatClock(3, 2, 2, 0, Beat);

            // Both events are static, so Destroy removes these handlers again.
            GameOptions.GameOptionsEvent += GameOptionsEventHandler;
            PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
        }

        // Center of the grid: a static batched city moves its container, the other one its blocks
        Vector3 gridCenter {
            get { return Vars.options.staticBatchedCity ? _cityContainer.position : _grid[_TotRows / 2, _TotColumns / 2].trans.position; }
        }

        /// <summary>
        /// Recycles rows and columns until the grid center sits at the wanted offset from the
        /// background camera. Along the travel direction the center ends 64 units ahead. On an axis
        /// the ship isn't travelling along, the camera stays within one block (32 units) of the
        /// center.
        /// </summary>
        void LateUpdate()
        {
            // Nothing moves outside Running or at Lowest quality, where the city container is
            // hidden anyway.
            if (GameplaySystem.gameplayState != GameplayState.Running) return;
            if (Vars.options.graphicsQuality == GraphicsQuality.Lowest) return;

            #region Shift grid

            float triggerDistance;

            switch (GameplaySystem.playerShip.direction) {
                    case Direction.Forward:
                        // Shifts while cam.z - center.z > -64. Example: camera at 0 and center at
                        // 0 gives 96 > 32, so it shifts; center 32 gives 64 > 32, so it shifts
                        // again; center 64 gives 32, which is not > 32, so it stops 64 units
                        // ahead.
                        triggerDistance = 96;
                        while (CamerasSystem.backgroundCam.trans.position.z - (gridCenter.z - triggerDistance) > _BlockOffset)
                            ShiftGridUp();
                        break;
                    case Direction.Backward:
                        // Mirror of Forward: shifts down while cam.z - center.z < 64, so with the
                        // camera at 0 it stops once the center reaches -64.
                        triggerDistance = 32;
                        while (CamerasSystem.backgroundCam.trans.position.z - (gridCenter.z + triggerDistance) < _BlockOffset)
                            ShiftGridDown();
                        break;
                    default:
                        // Other directions keep the camera within one block of the center on Z,
                        // shifting as many times as needed in one frame.
                        while (CamerasSystem.backgroundCam.trans.position.z - gridCenter.z > _BlockOffset)
                            ShiftGridUp();
                        while (CamerasSystem.backgroundCam.trans.position.z - gridCenter.z < -_BlockOffset)
                            ShiftGridDown();
                        break;
            }

            switch (GameplaySystem.playerShip.direction) {
                    case Direction.Right:
                        // Same rule on X: Right leaves the center 64 units to the camera's right,
                        // Left 64 units to its left.
                        triggerDistance = 96;
                        while (CamerasSystem.backgroundCam.trans.position.x - (gridCenter.x - triggerDistance) > _BlockOffset)
                            ShiftGridRight();
                        break;
                    case Direction.Left:
                        triggerDistance = 32;
                        while (CamerasSystem.backgroundCam.trans.position.x - (gridCenter.x + triggerDistance) < _BlockOffset)
                            ShiftGridLeft();
                        break;
                    default:
                        while (CamerasSystem.backgroundCam.trans.position.x - gridCenter.x > _BlockOffset)
                            ShiftGridRight();
                        while (CamerasSystem.backgroundCam.trans.position.x - gridCenter.x < -_BlockOffset)
                            ShiftGridLeft();
                        break;
            }
            #endregion
        }

        /// <summary>
        /// Stops the text coroutine, unhooks the static events and kills the city-change and beat
        /// tweens, so none of them calls back into a destroyed instance.
        /// </summary>
        public override void Destroy()
        {
            if (destroyed) return;
            StopAllCoroutines();
            GameOptions.GameOptionsEvent -= GameOptionsEventHandler;
            PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
            HOTween.HOTween.Kill(TweenId.CitySystem);
            HOTween.HOTween.Kill(TweenId.Beats);
            if (_beatClock != null) {
                _beatClock.Destroy();
                _beatClock = null;
            }
            base.Destroy();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every 7 seconds, replaces the quote unless a city change is running (its completion sets
        /// new text) or quality is Lowest. It loops until StopAllCoroutines in Destroy.
        /// </summary>
        private IEnumerator AutoChangeTextCoroutine()
        {
            while (true) {
                yield return new WaitForSeconds(7f);
                if (isChangingCity) continue;
                if (Vars.options.graphicsQuality != GraphicsQuality.Lowest) SetRandomCityText();
            }
        }

        /// <summary>
        /// Writes one quote to all 81 blocks, then sets the shared material's alpha to 0 and tweens
        /// it back to _txtCol over 2 seconds, so every text fades in together.
        /// </summary>
        private void SetRandomCityText()
        {
            string txt = QuoteManager.RandomBackgroundQuote();
            // Remove any newline character if current city supports just one line
            if (currCity.hasSingleLineText) txt = txt.Replace("\n", " ");
            int x, y;
            for (x = 0; x < _TotRows; ++x) {
                for (y = 0; y < _TotColumns; ++y) {
                    _grid[x, y].SetText(txt);
                }
            }
            Color col = _txtCol;
            col.a = 0;
            _cityBlockTxtMaterial.color = col;
            HOTween.HOTween.To(_cityBlockTxtMaterial, 2f, new TweenParms().Prop("color", _txtCol)
                   .Ease(EaseType.EaseOutElastic, 4, 0.15f));
        }
        #endregion
        #region City methods

        /// <summary>
        /// Builds a fresh grid for cityId inside a new container centred on the ship's truncated X
        /// and Z, replacing _grid. The previous container stays in place for ChangeCity to tween
        /// out and destroy.
        /// </summary>
        private void CreateCity(int cityId)
        {
            _lastCityId = cityId;
            prevCity = currCity;
            currCity = _cities[cityId];

            _grid = new CityBlock[_TotRows, _TotColumns];
            _cityContainer = new GameObject("City " + cityId).transform;
            _cityContainer.SetPositionY(_trans.position.y);
            _cityContainer.parent = _trans;
            _cityContainer.SetPositionX((int)GameplaySystem.playerShip.trans.position.x);
            _cityContainer.SetPositionZ((int)GameplaySystem.playerShip.trans.position.z);
            // Half-extent is (9-1)*32/2 = 128, so columns run from X-128 to X+128 and rows from
            // Z+128 down to Z-128, putting _grid[4,4] on the container position.
            int startX = (int)(_cityContainer.position.x - (_TotColumns-1) * _BlockOffset / 2);
            int startZ = (int)(_cityContainer.position.z + (_TotRows-1) * _BlockOffset / 2);
            List<GameObject> all = new List<GameObject>();
            for (int x = 0; x < _TotRows; ++x) {
                Vector3 pos = Vector3.zero;
                pos.y = _cityContainer.position.y;
                pos.x = startX + _BlockOffset*x;
                for (int y = 0; y < _TotColumns; ++y) {
                    pos.z = startZ - _BlockOffset*y;
                    
                    // An extra block replaces the default only if one is set and the random draw
                    // is at or below extraBlockProbability.
                    bool useExtraBlock = currCity.extraBlock != null && GameUtils.NextRandom() <= currCity.extraBlockProbability;
                    CityBlock newBlock = Instantiate(useExtraBlock ? currCity.extraBlock : currCity.defaultBlock) as CityBlock;
                    newBlock.trans.position = pos;
                    newBlock.trans.parent = _cityContainer;
                    // Stored as [y, x]: the row index follows Z and the column index follows X,
                    // matching the shift methods.
                    _grid[y, x] = newBlock;
                    all.Add(newBlock.gameObject);

                    // Set txt material shader
                    if (newBlock.txt != null)
                        newBlock.txt.gameObject.renderer.sharedMaterial = _cityBlockTxtMaterial;
                }
            }
            // Once combined, blocks can't be moved one by one, which is why the shift methods move
            // the whole container in this mode.
            if (Vars.options.staticBatchedCity) StaticBatchingUtility.Combine(all.ToArray(), _cityContainer.gameObject);
            // The plane is built once with scale 9*32*4 = 1152 and reused for every later city,
            // only moved onto the new container.
            if (_bgPlane == null) {
                // Create background big plane
                _bgPlane = ((GameObject)Instantiate(GameplaySystem.settings.bgPlane,
                                                                       new Vector3(0, _cityContainer.position.y, 0), Quaternion.Euler(90, 0, 0))).transform;
                const int scale = _TotRows * _BlockOffset * 4;
                _bgPlane.localScale = new Vector3(scale, scale, 1);
                _bgPlane.parent = _trans;
            } else {
                _bgPlane.position = _cityContainer.position;
            }
            // Built hidden at Lowest quality; GameOptionsEventHandler toggles it when quality
            // changes.
            _cityContainer.gameObject.SetActive(Vars.options.graphicsQuality != GraphicsQuality.Lowest);
        }

        /// <summary>
        /// Does nothing once the last enabled city is shown. Otherwise records an edge block of the
        /// old grid and builds the next city. It then plays a 6.5 second sequence: the old city
        /// slides back and sinks 40 units while the new one slides in from the same distance and
        /// rises 40 units into place.
        /// </summary>
        private void ChangeCity()
        {
            if (_lastCityId == _cities.Count - 1) return;

            #region Detect travel direction

            isChangingCity = true;
            HOTween.HOTween.Kill(TweenId.Beats);
            // The direction of the block the ship is on takes precedence over the ship's own
            // direction.
            Direction travelDir = GameplaySystem.playerShip.currentBlock == null ? GameplaySystem.playerShip.direction : GameplaySystem.playerShip.currentBlock.data.direction;
            Transform oldContainer = _cityContainer;
            bool isZTravel = travelDir == Direction.Forward || travelDir == Direction.Backward;
            Vector3 lastBlockPos;
            // Read before CreateCity replaces _grid. Backward takes the first block of the lowest
            // Z row, Right the highest X block of the top row, and every other direction
            // _grid[0,0].
            switch (travelDir) {
                    // Use Z
                    case Direction.Backward:
                        lastBlockPos = _grid[8,0].trans.position;
                        break;
                    // Use X
                    case Direction.Right:
                        lastBlockPos = _grid[0,8].trans.position;
                        break;
                    default:
                        lastBlockPos = _grid[0,0].trans.position;
                        break;
            }
            int newCityId = _lastCityId < _cities.Count - 1 ? _lastCityId + 1 : 0;

            #endregion

            CreateCity(newCityId);
            DispatchCityEvent(new CityEventArgs(CityEventArgs.EType.CityChangeStart));

            // Slide distance along the travel axis, from the old edge block to the new grid's
            // opposite edge plus one block. For Forward, with the old top row at Z 128 and the new
            // bottom row at Z -128, it is 128 + 128 + 32 = 288. Unlisted directions keep 0, so the
            // cities only sink and rise.
            float oldBlockPos = 0;
            switch (travelDir) {
                    // Use Z
                    case Direction.Forward:
                        oldBlockPos = lastBlockPos.z - _grid[8,0].trans.position.z + _BlockOffset;
                        break;
                    // Use Z
                    case Direction.Backward:
                        oldBlockPos = lastBlockPos.z - _grid[0,0].trans.position.z + _BlockOffset;
                        break;
                    // Use X
                    case Direction.Right:
                        oldBlockPos = lastBlockPos.x - _grid[0,0].trans.position.x + _BlockOffset;
                        break;
                    // Use X
                    case Direction.Left:
                        oldBlockPos = lastBlockPos.x - _grid[0,8].trans.position.x + _BlockOffset;
                        break;
            }

            Sequence s = new Sequence(new SequenceParms()
                                      .IntId(TweenId.CitySystem)
                                      .OnComplete(() => {
                    isChangingCity = false;
                    SetRandomCityText();
                    DispatchCityEvent(new CityEventArgs(CityEventArgs.EType.CityChangeComplete));
            }));

            // Travel Forward/Backward: new city has to travel on Z
            // Travel Right/Left: new city has to travel on X
            TweenParms tp = new TweenParms().Prop("localPosition", new PlugVector3Y(-40, true)).Ease(EaseType.EaseInOutQuart)
                .OnComplete(() => { HOTween.HOTween.Kill(TweenId.Beats); Destroy(oldContainer.gameObject); });
            // The old container tweens to its position minus oldBlockPos; on completion it kills
            // beat tweens and destroys that container.
            if (isZTravel) tp.Prop("position", new PlugVector3Z(oldContainer.position.z - oldBlockPos));
            else tp.Prop("position", new PlugVector3X(oldContainer.position.x - oldBlockPos));
            // Appended, so the sequence's completion callback waits for the old city's tween.
            s.Append(HOTween.HOTween.To(oldContainer, CityChangeDuration, tp));

            tp = new TweenParms().Prop("localPosition", new PlugVector3Y(-40, true)).Ease(EaseType.EaseInOutQuart);
            // From tween: the new container starts oldBlockPos further along the axis and 40 units
            // lower, then moves to where CreateCity placed it.
            if (isZTravel) tp.Prop("position", new PlugVector3Z(_cityContainer.position.z + oldBlockPos));
            else tp.Prop("position", new PlugVector3X(_cityContainer.position.x + oldBlockPos));
            s.Insert(0, HOTween.HOTween.From(_cityContainer, CityChangeDuration, tp));

            // The background plane rises from 40 units below during the first 3.25 seconds, then
            // from 3.25 descends from 40 units above, for a total of CityChangeDuration.
            s.Insert(0, HOTween.HOTween.From(_bgPlane, 3.25f, new TweenParms()
                                                .Prop("localPosition", new PlugVector3Y(-40, true))
                                                .Ease(EaseType.EaseInOutQuart)));
            s.Insert(3.25f, HOTween.HOTween.From(_bgPlane, 3.25f, new TweenParms()
                                                 .Prop("localPosition", new PlugVector3Y(40, true))
                                                 .Ease(EaseType.EaseInOutQuart)));
            s.Play();
        }

        /// <summary>
        /// Pulses alternate blocks in Z scale (to 1.1 in 0.1 seconds, back to 1 in 0.5 seconds). A
        /// single beat pulses the even counter values and two sequential beats the odd ones; any
        /// other count pulses nothing.
        /// </summary>
        private void Beat(int totSequentialBeats)
        {
            if (!Vars.options.beatBlocks) return;

            // The starting parity flips with each grid shift. foreach walks _grid row by row, and
            // with 9 columns the alternation forms a checkerboard.
            int beat = _gridShifts % 2 == 0 ? 0 : 1; // Skip every other block (to simulate triplets)
            foreach (CityBlock b in _grid) {
                if ((totSequentialBeats == 1 && beat % 2 == 0) || (totSequentialBeats == 2 && beat % 2 != 0)) {
                    // Tagged TweenId.Beats so ChangeCity and Destroy can kill running pulses; the
                    // update type ignores Time.timeScale.
                    Sequence s = new Sequence(new SequenceParms().IntId(TweenId.Beats).UpdateType(UpdateType.TimeScaleIndependentUpdate));
                    s.Append(HOTween.HOTween.To(b.trans, 0.1f, new TweenParms().Prop("localScale", new PlugVector3Z(1.1f))));
                    s.Append(HOTween.HOTween.To(b.trans, 0.5f, new TweenParms().Prop("localScale", new PlugVector3Z(1)).Ease(EaseType.EaseInOutQuad)));
                    s.Play();
                }
                ++beat;
            }
        }

        /// <summary>
        /// Moves the grid one block toward -X. Column 8 (highest X) is placed one block left of
        /// column 0, the other columns move up one index, and the moved blocks become column 0.
        /// </summary>
        private void ShiftGridLeft()
        {
            ++_gridShifts;
            
            // Move big plane too
            _bgPlane.transform.SetLocalPositionX(_bgPlane.transform.localPosition.x - _BlockOffset);

            #region Static batched city (movement is not possible so a normal translate is performed)

            // Batched meshes can't be moved block by block, so the whole container steps 32 units;
            // the background plane has already moved in both modes.
            if (Vars.options.staticBatchedCity) {
                _cityContainer.SetPositionX(_cityContainer.position.x - _BlockOffset);
                return;
            }

            #endregion

            CityBlock[] temp = new CityBlock[_TotRows];
            // Despite its name, this is the X one block left of the current leftmost column.
            float cityRight = _grid[0, 0].trans.position.x - _BlockOffset;
            for (int i = 0; i < _TotRows; ++i) {
                temp[i] = _grid[i, _TotColumns - 1];
                temp[i].trans.SetPositionX(cityRight);
            }
            for (int i = _TotColumns - 1; i > 0; --i) {
                for (int t = 0; t < _TotRows; ++t) {
                    _grid[t, i] = _grid[t, i - 1];
                }
            }
            for (int i = 0; i < _TotRows; ++i) _grid[i, 0] = temp[i];
        }

        /// <summary>
        /// Mirror of ShiftGridLeft: column 0 moves one block right of column 8 and becomes the new
        /// column 8.
        /// </summary>
        private void ShiftGridRight()
        {
            ++_gridShifts;

            // Move big plane too
            _bgPlane.transform.SetLocalPositionX(_bgPlane.transform.localPosition.x + _BlockOffset);

            #region Static batched city (movement is not possible so a normal translate is performed)

            if (Vars.options.staticBatchedCity) {
                _cityContainer.SetPositionX(_cityContainer.position.x + _BlockOffset);
                return;
            }

            #endregion

            CityBlock[] temp = new CityBlock[_TotRows];
            float cityRight = _grid[0, _TotColumns - 1].trans.position.x + _BlockOffset;
            for (int i = 0; i < _TotRows; ++i) {
                temp[i] = _grid[i, 0];
                temp[i].trans.SetPositionX(cityRight);
            }
            for (int i = 0; i < _TotColumns - 1; ++i) {
                for (int t = 0; t < _TotRows; ++t) {
                    _grid[t, i] = _grid[t, i + 1];
                }
            }
            for (int i = 0; i < _TotRows; ++i) _grid[i, _TotColumns - 1] = temp[i];
        }

        /// <summary>
        /// Moves the grid one block toward +Z. The last row (lowest Z) goes one block above row 0
        /// and becomes row 0, and the other rows move down one index.
        /// </summary>
        private void ShiftGridUp()
        {
            ++_gridShifts;
            
            // Move big plane too
            _bgPlane.transform.SetLocalPositionZ(_bgPlane.transform.localPosition.z + _BlockOffset);

            #region Static batched city (movement is not possible so a normal translate is performed)

            if (Vars.options.staticBatchedCity) {
                _cityContainer.SetPositionZ(_cityContainer.position.z + _BlockOffset);
                return;
            }

            #endregion

            CityBlock[] temp = new CityBlock[_TotColumns];
            float cityTop = _grid[0, 0].trans.position.z + _BlockOffset;
            for (int i = 0; i < _TotColumns; ++i) {
                temp[i] = _grid[_TotRows-1, i];
                temp[i].trans.SetPositionZ(cityTop);
            }
            for (int i = _TotRows - 1; i > 0; --i) {
                for (int t = 0; t < _TotColumns; ++t) {
                    _grid[i, t] = _grid[i - 1, t];
                }
            }
            for (int i = 0; i < _TotColumns; ++i) _grid[0, i] = temp[i];
        }

        /// <summary>
        /// Mirror of ShiftGridUp: row 0 goes one block below the last row and becomes the new last
        /// row.
        /// </summary>
        private void ShiftGridDown()
        {
            ++_gridShifts;

            // Move big plane too
            _bgPlane.transform.SetLocalPositionZ(_bgPlane.transform.localPosition.z - _BlockOffset);

            #region Static batched city (movement is not possible so a normal translate is performed)

            if (Vars.options.staticBatchedCity) {
                _cityContainer.SetPositionZ(_cityContainer.position.z - _BlockOffset);
                return;
            }

            #endregion

            CityBlock[] temp = new CityBlock[_TotColumns];
            // Despite its name, this holds the Z one block below the lowest row.
            float cityTop = _grid[_TotRows - 1, 0].trans.position.z - _BlockOffset;
            for (int i = 0; i < _TotColumns; ++i) {
                temp[i] = _grid[0, i];
                temp[i].trans.SetPositionZ(cityTop);
            }
            for (int i = 0; i < _TotRows - 1; ++i) {
                for (int t = 0; t < _TotColumns; ++t) {
                    _grid[i, t] = _grid[i + 1, t];
                }
            }
            for (int i = 0; i < _TotColumns; ++i) _grid[_TotRows - 1, i] = temp[i];
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Only a graphics quality change matters here. The container is shown unless quality is
        /// Lowest, matching CreateCity and the early return in LateUpdate.
        /// </summary>
        private void GameOptionsEventHandler(GameOptionsEventArgs e)
        {
            switch (e.type) {
                    case GameOptionsEventArgs.EType.Change:
                        if (e.graphicsQualityChanged && _cityContainer != null) {
                            _cityContainer.gameObject.SetActive(Vars.options.graphicsQuality != GraphicsQuality.Lowest);
                        }
                        break;
            }
        }
        /// <summary>
        /// Triggers at most one city change per BlockChange and advances the threshold by exactly
        /// citiesDistance. Example: distance 50, threshold 0, block 50 gives 50 &gt;= 50, so the
        /// threshold becomes 50 and the city changes; block 99 then gives 49 and nothing happens.
        /// </summary>
        private void PlayerShipEventHandler(PlayerShipEventArgs e)
        {
            if (!canChangeCity || GameplaySystem.gameplayState != GameplayState.Running ) return;
            switch (e.type) {
                    case PlayerShipEventArgs.EType.BlockChange:
                        if (e.target.currentBlock != null) {
                            int blockId = e.target.currentBlock.data.id;
                            if (blockId - _lastCityChangeStep < GameplaySystem.settings.citiesDistance) return;
                            _lastCityChangeStep += GameplaySystem.settings.citiesDistance;
                            ChangeCity();
                        }
                        break;
            }
        }
        #endregion
    }
}
