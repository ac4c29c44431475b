/*
 * A component that only exposes a GameObject, a Transform and a string field in the Inspector.
 */
using UnityEngine;

namespace qtools.qhierarchy.example
{
    public class ExampleMonoBehaviourScript : MonoBehaviour
    {
        public GameObject gameObjectProperty;
        public Transform transformProperty;
        public string stringProperty;

    }
}
