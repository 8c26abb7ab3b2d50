using UnityEngine;
using System.Collections;

/// <summary>
/// The scene's "AnimationLayer": the full-screen dino animations (leveling, evolving, growing) that
/// play over the dialogs, and the easing move that the dialogs and bars share.
/// </summary>
public class AnimationManager : MonoBehaviour
{
	public DinoLevelingAnim dinoLevelingAnim;
	public DinoEvolutingAnim dinoEvolutingAnim;
	public DinoGrowingAnim dinoGrowingAnim;

	/// <summary>
	/// Finds the animations below the layer where they are not set. They stay hidden until played.
	/// </summary>
	public void initialize()
	{
		if (dinoLevelingAnim == null) {
			dinoLevelingAnim = GetComponentInChildren<DinoLevelingAnim>(true);
		}
		if (dinoEvolutingAnim == null) {
			dinoEvolutingAnim = GetComponentInChildren<DinoEvolutingAnim>(true);
		}
		if (dinoGrowingAnim == null) {
			dinoGrowingAnim = GetComponentInChildren<DinoGrowingAnim>(true);
		}
	}

	/// <summary>
	/// Moves a transform's local position and scale to the targets over duration seconds of game
	/// time. smoothness 0 moves at an even speed, 1 eases in and out fully (smoothstep); values
	/// between blend the two. The target is reached exactly on the last frame.
	/// </summary>
	public static IEnumerator smoothMove(Transform target, Vector3 localPosition, Vector3 localScale, float duration, float smoothness)
	{
		if (target == null) {
			yield break;
		}
		Vector3 startPosition = target.localPosition;
		Vector3 startScale = target.localScale;
		smoothness = Mathf.Clamp01(smoothness);

		float elapsed = 0f;
		while (elapsed < duration) {
			if (target == null) {
				yield break;
			}
			float t = Mathf.Clamp01(elapsed / duration);
			float eased = Mathf.Lerp(t, t * t * (3f - 2f * t), smoothness);
			target.localPosition = Vector3.Lerp(startPosition, localPosition, eased);
			target.localScale = Vector3.Lerp(startScale, localScale, eased);
			yield return null;
			elapsed += Time.deltaTime;
		}
		if (target != null) {
			target.localPosition = localPosition;
			target.localScale = localScale;
		}
	}
}
