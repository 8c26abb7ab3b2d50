/*
 * Builds a horizontal, paged scroll of evolution cards for one dino. resetScroll resolves the
 * dino's static data and tribe record, then updateInfo follows the evoID chain into a list of
 * stages. There is one card per consecutive pair of stages, so N stages give N−1 cards. Cards are
 * created on demand and never destroyed; extra cards are hidden. snapTo and setCenter turn a
 * scroll position into a clamped page index and report it to the dialog's hint bar.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DinoEvoluteScrollAdder : UIScrollFieldAdder
{
  private DatabaseManager dbManager;

  public Transform dinoEvoluteDisplay;
  private List<Transform> dinoEvoluteDisplayList = new List<Transform>();
  private float displayWidth = 0.0f;
  private DinoDialogs dinoDialogs;
  private DinoEvoluteDialog dinoEvoluteDialog;
  private List<DinoStaticInfoObject> dinosStaticDataList = new List<DinoStaticInfoObject>();
  private DinoStaticInfoObject dinoStaticData;
  private DinoDynamicInfoObject dinoDynamicData;

  public void initializingAdder(DinoDialogs dinoDialogs, DinoEvoluteDialog dinoEvoluteDialog)
  {
    dbManager = DatabaseManager.getRuntime();

    this.dinoDialogs = dinoDialogs;
    this.dinoEvoluteDialog = dinoEvoluteDialog;
    base.initializingAdder();
  }

  public override void updateInfo()
  {
    getDinoList();
    // not use removing case
    if (dinoEvoluteDisplayList.Count < dinosStaticDataList.Count - 1)
    {
      for (int i = dinoEvoluteDisplayList.Count; i < dinosStaticDataList.Count - 1; i++)
      {
        createNewElement(i);
      }
    }

    for (int i = 0; i < dinoEvoluteDisplayList.Count; i++)
    {
      if (i < dinosStaticDataList.Count - 1)
      {
        // Card i compares stage i with stage i+1, and only card 0 is flagged as the first page.
        dinoEvoluteDisplayList[i].GetComponent<DinoEvoluteDisplay>().setInfo(dinoDynamicData,
                                                                             dinosStaticDataList[i],
                                                                             dinosStaticDataList[i+1],
                                                                             i == 0? true : false);
        showAnItem(dinoEvoluteDisplayList[i]);
      }
      else
        hideAnItem(dinoEvoluteDisplayList[i]);
    }
    if ((dinosStaticDataList.Count - 1) <= 1)
    {
      content.width = scrollField.width;
    }
    else
    {
      // For example, field width 10, displayWidth 6, margins x=1 and z=1, and 3 cards give 10 − 6
      // + 8 * 3 − 1 = 27. With 0 or 1 card the width equals the field.
      content.width = scrollField.width - displayWidth
                    + (displayWidth + margin.x + margin.z) * (dinosStaticDataList.Count - 1) - margin.x;
    }
    content.height = scrollField.height;
  }

  public void resetScroll(Dino dino)
  {
    dinoStaticData = dbManager.dinoSettings[dino.staticDataID];
    // Find returns null if the dino's ID is not in the tribe's list.
    dinoDynamicData = dbManager.tribeInfo.dinos.Find(x => x.id == dino.id);

    updateInfo();
    // Resets the content to its start so the first card is in view before snapping.
    content.transform.localPosition = Vector3.zero;

    snapTo(Vector2.zero);
    dinoEvoluteDialog.showHintComponent(dinosStaticDataList.Count - 1);
  }

  public override Vector2 snapTo(Vector2 currentPos)
  {
    // The position is divided by the field width, then rounded and negated in setCenter into a
    // page index. For example, x = −1.4 * width rounds to page 1, giving −(displayWidth +
    // margins).
    var value = currentPos.x / scrollField.width;
    var snap = setCenter(value);
    if (snap >= 0) // snapping case
    {
      value = (displayWidth + margin.x + margin.z) * (-snap);
    }
    return new Vector2(value,float.NaN);
  }

  private int setCenter(float x)
  {
    var newItemPosition = Mathf.RoundToInt(x) * -1;
    // With a single stage there are no cards, so this returns −1 and snapTo returns the divided
    // position unsnapped.
    if (dinosStaticDataList.Count - 1 == 0) // no snap case
      return -1;

    // The page index is clamped to 0 through the card count minus one.
    if (newItemPosition < 0)
    {
      newItemPosition = 0;
    }
    else if (newItemPosition >= (dinosStaticDataList.Count - 1))
    {
      newItemPosition = dinosStaticDataList.Count - 2;
    }
    dinoEvoluteDialog.setHintComponent(newItemPosition);
    return newItemPosition;
  }

  private void getDinoList() 
  {
    dinosStaticDataList.Clear();

    dinosStaticDataList.Add(dinoStaticData);
    var next = dinoStaticData;
    // The chain must end at an evoID of −1; every stage ID must exist in dinoSettings.
    while (next.evoID != -1)
    {
      var nextDino = dbManager.dinoSettings[next.evoID];
      dinosStaticDataList.Add(nextDino);
      next = nextDino;
    }
  }

  protected override void createNewElement(int i)
  {
    var item = Instantiate(dinoEvoluteDisplay);
    item.GetComponent<DinoEvoluteDisplay>().initialize(dinoDialogs);
    dinoEvoluteDisplayList.Add(item);
    content.addChild(item.GetComponent<UIIcon>());

    // The first card sits at half the field width, and each later card is offset from the previous
    // one by displayWidth plus both margins.
    var targetPos = new Vector3(0.0f, -2.2f ,- 0.1f);
    displayWidth = item.GetComponent<UIComponent>().width;
    var index = i;
    if (index == 0)
      targetPos.x = scrollField.width / 2.0f;
    else
      targetPos.x = dinoEvoluteDisplayList[i-1].localPosition.x + displayWidth + margin.x + margin.z;
    item.localPosition = targetPos;
  }
}
