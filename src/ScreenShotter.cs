/*
 * Captures the main camera into a new texture. It renders into a temporary screen-sized render
 * texture, copies the pixels out, shrinks them to 30% and destroys every intermediate object,
 * leaving the caller to own the returned texture.
 */
using UnityEngine;

public static class ScreenShotter
{
    /// <summary>
    /// 메인 카메라를 바라보는 rendertexture를 생성하여
    /// 텍스쳐에 카메라가 비추는 화면을 픽셀 단위로 읽어온다.
    /// </summary>
    /// <returns></returns>
    public static Texture2D GetRTPixels()
    {
        // Waitforendofframe을 통한 스크린샷은 코루틴 필요, 캔버스 이슈 존재.
        int width = Screen.width;
        int height = Screen.height;

        RenderTexture rt = new RenderTexture(width, height, 16);
        var cam = Camera.main;
        // Without a main camera, the render texture is freed and null is returned.
        if (cam == null)
        {
            Object.Destroy(rt);
            return null;
        }

        cam.targetTexture = rt;
        Texture2D t2d = new Texture2D(width, height, TextureFormat.RGB24, false);
        cam.Render();
        // ReadPixels reads from the active render texture, so it is set after rendering and before
        // reading.
        RenderTexture.active = rt;
        t2d.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        t2d.Apply();
        var scaledTexture = ScaleTexture(t2d, 0.3f);

        cam.targetTexture = null;
        RenderTexture.active = null;
        Object.Destroy(rt);
        // A scale of 1 returns the same texture, which must then not be destroyed.
        if (scaledTexture != t2d) Object.Destroy(t2d);
        return scaledTexture;
    }

    public static Texture2D ScaleTexture(Texture2D source, float _scaleFactor)
    {
        if (_scaleFactor == 1) return source;
        if (_scaleFactor == 0) return Texture2D.blackTexture;

        // 1920×1080 at 0.3 gives 576×324; each pixel samples the source bilinearly at its relative
        // position.
        int newWidth = Mathf.RoundToInt(source.width * _scaleFactor);
        int newHeight = Mathf.RoundToInt(source.height * _scaleFactor);

        Color[] pix = new Color[newWidth * newHeight];

        for (int y = 0; y < newHeight; y++)
        {
            float ratioY = y / (newHeight * 1.0f);
            var calculatedY = y * newWidth;

            for (int x = 0; x < newWidth; x++)
            {
                float ratioX = x / (newWidth * 1.0f);
                pix[calculatedY + x] = source.GetPixelBilinear(ratioX, ratioY);
            }
        }

        Texture2D result = new Texture2D(newWidth, newHeight, source.format, false);
        result.SetPixels(pix, 0);
        result.Apply();

        return result;
    }
}
