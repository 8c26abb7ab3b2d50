/*
 * Hosts one page per valid store event, keyed by event id in eventPages, and shows only the page
 * whose id matches StoreDialog.selectedEventId. updateInfo refreshes existing pages through
 * IStorePage and hides them. For an event with no page yet, it builds one from the prefab chosen
 * by the event's groupId and then runs initialize, setEvent and updateInfo in that order, since
 * setEvent reads state that initialize sets up.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorePageField : UIIcon { 
	private DatabaseManager dbManager;
	private StoreDialog storeDialog;
	private Dictionary<int, Transform> eventPages = new Dictionary<int, Transform>();

	public Transform storeSoulGemPagePrefab;
	public Transform storeCoinPagePrefab;
	public Transform storeMonthlyPagePrefab;
	public Transform storePackagePagePrefab;

	public void initialize(StoreDialog dialog) {
		dbManager = DatabaseManager.getRuntime();
		storeDialog = dialog;
	}

	/// <summary>
	/// Every page is hidden first, so at most one is visible; a selected id with no page leaves
	/// them all hidden.
	/// </summary>
	public void onSelectChanged() {
		foreach (KeyValuePair<int, Transform> entry in eventPages) {
			entry.Value.GetComponent<UIIcon>().hide();
		}
		if (eventPages.ContainsKey(storeDialog.selectedEventId)) {
			eventPages[storeDialog.selectedEventId].GetComponent<UIIcon>().show();
		}
	}

	public void updateInfo() {
		foreach (StoreEventDynamicInfoObejct storeEvent in dbManager.shop.validStoreEvents) {
			if (eventPages.ContainsKey(storeEvent.id)) {
				eventPages[storeEvent.id].GetComponent<IStorePage>().setEvent(storeEvent);
				eventPages[storeEvent.id].GetComponent<IStorePage>().updateInfo();
				eventPages[storeEvent.id].GetComponent<UIIcon>().hide();
			} else {
				// build new page
				StoreEventStaticInfoObject storeEventData = dbManager.shop.storeEventData[storeEvent.id];
				Transform newEventPage;
				// groupId 1, 2 and 8 pick the soul gem, coin and monthly prefabs; any other value
				// falls back to the package page.
				if (storeEventData.groupId == Shop.soulGemGroup) {
					newEventPage = Instantiate(storeSoulGemPagePrefab);
				} else if (storeEventData.groupId == Shop.coinGroup) {
					newEventPage = Instantiate(storeCoinPagePrefab);
				} else if (storeEventData.groupId == Shop.monthlyGroup) {
					newEventPage = Instantiate(storeMonthlyPagePrefab);
				} else {
					newEventPage = Instantiate(storePackagePagePrefab);
				}

				addChild(newEventPage.GetComponent<UIIcon>());
				eventPages.Add(storeEvent.id, newEventPage);

				IStorePage newStorePage = newEventPage.GetComponent<IStorePage>();
				newStorePage.initialize(storeDialog);
				newStorePage.setEvent(storeEvent);
				newStorePage.updateInfo();

				// New pages sit at z -0.1 relative to the field.
				Vector3 pos = new Vector3(0f, 0f, -0.1f);
				newEventPage.localPosition = pos;
			}
		}
	}

	public override void show() {
		// do nothing as Store will chenge showing pages not the field, overridden this to make parent never be showed 
	}
}
