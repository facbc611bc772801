/*
 * Keeps a per-pixel paint coverage mask for a window sprite and uploads it to the material's
 * _AlphaTex each frame as an Alpha8 texture. Awake sizes the mask from the sprite bounds scaled by
 * relativeAlphaSize and caches the raw bytes of both brushes, and Start fills the mask with
 * initialAlpha. ClearPaint and ApplyPaint map a centre-relative position to mask pixels and stamp
 * a brush that subtracts or adds paint. _paintOnWindow tracks the sum of all mask bytes, so
 * GetPaintLevel reports coverage as a fraction. CallMrClean fades the whole mask to zero over one
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PaintHandler : MonoBehaviour
{
    #region ClassMembers
    public float relativeAlphaSize;
    public byte initialAlpha;
    public Texture2D spongeBrush;
    public Texture2D rollerBrush;

    Renderer _renderer;

    int _alphaWidth;
    int _alphaHeight;

    Texture2D _paintAlpha;
    /// <summary>
    /// Row-major, one byte per pixel: index = row * _alphaWidth + column.
    /// </summary>
    byte[] _paintAlphaData;

    SpriteRenderer _spriteRenderer;
    int _spriteWidth;
    int _spriteHeight;

    struct BrushData
    {
        public Texture2D brush;
        public byte[] data;
        public int width;
        public int height;
    }

    BrushData _spongeBrushData;
    BrushData _rollerBrushData;

    /// <summary>
    /// _maxPaintOnWindow is the sum right after InitPaint, with every pixel at initialAlpha;
    /// _paintOnWindow is the current sum.
    /// </summary>
    int _maxPaintOnWindow;
    int _paintOnWindow;
    #endregion

    void Awake()
    {
        // Cache SpriteRenderer and Renderer to avoid calls to GetComponent in runtime
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _renderer = GetComponent<Renderer>();

        // Cache window width for painting computations (screen space to texture space)
        _spriteWidth = (int)_spriteRenderer.bounds.size.x;
        _spriteHeight = (int)_spriteRenderer.bounds.size.y;

        // Compute alpha texture displaying paint (may be of different size than sprites width and height)
        _alphaWidth = (int)(_spriteWidth * relativeAlphaSize);
        _alphaHeight = (int)(_spriteHeight * relativeAlphaSize);
        _paintAlphaData = new byte[_alphaHeight * _alphaWidth];
        _paintAlpha = new Texture2D(_alphaWidth, _alphaHeight, TextureFormat.Alpha8, false);

        // Cache brushes to avoid texture readbacks in run time
        _spongeBrushData.brush = spongeBrush;
        // Brush bytes are later indexed as row * width + column with one byte per pixel, so this
        // indexing assumes a single-byte texture format.
        _spongeBrushData.data = spongeBrush.GetRawTextureData();
        _spongeBrushData.width = spongeBrush.width;
        _spongeBrushData.height = spongeBrush.height;

        _rollerBrushData.brush = rollerBrush;
        _rollerBrushData.data = rollerBrush.GetRawTextureData();
        _rollerBrushData.width = rollerBrush.width;
        _rollerBrushData.height = rollerBrush.height;

        _paintOnWindow = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        InitPaint();
    }

    // Update is called once per frame
    void Update()
    {
        // Update paint alpha texture
        _paintAlpha.LoadRawTextureData(_paintAlphaData);
        _paintAlpha.Apply();
        _renderer.material.SetTexture("_AlphaTex", _paintAlpha);
    }

    public void InitPaint()
    {
        for (int i = 0, n = _alphaHeight * _alphaWidth; i < n; ++i)
        {
            _paintAlphaData[i] = initialAlpha;
            _paintOnWindow += _paintAlphaData[i];
        }

        _maxPaintOnWindow = _paintOnWindow;
    }

    public void ClearPaint(int x, int y)
    {
        // Input is relative to the sprite centre, and adding half the sprite size moves the origin
        // to its corner before scaling to mask pixels. E.g. sprite width 200, relativeAlphaSize
        // 0.5, x = -40: tx = 60, then 30.
        int tx = x + (_spriteWidth >> 1);
        int ty = y + (_spriteHeight >> 1);

        tx = (int)(tx * relativeAlphaSize);
        ty = (int)(ty * relativeAlphaSize);

        ClearBrush(_spongeBrushData, tx, ty);
    }

    public void ApplyPaint(int x, int y)
    {
        int tx = x + (_spriteWidth >> 1);
        int ty = y + (_spriteHeight >> 1);

        tx = (int)(tx * relativeAlphaSize);
        ty = (int)(ty * relativeAlphaSize);

        ApplyBrush(_rollerBrushData, tx, ty);
    }

    void ClearBrush(BrushData brushData, int x, int y)
    {
        // The brush is centred on (x, y). Rows and columns outside the mask are skipped, but
        // brushIdx still advances, so the clipped part stays aligned with the brush image.
        int startX = x - (brushData.width >> 1);
        int startY = y - (brushData.height >> 1);

        int brushIdx = 0;

        for (int j = 0; j < brushData.height; ++j)
        {
            brushIdx = j * brushData.width;

            if (startY >= 0 && startY < _alphaHeight)
            {
                startX = x - (brushData.width >> 1);
                for (int i = 0; i < brushData.width; ++i)
                {
                    if (startX >= 0 && startX < _alphaWidth)
                    {
                        int idx = startY * _alphaWidth + startX;
                        int currAlpha = _paintAlphaData[idx];
                        // Subtracts the brush byte, floored at 0, and lowers the sum by the amount
                        // actually removed. E.g. current 50, brush 80: the pixel becomes 0 and the
                        // sum drops by 50.
                        _paintAlphaData[idx] = (byte)Mathf.Max(0, currAlpha - brushData.data[brushIdx]);

                        _paintOnWindow -= (currAlpha - _paintAlphaData[idx]);
                    }
                    ++startX;
                    ++brushIdx;
                }
            }

            ++startY;
        }
    }

    void ApplyBrush(BrushData brushData, int x, int y)
    {
        int startX = x - (brushData.width >> 1);
        int startY = y - (brushData.height >> 1);

        int brushIdx = 0;

        for (int j = 0; j < brushData.height; ++j)
        {
            brushIdx = j * brushData.width;

            if (startY >= 0 && startY < _alphaHeight)
            {
                startX = x - (brushData.width >> 1);
                for (int i = 0; i < brushData.width; ++i)
                {
                    if (startX >= 0 && startX < _alphaWidth)
                    {
                        int idx = startY * _alphaWidth + startX;
                        int currAlpha = _paintAlphaData[idx];
                            // Capped at initialAlpha, so paint never exceeds the starting coverage
                            // and the paint level stays at most 1.
                            _paintAlphaData[idx] = (byte)Mathf.Min(initialAlpha, currAlpha + brushData.data[brushIdx]);

                        _paintOnWindow += (_paintAlphaData[idx] - currAlpha);
                    }
                    ++startX;
                    ++brushIdx;
                }
            }

            ++startY;
        }
    }

    public float GetPaintLevel()
    {
        // If initialAlpha is 0 or the mask is empty, _maxPaintOnWindow is 0, and the float
        // division yields NaN or infinity.
        return (float)_paintOnWindow / (float)_maxPaintOnWindow;
    }

    public void CallMrClean()
    {
        StartCoroutine(MrPlow());
    }

    IEnumerator MrPlow()
    {
        int numPixels = _alphaHeight * _alphaWidth;
        float fadeTime = 1.0f;
        float elapsedTime = 0.0f;

        while (elapsedTime < fadeTime)
        {
            elapsedTime += Time.deltaTime;
            // The ceiling falls linearly from initialAlpha to 0 over fadeTime. Pixels above it are
            // lowered to it, and the removed amount is subtracted from the sum. E.g. initialAlpha
            // 255 at the half-way point gives 127.
            byte alpha =(byte)(Mathf.Lerp(initialAlpha / 255.0f, 0.0f, Mathf.Min(elapsedTime / fadeTime, 1f)) * 255);

            for (int i = 0; i < numPixels; ++i)
            {
                if (_paintAlphaData[i] > alpha)
                {
                    byte deltaAlpha = (byte)(_paintAlphaData[i] - alpha);
                    _paintOnWindow -= deltaAlpha;
                    _paintAlphaData[i] = alpha;
                } 
            }
            yield return null;
        }
    }
}
