/*
 * Static layout helpers for immediate-mode GUI on a 720x1280 canvas: plain, centred and scaled
 * rects, conversion to a centre-origin y-up space, and digits drawn by clipping a strip of 0 to 9.
 * Some methods write into one shared static Rect; because Rect is a struct, each caller receives
 * its own copy.
 */
using System;
using UnityEngine;

public class Element {
    public static Rect fullRect = new Rect(0, 0, 720, 1280);

    /// <summary>
    /// Reused storage only; callers get copies, so one call cannot change a rect another caller
    /// already holds.
    /// </summary>
    private static Rect tempRect = new Rect();
    public static Rect GetRect(float x, float y, float width, float height)
    {
        tempRect.x = x;
        tempRect.y = y;
        tempRect.width = width;
        tempRect.height = height;
        return tempRect;
    }

    /// <summary>
    /// Centres a tw x th rect inside (x, y, w, h). Example: 145x179 inside (10, 20, 100, 100) gives
    /// x -12.5 and y -19.5, overhanging because the inner rect is larger.
    /// </summary>
    public static Rect GetRect (float tw, float th, float x, float y, float w, float h) {   
        return new Rect(x + (w - tw) / 2, y + (h - th) / 2, tw, th);
    }

    public static Rect GetRect (float tw, float th, Rect rect) { 
        return GetRect(tw, th, rect.x, rect.y, rect.width, rect.height);
    }

    /// <summary>
    /// Example: a 720x1280 screen, autoScale (1, 1) and rect (0, 0, 100, 50) give x -360 and y 590,
    /// the rect's bottom edge measured upward from the centre.
    /// </summary>
    public static Rect GetGUITxRect(Vector2 autoScale,Rect rect)
    {
		//gui贴图的屏幕原点是屏幕的中心，绘制不是以其左上角为基准点，需要考虑图大小作出修改。
       
		rect.x *= autoScale.x;
        rect.y *= autoScale.y;
        rect.width *= autoScale.x;
        rect.height *= autoScale.y;

		rect.x =rect.x- Screen.width/ 2;
		rect.y = -rect.y + Screen.height/ 2-rect.height;
        return rect;
    }

    /// <summary>
    /// Scales about the point (sx, sy). Example: scale 2 about (100, 100) moves (150, 100, 10, 10)
    /// to (200, 100, 20, 20).
    /// </summary>
    public static Rect GetScaleRect(float scale, float sx, float sy, float x, float y, float w, float h)
    {
        tempRect.x = sx + (x - sx) * scale;
        tempRect.y = sy + (y - sy) * scale;
        tempRect.width = w * scale;
        tempRect.height = h * scale;
        return tempRect;
    }

    public static Rect GetScaleRect(float scale, Vector2 center , float x, float y, float w, float h)
    {
        return GetScaleRect(scale, center.x, center.y, x, y, w, h);
    }

    /// <summary>
    /// Scales about the rect's own centre. Example: scale 2 turns (0, 0, 100, 50) into (-50, -25,
    /// 200, 100), and the centre stays at (50, 25).
    /// </summary>
    public static Rect GetScaleRect(float scale, float x, float y, float w, float h)
    {
		tempRect.x = x - w * (scale - 1) / 2;
		tempRect.y = y - h * (scale - 1) / 2;
		tempRect.width = w * scale;
		tempRect.height = h * scale;
        return tempRect;
    }

	public static Rect GetScaleRect(float scale,Rect rect)
	{
		return GetScaleRect (scale, scale,rect.x,rect.y,rect.width,rect.height);
	}

	public static Rect GetScaleRect(Vector2 scale,Rect rect)
	{
		return GetScaleRect (scale.x, scale.y,rect.x,rect.y,rect.width,rect.height);
	}

	/// <summary>
	/// Like the uniform version but with separate axes, and it returns a fresh Rect.
	/// </summary>
	public static Rect GetScaleRect(float xscale,float yscale,float x,float y,float w,float h)
	{
		return new Rect (x - w * (xscale - 1) / 2, y - h * (yscale - 1) / 2, w * xscale, h * yscale);
	}

    /// <summary>
    /// Multiplies before the integer division to keep precision: index 3, max 10 and offset 100
    /// give 30. An indexMax of 0 throws DivideByZeroException.
    /// </summary>
    public static int GetMoveValue (int index, int indexMax, int offset) {
        return index * offset / indexMax;
    }

    /// <summary>
    /// Color is a struct, so the caller's colour is left unchanged.
    /// </summary>
    public static Color Alpha(float alpha, Color resource)
    {
        resource.a = alpha;
        return resource;
    }

    /// <summary>
    /// drawRect.width is the width of the whole 0-9 strip, and each digit's slot is a tenth of it
    /// plus drawSpace. Each character is parsed on its own, so a negative num throws
    /// FormatException on the minus sign.
    /// </summary>
    public static void DrawDigit(int num, Rect drawRect, float drawSpace, GUIStyle style)
    {
        string str = num + string.Empty;
        int length = str.Length;
        int digit;
        for (int i = 0; i < length; ++i)
        {
            digit = Convert.ToInt32(str.Substring(i, 1));
            DrawSingleDigit(digit, new Rect(drawRect.x + (drawRect.width / 10 + drawSpace) * i, drawRect.y, drawRect.width, drawRect.height), style);
        }
    }

    public static void DrawDigit(int num, Rect drawRect, float drawSpace, Texture texture)
    {
        string str = num + string.Empty;
        int length = str.Length;
        int digit;
        for (int i = 0; i < length; ++i)
        {
            digit = Convert.ToInt32(str.Substring(i, 1));
            DrawSingleDigit(digit, new Rect(drawRect.x + (drawRect.width / 10 + drawSpace) * i, drawRect.y, drawRect.width, drawRect.height), texture);
        }
    }

    /// <summary>
    /// Pads with leading zeros up to bit places, so 7 with bit 3 draws 007; longer numbers are not
    /// cut.
    /// </summary>
    public static void DrawDigit(int num, int bit, Rect drawRect, float drawSpace, GUIStyle style)
    {
        string str = num + string.Empty;
        for (int i = str.Length; i < bit; ++i)
        {
            str = '0' + str;
        }
        int length = str.Length;
        int digit;
        for (int i = 0; i < length; ++i)
        {
            digit = Convert.ToInt32(str.Substring(i, 1));
            DrawSingleDigit(digit, new Rect(drawRect.x + (drawRect.width / 10 + drawSpace) * i, drawRect.y, drawRect.width, drawRect.height), style);
        }
    }
    public static void DrawSingleDigit(int num, Rect drawRect, GUIStyle style)
    {
        // The group clips to one digit's width, and the strip is shifted left by num tenths.
        // Example: width 200 and digit 3 give a 20-wide slot with the strip at x -60.
        GUI.BeginGroup(new Rect(drawRect.x, drawRect.y, drawRect.width / 10, drawRect.height));
        GUI.Box(new Rect(-drawRect.width / 10 * num, 0, drawRect.width, drawRect.height), string.Empty, style);
        GUI.EndGroup();
    }

    public static void DrawSingleDigit(int num, Rect drawRect, Texture texture)
    {
        GUI.BeginGroup(new Rect(drawRect.x, drawRect.y, drawRect.width / 10, drawRect.height));
        GUI.DrawTexture(new Rect(-drawRect.width / 10 * num, 0, drawRect.width, drawRect.height), texture);
        GUI.EndGroup();
    }
}
