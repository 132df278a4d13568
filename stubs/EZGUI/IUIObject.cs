// Stand-in for EZ GUI's IUIObject, its value-changed delegate and POINTER_INFO: the types the
// scripts name in their control callbacks.
public interface IUIObject {
}

public delegate void EZValueChangedDelegate(IUIObject obj);

public struct POINTER_INFO {
	public enum INPUT_EVENT { PRESS, RELEASE, RELEASE_OFF }

	public INPUT_EVENT evt;
}
