/*
 * Keeps the view at the 2560×1440 design aspect. A persistent singleton checks the screen size
 * each frame and, when it changes, narrows the main camera's viewport and sizes two sprite bars.
 * IsWider tells whether the last screen was wider than that aspect.
 */
using UnityEngine;

public class ResolutionLetterbox : MonoBehaviour
{
    public static ResolutionLetterbox Instance;

    private int devWidth = 2560;
    private int devHeight = 1440;
    
    /// <summary>
    /// These start at zero so the first Update always runs a resize.
    /// </summary>
    private int lcdWidth = 0;
    private int lcdHeight = 0;
    
    [SerializeField] SpriteRenderer top;
    [SerializeField] SpriteRenderer bottom;

    private bool _isWider = default;

    private void Awake()
    {
        // A second copy destroys itself, keeping the first.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool IsWider => _isWider;

    private void Update()
    {
        Resize();
    }

    private void Resize()
    {
        if (lcdWidth != Screen.width || lcdHeight != Screen.height)
        {
            lcdWidth = Screen.width;
            lcdHeight = Screen.height;

            ShowLetterbox(lcdWidth, lcdHeight);
        }
    }

    private void ShowLetterbox(int width, int height)
    {
        Rect result = new Rect(0, 0, 0, 0);
        float devAspect = (float)devWidth / (float)devHeight;
        float lcdAspect = (float)width / (float)height;

        if(devAspect < lcdAspect) // Need pillarbox
        {
            _isWider = true;
            
            float ratio = devAspect / lcdAspect;
            // In this branch the top and bottom sprites sit at opposite x offsets, acting as side
            // bars.
            result = new Rect(lcdAspect - (1 - ratio), 0, (1 - ratio) * 2, 2);
            ClipScreen(lcdWidth, lcdHeight);
        }
        else // Need letterbox
        {
            _isWider = false;
            float ratio = lcdAspect / devAspect;
            result = new Rect(0,  ratio+(1-ratio)/2, 6, 1-ratio );
            ClipScreen(lcdWidth, lcdHeight);
        }

        top.size = new Vector2(result.width, result.height); //sprite resize
        top.transform.localPosition = new Vector3(-result.x, result.y);
        
        bottom.size = new Vector2(result.width, result.height); //sprite resize
        bottom.transform.localPosition = new Vector3(result.x , -result.y);
    }

    void ClipScreen(int width, int height)
    {
        float devAspect = (float)devWidth / (float)devHeight;
        float lcdAspect = (float)width / (float)height;
        float ratioAspect = devAspect / lcdAspect;

        if (devAspect < lcdAspect)
        {
            // A wider screen gets full height and a centred width; for 2560×1080, 1.778 / 2.370 =
            // 0.75, so x starts at 0.125.
            Camera.main.rect = new Rect((1 - ratioAspect) / 2, 0, ratioAspect, 1);
        }
        else
        {
            // A taller or equal screen gets full width and a centred height; 1600×1200 gives 1.333
            // / 1.778 = 0.75, so y = 0.125, and 16:9 gives the whole screen.
            Camera.main.rect = new Rect(0, (1 - lcdAspect / devAspect) / 2, 1, lcdAspect / devAspect);
        }
        
        Debug.LogFormat($"devSize({devWidth}, {devHeight}) lcdSize({width}, {height})");
    }
}
