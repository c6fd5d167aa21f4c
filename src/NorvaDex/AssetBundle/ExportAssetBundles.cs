/*
 * Declares the ExportAssetBundles class, which has no members.
 */
using UnityEngine;

namespace NorvaDex.AssetBundle
{
    public class ExportAssetBundles
    {
    }
}
