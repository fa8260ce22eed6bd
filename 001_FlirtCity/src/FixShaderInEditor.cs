/*
 * Component whose Start method does nothing when its object starts.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

public class FixShaderInEditor : MonoBehaviour {
    private void Start() {
    }
}
