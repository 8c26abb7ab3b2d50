using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Running average of the last few vectors added (pointer positions or movements), used to
/// smooth drags and to estimate a fling's speed. value is zero until something is added.
/// </summary>
public class AverageTrack
{
	private int size;
	private Queue<Vector3> samples = new Queue<Vector3>();
	private Vector3 sum = Vector3.zero;

	public AverageTrack(int size)
	{
		this.size = Mathf.Max(size, 1);
	}

	public void add(Vector3 sample)
	{
		samples.Enqueue(sample);
		sum += sample;
		if (samples.Count > size) {
			sum -= samples.Dequeue();
		}
	}

	public Vector3 value()
	{
		if (samples.Count == 0) {
			return Vector3.zero;
		}
		return sum / samples.Count;
	}

	public void clear()
	{
		samples.Clear();
		sum = Vector3.zero;
	}
}
