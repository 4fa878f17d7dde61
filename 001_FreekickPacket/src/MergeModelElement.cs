/*
 * Holds the settings for a part whose mesh Multiparts.MergeModel combines into the character's
 * single SkinnedMeshRenderer. Its texture is packed into a shared atlas. It has the same fields as
 * a linked part but no parent node. The setters store names and colors, and ToString prints only
 * the non-empty model, texture and skin mask names.
 */
using UnityEngine;

[System.Serializable]
public class MergeModelElement : MultipartsElement
{
	public string modelFilename;
	public string textureFilename;
	public string skinMaskFilename;
	public string variationMaskFilename;
	public Color variationColor= Color.black;
			
	public override ElementType GetElementType()
	{
		return ElementType.MergeModel;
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
		// The skin mask is tinted later with the skin colour Multiparts chose, not with
		// variationColor.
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
