// Stand-in for UnityToolbag's CacheBehaviour, a third-party base class that no registry serves: the
// scripts use only what it inherits from MonoBehaviour.
using UnityEngine;

namespace UnityToolbag
{
    public class CacheBehaviour : MonoBehaviour
    {
    }
}
