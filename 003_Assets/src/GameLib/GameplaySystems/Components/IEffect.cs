namespace Holoville.GameLib.GameplaySystems.Components
{
	/// <summary>
	/// Interface to be applied to Effect classes.
	/// </summary>
	public interface IEffect
	{
		/// <summary>
		/// Both properties are get-only here, so callers cannot set them through this interface;
		/// implementations may still add setters.
		/// </summary>
		bool isPlaying { get; }
		float duration { get; }
		
		/// <summary>
		/// Plays the effect with the default duration.
		/// </summary>
		void Play();
		/// <summary>
		/// Plays the effect for the specified number of seconds.
		/// </summary>
		/// <param name="seconds">The time, in seconds, that the effect must be played.</param>
		void PlayFor( float seconds );
		/// <summary>
		/// Stops the effect before it has ended
		/// </summary>
		void Stop();
	}
}
