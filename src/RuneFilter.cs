/*
 * Tests an item against a list of rune filters, all of which must pass; an empty list passes every
 * item.
 */
using System.Collections.Generic;

public class RuneFilter
{
	private List<RuneFilterType> filters = new List<RuneFilterType>();

	public RuneFilter()
	{
		;
	}

	public RuneFilter(params RuneFilterType[] filters)
	{
		add(filters);
	}

	public void add(params RuneFilterType[] filters)
	{
		this.filters.AddRange(filters);
	}

	public bool test(ItemInfoObject item)
	{
		bool pass = true;

		foreach(RuneFilterType rft in filters)
		{
			switch (rft)
			{
			case RuneFilterType.all:
				// all accepts types 100 to 500 and arenaRune 100 to 119; other filter types pass.
				if(item.type < 100 || item.type >= 501)
					pass = false;
				break;
				
			case RuneFilterType.arenaRune:
				if(item.type < 100 || item.type >= 120)
					pass = false;
				break;
				
			default:
				break;
			}
			if(!pass)
				break;
		}

		return pass;
	}
}
