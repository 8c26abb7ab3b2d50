using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scene's backdrop behind the tribe: layers of scenery repeated side by side to cover the
/// scene's width, each following the camera by its own factor (far layers move least), with a
/// water layer that only the shore scenes show.
/// </summary>
public class Background : MonoBehaviour
{
	/// <summary>Scenery layers; each repeats its first child sprite.</summary>
	public Transform[] layers = new Transform[0];
	/// <summary>How much of the camera's move each layer follows: 0 stays, 1 moves with it.</summary>
	public float[] parallax = new float[0];
	public GameObject water;

	private Transform cameraTransform;
	private float cameraStartX;
	private Vector3[] layerStart;

	/// <summary>
	/// Shows the water or not and fills every layer from xMin to xMax with copies of its sprite.
	/// </summary>
	public void initialize(bool withWater, float xMin, float xMax)
	{
		if (water != null) {
			water.SetActive(withWater);
		}

		layerStart = new Vector3[layers.Length];
		for (int i = 0; i < layers.Length; i++) {
			layerStart[i] = layers[i].localPosition;
			fillLayer(layers[i], xMin, xMax);
		}

		Camera cam = Camera.main;
		cameraTransform = cam != null ? cam.transform : null;
		cameraStartX = cameraTransform != null ? cameraTransform.position.x : 0f;
	}

	/// <summary>Copies the layer's first sprite side by side until the range is covered.</summary>
	void fillLayer(Transform layer, float xMin, float xMax)
	{
		if (layer.childCount == 0) {
			return;
		}
		Transform tile = layer.GetChild(0);
		SpriteRenderer sr = tile.GetComponent<SpriteRenderer>();
		float width = sr != null ? sr.bounds.size.x : 0f;
		if (width <= 0.01f) {
			return;
		}
		// Extra room on both sides for the parallax shift.
		float from = xMin - width;
		float to = xMax + width;
		Vector3 p = tile.position;
		p.x = from;
		tile.position = p;
		for (float x = from + width; x < to; x += width) {
			Transform copy = Instantiate(tile, new Vector3(x, p.y, p.z), tile.rotation);
			copy.SetParent(layer, true);
		}
	}

	void LateUpdate()
	{
		if (cameraTransform == null || layerStart == null) {
			return;
		}
		float dx = cameraTransform.position.x - cameraStartX;
		for (int i = 0; i < layers.Length; i++) {
			float factor = i < parallax.Length ? parallax[i] : 0f;
			layers[i].localPosition = layerStart[i] + new Vector3(dx * factor, 0f, 0f);
		}
	}
}
