// Stand-in for the Cinemachine package: a virtual camera's priority, kept for the host to show, and
// impulses that are printed; no camera is moved or shaken.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority = 10;

        internal override string Describe() => $"priority {Priority}";
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public void GenerateImpulse() => Debug.Log("[impulse] 1");

        public void GenerateImpulseWithForce(float force) =>
            Debug.Log("[impulse] " + force.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}
