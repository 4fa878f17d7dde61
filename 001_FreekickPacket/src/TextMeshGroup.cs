/*
 * Keeps an inspector-assigned set of TextMesh components together on one object.
 */
using UnityEngine;

[AddComponentMenu("Mesh/Text Mesh Group")]
public class TextMeshGroup : MonoBehaviour {
	public TextMesh[] _textMeshes = null;
}
