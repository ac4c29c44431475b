// Stand-in for the editor helper that gives a GameObject a label icon in the Scene view. There is
// no editor here, so assigning a label does nothing.
using UnityEngine;

public static class IconManager
{
	public static void AssignLabel(GameObject gameObject)
	{
	}
}
