using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine.U2D;
using Object = UnityEngine.Object;

namespace TellaDor.Tools
{
    /// <summary>
    /// Loads the HUD sprite atlases from the asset bundles on demand and keeps them: the first
    /// request of an atlas starts its load and answers null, and every caller that asked before it
    /// arrived is told when it is ready; later requests answer the loaded atlas at once.
    /// </summary>
    public class SMKSpriteAtlasManager
    {
        private readonly IBundleService _bundleService;
        private readonly Dictionary<string, SpriteAtlas> _atlases = new Dictionary<string, SpriteAtlas>();
        private readonly Dictionary<string, List<Action<Object>>> _pending = new Dictionary<string, List<Action<Object>>>();

        public SMKSpriteAtlasManager(IBundleService bundleService)
        {
            _bundleService = bundleService;
        }

        public SpriteAtlas GetSpriteAtlas(string name, Action<Object> onAtlasReady)
        {
            SpriteAtlas atlas;

            if (_atlases.TryGetValue(name, out atlas) && atlas != null)
                return atlas;

            List<Action<Object>> waiting;

            if (_pending.TryGetValue(name, out waiting))
            {
                if (onAtlasReady != null)
                    waiting.Add(onAtlasReady);

                return null;
            }

            waiting = new List<Action<Object>>();

            if (onAtlasReady != null)
                waiting.Add(onAtlasReady);

            _pending.Add(name, waiting);

            if (_bundleService == null)
            {
                OnLoaded(name, null);
                return null;
            }

            _bundleService.LoadAsset(name, loaded => OnLoaded(name, loaded));

            SpriteAtlas loadedNow;
            _atlases.TryGetValue(name, out loadedNow);
            return loadedNow;
        }

        private void OnLoaded(string name, Object loaded)
        {
            SpriteAtlas atlas = loaded as SpriteAtlas;

            if (atlas != null)
                _atlases[name] = atlas;

            List<Action<Object>> waiting;

            if (!_pending.TryGetValue(name, out waiting))
                return;

            _pending.Remove(name);

            foreach (Action<Object> callback in waiting)
            {
                callback(loaded);
            }
        }
    }
}
