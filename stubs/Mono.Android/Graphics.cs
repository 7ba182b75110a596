// Stand-in for Mono.Android's Android.Graphics: colours, geometry and bitmaps as plain values; nothing is drawn. A PNG
// decodes to a bitmap of the size its header gives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            Argb = argb;
        }

        public int Argb { get; }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static implicit operator int(Color color) => color.Argb;
    }

    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; private set; }

        public int Height { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap { Width = width, Height = height };

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap { Width = dstWidth, Height = dstHeight };

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Every id gives a 1×1 bitmap here, unlike Android, which decodes the resource's own
        /// image.
        /// </summary>
        public static Bitmap DecodeResource(Content.Res.Resources res, int id) => Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);

        /// <summary>A PNG's width and height from its IHDR chunk; null for data that is not a PNG, as Android answers.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (length < 24 || !data.Skip(offset).Take(8).SequenceEqual(signature))
            {
                return null;
            }
            int At(int i) => data[offset + i] << 24 | data[offset + i + 1] << 16 | data[offset + i + 2] << 8 | data[offset + i + 3];
            return Bitmap.CreateBitmap(At(16), At(20), Bitmap.Config.Argb8888);
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// This always returns 1 here, where Android returns the save count to pass to
        /// RestoreToCount.
        /// </summary>
        public int Save() => 1;

        /// <summary>
        /// This always returns true here, where Android answers whether the clip that is left is
        /// non-empty.
        /// </summary>
        public bool ClipPath(Path path) => true;

        public void Restore()
        {
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
        {
        }
    }

    public class Path : Java.Lang.Object
    {
        public void Reset()
        {
        }

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
        {
        }

        public void Close()
        {
        }

        public sealed class Direction : Java.Lang.Object
        {
            public static Direction Cw { get; } = new Direction();
        }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Paint(PaintFlags flags)
        {
        }

        public int Alpha { get; set; } = 255;
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1
    }

    public class Outline : Java.Lang.Object
    {
        public Rect Rect { get; private set; }

        public float Radius { get; private set; }

        public void SetRoundRect(Rect rect, float radius)
        {
            Rect = rect;
            Radius = radius;
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            public static Mode SrcAtop { get; } = new Mode();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; } = new Rect();

        public int Level { get; private set; }

        public virtual Drawable Current => this;

        /// <summary>
        /// This always returns true here, where Android returns false when the level is unchanged
        /// and otherwise whether the drawable's look changed.
        /// </summary>
        public bool SetLevel(int level)
        {
            Level = level;
            return true;
        }

        public Color? ColorFilter { get; private set; }

        public void SetBounds(int left, int top, int right, int bottom) => Bounds.Set(left, top, right, bottom);

        /// <summary>
        /// Only the colour is kept and the mode is dropped, where Android applies a colour filter
        /// built from both.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }

        public float CornerRadius { get; private set; }

        /// <summary>
        /// Only the list's default colour is kept, where Android keeps the list and picks the
        /// colour for the drawable's state.
        /// </summary>
        public void SetColor(Content.Res.ColorStateList colorStateList) => Color = colorStateList.DefaultColor;

        public void SetColor(int argb) => Color = argb;

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetStroke(int width, Graphics.Color color)
        {
        }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    /// <summary>Shows the drawable added for the range its level is in (none: nothing).</summary>
    public class LevelListDrawable : Drawable
    {
        readonly List<(int Low, int High, Drawable Drawable)> levels = new List<(int, int, Drawable)>();

        public override Drawable Current => levels.FirstOrDefault(l => Level >= l.Low && Level <= l.High).Drawable;

        public void AddLevel(int low, int high, Drawable drawable) => levels.Add((low, high, drawable));
    }
}
