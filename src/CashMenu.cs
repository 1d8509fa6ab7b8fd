/*
 * Lists each entry of Constants.Monetization.purchasePositions as a full-width button labelled
 * with the money amount and the formatted price. Pressing a button opens a yes/no message; on yes,
 * the amount is added to the selected profile's money and a message box is shown.
 * UpdateWindowSizeChanged builds the rectangles and needs the managers that Start fetches. Update
 * scrolls by pointer drag inside the list, and OnGUI draws the list with that offset.
 */
using UnityEngine;

/// <summary>
/// Pairs an in-game money amount with a decimal price, which is only passed to
/// Constants.Monetization.FormatPrice here.
/// </summary>
public class PurchasePosition
{
    public PurchasePosition(int money, decimal price)
    {
        this.money = money;
        this.price = price;
    }

    public int money;
    public decimal price;
}

public class CashMenu : Singleton<CashMenu>
{
    public GUIStyle styleButton;

    /// <summary>
    /// Stay zero-sized until UpdateWindowSizeChanged runs.
    /// </summary>
    private Rect cashPurchaseList, cashPurchaseListView, titleLabel, backButton;
    private Vector2 cashPurchaseListPosition = Vector2.zero;

    private float positionHeight;

    // managers
    private GridManager gridManager;
    private Interface userInterface;

    public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation)
    {
        titleLabel = gridManager.CalculateRect(10f, 3f, 0f, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
        backButton = gridManager.CalculateRect(2f, 2f, 0f, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);

        cashPurchaseList = gridManager.CalculateRect(gridManager.CalculateHorizontalFill(8f, 8f),
                                                     gridManager.CalculateVerticalFill(4f, 5f), 0f, 0f,
                                                     HorizontalAlignment.Center, VerticalAlignment.Center);
        // Button rows are two screen units tall.
        positionHeight = gridManager.screenUnit * 2;

        float scrollHeight;
        // The content is at least as tall as the list; e.g. 6 positions at 50 pixels give 300, but
        // a 400-pixel list keeps the content at 400.
        if (Constants.Monetization.purchasePositions.Count * positionHeight > cashPurchaseList.height)
            scrollHeight = Constants.Monetization.purchasePositions.Count * positionHeight;
        else
            scrollHeight = cashPurchaseList.height;
        // The slider width is subtracted so that the buttons do not sit under the vertical
        // scrollbar.
        cashPurchaseListView = new Rect(0f, 0f, cashPurchaseList.width - gridManager.scrollSliderWidth, scrollHeight);
    }

    private void Start()
    {
        gridManager = Singleton<GridManager>.Instance;
        userInterface = Singleton<Interface>.Instance;
    }

    private void Update()
    {
        // Drag scrolls only while the pointer is inside the list, adding the raw y delta.
        if (Singleton<Controller>.Instance.pointerHold &&
            cashPurchaseList.Contains(userInterface.GetScreenPointerPosition())) //swipe rule
        {
            cashPurchaseListPosition.y += Singleton<Controller>.Instance.pointerDelta.y * 1f;
        }
    }

    private void OnGUI()
    {
        // menu graphic part
        userInterface.DrawMenuTemplate();

        GUI.Label(titleLabel, "Cash purchase", userInterface.titleStyle);

        // The returned offset is stored so that scrollbar interaction and drag share one value.
        cashPurchaseListPosition = GUI.BeginScrollView(cashPurchaseList, cashPurchaseListPosition, cashPurchaseListView,
                                                       false, false);
        float position = 0f;
        foreach (PurchasePosition purchasePosition in Constants.Monetization.purchasePositions)
        {
            if (
                GUI.Button(
                    new Rect(0f, position, cashPurchaseListView.width, positionHeight),
                    Constants.Monetization.FormatMoney(purchasePosition.money, true) + " - " +
                    Constants.Monetization.FormatPrice(purchasePosition.price), styleButton))
            {
                // The callback captures this int copy, so it credits the amount read when the
                // button was pressed.
                int moneyTemp = purchasePosition.money;
                userInterface.ShowMessageYesNo("_TEST", "_Do you want to buy " +
                                                        Constants.Monetization.FormatMoney(purchasePosition.money, true) +
                                                        " for " + Constants.Monetization.FormatPrice(purchasePosition.price),
                                               () =>
                                               {
                                                   // Runs only when the user answers yes; the no
                                                   // callback is null, so declining does nothing.
                                                   Singleton<Game>.Instance.playerProfiles.GetSelectedProfile().money += moneyTemp;
                                                   userInterface.ShowMessageBox("_Congratulations!", "_You have bought some cash");
                                               }, null);
            }
            position += positionHeight;
        }
        GUI.EndScrollView();

        if (GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent))
            userInterface.BackButton();

        userInterface.UpdateInterface();
    }
}
