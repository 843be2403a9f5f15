/*
 * Serializable music entry holding an audio clip, a tempo that defaults to 120 and an enabled
 * flag.
 */
using System;
using UnityEngine;
namespace Holoville.GameLib.SoundSystems {
	[Serializable()]
	public class MusicData {
		public AudioClip clip;
		public int bpm = 120;
		public bool enabled = true;
	}
}
