// Stand-in for the Standard Assets image effect ColorCorrectionCurves: a behaviour to switch on and off, no rendering (not its code).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects;

public class ColorCorrectionCurves : MonoBehaviour { }
