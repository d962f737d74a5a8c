public static partial class Scenes
{
    /// <summary>The shop: the products Currency1..Currency3, labelled with their chicks.</summary>
    public static void Shop()
    {
        CanvasShopController shop = Screen<CanvasShopController>("ShopCanvas", c => c.ClickBackButton);
        shop.canvasObjectArray = Overlays(shop.transform);
        Numbered("Currency", CommonValues.sCurrencyList.Length, shop.transform, shop.ClickCurrencyButton, CommonValues.sCurrencyList);
    }
}
