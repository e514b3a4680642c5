/*
 * Downloads in the background every asset bundle that is not yet cached, after the model and its
 * bundle manager are ready. Each bundle is unloaded in its own load callback, so it ends up cached
 * without staying in memory.
 */
using System.Collections;
using System.Linq;
using NorleTia.AssetsManager;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace Components.Loading
{
    public class SilentBundleLoader : MonoBehaviour
    {
        public GameModelProvider Model;

        [UsedImplicitly]
        private IEnumerator Start()
        {
            yield return Model.WaitForInitialization();
            var model = Model.GetModel();
            var abm = model.assetBundleManager;
            // Both waits poll once per frame; the query below needs allBundles to be non-null.
            while(!abm.isInitialized)
                yield return null;
            while(abm.allBundles == null)
                yield return null;

            var notCachedBundles =
                from bundle in abm.allBundles.Values
                where bundle.isBundleCached == false
                select bundle;

            foreach (var bundle in notCachedBundles)
            {
                bundle.LoadAndRetain(
                    (IAssetBundle b) =>
                    {
                        b.Unload();
                    }
                );
            }
        }
    }
}
