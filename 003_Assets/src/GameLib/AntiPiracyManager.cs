using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.GameLib
{
    /// <summary>
    /// Site lock: tells if the game runs as a web player outside the allowed sites.
    /// </summary>
    public static class AntiPiracyManager
    {
        /// <summary>
        /// Returns TRUE if this is a web player whose src value is not among the allowed ones,
        /// or whose data file is not under one of the allowed URLs. Always FALSE outside the web player.
        /// </summary>
        public static bool IsPiratedWebPlayer(List<string> allowedSrcVals, List<string> allowedAbsoluteUrls)
        {
            if (!Application.isWebPlayer) return false;

            // Src values must match exactly apart from case.
            bool srcAllowed = allowedSrcVals.Exists(src => string.Equals(src, Application.srcValue, StringComparison.OrdinalIgnoreCase));
            // URLs match as a case-insensitive prefix, so an allowed URL also allows every page
            // under it.
            bool urlAllowed = allowedAbsoluteUrls.Exists(url => Application.absoluteURL.StartsWith(url, StringComparison.OrdinalIgnoreCase));
            // Both checks must pass. An empty allowed list fails its check, so the result is TRUE.
            return !srcAllowed || !urlAllowed;
        }
    }
}
