/*
 * Serves random quotes, loaded once in the static constructor from two text resources: a
 * line-per-message file for city messages and a JSON file with one string array per death reason.
 * Death quotes are drawn through a shuffled index list per reason, so every quote in a category is
 * shown once before any repeats. When a list runs out it is refilled and reshuffled. City messages
 * are picked independently at random and may repeat.
 */
using System.Collections.Generic;
using Holoville.GameCore.External.SimpleJSON;
using Holoville.GameCore.Extensions;
using UnityEngine;
using Holoville.GameLib.Enums;

namespace Holoville.GameLib.QuoteSystems
{
    /// <summary>
    /// Used to retrieve quotes from external files.
    /// All methods are static. 
    /// </summary>
    public static class QuoteManager
    {
        static string[] _cityMessages;
        static string[] _fellOutsideRoadQuotes;
        static string[] _fellThroughGapQuotes;
        static string[] _hitWallQuotes;
        static string[] _hitDividerQuotes;
        static string[] _missedSmasheableQuotes;
        /// <summary>
        /// Each index list pairs with the quote array of the same category and holds the indexes
        /// not yet shown, in random order.
        /// </summary>
        static List<int> _fellOutsideRoadRndIndexes;
        static List<int> _fellThroughGapRndIndexes;
        static List<int> _hitWallRndIndexes;
        static List<int> _hitDividerRndIndexes;
        static List<int> _missedSmasheableRndIndexes;

        static QuoteManager()
        {
            LoadGameplayQuotes();
        }

        #region Public Methods

        /// <summary>
        /// Returns a new random quote related to the reason
        /// of death passed (message shown on GameOverPanel).
        /// </summary>
        public static string NextDeathQuote(PlayerShipDeathReason deathReason)
        {
            switch (deathReason)
            {
                case PlayerShipDeathReason.FellOutsideRoad:
                    return _fellOutsideRoadQuotes[NextIndex(_fellOutsideRoadRndIndexes)];
                case PlayerShipDeathReason.FellThroughGap:
                    return _fellThroughGapQuotes[NextIndex(_fellThroughGapRndIndexes)];
                case PlayerShipDeathReason.HitWall:
                    return _hitWallQuotes[NextIndex(_hitWallRndIndexes)];
                case PlayerShipDeathReason.HitDivider:
                    return _hitDividerQuotes[NextIndex(_hitDividerRndIndexes)];
                case PlayerShipDeathReason.MissedSmasheable:
                    return _missedSmasheableQuotes[NextIndex(_missedSmasheableRndIndexes)];
                default:
                    // Reasons without a quote category yield an empty string.
                    return "";
            }
        }

        /// <summary>
        /// Returns a new random city message.
        /// </summary>
        public static string RandomBackgroundQuote()
        {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Length-1.
            return _cityMessages[Random.Range(0, _cityMessages.Length)];
        }

        #endregion

        #region Internal Methods

        static void LoadGameplayQuotes()
        {
            _cityMessages = SimpleTextAssetToArray(ResourcePath.CityMessages);
            JSONNode data = TextAssetToJSONNode(ResourcePath.DeathMessages);
            _fellOutsideRoadQuotes = data["fellOutsideRoad"].ToStringArray();
            _fellThroughGapQuotes = data["fellThroughGap"].ToStringArray();
            _hitWallQuotes = data["hitWall"].ToStringArray();
            _hitDividerQuotes = data["hitDivider"].ToStringArray();
            _missedSmasheableQuotes = data["missedSmasheable"].ToStringArray();
            // Each list is created with a capacity equal to its array length, which
            // FillAndRandomizeIndexes reads to know how many indexes to add; every category
            // therefore needs at least one quote.
            _fellOutsideRoadRndIndexes = new List<int>(_fellOutsideRoadQuotes.Length).FillAndRandomizeIndexes();
            _fellThroughGapRndIndexes = new List<int>(_fellThroughGapQuotes.Length).FillAndRandomizeIndexes();
            _hitWallRndIndexes = new List<int>(_hitWallQuotes.Length).FillAndRandomizeIndexes();
            _hitDividerRndIndexes = new List<int>(_hitDividerQuotes.Length).FillAndRandomizeIndexes();
            _missedSmasheableRndIndexes = new List<int>(_missedSmasheableQuotes.Length).FillAndRandomizeIndexes();
        }

        // Turns a simple text asset into a string array,
        // with one element per line.
        static string[] SimpleTextAssetToArray(string resourcePath)
        {
            TextAsset txt = Resources.Load(resourcePath) as TextAsset;
            // A trailing newline in the file produces a final empty entry.
            string[] lines = txt.text.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                // Turns the two characters backslash-n written in the file into a real line break,
                // so one entry can span several lines.
                lines[i] = lines[i].Replace("\\n", "\n");
            }
            // The asset is unloaded only after its text has been copied into strings.
            Resources.UnloadAsset(txt);
            return lines;
        }

        static JSONNode TextAssetToJSONNode(string resourcePath)
        {
            TextAsset txt = Resources.Load(resourcePath) as TextAsset;
            JSONNode result = JSON.Parse(txt.text);
            Resources.UnloadAsset(txt);
            return result;
        }

        #region Extensions

        static List<int> FillAndRandomizeIndexes(this List<int> list)
        {
            // Uses Capacity, not Count, as the target size: a list built with capacity 3 gets 0, 1
            // and 2 and is then shuffled. RemoveAt never shrinks capacity, so every refill has the
            // same size.
            int max = list.Capacity;
            for (int n = 0; n < max; n++)
            {
                list.Add(n);
            }
            list.Shuffle();
            return list;
        }
        static int NextIndex(this List<int> list)
        {
            // Takes the front of the shuffled list and refills it once the last index is taken, so
            // with three quotes the first three calls return all three in some order.
            int result = list[0];
            list.RemoveAt(0);
            if (list.Count == 0)
            { // Fill list up again
                FillAndRandomizeIndexes(list);
            }
            return result;
        }

        #endregion

        #endregion
    }
}
