using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Holoville.GameLib.SoundSystems
{
/// <summary>
/// Defines the available audioclips and the sound data settings.
/// </summary>
[Serializable]
public class AudioClipsDataSource
{
	public AudioClip buttonRollover;
	public AudioClip buttonClick;
	public MusicData homeMusic = new MusicData();
	public List<MusicData> ingameMusicDatas = new List<MusicData>(10);

	/// <summary>
	/// Shuffled queue of enabled tracks, consumed from the front and rebuilt once empty.
	/// </summary>
	List<MusicData> _rndIngameMusicDatas;
	MusicData _lastPlayedIngameMusic;

	/// <summary>
	/// Returns the next random ingame music clip, calling StoreAndRandomizeMusicClips
	/// if necessary.
	/// </summary>
	public MusicData NextRandomIngameMusicClip()
	{
		// At least one entry in ingameMusicDatas must be enabled, otherwise the rebuilt list is
		// empty and indexing it throws.
		if ( _rndIngameMusicDatas == null || _rndIngameMusicDatas.Count == 0 ) StoreAndRandomizeMusicClips();

		MusicData n = _rndIngameMusicDatas[0];
		_lastPlayedIngameMusic = n;
		_rndIngameMusicDatas.RemoveAt(0);
		return n;
	}

	/// <summary>
	/// Stores all non-disabled ingame musics (rndIngameMusiclips)
	/// and then randomizes it.
	/// </summary>
	void StoreAndRandomizeMusicClips()
	{
		_rndIngameMusicDatas = new List<MusicData>(ingameMusicDatas.Count);
		foreach ( MusicData d in ingameMusicDatas ) {
			if ( d.enabled ) _rndIngameMusicDatas.Add(d);
		}
		_rndIngameMusicDatas.Shuffle();
		// With a single track the reshuffle loop could never end. With two or more, the track that
		// ended one series never starts the next.
		if ( _rndIngameMusicDatas.Count > 1 ) {
			// Procedure to make sure that the next music chosen is never the last one of this series
			while ( _rndIngameMusicDatas[0] == _lastPlayedIngameMusic ) {
				_rndIngameMusicDatas.Shuffle();
			}
		}
	}
}
}
