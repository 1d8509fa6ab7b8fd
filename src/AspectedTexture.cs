/*
 * Adds a Texture extension that returns a new Texture2D, cropped around its centre to the screen's
 * aspect ratio. The source must be a readable Texture2D, because it is cast and read with
 * GetPixels.
 */
using UnityEngine;

public static class AspectedTexture
{
    public static Texture getAspected(this Texture tex)
    {
        float relativeAspect = ((float)Screen.width / Screen.height) * tex.height / tex.width;
        Texture2D result;
        if (relativeAspect > 1)
        {
            result = new Texture2D(tex.width, (int)(tex.height * (1f / relativeAspect)));
        }
        else
        {
            result = new Texture2D((int)(tex.width * relativeAspect), tex.height);
        }
        result.SetPixels(((Texture2D)tex).GetPixels((tex.width - result.width) / 2, (tex.height - result.height) / 2, result.width, result.height));
        result.Apply();
        return result;
    }
}
