/*
 * Holds an asset's name together with the loaded Unity object it refers to.
 */
using System;
using UnityEngine;

namespace AsbdToResources
{
    internal class AssetInform
    {
        public string assetName;
        public UnityEngine.Object asset;

        public AssetInform(string assetName_, UnityEngine.Object asset_)
        {
            assetName = assetName_;
            asset = asset_;
        }
    };
};
