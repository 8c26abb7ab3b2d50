using UnityEngine;

/// <summary>
/// The ranges of villager looks by gender: a normal look is a color (the hundreds of hair and
/// head), a hair, a head and a body; a special look is one theme id for all parts.
/// </summary>
public static class PeopleAtlasDatabase
{
	public struct Interval
	{
		public int start;
		public int end;

		public Interval(int start, int end)
		{
			this.start = start;
			this.end = end;
		}

		public int clamp(int value)
		{
			return Mathf.Clamp(value, start, end);
		}

		public bool contains(int value)
		{
			return value >= start && value <= end;
		}

		public int random()
		{
			return Random.Range(start, end + 1);
		}
	}

	public class NormalSetting
	{
		public Interval color;
		public Interval hair;
		public Interval head;
		public Interval body;
	}

	public class SpecialSetting
	{
		public Interval theme;
	}

	static readonly NormalSetting male = new NormalSetting { color = new Interval(10, 12), hair = new Interval(1, 20), head = new Interval(1, 12), body = new Interval(1001, 1012) };
	static readonly NormalSetting female = new NormalSetting { color = new Interval(10, 12), hair = new Interval(21, 40), head = new Interval(13, 24), body = new Interval(2001, 2012) };
	static readonly SpecialSetting maleSpecial = new SpecialSetting { theme = new Interval(9001, 9050) };
	static readonly SpecialSetting femaleSpecial = new SpecialSetting { theme = new Interval(9501, 9550) };

	public static NormalSetting getNormalSetting(People.Gender gender)
	{
		return gender == People.Gender.female ? female : male;
	}

	public static SpecialSetting getSpecialSetting(People.Gender gender)
	{
		return gender == People.Gender.female ? femaleSpecial : maleSpecial;
	}

	/// <summary>
	/// The look an avatar id stands for: a special theme id gives that special look; any other id
	/// picks a normal look from it (color, hair, head and body taken in turn from the id).
	/// </summary>
	public static People.Data.Avatar createAvatarByID(People.Gender gender, int avatarID)
	{
		if (getSpecialSetting(gender).theme.contains(avatarID))
			return new People.Data.Avatar(avatarID, avatarID, avatarID);
		NormalSetting s = getNormalSetting(gender);
		int n = Mathf.Abs(avatarID);
		int color = s.color.start + n % (s.color.end - s.color.start + 1);
		n /= s.color.end - s.color.start + 1;
		int hair = s.hair.start + n % (s.hair.end - s.hair.start + 1);
		n /= s.hair.end - s.hair.start + 1;
		int head = s.head.start + n % (s.head.end - s.head.start + 1);
		n /= s.head.end - s.head.start + 1;
		int body = s.body.start + n % (s.body.end - s.body.start + 1);
		return new People.Data.Avatar(color * 100 + hair, color * 100 + head, body);
	}
}
