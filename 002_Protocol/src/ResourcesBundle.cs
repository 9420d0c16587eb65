using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Static registry of loaded bundles plus shader and material caches, used for both bundle and
/// built-in resource loads.
/// </summary>
public class ResourcesBundle 
{
    // Unity 3.5 사용시 AssetBundle 을 비동기로 불려도 Main thread 가 freeze 되는 현상 발생
    // 현상 수정될 때까지 Load()에서 처리하도록 함 
    public static Dictionary<string, AssetBundle> _bundle = new Dictionary<string, AssetBundle>();
	
	//프리팹이 번들에 포함될 가능성이 있으므로.. 쉐이더도 같이 포함
	public static Dictionary<string, Shader> _shader = new Dictionary<string, Shader>();
	
	public static Dictionary<string, bool> _assetBundleDependDic = new Dictionary<string, bool>();
	//[참조_개선내역_20160818]
	public static Dictionary<string, Material> _queueMaterialDic = new Dictionary<string, Material>();
	
	/// <summary>
	/// 쉐이더를 찾는다
	/// </summary>
	/// <returns>The shader.</returns>
	/// <param name="name">Name.</param>
	public static Shader FindShader(string name)
	{
		// A cached null is returned as-is, so a name that once failed is never looked up again.
		if(_shader.ContainsKey(name))
		{
			return _shader[name];
		}
		
		Shader shader = Shader.Find(name);
		// Adds even when Shader.Find returns null, which is what makes the miss sticky.
		_shader.Add(name, shader);
		
		return shader;
	}
	
	/// <summary>
	/// 쉐이더를 리빌드한다
	/// </summary>
	/// <param name="gameObject">Game object.</param>
	public static void RebuildShader(GameObject gameObject)
	{
		if(gameObject == null)
		{
			return;
		}
	
		// Passing true includes inactive children, so hidden renderers also get their shader
		// swapped.
		Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>(true);
		
		for(int i = 0;i < renders.Length; i++)
		{
			if( renders[i].sharedMaterial == null )
				continue;
			if( renders[i].sharedMaterial.shader == null )
				continue;
			
			string shaderName = renders[i].sharedMaterial.shader.name;
			Shader findedShader = FindShader(shaderName);
			
			if(findedShader != null)
			{
				// This writes to the shared material, so every object using that material picks up
				// the replacement shader.
				renders[i].sharedMaterial.shader = findedShader;
			}
	    }
		
		renders = null;
	}
	
	
	public static void PreLoading()
	{
	}
	
	//[참조_개선내역_20160818_A]
	public static UnityEngine.Object Load(string str)
	{
		// A path like "bundleName/asset" is tried against the bundle named by the first segment
		// first, then against a bundle named by the last segment.
		string[] strArray = str.Split ('/');
		
		bool bBundleLoaded = false;
		// Split always returns at least one element, so this branch does not run in practice.
		if (strArray.Length < 1)
			bBundleLoaded = true;
		if (!bBundleLoaded && _bundle.ContainsKey (strArray [0]))
			bBundleLoaded = true;
		bool bBundleDirectLoad = false;
		if (!bBundleLoaded && _bundle.ContainsKey (strArray [strArray.Length - 1]))
		{
			bBundleLoaded = true;
			bBundleDirectLoad = true;
		}
		if(!bBundleLoaded){
			
			// Falls back to the built-in Resources folder when no registered bundle matches either
			// segment.
			return Resources.Load(str);
			
		}else{
			GameObject resourcesObj = null;

			UnityEngine.Object obj = null;
			
			if (bBundleDirectLoad == false)
			{
				string refinedStr = strArray [strArray.Length - 1];
	       		
				// The async request's asset is read right away rather than waited on, so the load
				// is effectively synchronous.
				obj = _bundle[strArray[0]].LoadAsync(refinedStr, typeof(GameObject)).asset;
				resourcesObj = obj as GameObject;

			}
			else
			{
				
				// A bundle keyed by the final segment hands back its main asset and ignores the
				// rest of the path.
				obj = _bundle[strArray[strArray.Length - 1]].mainAsset;
				resourcesObj = obj as GameObject;
				
			}
		
			// Only a non-GameObject result gets its shader repaired, and only when it is a
			// Material.
			if(resourcesObj == null)
			{
				Material objMaterial = obj as Material;
				
				if(objMaterial != null && objMaterial.shader != null)
				{
					string shaderName = objMaterial.shader.name;
					Shader findedShader = FindShader(shaderName);
					
					if(findedShader != null)
					{
						objMaterial.shader = findedShader;
					}
				}
			}

			return obj;

		}
	}
	
	
	/// <summary>
	/// 캐싱 체크, 번들 프리로드, 시스템의 번들에셋은 캐싱하고쓰던 로드 방식은 변하지 않는다
	/// 시스템적으로 로딩되는 return이 GameObject가 아닐경우 명시되어 넘어와야하는 이유로 별도의 파라미터화 로드함수를 사용하도록한다
	/// 해당 함수는 시스템적으로 쓰이지 않으며 프리팹이 GameObject가 아닐경우에 사용하도록 한다
	/// </summary>
	/// <param name="str"></param>
	/// <param name="systemTypeInstance"></param>
	/// <returns></returns>
	//[참조_개선내역_20160818_F]
	public static UnityEngine.Object Load(string str, System.Type systemTypeInstance)
	{
		// Material loads are served from the cache, so a repeated path returns the same instance,
		// even when that instance is null.
		if(systemTypeInstance == typeof(Material) && _queueMaterialDic.ContainsKey(str))
		{
			return _queueMaterialDic[str];
		}
		string[] strArray = str.Split('/');
		
		bool bBundleLoaded = false;
		
		
		//모름, 어셋번들 혹은 리소스폴더 둘 중 택 1인듯 
		if(strArray.Length < 1)
		{
			bBundleLoaded = true;
		}
		
		//번들명으로 들어왔을 경우
		if(!bBundleLoaded && _bundle.ContainsKey(strArray[0]))
		{
			bBundleLoaded = true;
		}
		
		bool bBundleDirectLoad = false;
		
		if(!bBundleLoaded && _bundle.ContainsKey(strArray[strArray.Length - 1]))
		{
			bBundleLoaded = true;
			bBundleDirectLoad = true;
		}
		
		if(!bBundleLoaded)
		{
			UnityEngine.Object _obj = Resources.Load(str, systemTypeInstance);
			
			//[참조_개선내역_20160818_F]
			if(systemTypeInstance == typeof(Material))
				_queueMaterialDic.Add(str, _obj as Material);
				
			return _obj;
		}
		else
		{
			UnityEngine.Object obj = null;
			
			if (bBundleDirectLoad == false)
			{
				obj = _bundle[strArray[0]].Load(strArray[strArray.Length - 1], systemTypeInstance);
			}
			else
			{
				obj = _bundle[strArray[strArray.Length - 1]].mainAsset;
			}
		
		

			if(systemTypeInstance == typeof(Material))
			{
				Material objMaterial = obj as Material;
				
				if(objMaterial != null && objMaterial.shader != null)
				{
					string shaderName = objMaterial.shader.name;
					Shader findedShader = FindShader(shaderName);
					if(findedShader != null)
						objMaterial.shader = findedShader;
				}
				
				// Caches the material even when it is null or not a Material, so a failed lookup
				// keeps returning null until the cache is cleared.
				_queueMaterialDic.Add(str, objMaterial);
			}

			return obj;
		}		
	}
	
	/// <summary>
	/// 사용된지 않는 에셋을 삭제
	/// </summary>
	public static void UnloadUnusedAssets()
	{
		Resources.UnloadUnusedAssets ();
	}
	
	/// <summary>
	/// 오브젝트를 강제로 삭제한다.
	/// </summary>
	/// <param name="obj">Object.</param>
	public static void UnloadAsset(UnityEngine.Object obj)
	{
		Resources.UnloadAsset(obj);
	}

	/// <summary>
	/// Unloads the loaded textures of that name, e.g. a page's atlas once the page is destroyed.
	/// </summary>
	public static void UnloadTexture(string textureName)
	{
		foreach (Texture texture in UnityEngine.Object.FindObjectsOfTypeIncludingAssets(typeof(Texture)))
		{
			if (texture.name == textureName)
				UnloadAsset(texture);
		}
	}
	
	//메모리 정리
	public static void UnloadAllMemoryData(bool sizeCheck = false, bool unloadSound = true)
	{
		// 메신저에서 사운드 메모리 지우면 이상함
		try
		{
			//[참조_개선내역_20160818_F]
			_queueMaterialDic.Clear();
			
			if(unloadSound)
				UnloadSoundMemory();
		}
		catch
		{
			
		}
	}

	public static void UnloadSoundMemory()
	{
		try
		{
			// Walks every AudioClip including assets, from last to first, and unloads each one
			// that has a name.
			AudioClip[] UnusedObjects = (AudioClip[])UnityEngine.Object.FindObjectsOfTypeIncludingAssets(typeof(AudioClip));
			for (int i = (UnusedObjects.Length - 1); i >= 0; i--)
			{
				if (UnusedObjects[i].name != string.Empty)
				{
					UnloadAsset(UnusedObjects[i]);
				}
			}
		}
		catch
		{
			
		}
	}
	
	// 폰트 안지우도록 수정
	//메모리 정리
	public static void UnloadAllMemoryDataEditor(bool sizeCheck = false, bool unloadSound = true)
	{
		// 메신저에서 사운드 메모리 지우면 이상함
		try
		{
			//[참조_개선내역_20160818_F]
			_queueMaterialDic.Clear();
			
			UnityEngine.Object[] MaterialObjects = UnityEngine.Object.FindObjectsOfTypeIncludingAssets(typeof(Material));
			for (int i = (MaterialObjects.Length - 1); i >= 0; i--)
			{
				// Names starting with "Font" are skipped so font materials and textures stay
				// loaded.
				if (MaterialObjects[i].name != string.Empty && (MaterialObjects[i].name.StartsWith("Font") == false))
				{
					Material material = (Material)MaterialObjects[i];
					if(sizeCheck){
						// With sizeCheck, only textures wider than 256 are freed; for example, 512
						// is unloaded and 256 is kept.
						if(material.mainTexture == null || material.mainTexture.width <= 256)
							continue;
					}
					try
					{
						
						UnloadAsset(MaterialObjects[i]);
					}
					catch(System.SystemException)
					{
					}
				}
			}
			
			Texture[] TextureObjects = (Texture[])UnityEngine.Object.FindObjectsOfTypeIncludingAssets(typeof(Texture));
			for (int i = (TextureObjects.Length - 1); i >= 0; i--)
			{
				if (TextureObjects[i].name != string.Empty && (TextureObjects[i].name.StartsWith("Font") == false))
				{
					if(sizeCheck){
						if(TextureObjects[i].width <= 256)
							continue;
					}
					try
					{
						UnloadAsset(TextureObjects[i]);
					}
					catch(System.SystemException)
					{
					}
				}
			}
			
			
			
			if(unloadSound)
				UnloadSoundMemory();
		}
		catch
		{
			
		}
	}
	
}
