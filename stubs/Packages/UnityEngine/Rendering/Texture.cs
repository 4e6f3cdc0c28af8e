// Stand-in for Unity's Texture and Texture2D: the size of an image; no pixels are decoded.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;

        public int width
        {
            get => m_Width;
            internal set => m_Width = value;
        }

        public int height
        {
            get => m_Height;
            internal set => m_Height = value;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        /// <summary>Takes a PNG or JPEG file's bytes: the texture gets the image's size. False if the bytes are neither.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (!TryReadSize(data, out int w, out int h)) return false;
            tex.width = w;
            tex.height = h;
            return true;
        }

        private static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null) return false;
            // PNG: signature, then the IHDR chunk with big-endian width and height.
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            // JPEG: walk the segments up to a start-of-frame marker, which holds height then width.
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    byte marker = d[i + 1];
                    int length = (d[i + 2] << 8) | d[i + 3];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }
}
