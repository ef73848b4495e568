/*
 * Loads Unity asset bundles from a StreamingAssets folder and returns their assets or scene
 * instances. The async methods read the shared manifest bundle, get the target bundle's full
 * dependency list, and load any dependency not already in memory before taking assets from the
 * target. Afterwards only the target bundle is unloaded, so the manifest and dependencies stay
 * loaded and later calls find them by name. The synchronous method skips the manifest and
 * dependencies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// All working members are static, so callers use them without attaching this component.
/// </summary>
public class AssetLoader : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns every asset in the named bundle, then every asset of each dependency when
    /// loadDependencies is true. Dependencies are loaded either way; the flag only decides whether
    /// their assets join the list. For a bundle ui that depends on fonts and atlas, the list holds
    /// ui's assets, then fonts', then atlas's, in the order the manifest reports them.
    /// </summary>
    public static  async Task<List<UnityEngine.Object>> LoadAssetObjectsAsync(string bundleName, bool loadDependencies = true)
    {
        string folderName = "AssetBundles";

        string folderPath = System.IO.Path.Combine(Application.streamingAssetsPath, folderName);
        // Load the manifest first


        string bundleManifestPath = "AssetBundles";
        // Load the asset bundle

        AssetBundle myLoadedAssetBundle = new AssetBundle();

        AssetBundle myLoadedassetBundleManifest = new AssetBundle();

        List<AssetBundle> allDependencies = new List<AssetBundle>();

        // Taken once, so every reuse check below tests this snapshot, not bundles loaded later in
        // this call.
        List<AssetBundle> loadedAssetBundles = AssetBundle.GetAllLoadedAssetBundles().ToList();

        bool alreadyLoaded = loadedAssetBundles.Any(x => x.name == bundleName);

        if(alreadyLoaded)
        {
            myLoadedAssetBundle = loadedAssetBundles.Select(x => x).Where(x => x.name == bundleName).ToList()[0];
            // Here the manifest bundle is found by the asset it holds, while the else branch
            // matches the bundle name AssetBundles; [0] throws if no loaded bundle holds that
            // asset.
            myLoadedassetBundleManifest = loadedAssetBundles.Select(x => x).Where(x => x.GetAllAssetNames().Any(name=> name== "assetbundlemanifest")).ToList()[0];
        }
        else
        {
            myLoadedAssetBundle = await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, bundleName));
            // load the manifest, or reuse it when an earlier load left it loaded
            myLoadedassetBundleManifest = loadedAssetBundles.FirstOrDefault(x => x.name == bundleManifestPath) ?? await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, bundleManifestPath));
        }

        
         AssetBundleManifest manifest =await  myLoadedassetBundleManifest.LoadAssetAsync<AssetBundleManifest>("AssetBundleManifest") as AssetBundleManifest;

         // GetAllDependencies includes indirect dependencies, so if a needs b and b needs c, both
         // b and c are returned for a.
         string[] dependencies = manifest.GetAllDependencies(bundleName);

        foreach (string dependency in dependencies)
        {

            bool isDependencyLoaded = loadedAssetBundles.Any(bundle => bundle.name==  dependency);

            if(!isDependencyLoaded)
            {
                AssetBundle loadedBundle = await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, dependency));
                allDependencies.Add(loadedBundle);
            }
            else
            {
                allDependencies.Add(loadedAssetBundles.Select(x => x).Where(x => x.name == dependency).ToList()[0]);
            }

        }

           
            List<UnityEngine.Object> myLoadedAsset  = new List<UnityEngine.Object>();
            myLoadedAsset.AddRange(myLoadedAssetBundle.LoadAllAssets());

            if(loadDependencies)
            {
            // load other dependencies
              for(int i=0; i<allDependencies.Count; i++)
                {
                    myLoadedAsset.AddRange(allDependencies[i].LoadAllAssets());
                }
            }
              

        // Unload(false) drops only the bundle's own data; the objects already in myLoadedAsset
        // stay usable.
        myLoadedAssetBundle.Unload(false);

       

          return myLoadedAsset;
       
    }

    /// <summary>
    /// Returns the prefab asset itself, not a scene instance. The as cast gives null if nothing
    /// named assetName loads as a GameObject.
    /// </summary>
    public static async Task<GameObject> LoadAssetGameObjectAsync(string bundleName, string assetName)
    {
        string folderName ="StreamingAssets/AssetBundles";

        string folderPath = System.IO.Path.Combine(Application.dataPath, folderName);
       
            // Load the manifest first


            string bundleManifestPath = "AssetBundles";
        // Load the asset bundle
        AssetBundle myLoadedAssetBundle = await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, bundleName));

        // load the manifest, or reuse it when an earlier load left it loaded
        AssetBundle myLoadedassetBundleManifest = AssetBundle.GetAllLoadedAssetBundles().FirstOrDefault(x => x.name == bundleManifestPath) ?? await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, bundleManifestPath));
        AssetBundleManifest manifest = await myLoadedassetBundleManifest.LoadAssetAsync<AssetBundleManifest>("AssetBundleManifest") as AssetBundleManifest;

        string[] dependencies = manifest.GetAllDependencies(bundleName);

        foreach (string dependency in dependencies)
        {
            // The result is not kept; the bundle only has to be loaded so the asset's references
            // resolve, and one still loaded from an earlier call already does.
            if (!AssetBundle.GetAllLoadedAssetBundles().Any(x => x.name == dependency))
            {
                AssetBundle loadedAssetBundle = await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, dependency));
            }
        }

        // Load the asset object
         UnityEngine.Object myLoadedAsset = await myLoadedAssetBundle.LoadAssetAsync<GameObject>(assetName);

      

        myLoadedAssetBundle.Unload(false);

        return myLoadedAsset as GameObject;
    }

    /// <summary>
    /// Loads only the named bundle, without the manifest or dependencies, and returns a new scene
    /// instance rather than the prefab.
    /// </summary>
    public static GameObject LoadAssetGameObject(string bundleName, string assetName)
    {
        string folderName = "StreamingAssets/AssetBundles";

        string folderPath = System.IO.Path.Combine(Application.dataPath,folderName);
      
        // Load the asset bundle
        AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(Path.Combine(folderPath, bundleName));

       

        if (myLoadedAssetBundle == null)
        {
           
            // LoadFromFile gives null when the file can't be loaded, so no instance is made.
            return null;
        }
        // Load the asset object
        UnityEngine.Object myLoadedAsset = myLoadedAssetBundle.LoadAsset<GameObject>(assetName);

        myLoadedAssetBundle.Unload(false);

        // Renaming the prefab before cloning makes the instance appear as From Loader(Clone).
        myLoadedAsset.name = "From Loader";

        return UnityEngine.Object.Instantiate(myLoadedAsset) as GameObject;
    }

    /// <summary>
    /// Instantiates the asset without returning it; being async void, it can't be awaited, and the
    /// instance appears only after the manifest, bundle and dependencies have loaded.
    /// </summary>
    public static async void InstantiateAssetAsync(string bundleName, string assetName)
    {
    

        string folderName = "StreamingAssets/AssetBundles";

        string folderPath = System.IO.Path.Combine(Application.dataPath, folderName);

        // Load the manifest first


        string bundleManifestPath = "AssetBundles";

        // load the manifest, or reuse it when an earlier load left it loaded
        AssetBundle myLoadedassetBundleManifest = AssetBundle.GetAllLoadedAssetBundles().FirstOrDefault(x => x.name == bundleManifestPath) ?? await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, bundleManifestPath));
        AssetBundleManifest manifest = await myLoadedassetBundleManifest.LoadAssetAsync<AssetBundleManifest>("AssetBundleManifest") as AssetBundleManifest;

        // Load the asset bundle
        AssetBundle myLoadedAssetBundle = await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, bundleName));

        string[] dependencies = manifest.GetAllDependencies(bundleName);

        // Each dependency is checked against the bundles loaded at that moment, so ones left by
        // earlier calls are reused.
        foreach (string dependency in dependencies)
        {
            if (!AssetBundle.GetAllLoadedAssetBundles().Any(x => x.name == dependency))
            {
                AssetBundle loadedAssetBundle = await AssetBundle.LoadFromFileAsync(Path.Combine(folderPath, dependency));
            }
        }

        UnityEngine.Object myLoadedAsset = await myLoadedAssetBundle.LoadAssetAsync<GameObject>(assetName);

        UnityEngine.Object.Instantiate(myLoadedAsset);

        myLoadedAssetBundle.Unload(false);
    }


}
