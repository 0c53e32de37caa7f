/*
 * Rescales a sibling GUIText once at Start by GameManager.GUI_SCALE, and when LANGUAGE is 2 and
 * text_PT is non-empty, swaps in that text.
 */
using UnityEngine;

public class GUIText_Adapter : MonoBehaviour
{
	// class vars
	public string text_PT;
	
	// methods
	void Start()
	{
		if(GetComponent<GUIText>() != null)
		{
			// check global gui scale
			if(GameManager.GUI_SCALE != 1)
			{
				// acept gui scale
				GetComponent<GUIText>().fontSize = (int)(GetComponent<GUIText>().fontSize * GameManager.GUI_SCALE);
				GetComponent<GUIText>().pixelOffset = new Vector2(GetComponent<GUIText>().pixelOffset.x * GameManager.GUI_SCALE, GetComponent<GUIText>().pixelOffset.y * GameManager.GUI_SCALE);
			}
			
			// check language
			if(text_PT != string.Empty && GameManager.LANGUAGE == 2)
			{
				// <br> tags become real newlines, so multi-line text fits in one inspector field.
				GetComponent<GUIText>().text = text_PT.Replace("<br>", "\n");
			}
		}
	}
}
