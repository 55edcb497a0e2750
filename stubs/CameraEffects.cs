// Stand-ins for the engine's standard-asset camera effects (not the effects themselves): behaviours
// that the hero's rewind switches on and off, and nothing more.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
}

public class MotionBlur : MonoBehaviour
{
}
