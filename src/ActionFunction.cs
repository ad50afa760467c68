using Jint.Native;
using Jint;
using System;

public sealed class ActionFunction : nq {
	private readonly Action<JsValue, JsValue> callback;

	public ActionFunction(Engine engine, Action<JsValue, JsValue> callback) : base(engine, null, null, false) {
		this.callback = callback;
	}

	public override JsValue __ndf5146da627bbbe0f6588fc9(JsValue thisObject, JsValue[] arguments) {
		callback(thisObject, arguments[0]);
		return af.bmx;
	}
}
