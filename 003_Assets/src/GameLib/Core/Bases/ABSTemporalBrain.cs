/*
 * Base for scene brains: each Awake initialises Game, then CoreBrain, whose own flag makes repeat
 * calls do nothing.
 */
using Holoville.GameCore;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Brains;

namespace Holoville.GameLib.Core.Bases
{
	public class ABSTemporalBrain : ABSDestroyableMonoBehaviour, ITemporalBrain
	{
		protected virtual void Awake()
		{
			Game.Init();
			CoreBrain.Init();
		}
	}
}
