/*
 * Holds gameplay configuration as a serializable Unity asset: the spacing between cities, a
 * background plane, a shared city material and a list of per-city settings. Each setting names a
 * city type, a default block, an extra block with its probability, and whether it has single-line
 * text.
 */
using System.Collections.Generic;
using Holoville.GameLib.GameplaySystems.Components;
using UnityEngine;
using Holoville.GameLib.Enums;


namespace Holoville.GameLib
{
    /// <summary>
    /// Holds the main gameplay data.
    /// </summary>
    [System.Serializable]
    public class GameplayData : ScriptableObject
    {
        public const string ResourceFilePath = "-GoscurryGameplayData";

        /// <summary>
        /// Distance between two cities.
        /// </summary>
        public int citiesDistance = 400;
        public GameObject bgPlane;
        public Material cityMaterial;
        /// <summary>
        /// The capacity of 40 only preallocates; the list starts empty.
        /// </summary>
        public List<CitySetting> citySettings = new List<CitySetting>(40);

        public void Reset()
        {

        }
    }

    /// <summary>
    /// Holds data about a city and its alternative gaps.
    /// </summary>
    [System.Serializable]
    public class CitySetting
    {
        public bool enabled = true;
        public bool foldout = true;
        public string name = "";
        public CityType type = CityType.City0;
        public CityBlock defaultBlock;
        public CityBlock extraBlock;
        public float extraBlockProbability = 0.2f;
        public bool hasSingleLineText = false;

        /// <summary>
        /// Copies every field except foldout, which takes its default of true in the copy;
        /// defaultBlock and extraBlock are assigned directly rather than cloned.
        /// </summary>
        public CitySetting Clone()
        {
            CitySetting c = new CitySetting
            {
                enabled = this.enabled,
                name = this.name,
                type = this.type,
                defaultBlock = this.defaultBlock,
                extraBlock = this.extraBlock,
                extraBlockProbability = this.extraBlockProbability,
                hasSingleLineText = this.hasSingleLineText
            };
            return c;
        }
    }
}
