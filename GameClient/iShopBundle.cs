/*
 * Shows a shop bundle's name, gem cost and image, loading the image from Resources under
 * UI/ShopBundles; an unknown bundle type leaves the tile and its ID unchanged.
 */
using UnityEngine;

public class iShopBundle : iButton
{
    public UILabel Name;
    public UILabel Cost;
    public UITexture Image;

    public void Set(TorlaNex.MightAndMayhem.Client.Data.ShopBundleTypes type)
    {
        var bundle = TorlaNex.MightAndMayhem.Client.Data.ShopBundle.GetBundleInfo(type);

        if (bundle == null)
            return;

        _ID = bundle.BundleType;

        Name.text = bundle.Name;
        Cost.text = string.Format("{0}{1}", TorlaNex.MightAndMayhem.Client.Data.LogCharacters.Gem, bundle.Cost);

        Image.mainTexture = Resources.Load(string.Format("UI/ShopBundles/{0}", bundle.Image)) as Texture2D;
    }
}
