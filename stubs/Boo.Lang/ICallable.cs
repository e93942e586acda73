// Stand-in for Boo.Lang.ICallable from the Boo runtime library (Boo.Lang.dll) that UnityScript-compiled code uses:
// a value that can be called with an argument array.
namespace Boo.Lang {
	public interface ICallable {
		object Call(object[] args);
	}
}
