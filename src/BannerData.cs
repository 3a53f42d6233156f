using SimpleJSON;

/// <summary>
/// A home-page banner: the image address ("banner_url") and the place a tap leads to
/// ("redirect_page", e.g. ShopPage, MissionPage_3, Url_...).
/// </summary>
public class BannerData
{
	public string url;
	public string redirectPage;

	public BannerData(JSONNode jsonNode)
	{
		url = (string)jsonNode["banner_url"];
		redirectPage = (string)jsonNode["redirect_page"];
	}
}
