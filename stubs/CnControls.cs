// Stand-in for CN Controls (namespace CnControls): virtual axes read by name, and the on-screen joystick
// that registers its two axes while it is enabled. The host sets the axes' values.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public class VirtualAxis
    {
        public string Name;
        public float Value;
        public VirtualAxis(string name) { Name = name; }
    }

    public static class CnInputManager
    {
        internal static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public static float GetAxisRaw(string axisName)
        {
            VirtualAxis axis;
            return axes.TryGetValue(axisName, out axis) ? axis.Value : 0f;
        }
    }

    public class SimpleJoystick : MonoBehaviour
    {
        public VirtualAxis HorizintalAxis = new VirtualAxis("Horizontal");
        public VirtualAxis VerticalAxis = new VirtualAxis("Vertical");

        void OnEnable()
        {
            CnInputManager.axes[HorizintalAxis.Name] = HorizintalAxis;
            CnInputManager.axes[VerticalAxis.Name] = VerticalAxis;
        }

        void OnDisable()
        {
            CnInputManager.axes.Remove(HorizintalAxis.Name);
            CnInputManager.axes.Remove(VerticalAxis.Name);
        }

        public void resetBase()
        {
            HorizintalAxis.Value = 0;
            VerticalAxis.Value = 0;
        }
    }
}
