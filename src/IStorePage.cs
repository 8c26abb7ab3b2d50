/// <summary>
/// A page of the store that StorePageField builds for a store event: initialize once, then setEvent
/// and updateInfo whenever the shop data is refreshed.
/// </summary>
public interface IStorePage
{
	void initialize(StoreDialog storeDialog);

	void setEvent(StoreEventDynamicInfoObejct dynamicInfo);

	void updateInfo();
}
