/*
 * Assembles a character's look on one GameObject from a list of elements. Refresh frees the
 * previous build and clones the material. It then stores the elements and picks the skin colour.
 * After that it merges MergeModel meshes into one SkinnedMeshRenderer with a packed texture atlas,
 * and finally attaches LinkModel prefabs under named transforms. The skin colour and material must
 * exist before the two model steps, which tint textures and clone the material. Objects each build
 * creates are kept in _destroyableObjects and destroyed on the next Refresh or on OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Multiparts/Multiparts")]
public class Multiparts : MonoBehaviour
{
	public Material defaultMaterial;	
	/// <summary>
	/// Used when no SkinColor element is present.
	/// </summary>
	public Color defaultSkinColor= Color.yellow;

	protected GameObject _gameObject;
	protected Transform _transfrom;
	protected Animation _animation;
	/// <summary>
	/// Captured once in Awake, so transforms added later are not searched. Bone and parent lookups
	/// take the first name match.
	/// </summary>
	protected Transform[] _transforms;
	protected SkinnedMeshRenderer _smr;	
	
	
	protected List<MultipartsElement> _elements = new List<MultipartsElement>();
	
	protected Color _skinColor;
	
	protected Material _material;
	
	/// <summary>
	/// Meshes, textures, materials and moved renderer objects owned by the current build.
	/// </summary>
	protected List<Object> _destroyableObjects = new List<Object>();
	
	/// <summary>
	/// These flags are static, so every instance shares them; they are passed to each
	/// TextureUtil.Apply call.
	/// </summary>
	public static bool textureMakeNoLongerReadable = false;
	public static bool textureUpdateMipmaps = false;
	
	// 모델 파츠를 다시 로드함
	public void Refresh(Material paramMaterial, MultipartsElement[] paramElements)
	{
		// Destroys the objects of the previous build before anything new is made.
		OnDestroy();
						
		RefreshMaterial(paramMaterial);
		
		RefreshElement(paramElements);
		
		// This must run before MergeModel and LinkModel, which tint textures with _skinColor.
		RefreshSkinColor();
		
		MergeModel();
		
		LinkModel();
	}
	
	protected void Awake()
	{
		this._gameObject = gameObject;
		this._transfrom = transform;
		this._animation = animation;
		this._transforms = this._gameObject.GetComponentsInChildren<Transform>();
				
		this._smr = this._gameObject.GetComponent<SkinnedMeshRenderer>();
		
		if ( null == this._smr )
		{
			this._smr = this._gameObject.AddComponent<SkinnedMeshRenderer>();
		}		
		
		this._smr.updateWhenOffscreen = true;
		
		// With no elements, this still builds the default material and an empty merged mesh.
		Refresh(null,null);
	}
	
	protected void OnDestroy()
	{
		foreach(Object obj in this._destroyableObjects)
		{
			Object.Destroy(obj);
		}
		
		this._destroyableObjects.Clear();
		
		if ( null != this._material )
		{
			Object.Destroy(this._material);
		}
	}

	/// <summary>
	/// For each MergeModel element, this loads its tinted texture and instantiates its prefab. It
	/// takes the first SkinnedMeshRenderer and maps that renderer's bones by name onto the
	/// character, recording its mesh, vertex count and texture. Any MeshRenderers are moved onto
	/// the character. It then packs the textures into one atlas, combines the meshes and remaps
	/// each mesh's UVs into its atlas rectangle.
	/// </summary>
	protected void MergeModel()
	{
		List<CombineInstance> combines = new List<CombineInstance>();
		List<Transform> bones = new List<Transform>();

		List<Texture2D> textures = new List<Texture2D>();
		List<int> vertexCounts = new List<int>();

		foreach(MultipartsElement element in this._elements)
		{
			if ( element.GetElementType() != MultipartsElement.ElementType.MergeModel )
			{
				continue;
			}
			
			MergeModelElement mergeModel = (MergeModelElement)element;

			Texture2D texture = LoadElementTexture(
				mergeModel.textureFilename,
				mergeModel.skinMaskFilename,
				mergeModel.variationMaskFilename,
				mergeModel.variationColor);
												
			bool reuseTexture = false;
			// A missing prefab is not instantiated; the check below reports it.
			Object model = Resources.Load(mergeModel.modelFilename,typeof(GameObject));
			GameObject goModel = (null == model) ? null : (GameObject)Object.Instantiate(model);
			
			if ( null == goModel )
			{
				Debug.LogError("모델 파일을 찾을 수 없습니다.");
				return;
			}
			
			SkinnedMeshRenderer[] smrs = goModel.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(SkinnedMeshRenderer smr in smrs)
			{
				Mesh mesh = smr.sharedMesh;
				
				// Returning here leaves MergeModel before the atlas and merged mesh are built for
				// this refresh.
				if ( mesh.vertexCount <= 0 )
				{
					Debug.LogError("SkinnedMeshRenderer의 Vertex가 없습니다.");
					Object.Destroy(goModel);
					return;
				}
								
				// 리구한 본을 삽입함
				foreach(Transform bone in smr.bones)
				{
					// 순차 탐색
					foreach(Transform findBone in this._transforms)
					{
						if ( findBone.name != bone.name )
						{
							continue;
						}
						
						bones.Add(findBone);
						 break;
					}
				}
									
				CombineInstance instance = new CombineInstance();
				instance.mesh = mesh;				
				// Only the first submesh of each part is merged.
				instance.subMeshIndex=0;
				
				combines.Add(instance);				
				// These counts later tell the UV loop where one source mesh ends and the next
				// begins.
				vertexCounts.Add(mesh.vertexCount);
				textures.Add(texture);
				// Only the first SkinnedMeshRenderer of each model is merged.
				break;
			}
			
			MeshRenderer[] mrs = goModel.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer mr in mrs)
			{
				if ( reuseTexture == false )
				{
					TextureUtil.Apply(texture,textureUpdateMipmaps,textureMakeNoLongerReadable);
				}
				
				MergeMeshRenderer(mr,texture);
			}
			
			// Renderers already moved onto the character survive, because they are no longer
			// children of goModel.
			Object.Destroy(goModel);
		}
		
		Texture2D texture2D = new Texture2D(0,0,TextureFormat.RGBA32,false);
		this._destroyableObjects.Add(texture2D);
		
		// PackTextures resizes the empty texture and returns one normalized rectangle per input,
		// in the same order as the textures list and so as combines.
		Rect[] rects = texture2D.PackTextures(textures.ToArray(),0);
		
		TextureUtil.Apply(texture2D,textureUpdateMipmaps,textureMakeNoLongerReadable);

		this._material.mainTexture = texture2D;
		
		Mesh mergedMesh = new Mesh();
		this._smr.sharedMesh = mergedMesh;		

		// mergeSubMeshes true gives a single submesh, and useMatrices false keeps vertices as
		// stored. Vertices are appended in the order of combines.
		this._smr.sharedMesh.CombineMeshes(combines.ToArray(),true,false);
		
		this._smr.bones = bones.ToArray();
		
		this._destroyableObjects.Add(mergedMesh);
		
		int vertexCount = 0;
		int textureIndex = 0;
		List<Vector2> uvs = new List<Vector2>();
				
		// The vertex counter decides which rectangle applies. With meshes of 100 and 50 vertices,
		// UVs 0 to 99 use rects[0], after which the counter resets and rects[1] is used. A UV of
		// (0.5,0.5) in a rect spanning x 0.5–1 and y 0–0.5 becomes (0.75,0.25).
		foreach(Vector2 uv in this._smr.sharedMesh.uv)
		{
			Vector2 newUV = new Vector2( Mathf.Lerp(rects[textureIndex].xMin,rects[textureIndex].xMax,uv.x),Mathf.Lerp(rects[textureIndex].yMin,rects[textureIndex].yMax,uv.y));
			uvs.Add(newUV);
						
			vertexCount++;
			
			if ( vertexCounts[textureIndex] <= vertexCount )
			{
				vertexCount=0;
				textureIndex++;
			}
		}
			
		this._smr.sharedMesh.uv = uvs.ToArray();
		
		this._smr.sharedMesh.RecalculateBounds();

	}
	
	/// <summary>
	/// Reparents a model's plain renderer onto the character transform whose name matches the
	/// renderer's current parent. When there is a texture, the renderer gets its own clone of the
	/// material with that texture.
	/// </summary>
	protected void MergeMeshRenderer(MeshRenderer mr,Texture2D texture)
	{
		Transform parentGameObject = mr.transform.parent;
		
		Transform parent = null;
		
		foreach(Transform findTransform in this._transforms)
		{
			if ( findTransform.name == parentGameObject.name )
			{
				parent = findTransform;
				break;
			}
		}
		
		if ( null == parent )
		{
			Debug.LogError("부모 노드를 찾을수 없습니다.");
			return;
		}
		
		mr.transform.parent = parent;
		// Moved out of the model, it is released with the next build.
		this._destroyableObjects.Add(mr.gameObject);


		// 텍스쳐가 있다면 텍스쳐 변경
		if ( null != texture )
		{
			Material material = (Material)Object.Instantiate(this._material);
			this._destroyableObjects.Add(material);
			
			material.mainTexture = texture;
			mr.material = material;
		}
	}
		
	/// <summary>
	/// Cloning keeps later mainTexture changes off the source asset, and the clone becomes the
	/// merged renderer's shared material.
	/// </summary>
	protected void RefreshMaterial(Material paramMaterial)
	{
		if ( null != this._material )
		{
			Object.Destroy(this._material);
		}
		
		if ( null != paramMaterial )
		{
			this._material = (Material)Object.Instantiate(paramMaterial);
		}
		else
		{
			this._material = (Material)Object.Instantiate(this.defaultMaterial);
		}
		
		this._smr.sharedMaterial = this._material;
	}
	
	protected void RefreshElement(MultipartsElement[] paramElements)
	{
		// Null entries are dropped, and null input leaves the list empty.
		this._elements.Clear();
		
		if ( null != paramElements )
		{
			foreach(MultipartsElement element in paramElements)
			{
				if ( null != element )
				{
					this._elements.Add(element);
				}
			}			
		}
	}
	
	/// <summary>
	/// The first SkinColor element wins; otherwise defaultSkinColor is used.
	/// </summary>
	protected void RefreshSkinColor()
	{
		foreach(MultipartsElement element in this._elements)
		{
			if ( element.GetElementType() != MultipartsElement.ElementType.SkinColor )
			{
				continue;
			}
			
			this._skinColor = ((SkinColorElement)element).skinColor;
			return;
			
		}
		
		this._skinColor = this.defaultSkinColor;
	}

	/// <summary>
	/// For each LinkModel element, this instantiates the prefab and gives all of its MeshRenderers
	/// one cloned material with the element's tinted texture. It then parents the prefab under the
	/// named node. A missing prefab or parent stops processing of the elements after it.
	/// </summary>
	protected void LinkModel()
	{
		foreach(MultipartsElement element in this._elements)
		{
			if ( element.GetElementType() != MultipartsElement.ElementType.LinkModel )
			{
				continue;
			}
						
			LinkModelElement linkModel = (LinkModelElement)element;
			
			GameObject prefab = (GameObject)Resources.Load(linkModel.modelFilename,typeof(GameObject));
			if ( null == prefab )
			{
				Debug.LogError("모델 파일을 찾을 수 없습니다. filename="+linkModel.modelFilename);
				return;
			}
			
			GameObject goModel = (GameObject)Object.Instantiate(prefab);
			this._destroyableObjects.Add(goModel);
			
			if ( null == goModel )
			{
				Debug.LogError("모델 파일을 찾을 수 없습니다. filename="+linkModel.modelFilename);
				return;
			}
			
			Material material = (Material)Object.Instantiate(this._material);
			this._destroyableObjects.Add(material);
			
			Texture2D texture = LoadElementTexture(
				linkModel.textureFilename,
				linkModel.skinMaskFilename,
				linkModel.variationMaskFilename,
				linkModel.variationColor);			
						
			TextureUtil.Apply(texture,textureUpdateMipmaps,textureMakeNoLongerReadable);
			
			material.mainTexture = texture;
			
			MeshRenderer[] mrs = goModel.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer mr in mrs)
			{
				mr.sharedMaterial = material;
			}

			Transform parent = null;
			
			foreach(Transform findTransform in this._transforms)
			{
				if ( findTransform.name == linkModel.parentNodeName )
				{
					parent = findTransform;
					break;
				}
			}
			
			if ( null == parent )
			{
				Debug.LogError("부모노드를 찾을 수 없습니다.");
				return;
			}
			
			goModel.transform.parent = parent;
			// Snaps the part to the parent node's origin, orientation and scale.
			goModel.transform.localPosition = Vector3.zero;
			goModel.transform.localRotation = Quaternion.identity;
			goModel.transform.localScale = Vector3.one;			
		}
	}	
	
	/// <summary>
	/// The variation mask is applied first and the skin mask over its result, so the skin tint
	/// multiplies already varied pixels. It returns null if any named file is missing. With both
	/// mask names empty, it returns the loaded texture itself without tracking it.
	/// </summary>
	protected Texture2D LoadElementTexture(
		string textureFilename,
		string skinMaskFilename,
		string variationMaskFilename,
		Color variationColor)
	{
		Texture2D texture = TextureUtil.Load(textureFilename);
		if ( null == texture )
		{
			Debug.LogError("텍스쳐 파일을 찾을 수 없습니다. : " + textureFilename);
			return null;
		}
		
		Texture2D texture2 = null;		

		if ( 0 < variationMaskFilename.Length )
		{						
			Texture2D mask = TextureUtil.Load(variationMaskFilename);
			if ( null == mask )
			{
				Debug.LogError("베레이션마스크텍스쳐 파일을 찾을 수 없습니다.");
				return null; 
			}			
			
			texture2 = MergeTexture(texture,mask,variationColor);
			
			texture = texture2;
		}		
		
		
		Texture2D texture3 = null;
				
		
		if ( 0 < skinMaskFilename.Length )
		{				
			Texture2D mask = TextureUtil.Load(skinMaskFilename);
			if ( null == mask )
			{
				Debug.LogError("스킨마스크텍스쳐 파일을 찾을 수 없습니다.");
				return null; 
			}
			
			texture3 = MergeTexture(texture,mask,this._skinColor);		
			
			texture = texture3;
		}

		
		// Only the final tinted texture is kept for later release, and the intermediate variation
		// texture is destroyed at once.
		if ( null != texture3)
		{
			this._destroyableObjects.Add(texture3);
			
			if ( null != texture2 )
			{
				Object.Destroy(texture2);
			}			
		}
		else if ( null != texture2)
		{
			this._destroyableObjects.Add(texture2);			
		}
		
	
		
		return texture;
	}
	
	/// <summary>
	/// Mask alpha blends between the original pixel and the pixel multiplied by color. With element
	/// red 0.8, color red 0.5 and mask alpha 0.25, red becomes 0.25*0.4 + 0.75*0.8 = 0.7. The
	/// element's alpha is kept. If the sizes differ, it returns null.
	/// </summary>
	protected static Texture2D MergeTexture(Texture2D elementTexture, Texture2D maskTexture,Color color)
	{
		if ( elementTexture.width != maskTexture.width
		  || elementTexture.height != maskTexture.height )
		{
			Debug.LogError("텍스쳐와 스킨마스크는 크기가 일치해야 합니다.");
			return null;
		}
		
		Texture2D texture = new Texture2D(elementTexture.width,elementTexture.height,TextureFormat.RGBA32,false);

		int width = texture.width;
		int height = texture.height;		
		for(int y = 0; y < height; y++ )
		{
			for(int x = 0; x < width; x++ )
			{
				Color elementPixel = elementTexture.GetPixel(x,y);
				Color maskPixel = maskTexture.GetPixel(x,y);
				
				Color newPixel = new Color();
				
				float opaqueness = 1f - maskPixel.a;
			
				newPixel.r = maskPixel.a * (color.r * elementPixel.r) + opaqueness * elementPixel.r;
				newPixel.g = maskPixel.a * (color.g * elementPixel.g) + opaqueness * elementPixel.g;
				newPixel.b = maskPixel.a * (color.b * elementPixel.b) + opaqueness * elementPixel.b;

				newPixel.a = elementPixel.a;
				texture.SetPixel(x,y,newPixel);
				
			}
		}
		
		// Uploads the texture without mipmaps and leaves it readable.
		texture.Apply(false,false);
		return texture;
	}
}
