/*
 * Startup loader that queues four weighted batch steps: asset-bundle manifests, every shader
 * bundle listed in them, the static-data sheet bundles, then the game-object pool and all panels.
 * The shader and sheet steps walk the manifest pool's bundle-name tables, and LoadComplete reads
 * loaded sheet data before handing off to the base completion.
 */
using System.Collections.Generic;

namespace FenvaNix
{
	/// <summary>
	/// Loading加载器，目前Loading场景用他
	/// </summary>
	public class LaunchLoader : WMultBatchLoader
	{
		public override bool Enter (params object[] args)
		{
			// The four weights sum to 1.0; the manifest step is queued first because the shader
			// and static-data steps read the manifest tables it loads.
			AddLoader(new WBatchLoader(0.1f, LoadAllManifest, false));
			AddLoader (new WBatchLoader(0.3f, LoadAllShader, false));
			AddLoader (new WBatchLoader (0.4f, LoadAllStaticData, false));
			AddLoader (new WBatchLoader (0.2f, LoadOthers, false));
			if (base.Enter(args))
				return true;
            return false;
		}

		void LoadAllManifest()
		{
			WEntry.instance.GetLogic<WMainfestPool>().PreLoadAllManifest();
		}

		void LoadAllShader()
		{
			string shaderExtension = ".shader" + WTools.BundleExtension;
			// Keys are copied into a list first; projects without a manifest or without a
			// bundle-name list are skipped.
			List<EResourcesProject> projects = WTools.ToDynList(WEntry.instance.GetLogic<WMainfestPool> ().project2manifest.Keys);
			for (int i = 0, length = projects.Count; i < length; i++)
			{
				EResourcesProject project = projects [i];
				UnityEngine.AssetBundleManifest manifest;
				string[] allBundleNames;
				if (WEntry.instance.GetLogic<WMainfestPool>().project2manifest.TryGetValue(project, out manifest)
					&& manifest!=null 
					&& WEntry.instance.GetLogic<WMainfestPool>().manifest2allbundlenames.TryGetValue(manifest, out allBundleNames))
				{
					for(int j =0, length2 = allBundleNames.Length; j < length2; j++)
					{
						string bundlePath = WTools.GetAssetPathPrefix(project) + "/" + allBundleNames[j];
						if (allBundleNames [j].EndsWith (shaderExtension)) 
						{
							WEntry.instance.GetLogic<WShaderPool>().GetObjectNoSync(bundlePath);
						}
					}
				}
			}
		}

		void LoadAllStaticData()
		{
			// string.Contains is case-sensitive, so the folder filter is lower-cased to match
			// Unity's lower-case bundle names.
			string filterStr = "Assets/WXlsxAssets".ToLower();
			string staticDataBundleExtension = ".asset" + WTools.BundleExtension;
			// Unlike LoadAllShader this uses indexers, so a missing Resources manifest or bundle
			// list throws KeyNotFoundException.
			var manifest = WEntry.instance.GetLogic<WMainfestPool>().project2manifest [EResourcesProject.Resources];
			if (manifest != null) 
			{
				foreach (var item in WEntry.instance.GetManager<WPoolManager>().GetLogic<WMainfestPool>().manifest2allbundlenames[manifest]) 
				{
					if(item.Contains(filterStr) && item.EndsWith(staticDataBundleExtension))
					{
						WEntry.instance.GetLogic<WSheetDataPool>().GetObjectNoSync(WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + item);
					}
				}
			}
		}

		void LoadOthers()
		{
			WEntry.instance.GetLogic<WGameObjectPool>().Preload(string.Empty, 100);
			WEntry.instance.GetManager<UIManager> ().PreLoadAllPanel ();
		}

		protected override void LoadComplete ()
		{
			UnityEngine.Debug.Log ("缓存一次连线游戏的关卡数据 "+LineGamingScene.diff2levelDataListDict.Count);
            // This first call builds the level cache in MyTools from the sheet data loaded above;
            // the returned row is discarded.
            MyTools.GetLevelRowData(1);
            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.PipeLevelId);
			base.LoadComplete ();
		}

	}
}
