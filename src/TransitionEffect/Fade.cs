/*
 * Passes the transition amount to the fade shader as _Amount each frame, before the base class
 * renders.
 */
using UnityEngine;

namespace TransitionEffect
{
	public class Fade: TransitionEffect.Base
	{
		void Awake ()
		{
			shaderName = "Hidden/TransitionEffect/Fade";
		}

		protected override void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			// Transfer data to shader
			mat.SetFloat ("_Amount", amount);
			base.OnRenderImage (source, destination);
		}
	}
}
