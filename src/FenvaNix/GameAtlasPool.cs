/*
 * Atlas pool that, besides the base handling, indexes each loaded atlas prefab by its EAtlasType
 * so callers can fetch atlases and sprites by enum. PreloadUGUIAtlas requests a prefab whose short
 * path is the enum name, and OnAssetLoadBack parses that same asset name back into the enum key.
 * GetAtlas and GetSprite read the resulting map and return null, with a warning, until that load
 * has come back; a second atlas with the same name is warned about and the first one is kept.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaNix
{
    public class GameAtlasPool : WAtlasPool
    {
        private Dictionary<EAtlasType, WAtlas> _etype2Atlas = new Dictionary<EAtlasType, WAtlas>();

        protected override void OnAssetLoadBack(string path, Object asset)
        {
            base.OnAssetLoadBack(path, asset);

            if (asset is GameObject)
            {
                var atlas = (asset as GameObject).GetComponent<WAtlas>();
                if (atlas != null)
                {
                    // Enum.Parse throws ArgumentException if the prefab name is not an EAtlasType
                    // member, so atlas prefabs must be named exactly after their enum value.
                    var type = (EAtlasType)System.Enum.Parse(typeof(EAtlasType), asset.name);
                    if (!_etype2Atlas.ContainsKey(type))
                    {
                        _etype2Atlas.Add(type, atlas);
                    }
                    else
                    {
                        Debug.LogWarning("重名的UGUI图集?" + asset.name);
                    }
                }
                else
                {
                    Debug.LogError("图集 " + path + " 加载完成，但是没有图集UGUIAtlas组件!");
                }
            }
        }

        public void PreloadUGUIAtlas(EAtlasType aType)
        {
            Preload(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(aType.ToString(), UIAssetType.Atlas));
        }

        public WAtlas GetAtlas(EAtlasType atlasType)
        {
            WAtlas atlas = null;

            if (!_etype2Atlas.TryGetValue(atlasType, out atlas))
            {
                Debug.LogWarning("未加载或不存在图集:" + atlasType.ToString());
            }

            return atlas;
        }

        public Sprite GetSprite(EAtlasType atlasType, string spriteName)
        {
            var atlas = GetAtlas(atlasType);
            if (atlas != null)
            {
                return atlas.GetSpriteByName(spriteName);
            }

            return null;
        }
    }
}
