using UnityEngine;

namespace TransitionEffect
{
	/// <summary>
	/// A full-screen transition on the camera: amount runs from 0 to 1 over duration seconds, and each
	/// rendered frame passes the camera image through the effect's shader.
	/// </summary>
	public abstract class Base : MonoBehaviour
	{
		[Range (0f, 1f)] public float amount;
		public float duration = 1f;
		protected string shaderName;
		Material _mat;

		protected Material mat {
			get {
				if (_mat == null) {
					_mat = new Material (Shader.Find (shaderName));
				}
				return _mat;
			}
		}

		public bool isDone {
			get {
				return amount >= 1f;
			}
		}

		public static Vector2 getScreenSize ()
		{
			return new Vector2 (Screen.width, Screen.height);
		}

		protected virtual void Update ()
		{
			amount = Mathf.Clamp01 (amount + Time.deltaTime / duration);
		}

		protected virtual void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit (source, destination, mat);
		}
	}
}
