/// <summary>
/// Serializable Unity component exposing one shared static flag; its constructors and Main do
/// nothing.
/// </summary>
[System.Serializable]
public class STATIC_Holder : UnityEngine.MonoBehaviour {
/// <summary>
/// Static, so every instance and caller reads the same value.
/// </summary>
public static bool GUIActive;
public STATIC_Holder() {
}
static STATIC_Holder() {
}
public virtual void Main() {
}
}
