/*
 * Scales a sibling GUITexture's pixel inset, both position and size, by GameManager.GUI_SCALE once
 * at Start; it skips the work when the scale is 1 or there is no GUITexture.
 */
using UnityEngine;

public class GUITexture_Adapter : MonoBehaviour
{
	// methods
	void Start()
	{
		if(GetComponent<GUITexture>() != null)
		{
			// check global gui scale
			if(GameManager.GUI_SCALE != 1)
			{
				// acept gui scale
				GetComponent<GUITexture>().pixelInset = new Rect(GetComponent<GUITexture>().pixelInset.x * GameManager.GUI_SCALE, GetComponent<GUITexture>().pixelInset.y * GameManager.GUI_SCALE, GetComponent<GUITexture>().pixelInset.width * GameManager.GUI_SCALE, GetComponent<GUITexture>().pixelInset.height * GameManager.GUI_SCALE);
			}
		}
	}
}
