using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates and ages the arena's battle effects (hits, casts, skills). Effects live a number of
/// game frames and are aged by the game manager's frames, so they freeze while the fight is
/// paused for a battle-point show; skill effects alone age during a dino's skill show. With
/// useUpdate set (after the fight) every effect ages by itself each frame.
/// </summary>
public class BattleEffectCreateManager : MonoBehaviour
{
	private class EffectEntry
	{
		public Transform effect;
		public int remainFrames;
		public bool isSkillEffect;
	}

	private static BattleEffectCreateManager _instance;

	public bool useUpdate = false;
	public int effectLifeFrames = 30;
	public Transform hitEffectPrefab;
	public Transform castEffectPrefab;

	private List<EffectEntry> effects = new List<EffectEntry>();
	private int lastFrame = -1;

	public static BattleEffectCreateManager getRuntime()
	{
		if (_instance == null) {
			_instance = FindObjectOfType<BattleEffectCreateManager>();
			if (_instance == null) {
				_instance = new GameObject("BattleEffectCreateManager").AddComponent<BattleEffectCreateManager>();
			}
		}
		return _instance;
	}

	void OnDestroy()
	{
		if (_instance == this) {
			_instance = null;
		}
	}

	public Transform createEffect(Transform prefab, Vector3 position, bool isSkillEffect = false)
	{
		if (prefab == null) {
			return null;
		}
		Transform effect = GameObject.Instantiate(prefab, position, Quaternion.identity);
		EffectEntry entry = new EffectEntry();
		entry.effect = effect;
		entry.remainFrames = effectLifeFrames;
		entry.isSkillEffect = isSkillEffect;
		effects.Add(entry);
		return effect;
	}

	public void createHitEffect(Vector3 position, int damage)
	{
		Transform effect = createEffect(hitEffectPrefab, position);
		if (effect != null) {
			ImageFloatText text = effect.GetComponentInChildren<ImageFloatText>();
			if (text != null) {
				text.setTextInt(-damage, true);
			}
		}
	}

	public void createCastEffect(DvdCastEffect castEffect, Vector3 position)
	{
		Transform effect = createEffect(castEffectPrefab, position, true);
		if (effect != null) {
			ImageText text = effect.GetComponentInChildren<ImageText>();
			if (text != null) {
				text.setImageText((int)castEffect);
			}
		}
	}

	public void onGamePlayUpDate(int frame)
	{
		age(frame, false);
	}

	public void onDinoSkillAnimationUseUpDate(int frame)
	{
		age(frame, true);
	}

	/// <summary>
	/// Ages the effects by the frames passed since the last call (at least one).
	/// </summary>
	private void age(int frame, bool skillOnly)
	{
		int delta = lastFrame < 0 ? 1 : Mathf.Max(frame - lastFrame, 1);
		lastFrame = frame;
		for (int i = effects.Count - 1; i >= 0; i--) {
			EffectEntry entry = effects[i];
			if (entry.effect == null) {
				effects.RemoveAt(i);
				continue;
			}
			if (skillOnly && !entry.isSkillEffect) {
				continue;
			}
			entry.remainFrames -= delta;
			if (entry.remainFrames <= 0) {
				Destroy(entry.effect.gameObject);
				effects.RemoveAt(i);
			}
		}
	}

	void Update()
	{
		if (useUpdate) {
			age(lastFrame + 1, false);
		}
	}
}
