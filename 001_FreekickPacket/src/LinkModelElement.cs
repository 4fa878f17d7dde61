/*
 * Holds the settings for a part that is instantiated from a prefab and parented under a named
 * transform of the character. Multiparts.LinkModel reads these fields. The setters map the base
 * class's virtual setters onto fields, and SetColorMask writes skinMaskFilename. ToString lists
 * only the non-empty names and leaves out the variation mask and color.
 */
using UnityEngine;

[System.Serializable]
public class LinkModelElement : MultipartsElement
{
	public string modelFilename;
	/// <summary>
	/// Compared by exact name with the transforms Multiparts cached in Awake; the first match is
	/// used.
	/// </summary>
	public string parentNodeName;
	public string textureFilename;
	/// <summary>
	/// An empty string means no skin tint. The length is read, so the value must be non-null.
	/// </summary>
	public string skinMaskFilename;
	public string variationMaskFilename;
	/// <summary>
	/// Only used when variationMaskFilename is non-empty.
	/// </summary>
	public Color variationColor= Color.black;
	
	public override ElementType GetElementType()
	{
		return ElementType.LinkModel;
	}
	
	public override void SetLinkTarget(string name)
	{
		this.parentNodeName = name;
	}
	
	public override void SetModelFileName(string name)
	{
		this.modelFilename = name;
	}
	
	public override void SetTextureFileName(string name)
	{
		this.textureFilename = name;
	}
	
	public override void SetColorMask(string name)
	{
		this.skinMaskFilename = name;
	}

	
	public override void SetVariationMaskFilename(string name)
	{
		this.variationMaskFilename = name;
	}

	public override void SetVariationColor(Color color)
	{
		this.variationColor = color;
	}	
	
	public override string ToString()
	{
		string str = GetElementType().ToString() + "\n";
		
		// Length is read on each name, so all four must be non-null here.
		if ( 0 < this.parentNodeName.Length )
		{
			str += "Link Target : " + this.parentNodeName + "\n";
		}
		
		if ( 0 < this.modelFilename.Length )
		{
			str += "Model : " + this.modelFilename + "\n";
		}
		
		if ( 0 < this.textureFilename.Length )
		{
			str += "Texture : " + this.textureFilename + "\n";
		}			
		
		if ( 0 < this.skinMaskFilename.Length )
		{
			str += "Color Mask : " + this.skinMaskFilename + "\n";
		}			
		
		return str;
	}
}
