/*
 * Pixelates the screen for a transition. maximumPixelSize is clamped to between 2 and a fiftieth
 * of the larger screen side. Each frame, amount maps linearly from 1 pixel at 0 to that maximum at
 * 1, and the size is sent to the shader as fractions of screen width and height.
 */
using System;
using UnityEngine;

namespace TransitionEffect
{
	public class Mosaic: TransitionEffect.Base
	{
		[SerializeField] int _maximumPixelSize;

		public int maximumPixelSize {
			get {
				return _maximumPixelSize;
			}
			set {
				Vector2 screenSize = TransitionEffect.Base.getScreenSize ();
				_maximumPixelSize = Mathf.Clamp (value, 2, Mathf.FloorToInt (Mathf.Max (screenSize.x, screenSize.y) / 50f));
			}
		}

		void Awake ()
		{
			shaderName = "Hidden/TransitionEffect/Mosaic";
			maximumPixelSize = int.MaxValue;
		}

		void OnValidate ()
		{
			maximumPixelSize = _maximumPixelSize;
		}
		
		protected override void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			// Convert transition amount into pixel size
			float pixelSize = (maximumPixelSize - 1f) * amount + 1f;
			// Transfer data to shader
			mat.SetFloat ("_PixelWidth", pixelSize / Screen.width);
			mat.SetFloat ("_PixelHeight", pixelSize / Screen.height);
			
			base.OnRenderImage (source, destination);
		}
	}
}
