using Holoville.GameCore.Interfaces;
using UnityEngine;

namespace Holoville.GameLib
{
	public class CheatsSystem : MonoBehaviour, ISystem
	{
		public static bool cheatsAllowed{ get { return Vars.options.allowCheats; } }

		public void Init()
		{
		}
	}
}
