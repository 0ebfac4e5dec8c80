/*
 * Builds platform-specific bundle file names by inserting a fixed platform suffix before the file
 * extension.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleUtil : MonoBehaviour
{
    public static string GetPlatformSuffix()
    {
        return "_Android";
    }
    
    public static string AddPlatformSuffix(string path)
    {
        // Example: "car.unity3d" becomes "car_Android.unity3d" and "car_Android.unity3d" comes
        // back unchanged. A path with no '.' makes Substring throw.
        int extensionPos = path.LastIndexOf('.');
        string nonExtendedPath = path.Substring(0, extensionPos);
        string suffix = GetPlatformSuffix();
        if (nonExtendedPath.LastIndexOf(suffix) != (nonExtendedPath.Length - suffix.Length))
        {
            return path.Insert(extensionPos, suffix);
        }
        return path;
    }
}
