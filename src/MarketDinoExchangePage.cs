/*
 * Holds the exchange list and a name bubble. Touching an entry's icon opens the bubble. It closes
 * when the list starts dragging, when the page hides, or when Update finds the primary mouse
 * button up. exchangeDino forwards only entries with enough pieces and remembers them in
 * activatedItem.
 */
using UnityEngine;

public class MarketDinoExchangePage : UIIcon
{
    private DatabaseManager dbManager;
    private MarketDialog marketDialog;

    public MarketDinoExchangeScrollAdder dinoExchangeScrollAdder;
    public MarketDinoExchangeAnimation dinoExchangeAnim;
    public Animator longPressInfoBubble;

    public MarketDinoExchangeDisplay activatedItem;
    public int currentLongPressDinoID;

    private bool isShowingInfo;

    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        // The page must be a direct child of the MarketDialog.
        marketDialog = transform.parent.GetComponent<MarketDialog>();
        
        dinoExchangeScrollAdder.initialize(this);

        UIEventListener listener = dinoExchangeScrollAdder.GetComponent<UIEventListener>();
        listener.OnDragStartDelegateList += endShowingInfo;
    }

    void Update()
    {
        if(isHiding()) return;

        // Only the press is tracked, so the bubble closes as soon as the button is released.
        if(isShowingInfo && !Input.GetMouseButton(0))
        {
            endShowingInfo(gameObject, Vector2.zero);
        }
    }

    private void updateInfo()
    {
        dinoExchangeScrollAdder.updateInfo();
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }

    public override void hide()
    {
        endShowingInfo(gameObject, Vector2.zero);
        base.hide();
    }

    public void exchangeDino(MarketDinoExchangeDisplay item)
    {
        // Repeats the display's check, so a press on a greyed button does nothing.
        if(item.data.amount >= dbManager.dinoPiecesToDinoRate)
        {
            activatedItem = item;
            marketDialog.exchangeDino(item.data);
        }
    }

    public void showDinoPromote()
    {
        marketDialog.promoteDinoID = currentLongPressDinoID;
        marketDialog.menuDialogs.showPromote.turnOn();
    }

    public void startShowingInfo(Vector3 pos, int itemID)
    {
        // Type 1007 stores 7, which showDinoPromote passes on as promoteDinoID.
        currentLongPressDinoID = itemID - 1000;
        longPressInfoBubble.transform.Find("Label1").GetComponent<TextMeshEx>().setText(dbManager.getItemName(itemID));
        // Shifted right, slightly down and 2 units lower in z than the icon.
        longPressInfoBubble.transform.position = pos + new Vector3(0.65f, -0.05f, -2f);
        longPressInfoBubble.gameObject.SetActive(true);

        isShowingInfo = true;
    }

    public void endShowingInfo(GameObject go, Vector2 delta)
    {
        longPressInfoBubble.gameObject.SetActive(false);
        isShowingInfo = false;
    }
}
