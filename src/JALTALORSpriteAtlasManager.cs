/*
 * Loads a sprite atlas through the bundle service and notifies every waiting caller. Each
 * GetSpriteAtlas call pushes its callback onto a shared stack and starts a load. When a load
 * completes with a non-null object, that object is stored, and all queued callbacks are popped and
 * called, latest first. GetSpriteAtlas returns the atlas from an earlier completed load, or null
 * before the first one, so callers should take the atlas from the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using TellaDor.Services;

public class JALTALORSpriteAtlasManager
{
    private IBundleService bundleService;

    private SpriteAtlas atlas;

    private Stack atlasResolvedCallback;

    public JALTALORSpriteAtlasManager(IBundleService bundleService)
    {
        this.bundleService = bundleService;
    }

    public SpriteAtlas GetSpriteAtlas(string atlasName, Action<UnityEngine.Object> onAtlasReady)
    {
        if (atlasResolvedCallback == null)
        {
            atlasResolvedCallback = new Stack();
        }

        atlasResolvedCallback.Push(onAtlasReady);

        bundleService.LoadAsset(atlasName, OnLoadCompleted);

        return atlas;
    }

    protected void OnLoadCompleted(UnityEngine.Object data)
    {
        // A null result leaves the callbacks on the stack for the next successful load.
        if (ObjectUtil.IsNotNull(data))
        {
            this.atlas = (SpriteAtlas)data;

            if (ObjectUtil.IsNotNull(atlasResolvedCallback))
            {
                while (atlasResolvedCallback.Count > 0)
                {
                    Action<UnityEngine.Object> callback = (Action<UnityEngine.Object>)atlasResolvedCallback.Pop();
                    callback(atlas);
                }
            }
        }
    }
}
