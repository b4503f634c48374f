// Stand-in for Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): each value is
// kept XOR-ed with a random key, beside a plain copy that ObscuredCheatingDetector checks on read.
using System;
using UnityEngine;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.Common
{
	internal static class Keys
	{
		static System.Random random = new System.Random();
		internal static int Next() { return random.Next(1, int.MaxValue); }
	}
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		int key, hidden, plain;

		ObscuredInt(int value)
		{
			key = Keys.Next();
			hidden = value ^ key;
			plain = value;
		}

		int Value { get { return ObscuredCheatingDetector.Check(hidden ^ key, plain); } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt o) { return o.Value; }
		public static ObscuredInt operator ++(ObscuredInt o) { return o.Value + 1; }
		public override string ToString() { return Value.ToString(); }
	}

	[Serializable]
	public struct ObscuredFloat
	{
		int key, hidden;
		float plain;

		ObscuredFloat(float value)
		{
			key = Keys.Next();
			hidden = BitConverter.SingleToInt32Bits(value) ^ key;
			plain = value;
		}

		float Value { get { return ObscuredCheatingDetector.Check(BitConverter.Int32BitsToSingle(hidden ^ key), plain); } }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat o) { return o.Value; }
		public string ToString(string format) { return Value.ToString(format); }
	}

	[Serializable]
	public struct ObscuredBool
	{
		int key, hidden;
		bool plain;

		ObscuredBool(bool value)
		{
			key = Keys.Next();
			hidden = (value ? 1 : 0) ^ key;
			plain = value;
		}

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool o) { return ObscuredCheatingDetector.Check((o.hidden ^ o.key) == 1, o.plain); }
	}

	[Serializable]
	public struct ObscuredVector2
	{
		ObscuredFloat hiddenX, hiddenY;

		public float x { get { return hiddenX; } }
		public float y { get { return hiddenY; } }

		public static implicit operator ObscuredVector2(Vector2 v) { return new ObscuredVector2 { hiddenX = v.x, hiddenY = v.y }; }
		public static implicit operator Vector2(ObscuredVector2 o) { return new Vector2(o.x, o.y); }
	}
}
