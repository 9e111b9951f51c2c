using UnityEngine;

/// <summary>
/// Page indicator of the seed menu; a click on it turns to the next page.
/// </summary>
public class NavBarContainer : MonoBehaviour
{
	public UILabel label;
	public int numPages;

	/// <summary>
	/// Set after numPages; shows "page/pages".
	/// </summary>
	public int pageIndex
	{
		set { label.text = (value + 1) + "/" + numPages; }
	}

	void OnClick()
	{
		GUID.SeedMenu.NextPage();
	}
}
