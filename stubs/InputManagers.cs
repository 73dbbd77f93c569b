// Stand-ins for the touch-stick input packages CnControls and Standard Assets' CrossPlatformInput:
// on a desktop with no touch sticks both read the device's axes, here the engine stand-in's
// UnityEngine.Input, whose axes the example sets.
namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => UnityEngine.Input.GetAxis(axisName);
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => UnityEngine.Input.GetAxis(name);
    }
}
