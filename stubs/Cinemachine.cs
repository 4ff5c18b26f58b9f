// Stand-in for Cinemachine: the camera's components sit on its own object. Nothing is rendered.
using UnityEngine;

namespace Cinemachine;

public class CinemachineComponentBase : MonoBehaviour { }

public class CinemachineComposer : CinemachineComponentBase
{
    public Vector3 m_TrackedObjectOffset;
}

public class CinemachineVirtualCamera : MonoBehaviour
{
    public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
}
