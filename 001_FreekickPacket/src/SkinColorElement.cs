/*
 * Carries a skin tint. Multiparts uses the first such element's colour for every skin mask, and
 * SetColor is its only setter.
 */
using UnityEngine;

[System.Serializable]
public class SkinColorElement : MultipartsElement
{
	public Color skinColor;

	public override ElementType GetElementType()
	{
		return ElementType.SkinColor;
	}
	
	public override void SetColor(Color color)
	{
		this.skinColor = color;
	}
	
	public override string ToString()
	{
		string str = GetElementType().ToString() + "\n";
		str += "Color : " + this.skinColor.ToString() + "\n";
			
		return str;
	}
}
