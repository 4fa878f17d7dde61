/*
 * Base type of the part parameters. Multiparts uses GetElementType to pick each element and cast
 * it to its concrete class. The setters do nothing by default, so a caller can call any setter on
 * any element, and only the subclasses that override it store the value.
 */
using UnityEngine;

// 다중파츠 생성을 위한 파라메터
[System.Serializable]
public abstract class MultipartsElement
{
	public enum ElementType
	{
		SkinColor,		// 스킨 컬러
		MergeModel,		// 모델과 텍스쳐
		LinkModel,		// 모델을 Link
	}
	
	public abstract ElementType GetElementType();
	
	public virtual void SetLinkTarget(string name)
	{
		
	}
	
	public virtual void SetModelFileName(string name)
	{
		
	}
	
	public virtual void SetTextureFileName(string name)
	{
		
	}

	public virtual void SetColor(Color color)
	{
		
	}

	public virtual void SetColorMask(string name)
	{

	}

	public virtual void SetVariationMaskFilename(string name)
	{

	}

	public virtual void SetVariationColor(Color color)
	{

	}
}
