/*
 * Streams an asset bundle in and out by camera distance. Update compares the main camera's
 * distance with DistanceOfLoading: it starts the LoadBundle coroutine when the camera is near and
 * calls UnloadBundle when it is far. LoadBundle builds the URL and version from MuseumController,
 * instantiates the bundle's main asset and deactivates scene objects named like this object's
 * children. UnloadBundle destroys that instance and unloads the bundle. BundleEnabled and Loading
 * are the shared state that keeps loads from repeating.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class Distance_detection : MonoBehaviour
{
    public string BundleToLoad;

    public float DistanceOfLoading;

    /// <summary>
    /// True from a successful load until UnloadBundle; it gates both the gizmo and the unload check
    /// in Update.
    /// </summary>
    private bool BundleEnabled;

    private AssetBundle VassetBundle;

    /// <summary>
    /// Stays true for the whole download, so Update starts no second coroutine while one is
    /// pending.
    /// </summary>
    private bool Loading;

    private object NewObject;

    private WWW Vdownload;

    public Distance_detection()
    {
        BundleToLoad = "BundleName";
        DistanceOfLoading = 1.5f;
    }

    public virtual void OnDrawGizmosSelected()
    {
        if (BundleEnabled)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, DistanceOfLoading);
        }
    }

    public virtual void Update()
    {
        float num = Vector3.Distance(Camera.main.transform.position, transform.position);
        // The camera counts as in range when distance <= DistanceOfLoading. At exactly the
        // boundary, a loaded bundle also meets the unload test below.
        if (!(num > DistanceOfLoading) && !BundleEnabled && !Loading)
        {
            StartCoroutine_Auto(LoadBundle());
        }
        if (!(num < DistanceOfLoading) && BundleEnabled)
        {
            UnloadBundle(false);
        }
    }

    public virtual IEnumerator LoadBundle()
    {
        Loading = true;
        // The URL is mediasfolder + "scenes/Very_parts/" + BundleToLoad. The version is the "vers"
        // attribute of the first XML element named after the bundle, and together they form the
        // cache key for LoadFromCacheOrDownload.
        string BundelURL = RuntimeServices.op_Addition(RuntimeServices.op_Addition(MuseumController.mediasfolder, "scenes/Very_parts/"), BundleToLoad);
        int BundleVersion = UnityBuiltins.parseInt(MuseumController.xml.GetElementsByTagName(BundleToLoad).Item(0).Attributes["vers"].Value);
        if (Application.isEditor) { MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("------------------------->BUNDLE ", BundleToLoad), ".unity3d IsVersionCached="), Caching.IsVersionCached(BundelURL, BundleVersion))); }
        if (Vdownload != null)
        {
            Vdownload.Dispose();
            Vdownload = null;
        }
        Vdownload = WWW.LoadFromCacheOrDownload(BundelURL, BundleVersion);
        yield return Vdownload;
        if (Vdownload.error == null)
        {
            VassetBundle = Vdownload.assetBundle;
            NewObject = UnityEngine.Object.Instantiate(VassetBundle.mainAsset);
            BundleEnabled = true;
            // Each child of this object names a scene object to hide. Once the bundle's copy
            // exists, the active GameObject found with that name is deactivated.
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
            while (enumerator.MoveNext())
            {
                object objectValue1 = enumerator.Current;
                if (!(objectValue1 is Transform))
                {
                    objectValue1 = RuntimeServices.Coerce(objectValue1, typeof(Transform));
                }
                Transform child = (Transform)objectValue1;
                if (GameObject.Find(child.name))
                {
                    GameObject.Find(child.name).active = false;
                    UnityRuntimeServices.Update(enumerator, child);
                }
            }
        }
        else
        {
            MonoBehaviour.print(RuntimeServices.op_Addition("BUNDLE download failed. (Incorrect link?) ", BundelURL));
            Vdownload.Dispose();
            Vdownload = null;
        }
        // Cleared after success and after failure alike, so a failed bundle is tried again on a
        // later frame while the camera stays in range.
        Loading = false;
        if (Application.isEditor)
        {
            // Occupied bytes over 1048576, kept to five decimals. For example, 1500000 gives
            // 1.430511..., which times 100000 rounds to 143051, so 1.43051.
            float usedcache = Mathf.Round(Caching.spaceOccupied / 1048576f * 100000f) / 100000;
            MonoBehaviour.print("----------------CACHE STATUS------------------");
            MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Caching.spaceOccupied ", usedcache), "Mo"));
        }
    }

    /// <summary>
    /// Acts only when a bundle is held: it destroys the instantiated copy, then unloads the bundle
    /// together with the assets loaded from it. With quitScene true, this component is also
    /// destroyed, but only if a bundle was loaded.
    /// </summary>
    public virtual void UnloadBundle(bool quitScene)
    {
        BundleEnabled = false;
        if (VassetBundle != null)
        {
            object objectValue1 = NewObject;
            if (!(objectValue1 is UnityEngine.Object))
            {
                objectValue1 = RuntimeServices.Coerce(objectValue1, typeof(UnityEngine.Object));
            }
            UnityEngine.Object.Destroy((UnityEngine.Object)objectValue1);
            VassetBundle.Unload(true);
            VassetBundle = null;
            if (quitScene)
            {
                UnityEngine.Object.Destroy(this);
            }
        }
    }
}
