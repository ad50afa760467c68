/// <summary>
/// Runs self-tests that throw InvalidStateException at the first mismatch. The writer/reader check
/// writes a byte, two shorts, two ints, a ulong, a float and a string, then reads them back in that
/// order, so the reader must consume exactly the writer's layout. The Swizzle checks expect each
/// digit of the second argument to pick a digit of the first, counted from the right from 1: 3456
/// with 321 gives 456, and 444 gives 333. A digit of 0 or past the length yields 0, and the sign is
/// the product of both signs.
/// </summary>
internal sealed class RegressionChecks {
	static public void RunAllChecks() {
		CheckWriterReader();
		CheckSimMath();
	}
	private static void Check(bool condition) {
		if (!condition) throw new InvalidStateException("Regression check failed.");
	}
	private static void CheckEqual(object actual, object expected) {
		if (!Equals(actual, expected)) throw new InvalidStateException($"Regression check failed: {actual} is not {expected}.");
	}
	private static void CheckWriterReader() {
		ByteWriter writer = new ByteWriter();
		writer.WriteByte(1);
		writer.WriteShort(2);
		writer.WriteShort(-3);
		writer.WriteInt(4);
		writer.WriteInt(-5);
		writer.WriteULong(6ul);
		writer.WriteFloat(-7f);
		writer.WriteString(StringLookup.Get(-1969180232));
		ByteReader reader = new ByteReader(writer.ToArray());
		{
			Check(1 == reader.ReadByte());
			Check(2 == reader.ReadShort());
			Check(-3 == reader.ReadShort());
			Check(4 == reader.ReadInt());
			Check(-5 == reader.ReadInt());
			Check(6ul == reader.ReadULong());
			Check(-7f == reader.ReadFloat());
			Check(StringLookup.Get(-1969180232) == reader.ReadString());
		}
	}
	private static void CheckSimMath() {
		CheckEqual(Sim.Swizzle(3456, 321), 456);
		CheckEqual(Sim.Swizzle(3456, 123), 654);
		CheckEqual(Sim.Swizzle(3456, 111), 666);
		CheckEqual(Sim.Swizzle(3456, 222), 555);
		CheckEqual(Sim.Swizzle(3456, 333), 444);
		CheckEqual(Sim.Swizzle(3456, 444), 333);
		CheckEqual(Sim.Swizzle(-3456, 321), -456);
		CheckEqual(Sim.Swizzle(3456, -321), -456);
		CheckEqual(Sim.Swizzle(-3456, -321), 456);
		CheckEqual(Sim.Swizzle(3456, 0), 0);
		CheckEqual(Sim.Swizzle(3456, 555), 0);
	}
}
