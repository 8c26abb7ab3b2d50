using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The frame animations of the floating dino souls in battle: sequence 0 to 2 are the soul fires
/// (idle, casting, fading), 4 to 6 their suits variants, 7 the casting flash. Frames are read
/// once from Resources and played at a fixed rate on a sprite renderer.
/// </summary>
public class DinoSoulAnimeSystem : MonoBehaviour
{
	public const string sequencePath = "Battle/SoulAnime/Sequence_";
	public float frameTime = 1f / 20f;

	private Dictionary<int, Sprite[]> sequences = new Dictionary<int, Sprite[]>();

	/// <summary>The frames of a sequence, in name order; an empty array when there are none.</summary>
	public Sprite[] getAnimeSequence(int index)
	{
		Sprite[] frames;
		if (!sequences.TryGetValue(index, out frames))
		{
			frames = Resources.LoadAll<Sprite>(sequencePath + index) ?? new Sprite[0];
			System.Array.Sort(frames, (a, b) => string.CompareOrdinal(a.name, b.name));
			sequences[index] = frames;
		}
		return frames;
	}

	/// <summary>An action showing each frame of a sequence on the renderer in turn, one frame time each.</summary>
	public CCActionInterval createPlayAction(int index, SpriteRenderer target)
	{
		Sprite[] frames = getAnimeSequence(index);
		List<CCFiniteTimeAction> steps = new List<CCFiniteTimeAction>();
		foreach (Sprite frame in frames)
		{
			steps.Add(CCCallFunc.Create(setFrame, new object[] { target, frame }));
			steps.Add(CCDelayTime.Create(frameTime));
		}
		if (steps.Count == 0)
			steps.Add(CCDelayTime.Create(frameTime));
		return CCSequence.Create(steps.ToArray());
	}

	static void setFrame(object parameter)
	{
		object[] p = (object[])parameter;
		SpriteRenderer target = (SpriteRenderer)p[0];
		if (target != null)
			target.sprite = (Sprite)p[1];
	}
}
