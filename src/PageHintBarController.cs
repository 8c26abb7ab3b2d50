/*
 * Shows a row of page dots centred under a paged view, with the current page's inner dot lit.
 * updateInfo grows a pool of dot objects to the page count, never shrinking it, and hides the
 * extras. changePage moves the lit dot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageHintBarController : MonoBehaviour
{
	public Transform hintPoint;
	
	// create hint point object
	private const int maxHintPoint = 2;
	private List<Transform> hintPointList = new List<Transform>();
	
	//pos
	private const float hintPointWidth = 0.24f;
	private float startMid = -0.12f;
	
	// page describe
	private int pageNumber;
	private int currentPage;
	
	public void updateInfo(int number)
	{
		pageNumber = number;
		if(hintPointList.Count < pageNumber)
			for(int i = hintPointList.Count; i < number ; i ++)
				createNewDisplay();
		
		// Dots are 0.24 apart and centred; e.g. three pages span 0.48 and sit at -0.24, 0 and
		// 0.24.
		float hintSetUpWidth = hintPointWidth * (pageNumber - 1);
		startMid = hintSetUpWidth * -0.5f;
		Vector3 startPos = Vector3.zero;
		startPos.x = startMid;
		for(int i = 0; i < hintPointList.Count ; i ++)
		{
			if(i < pageNumber)
			{
				if(i == 0)
					hintPointList[i].localPosition = startPos;
				else
					hintPointList[i].localPosition = hintPointList[0].localPosition + Vector3.right * i * hintPointWidth;
				hintPointList[i].GetComponent<Renderer>().enabled = true;
				hintPointList[i].Find("PageDot").GetComponent<Renderer>().enabled = (i == currentPage) ? true : false;
			}
			else
			{
				hintPointList[i].GetComponent<Renderer>().enabled = false;
				hintPointList[i].Find("PageDot").GetComponent<Renderer>().enabled = false;
			}
		}
	}
	
	private void createNewDisplay()
	{
		Transform tmp = Instantiate(hintPoint);
		hintPointList.Add(tmp);
		tmp.parent = transform;
		tmp.localPosition = Vector3.zero;
	}
	
	public void changePage(int currentPageNum)
	{
		// Asking for the page already shown returns at once.
		if(currentPage == currentPageNum)
			return;

		currentPage = currentPageNum;
		// Pages past the last one clamp to the last; changePage relies on updateInfo having set
		// pageNumber and created the dots.
		if(currentPage >= pageNumber)
			currentPage = pageNumber - 1;

		for(int i = 0; i < pageNumber; i ++)
			hintPointList[i].Find("PageDot").GetComponent<Renderer>().enabled = (i == currentPage) ? true : false;
	}
	
	public void hide()
	{
		foreach(Transform hint in hintPointList)
			hint.GetComponent<UIIcon>().hide();
	}
}
