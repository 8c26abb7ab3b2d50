using System.Collections.Generic;
using UnityEngine;

/// <summary>The villagers of the tribe in the scene, by id.</summary>
public class PeopleManager : MonoBehaviour
{
	public Dictionary<int, People> people = new Dictionary<int, People>();

	public void initialize(TribalInfoObject tribe)
	{
		people.Clear();
		foreach (People p in tribe.people)
			people[p.id] = p;
	}
}
