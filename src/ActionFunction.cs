/*
 * Wraps a C# callback as a Jint function that returns undefined.
 */
using Jint.Native;
using Jint;
using System;

public sealed class ActionFunction : Jint.Native.Function.FunctionInstance {
	private readonly Action<JsValue, JsValue> callback;

	public ActionFunction(Engine engine, Action<JsValue, JsValue> callback) : base(engine, null, null, false) {
		this.callback = callback;
	}

	public override JsValue Call(JsValue thisObject, JsValue[] arguments) {
		// Forwards only the first argument; calling with none throws on this index.
		callback(thisObject, arguments[0]);
		return Jint.Native.Undefined.Instance;
	}
}
