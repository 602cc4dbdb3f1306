/*
 * Flood fills a Texture2D in place with a scanline method. The pixels are read into one array and
 * a queue holds seed points. Each seed fills its row to the right and then to the left, queueing
 * fillable pixels just above and below. FloodFillArea replaces the 4-connected region that has the
 * seed's colour, while FloodFillBorder fills everything reachable without crossing the border
 * colour. Both write back with SetPixels only, so the change reaches the GPU when the caller calls
 * Apply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class TextureExtension
{
    /// <summary>
    /// Stores queued coordinates as shorts, which halves each queue entry compared with two ints.
    /// </summary>
    public struct Point
    {
        public short x;
        public short y;
        
        public Point(short aX, short aY)
        {
            x = aX;
            y = aY;
        }

        public Point(int aX, int aY)
            : this((short)aX, (short)aY)
        {
        }
    }

    public static void FloodFillArea(this Texture2D aTex, int aX, int aY, Color aFillColor)
    {
        int w = aTex.width;
        int h = aTex.height;
        Color[] colors = aTex.GetPixels();
        // Pixels are stored in rows of width w, so pixel (x, y) is at index x + y * w; with w 64,
        // pixel (3, 2) is index 131.
        Color targetColor = colors[aX + aY * w];
        Queue<Point> nodes = new Queue<Point>();
        nodes.Enqueue(new Point(aX, aY));

        while (nodes.Count > 0)
        {
            Point current = nodes.Dequeue();
            for (int i = current.x; i < w; i++)
            {
                Color C = colors[i + current.y * w];
                // Stops at a pixel of another colour or one already filled; if the target already
                // equals the fill colour, the first pixel stops the scan and nothing changes.
                if (C != targetColor || C == aFillColor)
                    break;
                colors[i + current.y * w] = aFillColor;
                if (current.y + 1 < h)
                {
                    C = colors[i + current.y * w + w];
                    // The same pixel can be queued more than once; a later copy finds it already
                    // filled and its scan stops at once.
                    if (C == targetColor && C != aFillColor)
                        nodes.Enqueue(new Point(i, current.y + 1));
                }
                if (current.y - 1 >= 0)
                {
                    C = colors[i + current.y * w - w];
                    if (C == targetColor && C != aFillColor)
                        nodes.Enqueue(new Point(i, current.y - 1));
                }
            }
            // Starts one pixel left of the seed, since the rightward scan already handled the seed
            // pixel.
            for (int i = current.x - 1; i >= 0; i--)
            {
                Color C = colors[i + current.y * w];
                if (C != targetColor || C == aFillColor)
                    break;
                colors[i + current.y * w] = aFillColor;
                if (current.y + 1 < h)
                {
                    C = colors[i + current.y * w + w];
                    if (C == targetColor && C != aFillColor)
                        nodes.Enqueue(new Point(i, current.y + 1));
                }
                if (current.y - 1 >= 0)
                {
                    C = colors[i + current.y * w - w];
                    if (C == targetColor && C != aFillColor)
                        nodes.Enqueue(new Point(i, current.y - 1));
                }
            }
        }
        aTex.SetPixels(colors);
    }

    public static void FloodFillBorder(this Texture2D aTex, int aX, int aY, Color aFillColor, Color aBorderColor)
    {
        int w = aTex.width;
        int h = aTex.height;
        Color[] colors = aTex.GetPixels();
        // Marks filled pixels so the fill never revisits them, even where a pixel's colour already
        // matches the fill colour.
        byte[] checkedPixels = new byte[colors.Length];
        Color bc = aBorderColor;
        Queue<Point> nodes = new Queue<Point>();
        nodes.Enqueue(new Point(aX, aY));
        while (nodes.Count > 0)
        {
            Point current = nodes.Dequeue();
            for (int i = current.x; i < w; i++)
            {
                // Unlike FloodFillArea, every colour except the border is filled, so the region
                // may span many colours.
                if (checkedPixels[i + current.y * w] > 0 || colors[i + current.y * w] == bc)
                    break;
                colors[i + current.y * w] = aFillColor;
                checkedPixels[i + current.y * w] = 1;
                if (current.y + 1 < h && checkedPixels[i + current.y * w + w] == 0 && colors[i + current.y * w + w] != bc)
                    nodes.Enqueue(new Point(i, current.y + 1));
                if (current.y - 1 >= 0 && checkedPixels[i + current.y * w - w] == 0 && colors[i + current.y * w - w] != bc)
                    nodes.Enqueue(new Point(i, current.y - 1));
            }
            for (int i = current.x - 1; i >= 0; i--)
            {
                if (checkedPixels[i + current.y * w] > 0 || colors[i + current.y * w] == bc)
                    break;
                colors[i + current.y * w] = aFillColor;
                checkedPixels[i + current.y * w] = 1;
                if (current.y + 1 < h && checkedPixels[i + current.y * w + w] == 0 && colors[i + current.y * w + w] != bc)
                    nodes.Enqueue(new Point(i, current.y + 1));
                if (current.y - 1 >= 0 && checkedPixels[i + current.y * w - w] == 0 && colors[i + current.y * w - w] != bc)
                    nodes.Enqueue(new Point(i, current.y - 1));
            }
        }
        aTex.SetPixels(colors);
    }
}
