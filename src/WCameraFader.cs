/*
 * A camera image effect that tints each rendered frame with a color moving between a fade-in color
 * and a fade-out color. Awake builds the material from a hidden shader. FadeIn and FadeOut record
 * a start time, a duration and a direction flag. Update lerps the color over that duration and
 * writes it into the material each frame, and OnRenderImage blits through the material. Without a
 * material, fade calls are ignored and frames pass through untouched.
 */
using UnityEngine;

public class WCameraFader:MonoBehaviour
{
	private Material _material;
	private Shader _shader;
	public Color _fadeInColor = Color.white;
	public Color _fadeOutColor = Color.black;
	private Color _currentColor;
   private bool _inFadeIn = false;
   private bool _inFadeOut = false;
   private float _fadeStartTime = 0.0f;
   private float _fadeDuration = 4.0f;

	public event System.Action onFadeIn;
	public event System.Action onFadeOut;

	void Awake()
	{
		_currentColor = _fadeInColor;
		_shader = Shader.Find ("Hidden/CameraFade");
		// If image effects or the shader are unsupported, or the shader is missing, _material stays
		// null. FadeIn and FadeOut then do nothing, and OnRenderImage passes the frame through
		// unchanged.
		if (!SystemInfo.supportsImageEffects || _shader == null || !_shader.isSupported)
		{
			return;
		}
		if (_material != null && _material.shader != _shader)
		{
			DestroyImmediate(_material);
		}
		_material = new Material(_shader);
		_material.SetColor("_MainColor", _currentColor);
	}

    void Update()
    {
        if (_inFadeIn || _inFadeOut)
        {
            // Progress is elapsed time over duration, between 0 and 1 inside the window; with a 4
            // s duration and 1 s elapsed the color sits a quarter of the way from the start color
            // to the end color.
            if (Time.time - _fadeStartTime < _fadeDuration)
            {
                if (_inFadeIn)
                {
                    _currentColor = Color.Lerp(_fadeOutColor, _fadeInColor, (Time.time - _fadeStartTime) / _fadeDuration);
                }
                else
                {
                    _currentColor = Color.Lerp(_fadeInColor, _fadeOutColor, (Time.time - _fadeStartTime) / _fadeDuration);
                }
            }
            else
            {
                // Once the duration has passed the color snaps to the end color and both flags
                // clear, so Update stops writing to the material.
                if (_inFadeIn)
                {
                    _currentColor = _fadeInColor;
                }
                else
                {
                    _currentColor = _fadeOutColor;
                }
                _inFadeIn = _inFadeOut = false;
            }
            _material.SetColor("_MainColor", _currentColor);
        }
    }

    public void FadeIn(float duration = 4.0f, bool rePlay = false)
    {
        if (_material != null)
        {
            _fadeDuration = duration;
            // A repeat call during a running fade-in keeps the old start time unless rePlay is
            // set, but the new duration still applies, so progress is rescaled; any call while no
            // fade-in runs, including mid fade-out, restarts the lerp from _fadeOutColor, not from
            // the current color.
            if (!_inFadeIn)
            {
                _fadeStartTime = Time.time;
            }
            else
            {
                if (rePlay)
                {
                    _fadeStartTime = Time.time;
                }
            }
            _inFadeIn = true;
            _inFadeOut = false;
        }
    }

    public void FadeOut(float duration = 4.0f, bool rePlay = false)
    {
        if (_material != null)
        {
            _fadeDuration = duration;
            if (!_inFadeOut)
            {
                _fadeStartTime = Time.time;
            }
            else
            {
                if (rePlay)
                {
                    _fadeStartTime = Time.time;
                }
            }
            _inFadeOut = true;
            _inFadeIn = false;
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if(_material != null)
        {
            Graphics.Blit(source, destination, _material);
        }
        else
        {
            Graphics.Blit(source, destination);
        }
    }

	void OnDestroy()
	{
		if (_material != null)
		{
			DestroyImmediate(_material);
		}
	}
}
