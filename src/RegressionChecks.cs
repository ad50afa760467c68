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
		qh writer = new qh();
		writer.fpb(1);
		writer.fpf(2);
		writer.fpf(-3);
		writer.fpg(4);
		writer.fpg(-5);
		writer.fpj(6ul);
		writer.fpl(-7f);
		writer.fpm(StringLookup.Get(-1969180232));
		fo reader = new fo(writer.fpd());
		{
			Check(1 == reader.dih());
			Check(2 == reader.dij());
			Check(-3 == reader.dij());
			Check(4 == reader.dik());
			Check(-5 == reader.dik());
			Check(6ul == reader.din());
			Check(-7f == reader.dip());
			Check(StringLookup.Get(-1969180232) == reader.diq());
		}
	}
	private static void CheckSimMath() {
		CheckEqual(Sim.mgk(3456, 321), 456);
		CheckEqual(Sim.mgk(3456, 123), 654);
		CheckEqual(Sim.mgk(3456, 111), 666);
		CheckEqual(Sim.mgk(3456, 222), 555);
		CheckEqual(Sim.mgk(3456, 333), 444);
		CheckEqual(Sim.mgk(3456, 444), 333);
		CheckEqual(Sim.mgk(-3456, 321), -456);
		CheckEqual(Sim.mgk(3456, -321), -456);
		CheckEqual(Sim.mgk(-3456, -321), 456);
		CheckEqual(Sim.mgk(3456, 0), 0);
		CheckEqual(Sim.mgk(3456, 555), 0);
	}
}
