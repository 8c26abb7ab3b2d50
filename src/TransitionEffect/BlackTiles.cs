/*
 * A transition that covers the screen with black tiles laid in a spiral. A small Alpha8 mask holds
 * one texel per block. Each frame, the first fraction amount of the spiral order is made clear and
 * the rest black, and the mask goes to the shader as _MaskTex.
 */
using UnityEngine;

namespace TransitionEffect
{
	public class BlackTiles: TransitionEffect.Base
	{
		[SerializeField] int _blockSize;

		public int blockSize {
			get {
				return _blockSize;
			}
			set {
				Vector2 screenSize = TransitionEffect.Base.getScreenSize ();
				// Clamped to between 2 and a twentieth of the larger screen side; on 1920x1080
				// that is 2 to 96, and Awake's int.MaxValue picks 96. Setting it rebuilds the
				// mask.
				_blockSize = Mathf.Clamp (value, 2, Mathf.FloorToInt (Mathf.Max (screenSize.x, screenSize.y) / 20f));
				this.createMask (Mathf.FloorToInt (screenSize.x), Mathf.FloorToInt (screenSize.y));
			}
		}

		Texture2D mask;

		int[] sequence;

		void Awake ()
		{
			shaderName = "Hidden/TransitionEffect/BlackTiles";
			blockSize = int.MaxValue;
		}

		void OnValidate ()
		{
			blockSize = _blockSize;
		}

		void createMask (int screenW, int screenH)
		{
			// Create a mask texture to control the transition
			int width = Mathf.CeilToInt (screenW * 1f / blockSize);
			int height = Mathf.CeilToInt (screenH * 1f / blockSize);

			// Keeps the texture and sequence when the grid size is unchanged; 1920x1080 at 96
			// pixels gives ceil(20) by ceil(11.25), a 20x12 grid.
			if (mask != null && mask.width == width && mask.height == height) {
				return;
			}

			mask = new Texture2D (width, height, TextureFormat.Alpha8, false);
			mask.wrapMode = TextureWrapMode.Clamp;
			mask.filterMode = FilterMode.Point;

			// Initialize the spiral sequence
			int length = mask.width * mask.height;

			int x = 0;
			int y = 0;
			int step = 0;
			int space = 0;

			sequence = new int[length];
			for (int i = 0; i < length; ++i) {
				sequence [i] = x + y * width;

				// Walks right along the top row, down the right column, left along the bottom and
				// up the left side, then narrows the ring by one (space) and repeats toward the
				// middle.
				switch (step) {
				case 0:
					x++;
					if (x >= width - space - 1) {
						step++;
					}
					break;
				case 1:
					y++;
					if (y >= height - space - 1) {
						step++;
					}
					break;
				case 2:
					x--;
					if (x <= space) {
						step++;
					}
					break;
				case 3:
					y--;
					if (y <= space + 1) {
						step = 0;
						space++;
					}
					break;
				}
			}
		}

		void updateMask ()
		{
			int length = mask.width * mask.height;

			for (int i = 0; i < length; ++i) {
				int x = sequence [i] % mask.width;
				int y = sequence [i] / mask.width;
				// With 240 tiles and amount 0.5, the first 120 tiles of the spiral are set clear.
				mask.SetPixel (x, y, i < length * amount ? Color.clear : Color.black);
			}
			mask.Apply ();
		}

		protected override void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			// Transfer data to shader
			updateMask ();
			mat.SetTexture ("_MaskTex", mask);

			base.OnRenderImage (source, destination);
		}
	}
}
