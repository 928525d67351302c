/*
 * Computes a 64-bit perceptual hash of a bitmap and compares two hashes by counting the bits that
 * differ. ImageHash resizes the image to 32x32 and turns each pixel into a gray level. It then
 * applies a two-dimensional orthonormal DCT as matrix products, keeps the 8x8 low-frequency corner
 * and sets one bit for each coefficient above their mean. Similar images give hashes with a small
 * HamMingDistance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PeltaLin.Infrastructure.Helpers
{
    public class ImagePHash
    {
        public static long ImageHash(Bitmap src)
        {
            int scaleWidth = 32; //图片最小长宽  
            int[] pixels;
            // scaleBitmap returns null for a null or zero-sized source; the using block disposes
            // only the resized copy, not src.
            using (var scalbitmap = scaleBitmap(src, scaleWidth))
            {
                pixels = createGrayImage(scalbitmap, scaleWidth);
            }
            var DCT_Mat = DCT8(pixels, scaleWidth);
            return computeHash(DCT_Mat);
        }

        private static int[] createGrayImage(Bitmap src, int length)
        {
            int[] pixels = new int[length * length];
            List<Color> bm1 = new List<Color>();

            // Pixels are read with x as the outer loop, so entry x*32+y holds pixel (x, y), which
            // is the transpose of row-major order.
            for (int i = 0; i < src.Height; i++)
            {
                for (int j = 0; j < src.Width; j++)
                {
                    Color pixl = src.GetPixel(i, j);
                    bm1.Add(pixl);
                }
            }

            for (int i = 0; i < pixels.Length; i++)
            {
                Color rgb = bm1[i];
                int r = (int)rgb.R;
                int g = (int)rgb.G;
                int b = (int)rgb.B;
                int gray = computeGray(r, g, b);
                Color grayColor = Color.FromArgb(gray, gray, gray);
                // For gray level g the packed value is g*65793 because B, G and R are all g, so g
                // 100 gives 6579300. All values share this factor, so the above-mean tests in
                // computeHash come out as they would on plain gray levels.
                pixels[i] = ParseRGB(grayColor);
            }
            return pixels;
        }

        private static int ParseRGB(Color color)
        {
            return (color.B << 16) | (ushort)((color.G << 8) | color.R);
        }

        private static Color RGB(int color)
        {
            int B0 = 0x000000FF & color;
            int G0 = 0x0000FF00 & color;
            G0 >>= 8;
            int R0 = 0x00FF0000 & color;
            R0 >>= 16;
            return Color.FromArgb(B0, G0, R0);
        }

        /// <summary> 
        /// sccale the bitmap; 
        /// </summary> 
        private static Bitmap scaleBitmap(Bitmap src, float length)
        {
            if (src == null)
            {
                return null;
            }
            int width = src.Width;
            int height = src.Height;
            if (width == 0 || height == 0)
            {
                return null;
            }
            else
            {
                int newWidth = (int)length;
                int newHeight = (int)length;
                Bitmap res = new Bitmap(src, newWidth, newHeight);
                return res;
            }

        }

        /// <summary>
        /// Bit i is set when coefficient i exceeds the mean of all 64, including the DC term at
        /// index 0. The last bit is the sign bit, so a hash can be negative.
        /// </summary>
        private static long computeHash(double[] pxs)
        {
            var sum = 0.0;
            foreach (var px in pxs) sum += px;
            var average = sum / pxs.Length;
            var n3 = 1L;
            var n4 = 0L;
            foreach (var px in pxs)
            {
                if (px > average) n4 = n4 | n3;
                n3 = n3 << 1;
            }
            return n4;
        }

        private static int computeGray(int red, int green, int blue)
        {
            // Weights 38, 75 and 15 sum to 128, so the shift divides by 128 and keeps results in 0
            // to 255; white 255,255,255 gives 255.
            return (red * 38 + green * 75 + blue * 15) >> 7;
        }

        //离散余弦变换
        private static double[] DCT8(int[] pix, int n)
        {
            // Keeps the first 8 values of the first 8 rows, which are the lowest frequencies in
            // both directions; n must be at least 8.
            double[][] iteM = DCT(pix, n);
            double[] res = new double[64];
            for (int i = 0; i < 8; i++)
            {
                Array.Copy(iteM[i], 0, res, i * 8, 8);
            }
            return res;
        }
        private static double[][] DCT(int[] pix, int n)
        {
            double[][] iteM = RectangularDoubleArray(n, n);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    iteM[i][j] = pix[(i * n) + j];
                }
            }
            // With C from coefficient, the result is C·X·Cᵀ: columns are transformed first, then
            // rows.
            var c1 = coefficient(n);
            var c2 = transposingMatrix(c1, n);
            var c1Xp = matrixMultiply(c1, iteM, n);
            iteM = matrixMultiply(c1Xp, c2, n);
            return iteM;
        }
        private static double[][] transposingMatrix(double[][] matrix, int n)
        {
            double[][] iteM = RectangularDoubleArray(n, n);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    iteM[i][j] = matrix[j][i];
                }
            }
            return iteM;
        }

        private static double[][] coefficient(int n)
        {
            var iteM = RectangularDoubleArray(n, n);
            // Row 0 uses sqrt(1/n) and the other rows use sqrt(2/n) times the cosine basis, which
            // makes the rows orthonormal; for n 32 these are about 0.177 and 0.25.
            var c1 = Math.Sqrt(1.0 / n);
            var c2 = Math.Sqrt(2.0 / n);
            for (int i = 0; i < n; i++)
            {
                iteM[0][i] = c1;
            }
            for (int u = 1; u < n; u++)
            {
                for (int i = 0; i < n; i++)
                {
                    iteM[u][i] = c2 * Math.Cos(u * Math.PI * (i + 0.5) / (double)(n));
                }
            }
            return iteM;
        }

        private static double[][] matrixMultiply(double[][] A, double[][] B, int n)
        {
            var result = RectangularDoubleArray(n, n);

            for (var i = 0; i < n; i++)
            {
                for (var j = 0; j < n; j++)
                {
                    var temp = 0.0;
                    for (var k = 0; k < n; k++)
                    {
                        temp += A[i][k] * B[k][j];
                    }
                    result[i][j] = temp;
                }
            }
            return result;
        }

        public static double[][] RectangularDoubleArray(int size1, int size2)
        {
            double[][] newArray = new double[size1][];
            for (int array1 = 0; array1 < size1; array1++)
            {
                newArray[array1] = new double[size2];
            }

            return newArray;
        }

        /// <summary>
        /// Counts the set bits of the XOR with a parallel bit count: sums over pairs, then nibbles,
        /// then bytes. The multiply by h01 adds all the bytes into the top byte, which the shift by
        /// 56 reads. The result runs from 0 for equal hashes to 64.
        /// </summary>
        public static int HamMingDistance(long hash1, long hash2)
        {
            long x = hash1 ^ hash2;
            const long m1 = 0x5555555555555555L;
            const long m2 = 0x3333333333333333L;
            const long h01 = 0x0101010101010101L;
            const long m4 = 0x0f0f0f0f0f0f0f0fL;
            x -= (x >> 1) & m1;
            x = (x & m2) + ((x >> 2) & m2);
            x = (x + (x >> 4)) & m4;
            return (int)((x * h01) >> 56);
        }
    }
}
