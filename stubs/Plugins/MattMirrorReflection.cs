// Stand-in for the third-party mirror renderer component: scripts look it up by name and switch
// it on and off (Behaviour.enabled); it draws nothing here.
using UnityEngine;

public class MattMirrorReflection : MonoBehaviour
{
}
