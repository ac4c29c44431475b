/*
 * Colours the Image and Text on its own GameObject from a fixed palette and an opacity level
 * chosen in the Inspector. It does this once at Awake and again whenever UpdateUIColor is called.
 * getColor maps the two enum choices to an alpha value and an RGB triple given on a 0–255 scale.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("DraveTec/SetUIColor &`")]
public class SetUIColor : MonoBehaviour {

	public enum UIColor {MainColor, BlackColor, WhiteColor, RedColor, GreenColor, OrangeColor, CyanColor, GrayColor};
	public enum UITransparency {_100, _75, _50, _25, _10, _0};

	public UIColor ElementColor; 
	public UITransparency ElementTransparency;

	void Awake () 
	{	
		UpdateUIColor ();
	}	

	/// <summary>
	/// Either component may be missing; each one present gets the same colour, and neither is
	/// required.
	/// </summary>
	public void UpdateUIColor()
	{
		Image image_element = GetComponent<Image>();
		if (image_element != null)
		{
			image_element.color = getColor (ElementColor, ElementTransparency);
		}

		Text text_element = GetComponent<Text>();
		if (text_element != null)
		{
			text_element.color = getColor (ElementColor, ElementTransparency);
		}
	}

	/// <summary>
	/// An unmatched transparency leaves alpha at 1, and an unmatched colour returns opaque white
	/// whatever the alpha.
	/// </summary>
	private Color getColor(UIColor uicolor, UITransparency uitransparency)
	{
		float cur_Alfa = 1;
		switch (uitransparency) 
		{
			case UITransparency._100: 
				cur_Alfa = 1.00f;
				break;
			case UITransparency._75: 
				cur_Alfa = 0.75f;
				break;
			case UITransparency._50: 
				cur_Alfa = 0.50f;
				break;
			case UITransparency._25: 
				cur_Alfa = 0.25f;
				break;
			case UITransparency._10: 
				cur_Alfa = 0.1f;
				break;
			case UITransparency._0: 
				cur_Alfa = 0.0f;
				break;
		}

		switch (uicolor) 
		{
			case UIColor.MainColor:
				return getColorFromFloats (250, 220, 20, cur_Alfa);
			case UIColor.OrangeColor: 
				return getColorFromFloats (250, 165, 25, cur_Alfa);
			case UIColor.WhiteColor: 
				return getColorFromFloats (255, 255, 255, cur_Alfa);
			case UIColor.BlackColor: 
				return getColorFromFloats (0, 0, 0, cur_Alfa);
			case UIColor.RedColor: 
				return getColorFromFloats (255, 0, 0, cur_Alfa);
			case UIColor.GreenColor: 
				return getColorFromFloats (0, 255, 0, cur_Alfa);
			case UIColor.CyanColor: 
				return getColorFromFloats (0, 255, 255, cur_Alfa);
			case UIColor.GrayColor: 
				return getColorFromFloats (50, 50, 50, cur_Alfa);
		}	

		return Color.white;
	}

	/// <summary>
	/// Scales 0–255 channel values to the 0–1 range, while alpha is passed through as given.
	/// Example: 250 becomes about 0.98.
	/// </summary>
	private Color getColorFromFloats(float r, float g, float b, float a)
	{
		return new Color (r / 255f, g / 255f, b / 255f, a);
	}
}
