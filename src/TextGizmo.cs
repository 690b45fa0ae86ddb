using UnityEngine;

/// <summary>
/// Shows a text at a position in the editor's scene view.
/// </summary>
public class TextGizmo {
	public static void Draw (Vector3 position, string text) {
#if UNITY_EDITOR
		UnityEditor.Handles.Label (position, text);
#endif
	}
}
