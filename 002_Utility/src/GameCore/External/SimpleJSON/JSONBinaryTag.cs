using System;

namespace Holoville.GameCore.External.SimpleJSON
{
	// Binary Tags for the BinaryJSON implementation.
	public enum JSONBinaryTag
	{
		/// <summary>
		/// Tag values start at 1 and are explicit; changing them breaks existing binary data.
		/// </summary>
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7
	}
}
