// Stand-in for UnityEngine's textures: sizes and a pixel array in memory, nothing on a GPU.
using System;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        Color[] Pixels => pixels ?? (pixels = new Color[width * height]);

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Rows from the bottom, left to right.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(Pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != width * height)
                throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color[])colors.Clone();
        }

        // Would upload the pixels to the GPU; here they are already where they are read from.
        public void Apply() { }
    }

    public class Cubemap : Texture
    {
        public Cubemap(int size, TextureFormat format, bool mipmap) { width = height = size; }
    }
}
