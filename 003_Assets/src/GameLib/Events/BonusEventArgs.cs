/*
 * Carries a bonus notification, either a combo obtained or a speed multiplier change, plus the
 * combo type, which defaults to None when not given.
 */
using System;
using Holoville.GameLib.Enums;

namespace Holoville.GameLib.Events
{
	public class BonusEventArgs : EventArgs
	{
		public enum EType {
			ComboGot,
			SpeedMultiplierChanged
		}

		public EType type { get; private set; }
		public ComboType comboType { get; private set; }
		
		public BonusEventArgs( EType type, ComboType comboType = ComboType.None )
		{
			this.type = type;
			this.comboType = comboType;
		}
	}
}
