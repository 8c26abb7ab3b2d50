using System;
using UnityEngine;

namespace TransitionEffect
{
	public class Iris: TransitionEffect.Base
	{
		void Awake ()
		{
			shaderName = "Hidden/TransitionEffect/Iris";
		}

		protected override void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			// Half the screen diagonal is the radius that reaches each corner at amount 0. On
			// 1920x1080 it is about 1101, giving 0.57 of the width and 1.02 of the height, which
			// clamps to 1. Both are sent squared.
			float rScreenDiagLength = Mathf.Sqrt (Screen.width * Screen.width + Screen.height * Screen.height) * 0.5f;
			// Convert transition amount into major radius length on screen
			float rMajorScreen = rScreenDiagLength * (1f - amount);
			// Convert the length to percentage value to screen width
			float percentageRX = Mathf.Clamp01 (rMajorScreen / Screen.width);
			// Convert the length to percentage value to screen height
			float percentageRY = Mathf.Clamp01 (rMajorScreen / Screen.height);
			// Transfer data to shader
			mat.SetFloat ("_MajorRadius", percentageRX * percentageRX);
			mat.SetFloat ("_MinorRadius", percentageRY * percentageRY);

			base.OnRenderImage (source, destination);
		}
	}
}
