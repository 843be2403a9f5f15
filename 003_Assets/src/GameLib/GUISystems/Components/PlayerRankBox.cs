/*
 * Shows a player's rank in a text mesh, fetching the text component lazily on first use.
 */
using Holoville.GameCore.Extensions;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
	public class PlayerRankBox : MonoBehaviour
	{
		[SerializeField] GameObject _txtPositionGO;

		IHOtk2dTextMesh _txtPosition;

		public void SetRank(int rank)
		{
			Init();
			// A rank of -1 shows placeholder text instead of a number.
			_txtPosition.SetTextMesh(rank == -1 ? "XXX" : rank.ToString());
		}

		void Init()
		{
			if (_txtPosition != null) return;

			_txtPosition = _txtPositionGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
		}
	}
}
