/*
 * Captures the attached camera's rendered image into a texture on request. StartCapture frees the
 * previous texture and sets a flag; the next OnPostRender reads a horizontal band of the screen,
 * optionally rotates it, and clears the flag. Callers poll EndCapture until it is true, then read
 * CapturedTex. The static members reach the most recently enabled instance through a static field.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenCapture : MonoBehaviour
{
	public bool rotateTex = false;
	public float heightMin = 0f;
	public float heightMax = 1f;
	public static ScreenCapture _instance;
	private Texture2D _capturedTex;
	private bool _grab;

	public static Camera CaptureCamera
	{
		get
		{
			if (_instance != null) {
				return _instance.GetComponent<Camera>();
			}
			
			return null;
		}
	}
	
	public static bool StartCapture()
	{
		if (_instance != null) {
			// Any texture previously returned by CapturedTex is destroyed here.
			Destroy (_instance._capturedTex);
			_instance._grab = true;
			return true;
		}
		
		return false;
	}
	
	public static bool EndCapture
	{
		get
		{
			return (_instance != null && !_instance._grab && _instance._capturedTex != null);
		}
	}
	
	public static Texture2D CapturedTex
	{
		get
		{
			if (_instance != null) {
				return _instance._capturedTex;
			}
			
			return null;
		}
	}
	
	void OnEnable()
	{
		_instance = this;
	}
	
	void OnDisable()
	{
		// The field is cleared only if no other instance has taken it since.
		if (_instance == this) {
			_instance = null;
		}
	}
	
	void OnPostRender()
	{
		if (_grab) {
			int width = Screen.width;
			// With a screen height of 1000, heightMin 0.1 and heightMax 0.9, rows 100 to 900 are
			// read into an 800-row texture.
			int hMin = (int)(Screen.height * heightMin);
			int hMax = (int)(Screen.height * heightMax);
			_capturedTex = new Texture2D(width, hMax-hMin, TextureFormat.RGB24, false);
			_capturedTex.ReadPixels(new Rect(0, hMin, width, hMax-hMin), 0, 0);
			_capturedTex.Apply();
			
			if (rotateTex) {
				// The unrotated texture is released once its rotated copy replaces it.
				Texture2D unrotatedTex = _capturedTex;
				_capturedTex = rotateTexture();
				Destroy (unrotatedTex);
			}
			
			_grab = false;
		}
	}
	
	private Texture2D rotateTexture()
	{
		int width =  _capturedTex.width;
		int height = _capturedTex.height;
		Texture2D newTex = new Texture2D(height, width, TextureFormat.RGB24, false);
		Color32[] pixels = _capturedTex.GetPixels32(0);
		pixels = rotateTextureGrid(pixels, _capturedTex.width, _capturedTex.height);
		newTex.SetPixels32(pixels);
        newTex.Apply();
		
		return newTex;
	}
	
	//需要旋轉的圖像 並傳入圖像的height 和width 返回旋轉後的圖像
	private Color32[] rotateTextureGrid(Color32[] tex,int wid,int hi)
	{
		Color32[] rotatedTexture = new Color32[wid * hi];
		for (int y = 0; y < hi; y++)
			for (int x = 0; x < wid; x++)
				rotatedTexture[((hi - 1) - y) + (x * hi)] = tex[x + (y * wid)];
		
		return rotatedTexture;
	}
}
