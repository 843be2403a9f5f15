// Stand-in for CodeStage's Anti-Cheat Toolkit ObscuredTypes: an int and a float kept in memory encrypted with the crypto key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		static int _CryptoKey = 444444;
		int _hiddenValue, _key;

		ObscuredInt(int value)
		{
			_key = _CryptoKey;
			_hiddenValue = value ^ _key;
		}

		public static void SetNewCryptoKey(int newKey) { _CryptoKey = newKey; }
		public int GetDecrypted() { return _hiddenValue ^ _key; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }
		public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		/// <summary>
		/// The key is a constant here, so ObscuredFloat has no SetNewCryptoKey, which the toolkit's
		/// ObscuredFloat offers as ObscuredInt does.
		/// </summary>
		const int _CryptoKey = 230887;
		int _hiddenValue, _key;

		ObscuredFloat(float value)
		{
			_key = _CryptoKey;
			_hiddenValue = BitConverter.SingleToInt32Bits(value) ^ _key;
		}

		public float GetDecrypted() { return BitConverter.Int32BitsToSingle(_hiddenValue ^ _key); }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }
		public bool Equals(ObscuredFloat other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}
}
